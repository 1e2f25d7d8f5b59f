/*
 * Plain data for one company contact entry. Phone and fax numbers are lists, so an entry can hold
 * several of each, and either list stays null until set.
 */
using System.Collections.Generic;

namespace BrinoRen.Models.CompanyProfile
{
    public class CompanyProfileItem
    {
        public string CompanyName { get; set; }
        public string Address { get; set; }
        public string Department { get; set; }
        public string ContactPerson { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        public List<string> Tels { get; set; }
        public List<string> Faxs { get; set; }
    }
}

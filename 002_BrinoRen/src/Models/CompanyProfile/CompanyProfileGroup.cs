using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BrinoRen.Models.CompanyProfile
{
    /// <summary>
    /// The company profile entries of one department, as the contact list groups them.
    /// </summary>
    public class CompanyProfileGroup : ObservableCollection<CompanyProfileItem>
    {
        public string LongName { get; set; }
        public string ShortName { get; set; }

        public CompanyProfileGroup(string longName, string shortName, IEnumerable<CompanyProfileItem> items) : base(items)
        {
            LongName = longName;
            ShortName = shortName;
        }
    }
}

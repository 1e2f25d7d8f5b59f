/*
 * One leg of a search result: departure date, time and destination held as strings, with the leg's
 * tickets.
 */
using System.Collections.Generic;

namespace BrinoRen.Models.GetSearch
{
    public class SearchItemTripInfo
    {
        public string DepartureDate { get; set; }
        public string DepartureTime { get; set; }
        public string Destination { get; set; }
        public List<SearchTicketInfo> TicketInfo { get; set; }
    }
}

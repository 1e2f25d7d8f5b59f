/*
 * Holds a trip search result: the matching trips and two deck seat layout lists, alongside
 * whatever ApiStatus contributes.
 */
using System.Collections.Generic;
using BrinoRen.Models.Base;

namespace BrinoRen.Models.SearchTrip
{
    public class SearchTripInfo : ApiStatus
    {
        public List<TripInfo> TripInfo { get; set; }
        public List<UpperLowerDeck> SeatTemplateCode1_UpperDeck { get; set; }
        public List<UpperLowerDeck> SeatTemplateCode2_LowerDeck { get; set; }
    }
}

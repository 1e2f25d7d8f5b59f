/*
 * Carries the list of TripInfo entries returned with the API status.
 */
using System.Collections.Generic;
using BrinoRen.Models.Base;
using BrinoRen.Models.GetTripList;

namespace BrinoRen.Models.GetTripList
{
    public class TripList : ApiStatus
    {
        public List<TripInfo> TripInfo { get; set; }
    }
}

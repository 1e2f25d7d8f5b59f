/*
 * Carries a list of TravelerInfo entries, under the name VehiclesNoList, with the API status.
 */
using System.Collections.Generic;
using BrinoRen.Models.Base;

namespace BrinoRen.Models.GetTraveler
{
    public class Traveler : ApiStatus
    {
        public List<TravelerInfo> VehiclesNoList { get; set; }
    }
}

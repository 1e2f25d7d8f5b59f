/*
 * A location list answer: the status fields, the locations and an integer infant multiplier.
 */
using System.Collections.Generic;
using BrinoRen.Models.Base;

namespace BrinoRen.Models.GetLocationList
{
    public class LocationList : ApiStatus
    {
        public List<Location> Locations { get; set; }
        public int InfantMultiplier { get; set; }
    }
}

/*
 * A route list answer: the status fields plus the list of source and destination pairs.
 */
using System.Collections.Generic;
using BrinoRen.Models.Base;

namespace BrinoRen.Models.GetLocationSourceDestination
{
    public class LocationSourceDestinationList : ApiStatus
    {
        public List<LocationSourceDestination> SourceDestinationInfo { get; set; }
    }
}

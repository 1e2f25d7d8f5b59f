/*
 * Stands in for the route service with four fixed pairs of source and destination, built from the
 * three mock locations, with Status "0" and an empty Message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrinoRen.Models.GetLocationSourceDestination;

namespace BrinoRen.Services.GetLocationSourceDestination
{
    public class GetLocationSourceDestinationMockService : IGetLocationSourceDestinationService
    {
        /// <summary>
        /// Each route runs one way: 1 to 2, 1 to 3, 2 to 3 and 2 to 1. Location 3 never appears as
        /// a source, so a list filtered by source offers no destinations from it. The same list
        /// object is returned on every call, so changes a caller makes persist.
        /// </summary>
        private LocationSourceDestinationList SourceDestinationList = new LocationSourceDestinationList
        {
            Status = "0",
            Message = "",
            SourceDestinationInfo = new List<LocationSourceDestination>()
            {

                new LocationSourceDestination
                {
                    SourceCode = "1",
                    SourceName = "Location 1",
                    DestinationCode = "2",
                    DestinationName = "Location 2"
                },
                new LocationSourceDestination
                {
                    SourceCode = "1",
                    SourceName = "Location 1",
                    DestinationCode = "3",
                    DestinationName = "Location 3"
                },
                new LocationSourceDestination
                {
                    SourceCode = "2",
                    SourceName = "Location 2",
                    DestinationCode = "3",
                    DestinationName = "Location 3"
                },
                new LocationSourceDestination
                {
                    SourceCode = "2",
                    SourceName = "Location 2",
                    DestinationCode = "1",
                    DestinationName = "Location 1"
                }
            }
        };
        public async Task<LocationSourceDestinationList> GetLocationSourceDestinationListAsync() =>
            await Task.FromResult(SourceDestinationList);

    }
}

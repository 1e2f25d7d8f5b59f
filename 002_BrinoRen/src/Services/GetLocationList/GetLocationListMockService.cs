/*
 * Serves a fixed list of three locations, coded "1" to "3", in place of the server, with Status
 * "0" and an empty Message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrinoRen.Services.GetLocationList
{
    public class GetLocationListMockService : IGetLocationListService
    {
        /// <summary>
        /// The list is created once per instance and the same object is returned on every call.
        /// Changes a caller makes to it therefore show up in later results from this instance.
        /// </summary>
        private Models.GetLocationList.LocationList LocationList = new Models.GetLocationList.LocationList
        {
            Status = "0",
            Message = "",
            Locations = new List<Models.GetLocationList.Location>()
            {
                new Models.GetLocationList.Location
                {
                    LocationCode = "1",
                    LocationName = "Location 1"
                },

                new Models.GetLocationList.Location
                {
                    LocationCode = "2",
                    LocationName = "Location 2"
                },
                new Models.GetLocationList.Location
                {
                    LocationCode = "3",
                    LocationName = "Location 3"
                }
            }
        };

        public async Task<Models.GetLocationList.LocationList> GetLocationListAsync() =>
            await Task.FromResult(LocationList);

    }
}

/*
 * Carries a list of tracked vehicle entries together with the API status.
 */
using System.Collections.Generic;
using BrinoRen.Models.Base;

namespace BrinoRen.Models.GetTrackList
{
    public class TrackVehiclesList : ApiStatus
    {
        public List<TrackVehiclesListInfo> TrackVehiclesInfoList { get; set; }
    }
}

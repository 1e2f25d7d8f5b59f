/*
 * Describes one tracked vehicle trip: registration number, from and to locations, departure and
 * arrival names, and departure and arrival times. All of them are kept as strings.
 */
namespace BrinoRen.Models.GetTrackList
{
    public class TrackVehiclesListInfo
    {
        public string VehicleRegNo { get; set; }
        public string LocationFrom { get; set; }
        public string LocationTo { get; set; }
        public string DepartureTime { get; set; }
        public string ArrivalTime { get; set; }
        public string DepartureName { get; set; }
        public string ArrivalName { get; set; }
    }
}

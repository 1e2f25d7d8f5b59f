/*
 * Has the same seven string fields as TrackVehiclesListInfo: registration number, from and to
 * locations, and departure and arrival times and names.
 */
namespace BrinoRen.Models.GetTraveler
{
    public class TravelerInfo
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

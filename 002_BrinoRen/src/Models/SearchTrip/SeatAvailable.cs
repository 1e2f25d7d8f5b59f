/*
 * Pairs a seat name with a flag saying whether that seat is available.
 */
namespace BrinoRen.Models.SearchTrip
{
    public class SeatAvailable
    {
        public bool Seat_Available { get; set; }
        public string Name { get; set; }
    }
}

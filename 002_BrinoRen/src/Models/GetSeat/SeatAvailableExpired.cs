/*
 * Pairs a seat's availability flag with its expiry time, which is kept as a raw string.
 */
namespace BrinoRen.Models.GetSeat
{
    public class SeatAvailableExpired
    {
        public bool Seat_Available { get; set; }

        public string ExpireDateTime { get; set; }
    }
}

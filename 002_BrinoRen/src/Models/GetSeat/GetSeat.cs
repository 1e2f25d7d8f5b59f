/*
 * Carries a seat-block result (block ID, seat count and block duration in minutes) along with the
 * inherited API status.
 */
using BrinoRen.Models.Base;

namespace BrinoRen.Models.GetSeat
{
    public class GetSeat : ApiStatus
    {
        public string BlockID { get; set; }

        public int SeatQty { get; set; }

        public int BlockDurationInMinute { get; set; }
    }
}

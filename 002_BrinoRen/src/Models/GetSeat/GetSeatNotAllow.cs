/*
 * A seat-block result whose SeatStatus list holds bare SeatAvailableExpired entries instead of
 * per-deck rows.
 */
namespace BrinoRen.Models.GetSeat
{
    public class GetSeatNotAllow : GetSeat
    {
        public System.Collections.Generic.List<SeatAvailableExpired> SeatStatus { get; set; }
    }
}

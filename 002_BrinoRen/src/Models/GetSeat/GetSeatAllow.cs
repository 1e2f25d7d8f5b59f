/*
 * A seat-block result whose SeatStatus list holds per-deck SeatStatus rows.
 */
namespace BrinoRen.Models.GetSeat
{
    public class GetSeatAllow : GetSeat
    {
        public System.Collections.Generic.List<SeatStatus> SeatStatus { get; set; }
    }
}

/*
 * One ticket on a leg: booking number, seat name and price, all as text.
 */
namespace BrinoRen.Models.GetSearch
{
    public class SearchTicketInfo
    {
        public string BookingNo { get; set; }
        public string SeatName { get; set; }
        public string TicketPrice { get; set; }
    }
}

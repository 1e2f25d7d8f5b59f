/*
 * Holds the ticket number issued for a single seat.
 */
namespace BrinoRen.Models.ConfirmSeat
{
    public class SeatDetail
    {
        public string SeatTicketNo { get; set; }
    }
}

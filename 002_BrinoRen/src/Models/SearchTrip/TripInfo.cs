/*
 * Describes one trip: its identifier, deck template codes, currency, adult and child prices,
 * discount and seating flags, seat count and deck number.
 */
namespace BrinoRen.Models.SearchTrip
{
    public class TripInfo
    {
        public string TripID { get; set; }
        /// <summary>
        /// Only the template code string lives here; SearchTripInfo keeps the seat lists under
        /// properties with the same names.
        /// </summary>
        public string SeatTemplateCode1_UpperDeck { get; set; }
        public string SeatTemplateCode2_LowerDeck { get; set; }
        public string Currency { get; set; }
        public bool AllowGroupDiscount { get; set; }
        public bool IsEarlyBird { get; set; }
        public bool AllowSeat { get; set; }
        public decimal TicketPrice { get; set; }
        public decimal ChildPrice { get; set; }
        public int SeatAvailable { get; set; }
        public int Deck { get; set; }


    }
}

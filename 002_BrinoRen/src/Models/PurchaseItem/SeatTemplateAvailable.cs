/*
 * Pairs a seat template with its availability and a deck number.
 */
using BrinoRen.Models.GetSeatTemplate;
using BrinoRen.Models.SearchTrip;

namespace BrinoRen.Models.PurchaseItem
{
    public class SeatTemplateAvailable
    {
        public SeatTemplate SeatTemplate { get; set; }

        public UpperLowerDeck SeatAvailable { get; set; }

        public int Deck { get; set; }
    }
}

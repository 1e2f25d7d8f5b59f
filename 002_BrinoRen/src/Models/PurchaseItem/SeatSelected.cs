/*
 * Identifies a chosen seat by its deck number and seat ID.
 */
namespace BrinoRen.Models.PurchaseItem
{
    public class SeatSelected
    {
        public int Deck { get; set; }

        public string SeatID { get; set; }
    }
}

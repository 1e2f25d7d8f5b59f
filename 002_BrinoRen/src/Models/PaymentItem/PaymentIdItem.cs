/*
 * Maps payment method IDs to display names through two parallel arrays of thirteen entries each,
 * where PaymentId[i] is the ID of the method named in PaymentMethod[i].
 */
namespace BrinoRen.Models.PaymentItem
{
    public class PaymentIdItem
    {
        /// <summary>
        /// The IDs are not sorted (48 comes after 103), so a lookup must scan for the ID rather
        /// than search by order. For example, ID 16 sits at index 6 and pairs with the seventh
        /// method name. Keep both arrays the same length and order.
        /// </summary>
        public int[] PaymentId = {
            // norveVo88 PaymentId start
            2,
            6,
            8,
            10,
            14,
            15,
            16,
            20,
            22,
            100,
            102,
            103,
            48,
            // norveVo88 PaymentId end
        };

        public string[] PaymentMethod = {
            // norveVo88 PaymentMethod start
            "Credit Card (MYR)",
            "Maybank2U",
            "Alliance Online",
            "AmOnline",
            "RHB Online",
            "Hong Leong Online",
            "FPX",
            "CIMB Click",
            "Web Cash",
            "Celcom AirCash",
            "Bank Rakyat Internet Banking",
            "AffinOnline",
            "PayPal (MYR) ",
            // norveVo88 PaymentMethod end
        };
    }
}

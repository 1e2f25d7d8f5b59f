/*
 * Holds two parallel string arrays for the payment gateway: short error messages and their longer
 * descriptions, with eight entries in each.
 */
namespace BrinoRen.Models.PaymentItem
{
    public class PaymentErrorItem
    {
        /// <summary>
        /// Entry i here is explained by entry i of ErrorDesc, so a lookup finds a message's index
        /// and reads the description at that same index. Inserting or reordering in one array
        /// without the other pairs messages with the wrong text.
        /// </summary>
        public string[] ErrorMessage = {
			// norveVo88 error message start
			"Duplicate reference number",
            "Invalid merchant",
            "Invalid parameters",
            "Overlimit per transaction",
            "Payment not allowed",
            "Permission not allow",
            "Signature not match",
            "Status not approved"
            // norveVo88 error message end
        };

        /// <summary>
        /// These are public, mutable instance fields. Each PaymentErrorItem gets its own freshly
        /// built arrays, so a change made through one object is not seen by another.
        /// </summary>
        public string[] ErrorDesc = {
			// norveVo88 error description start
			"Reference number must be unique for each transaction.",
            "The merchant code does not exist.",
            "Some parameter posted to norveVo88 is invalid or empty ",
            "You exceed the amount value per transaction",
            "The Payment method you requested is not allowed for this merchant code, please contact norveVo88 Support to verify what payment method available for the merchant account.",
            "Referrer URL in the transaction is not match with the URL registered in norveVo88 merchant account. Please register merchant REQUEST and RESPONSE URL with norveVo88.",
            "The Signature generated is incorrect.",
            "Account was suspended or not active."
            // norveVo88 error description end
        };
    }
}

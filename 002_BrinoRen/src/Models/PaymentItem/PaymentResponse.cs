/*
 * Holds the fields of a payment response. PaymentID is an int here while PaymentRequest keeps it
 * as a string, and Amount, Status and Result are strings.
 */
namespace BrinoRen.Models.PaymentItem
{
    public class PaymentResponse
    {
        public string MerchantCode { get; set; }

        public int PaymentID { get; set; }

        public string RefNo { get; set; }

        public string Amount { get; set; }

        public string Currency { get; set; }

        public string Remark { get; set; }

        public string TransId { get; set; }

        public string AuthCode { get; set; }

        public string Status { get; set; }

        public string ErrDesc { get; set; }

        public string Signature { get; set; }

        public string Result { get; set; }
    }
}

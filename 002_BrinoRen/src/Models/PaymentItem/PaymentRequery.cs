/*
 * Holds the fields of a payment requery. Amount and Result are kept as strings, not numbers.
 */
namespace BrinoRen.Models.PaymentItem
{
    public class PaymentRequery
    {
        public string MerchantCode { get; set; }

        public string RefNo { get; set; }

        public string Amount { get; set; }

        public string Result { get; set; }

        public string ErrDesc { get; set; }
    }
}

/*
 * Turns the gateway's two callbacks into one PaymentResponse held in a static property. Both
 * outcomes take the merchant code and currency from GlobalSetting and differ in Status and in the
 * field set afterwards: AuthCode on success, ErrDesc on failure.
 */
using Com.Norvevo;
using BrinoRen.Models.PaymentItem;

namespace MXiPayLatest.Droid
{
    /// <summary>
    /// The gateway's listener: keeps its answer as a PaymentResponse (Status "1" paid, "0" failed)
    /// until MainActivity receives the checkout's activity result.
    /// </summary>
    public class NorvevoResultDelegate : IResultDelegate
    {
        /// <summary>
        /// The latest callback overwrites any earlier answer; MainActivity sets it back to null
        /// after reading it.
        /// </summary>
        public static PaymentResponse Result { get; set; }

        public void OnPaymentSucceeded(string transId, string refNo, string amount, string remark, string authCode)
        {
            Result = Response("1", transId, refNo, amount, remark);
            Result.AuthCode = authCode;
        }

        public void OnPaymentFailed(string transId, string refNo, string amount, string remark, string errDesc)
        {
            Result = Response("0", transId, refNo, amount, remark);
            Result.ErrDesc = errDesc;
        }

        private static PaymentResponse Response(string status, string transId, string refNo, string amount, string remark)
        {
            return new PaymentResponse
            {
                MerchantCode = BrinoRen.GlobalSetting.Instance.MerchantCode,
                Currency = BrinoRen.GlobalSetting.Instance.NorveVoCurrency,
                Status = status,
                TransId = transId,
                RefNo = refNo,
                Amount = amount,
                Remark = remark
            };
        }
    }
}

/*
 * A contract that starts a payment from a request and rechecks one by reference and amount.
 */
using BrinoRen.Models.PaymentItem;

namespace BrinoRen.Helpers
{
    public interface IPayment
    {
        void MakePayment(PaymentRequest pr);
        void RequeryPayment(string refNo, string amount);
    }
}

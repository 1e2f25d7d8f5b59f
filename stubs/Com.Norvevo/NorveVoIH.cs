// Stand-in for the payment gateway's Android SDK (a billing service, not rebuilt here). Checkout
// builds the gateway's request from Com.Norvevo.Constants.ParameterConstants and returns an intent
// for the checkout activity; that activity answers unpaid (the payment fails) unless a test's own
// call has set the gateway to pay.
using Android.App;
using Android.Content;
using Android.OS;
using Com.Norvevo.Constants;

namespace Com.Norvevo
{
    public enum PackageDropTypes { Zero }

    public class NorveVoIHPayment
    {
        public string MerchantCode { get; set; }
        public string MerchantKey { get; set; }
        public string PaymentId { get; set; }
        public string Currency { get; set; }
        public string RefNo { get; set; }
        public string Amount { get; set; }
        public string ProdDesc { get; set; }
        public string UserName { get; set; }
        public string UserEmail { get; set; }
        public string UserContact { get; set; }
        public string Remark { get; set; }
        public string Lang { get; set; }
        public string Country { get; set; }
        public string BackendPostURL { get; set; }
    }

    // The gateway's answer, as the checkout activity gives it to the app's listener.
    public interface IResultDelegate
    {
        void OnPaymentSucceeded(string transId, string refNo, string amount, string remark, string authCode);
        void OnPaymentFailed(string transId, string refNo, string amount, string remark, string errDesc);
    }

    public class NorveVoIH
    {
        public const string ExtraRequest = "norvevo.request";

        public static NorveVoIH Instance { get; } = new NorveVoIH();

        // Set only by a test's own call; the gateway answers unpaid otherwise.
        public bool PaysForTest { get; set; }

        internal NorveVoIHPayment Payment { get; private set; }
        internal IResultDelegate Listener { get; private set; }
        int transactions;

        public Intent Checkout(NorveVoIHPayment payment, Activity activity, IResultDelegate listener, PackageDropTypes type)
        {
            Payment = payment;
            Listener = listener;
            var request = ParameterConstants.MerchantCode + payment.MerchantCode + ParameterConstants.PaymentId + payment.PaymentId
                + ParameterConstants.RefNo + payment.RefNo + ParameterConstants.Amount + payment.Amount
                + ParameterConstants.Currency + payment.Currency + ParameterConstants.ProdDesc + payment.ProdDesc
                + ParameterConstants.UserName + payment.UserName + ParameterConstants.UserEmail + payment.UserEmail
                + ParameterConstants.UserContact + payment.UserContact + ParameterConstants.ReMark + payment.Remark
                + ParameterConstants.Lang + payment.Lang + ParameterConstants.Country + payment.Country
                + ParameterConstants.BackendUrl + payment.BackendPostURL;
            return new Intent(activity, typeof(CheckoutActivity)).PutExtra(ExtraRequest, request);
        }

        internal string NextTransId() => "T" + (++transactions).ToString("D8");
    }

    // The gateway's checkout screen: answers at once and finishes.
    public class CheckoutActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            var gateway = NorveVoIH.Instance;
            var payment = gateway.Payment;
            System.Console.WriteLine("PAYMENT " + Intent.GetStringExtra(NorveVoIH.ExtraRequest));
            var transId = gateway.NextTransId();
            if (string.IsNullOrEmpty(payment.RefNo) || string.IsNullOrEmpty(payment.Amount))
            {
                gateway.Listener.OnPaymentFailed(transId, payment.RefNo, payment.Amount, payment.Remark, StringMessages.StrEmptyTransactionInfo);
            }
            else if (gateway.PaysForTest)
            {
                gateway.Listener.OnPaymentSucceeded(transId, payment.RefNo, payment.Amount, payment.Remark, "A" + transId);
            }
            else
            {
                gateway.Listener.OnPaymentFailed(transId, payment.RefNo, payment.Amount, payment.Remark, "Payment declined");
            }
            SetResult(Result.Ok, null);
            Finish();
        }
    }
}

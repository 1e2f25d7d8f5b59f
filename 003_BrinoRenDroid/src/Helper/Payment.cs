/*
 * Starts a NorveVo checkout: MakePayment combines the merchant code, key and currency from
 * GlobalSetting with the caller's PaymentRequest, asks NorveVoIH for a checkout intent and
 * launches it from MainActivity.
 */
using Android.Content;
using Android.Support.V4.App;
using Android.Widget;
using Com.Norvevo;
using MXiPayLatest.Droid;
using Xamarin.Forms;
using BrinoRen.Droid.Activities;
using BrinoRen.Helpers;
using BrinoRen.Models.PaymentItem;

namespace BrinoRen.Droid.Helper
{
    public class Payment : IPayment
    {
        public void MakePayment(PaymentRequest pr)
        {
            MainActivity activity = Forms.Context as MainActivity;

            NorveVoIHPayment norvevo = new NorveVoIHPayment
            {
                MerchantCode = GlobalSetting.Instance.MerchantCode,
                MerchantKey = GlobalSetting.Instance.MerchantKey,
                PaymentId = pr.PaymentID,
                Currency = GlobalSetting.Instance.NorveVoCurrency,
                RefNo = pr.RefNo,
                Amount = pr.AmountString,
                ProdDesc = "[ ANDROID ] " + pr.ProdDesc,
                UserName = pr.UserName,
                UserEmail = pr.UserEmail,
                UserContact = pr.UserContact,
                Remark = pr.Remark,
                Lang = pr.Lang,
                Country = pr.Country,
                BackendPostURL = pr.BackendUrl
            };

            NorvevoResultDelegate listener = new NorvevoResultDelegate();

            //launch payment page view
            Intent checkout = NorveVoIH.Instance.Checkout(norvevo, activity, listener, PackageDropTypes.Zero);

            // Because the checkout is started for a result, its outcome comes back to
            // MainActivity's OnActivityResult with NORVEVO88_REQUEST_CODE as the request code.
            activity.StartActivityForResult(checkout, GlobalSetting.Instance.NORVEVO88_REQUEST_CODE);
        }

        public void RequeryPayment(string refNo, string amount)
        {
            MainActivity activity = Forms.Context as MainActivity;
       
            NorvevoResultDelegate listener = new NorvevoResultDelegate();
        }
    }
}

/*
 * Starts the Android side of the app: OnCreate initialises Xamarin.Forms and the dialog and
 * current-activity plugins, then registers the platform services with DependencyService before
 * LoadApplication, so they are in place once App is created. OnActivityResult passes a finished
 * gateway checkout to the summary page, reading and clearing the result that NorvevoResultDelegate
 * stored.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Acr.UserDialogs;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using BrinoRen.Droid.Helper;
using BrinoRen.Services;
using BrinoRen.ViewModels;
using BrinoRen.ViewModels.Base;
using MXiPayLatest.Droid;

namespace BrinoRen.Droid.Activities
{
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Forms.Init(this, bundle);
            UserDialogs.Init(this);
            CrossCurrentActivity.Current.Init(this, bundle);

            DependencyService.Register<SaveFile>();
            DependencyService.Register<PushNotification>();
            DependencyService.Register<SystemHelper>();
            DependencyService.Register<CheckConnection>();
            DependencyService.Register<ForceUpdate>();
            DependencyService.Register<FileHelper>();
            DependencyService.Register<Payment>();
            DependencyService.Register<NotificationService>();

            LoadApplication(new App());
        }

        /// <summary>
        /// The payment gateway's checkout has closed: its answer, or "cancel" when it gave none,
        /// goes to the summary page.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == GlobalSetting.Instance.NORVEVO88_REQUEST_CODE)
            {
                object result = NorvevoResultDelegate.Result;
                // Cleared before navigating, so a later checkout that returns without an answer
                // shows "cancel" and not this stale result.
                NorvevoResultDelegate.Result = null;
                ViewModelLocator.Resolve<INavigationService>().NavigateToAsync<PurchaseSummaryViewModel>(result ?? "cancel");
            }
        }
    }
}

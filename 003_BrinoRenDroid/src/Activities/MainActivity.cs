using Android.App;
using Android.OS;
using Acr.UserDialogs;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using BrinoRen.Droid.Helper;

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
            DependencyService.Register<NotificationService>();

            LoadApplication(new App());
        }
    }
}

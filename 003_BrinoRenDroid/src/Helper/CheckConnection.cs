using Android.Content;
using Android.Net;
using BrinoRen.Helpers;

namespace BrinoRen.Droid.Helper
{
    public class CheckConnection : ICheckConnection
    {
        /// <summary>
        /// True while the device has a connected network; a server that is down shows up as a
        /// failed request instead.
        /// </summary>
        public bool CheckConnectivity()
        {
            var manager = (ConnectivityManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.ConnectivityService);
            return manager.ActiveNetworkInfo?.IsConnected == true;
        }
    }
}

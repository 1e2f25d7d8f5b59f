using System;
using System.Threading.Tasks;
using BrinoRen.Helpers;
using Xamarin.Forms;

namespace BrinoRen.Droid.Helper
{
    public class ForceUpdate : IForceUpdate
    {
        /// <summary>
        /// The installed version as major.minor, e.g. "1.0" (the assembly's version).
        /// </summary>
        public string Version => GetType().Assembly.GetName().Version.ToString(2);

        /// <summary>
        /// Asks to update; yes opens the app's store page.
        /// </summary>
        public async Task UpdateApp(string title, string message, string yes, string no)
        {
            if (await Application.Current.MainPage.DisplayAlert(title, message, yes, no))
            {
                Device.OpenUri(new Uri("market://details?id=" + Forms.Context.PackageName));
            }
        }

        /// <summary>
        /// Tells the user the service is under maintenance.
        /// </summary>
        public Task IsUpdating(string title, string message, string back)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, back);
        }

        public Task UpdateAppNotForce(string title, string message, string yes, string no)
        {
            return UpdateApp(title, message, yes, no);
        }
    }
}

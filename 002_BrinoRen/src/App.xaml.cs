/*
 * Sets up the Xamarin.Forms application. The constructor registers a push-notification handler
 * that shows each opened notification as an alert, then InitApp registers mock or real services
 * according to Settings and restores the saved UI language. OnStart starts analytics and crash
 * reporting and then has the resolved navigation service show the first page, which depends on
 * InitApp having registered dependencies already. Conn lazily opens one shared database
 * connection.
 */
using Autofac;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using System;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrinoRen.Data;
using BrinoRen.Helpers;
using BrinoRen.Models;
using BrinoRen.Resx;
using BrinoRen.Services;
using BrinoRen.Services.Dialog;
using BrinoRen.Views;
using BrinoRen.ViewModels.Base;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace BrinoRen
{
    public partial class App : Application
    {
        public bool UseMockServices { get; set; }
        public static double NormalFontSize => 17;

        /// <summary>
        /// Backing field for Conn, shared by the whole app and filled on the first read of Conn.
        /// </summary>
        public static Connection connection;

        public App()
        {
            InitializeComponent();
            var ds = new DialogService();
            OneSignal.Current.StartInit("ONESIGNAL_APP_ID")
                         .InFocusDisplaying(OSInFocusDisplayOption.Notification)
                         .HandleNotificationOpened((result) =>
                         {
                                    // The dialog service is created once in the constructor and
                                    // captured here, so every opened notification reuses it,
                                    // showing the payload body as the message and its title as the
                                    // heading.
                                    ds.ShowAlertAsync(result.notification.payload.body, result.notification.payload.title, "OK");
                         }).EndInit();
            // Must run before OnStart, because InitNavigation resolves the navigation service from
            // the registrations made here.
            InitApp();
        }

        protected override async void OnStart()
        {
            base.OnStart();
            AppCenter.Start("android=APPCENTER_ANDROID_SECRET;" +
                "ios=APPCENTER_IOS_SECRET;",
                   typeof(Analytics), typeof(Crashes));
            await InitNavigation();
            base.OnResume();
        }


        protected override void OnSleep()
        {
           
        }

        protected override void OnResume()
        {
        }

        private void InitApp()
        {
            UseMockServices = Settings.UseMocks;

            ViewModelLocator.RegisterDependencies(UseMockServices);

            // On first launch no language is stored, so English is saved and used, giving
            // CultureInfo("en") below.
            if (!Current.Properties.ContainsKey("currentLanguage"))
            {
                Current.Properties["currentLanguage"] = "en";
                
            }
            AppResources.Culture = new CultureInfo((string)Current.Properties["currentLanguage"]);
        }

        public async Task ReloadApp(string language)
        {
            await Task.Delay(500);
            // The new language is stored only after the half-second delay; the XAML texts read it
            // from Properties and the code's strings from AppResources.Culture.
            Current.Properties["currentLanguage"] = language;
            AppResources.Culture = new CultureInfo(language);
        }


        public static Connection Conn
        {
            get
            {
                // The first read builds the connection on "history.db" in the platform's local
                // folder via IFileHelper, and later reads return that same instance.
                if (connection == null)
                {
                    connection = new Connection(Xamarin.Forms.DependencyService.Get<IFileHelper>().GetLocalFilePath("history.db"));

                }
                return connection;
            }
        }

        private Task InitNavigation()
        {
            var navigationService = ViewModelLocator.Resolve<INavigationService>();
            return navigationService.InitializeAsync();
        }
    }
}

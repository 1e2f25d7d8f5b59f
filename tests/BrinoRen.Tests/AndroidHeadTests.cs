/*
 * Drives the started app through its Android pieces: a hybrid web view's script bridge, reminder
 * alarms with their notification, and the ticket page's web view. Each test starts the app through
 * the shared fixture, makes its UI change on the main thread, and reads the screen's text from
 * Run("show").
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using BrinoRen.Controls;
using BrinoRen.Helpers;
using BrinoRen.Services;
using BrinoRen.ViewModels;
using BrinoRen.ViewModels.Base;
using Xamarin.Forms;
using Xunit;

namespace BrinoRen.Tests
{
    [Collection("App")]
    public class AndroidHeadTests
    {
        private readonly AppFixture _app;

        public AndroidHeadTests(AppFixture app) => _app = app;

        [Fact]
        public void PageScriptCallReachesTheActionRegisteredOnTheHybridWebView()
        {
            var screen = _app.StartApp();
            var page = _app.Server.BaseAddress + "bridge.html";
            string received = null;
            // The view is built and pushed on the main thread like every UI change here; the
            // Run("show") that follows is where the test expects the pushed page on screen.
            Device.BeginInvokeOnMainThread(() =>
            {
                var view = new HybridWebView { Uri = page };
                view.RegisterAction(data => received = data);
                Application.Current.MainPage.Navigation.PushAsync(new ContentPage { Content = view });
            });

            Assert.Contains("WEB " + page, screen.Run("show"));
            // Picks the newest web view loaded with bridge.html and runs a bridge call from it, so
            // the payload has to arrive through the action registered above.
            Android.Webkit.WebView.Created.Last(w => w.Url == page).RunScript("jsBridge", "invokeAction", "RC_0101");
            Assert.Equal("RC_0101", received);
        }

        [Fact]
        public void ReminderFiresTwoHoursBeforeDepartureOrIn20SecondsAndPostsItsNotification()
        {
            var screen = _app.StartApp();
            var reminders = DependencyService.Get<INotificationService>();

            var now = SystemClock.ElapsedRealtime();
            reminders.SetReminder(DateTime.Now.AddHours(3), "Departure", "Your bus leaves at");
            // Departure in three hours: the reminder is due two hours before it, one hour from
            // now, 3600000 ms within a 5 s tolerance.
            Assert.InRange(AlarmManager.Alarms.Last().TriggerAtMillis - now, 3595000, 3605000);

            var departure = DateTime.Now.AddHours(1);
            now = SystemClock.ElapsedRealtime();
            reminders.SetReminder(departure, "Departure", "Your bus leaves at");
            var alarm = AlarmManager.Alarms.Last();
            // Departure in one hour: two hours before is already past, so the alarm is set 20 s
            // ahead, 20000 ms within 5 s.
            Assert.InRange(alarm.TriggerAtMillis - now, 15000, 25000);

            // Sending the alarm's operation plays the part of the alarm going off.
            Device.BeginInvokeOnMainThread(() => alarm.Operation.Send());
            Assert.Contains($"NOTIFY Departure: Your bus leaves at {departure:HH:mm}", screen.Run("show"));
        }

        [Fact]
        public void NoReminderIsScheduledForAPastDeparture()
        {
            _app.StartApp();
            // The alarm list keeps entries from earlier tests, so it is emptied before the call
            // under test.
            AlarmManager.Alarms.Clear();

            DependencyService.Get<INotificationService>().SetReminder(DateTime.Now.AddMinutes(-5), "Departure", "Gone");

            Assert.Empty(AlarmManager.Alarms);
        }

        [Fact]
        public void TicketViewShowsTheAddressItIsGivenInItsWebView()
        {
            var screen = _app.StartApp();
            var ticket = _app.Server.BaseAddress + "ticket.html";

            Device.BeginInvokeOnMainThread(() => ViewModelLocator.Resolve<INavigationService>().NavigateToAsync<TicketViewModel>(ticket));

            var shown = screen.Run("show");
            Assert.Contains("web: " + ticket, shown);
            Assert.DoesNotContain("ERROR", shown);
        }
    }
}

/*
 * Runs the checkout that follows the passenger page: the confirm page, the terms, the payment
 * method popup, paying, and what a failed payment, a seat taken meanwhile and a paid booking lead
 * to. Each test walks the booking pages from a fresh start on its own day ahead, and checks both
 * the screen text and the server calls gathered in _calls. Dispose undoes what a test may leave in
 * shared state: the log hook, the paid switch and the popup stack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrinoRen.Launcher;
using BrinoRen.Services.GetSeat;
using BrinoRen.ViewModels.Base;
using Com.Norvevo;
using Rg.Plugins.Popup.Services;
using Xunit;

namespace BrinoRen.Tests
{
    [Collection("App")]
    public class PaymentFlowTests : IDisposable
    {
        private readonly AppFixture _app;
        /// <summary>
        /// xUnit builds a new instance for each test, so this list holds only the current test's
        /// server calls.
        /// </summary>
        private readonly List<string> _calls = new List<string>();

        public PaymentFlowTests(AppFixture app)
        {
            _app = app;
            // Collects each line the server logs; the lock keeps adds and the assertions' reads
            // from overlapping.
            _app.Server.Log = line => { lock (_calls) _calls.Add(line); };
        }

        public void Dispose()
        {
            _app.Server.Log = null;
            // Only the paid-checkout test turns this on; resetting it keeps the following tests on
            // the unpaid path.
            NorveVoIH.Instance.PaysForTest = false;
            // The popup stack outlives a start, as a new process would not.
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Today plus the given days as yyyy-MM-dd, with the invariant culture so the digits don't
        /// depend on the machine's settings.
        /// </summary>
        private static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        // Search, trip, seats and passenger of a one-way trip from Central Town; returns the confirm page.
        private static string ToConfirmPage(Screen screen, string to, int days, int adults, params string[] seats)
        {
            screen.Run("pick From Central Town");
            screen.Run("pick TO " + to);
            screen.Run($"date 1 {Day(days)}");
            screen.Run($"pick ADULT {adults}");
            screen.Run("tap NEXT");
            screen.Run("select 1");
            screen.Run("tap NEXT");
            foreach (var seat in seats)
                screen.Run("tap " + seat);
            return Passenger(screen);
        }

        // Two-way: Central Town to North Town (08:00, seat 3A) and back from `from` a day later,
        // on its trip row `trip`, with the return seat if it has seats; returns the confirm page.
        private static string ToTwoWayConfirmPage(Screen screen, string from, int trip, int days, string returnSeat = null)
        {
            screen.Run("pick From Central Town");
            screen.Run("pick TO North Town");
            screen.Run($"date 1 {Day(days)}");
            screen.Run("tap TWO-WAY");
            // #3 and #4 are the return leg's pickers, shown once TWO-WAY is chosen.
            screen.Run("pick #3 " + from);
            screen.Run("pick #4 Central Town");
            screen.Run($"date 2 {Day(days + 1)}");
            screen.Run("tap NEXT");
            screen.Run("select 1");
            // The trips page lists the return trips under its RETURN tab; `trip` picks a row
            // there.
            screen.Run("tap RETURN");
            screen.Run($"select {trip}");
            screen.Run("tap NEXT");
            screen.Run("tap 3A");
            // 3A is tapped on the departure bus, then the RETURN tab switches to the return bus's
            // seats.
            screen.Run("tap RETURN");
            if (returnSeat != null)
                screen.Run("tap " + returnSeat);
            return Passenger(screen);
        }

        private static string Passenger(Screen screen)
        {
            screen.Run("tap CONFIRM");
            screen.Run("type Your Name Ann Lee");
            screen.Run("type Email ann@example.com");
            screen.Run("type Contact 0123456789");
            return screen.Run("tap Confirm Passenger");
        }

        private static string Pay(Screen screen)
        {
            // Ticks both boxes, which the terms test shows are each needed, opens the payment
            // popup, picks FPX and pays.
            screen.Run("tap ☐ #1");
            screen.Run("tap ☐");
            screen.Run("tap NEXT");
            screen.Run("tap FPX");
            return screen.Run("tap NEXT");
        }

        // A trip without seat choice that allows the group discount.
        [Fact]
        public void ConfirmPageShowsTheTripPassengerAndGroupDiscountAndASeatlessTripPays()
        {
            var screen = _app.StartApp();
            var confirm = ToConfirmPage(screen, "South Town", 40, 5);

            Assert.Contains("Central Town To South Town", confirm);
            Assert.Contains("Ann Lee\nEmail Address\nann@example.com\nContact Number\n0123456789", confirm);
            // 5 adults at 40.00 reach the group of 5: 5 % off 200.00.
            Assert.Contains("Discount\n10.00\nGrand Total\n190.00", confirm);
            Assert.Contains("PAYMENT MerchantCode=", Pay(screen));
        }

        // Back from South Town: a return trip without seat choice, nor group discount.
        [Fact]
        public void TwoWayWithASeatlessReturnPays()
        {
            var screen = _app.StartApp();
            ToTwoWayConfirmPage(screen, "South Town", 1, 46);

            Assert.Contains("PAYMENT MerchantCode=", Pay(screen));
        }

        [Fact]
        public void TermsOpenAndBothBoxesMustBeTickedBeforePaying()
        {
            var screen = _app.StartApp();
            ToConfirmPage(screen, "North Town", 41, 1, "3A");

            Assert.Contains("== TNCView ==", screen.Run("tap Please refer"));
            Assert.Contains("== PurchaseConfirmView ==", screen.Run("back"));

            Assert.Contains("ALERT WARNING: Please read and check mark the box", screen.Run("tap NEXT"));
            screen.Run("tap ☐ #1");
            Assert.Contains("ALERT WARNING: Please read and check mark the box", screen.Run("tap NEXT"));
            screen.Run("tap ☐");
            Assert.Contains("== PaymentPopup ==", screen.Run("tap NEXT"));
        }

        [Fact]
        public void PayingWithoutAMethodIsAlertedAndTheMethodsStay()
        {
            var screen = _app.StartApp();
            ToConfirmPage(screen, "North Town", 42, 1, "3A");
            screen.Run("tap ☐ #1");
            screen.Run("tap ☐");
            var popup = screen.Run("tap NEXT");
            Assert.Contains("[Credit Card (MYR)]", popup);
            Assert.Contains("[PayPal (MYR)]", popup);

            var again = screen.Run("tap NEXT");
            // The popup stays open after the alert, so a method can still be picked.
            Assert.Contains("ALERT Warning: Please select payment method.", again);
            Assert.Contains("== PaymentPopup ==", again);
        }

        [Fact]
        public void UnpaidCheckoutShowsTheFailureAndFreesTheSeats()
        {
            var screen = _app.StartApp();
            ToConfirmPage(screen, "North Town", 43, 1, "3A");

            var summary = Pay(screen);

            Assert.Contains("PAYMENT MerchantCode=", summary);
            Assert.Contains("Failed to make purchase", summary);
            // The failed payment reaches the server as a seat release with Status=FAILED.
            Assert.Contains(_calls, c => c.Contains("/ReleaseAndCancelSeat?") && c.Contains("Status=FAILED"));
            // A second start books the same trip and seat 3A again, which expects the release to
            // have freed it.
            var seats = _app.StartApp();
            ToConfirmPage(seats, "North Town", 43, 1, "3A");
            Assert.Contains("3A", seats.Show());
        }

        [Fact]
        public async Task ASeatTakenMeanwhileIsNamedInTheAlert()
        {
            var screen = _app.StartApp();
            ToConfirmPage(screen, "North Town", 44, 1, "3A");
            // Trip ids read route-yyyyMMdd-HHmm; this is the 08:00 trip 44 days ahead that the
            // test booked.
            var trip = $"CT-NT-{DateTime.Today.AddDays(44):yyyyMMdd}-0800";
            // Between the seat choice and payment another customer holds RC_0301 on deck 1, the id
            // the passenger tests pair with 3A; the hold must answer status "0".
            Assert.Equal("0", (await ViewModelLocator.Resolve<IGetSeatService>().GetSeatAllowAsync(trip, 1, 1, "&SeatID=RC_0301&SeatDeck=1", false)).Status);

            // Paying then fails with an alert naming the lost seat by its label.
            Assert.Contains("[3A]", Pay(screen));
        }

        [Fact]
        public async Task AReturnSeatTakenMeanwhileIsNamedFromTheReturnBus()
        {
            var screen = _app.StartApp();
            ToTwoWayConfirmPage(screen, "North Town", 2, 47, "L1B");
            // The return leg is a day after departure, 48 days ahead, on the 22:00 trip picked as
            // row 2.
            var trip = $"NT-CT-{DateTime.Today.AddDays(48):yyyyMMdd}-2200";
            // RC_0104 on deck 2 is the seat the alert is expected to name as L1B on the return
            // bus.
            Assert.Equal("0", (await ViewModelLocator.Resolve<IGetSeatService>().GetSeatAllowAsync(trip, 1, 1, "&SeatID=RC_0104&SeatDeck=2", false)).Status);

            Assert.Contains("[L1B]", Pay(screen));
        }

        [Fact]
        public void PaidCheckoutConfirmsSavesNotifiesAndPrints()
        {
            // Set before the start, so the payment in this run comes back paid.
            NorveVoIH.Instance.PaysForTest = true;
            var screen = _app.StartApp();
            ToConfirmPage(screen, "North Town", 45, 1, "3A");

            var summary = Pay(screen);

            Assert.Contains("NOTIFY", summary);
            Assert.DoesNotContain("Failed to make purchase", summary);
            // Both the seat update and the mail are expected in the log with a "0" status.
            Assert.Contains(_calls, c => c.Contains("/UpdateSeat?") && c.Contains("\"Status\":\"0\""));
            Assert.Contains(_calls, c => c.Contains("/SendMail?") && c.Contains("\"Status\":\"0\""));
            // Takes the RefNo value of the last UpdateSeat call: for "...?RefNo=AB12&Seat=1 ..."
            // the split after "RefNo=" and the cut at the first space or '&' give "AB12".
            var refNo = _calls.Last(c => c.Contains("/UpdateSeat?")).Split("RefNo=")[1].Split(' ', '&')[0];
            Assert.Contains(App.Conn.GetItemsGroupOrderByDescAsync().Result, t => t.ConfirmationNo == refNo);

            var print = screen.Run("tap PRINT");
            var saved = print.Split('\n').First(l => l.StartsWith("OPEN content://"));
            Assert.StartsWith("%PDF", File.ReadAllText(saved.Substring(saved.IndexOf("/root") + 5)));
        }
    }
}

/*
 * Tests the first four booking pages through the screen's text commands and, where the page text
 * is not enough, the passenger page's view model. Hold plays another customer by holding seats on
 * the server before the app searches, and TripId builds the ids the server uses, so holds and
 * assertions name the same trip. PassengerPage reads the view model of the page on top of the
 * navigation stack, which the seat tests check after CONFIRM.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BrinoRen.Launcher;
using BrinoRen.Services.GetSeat;
using BrinoRen.ViewModels;
using BrinoRen.ViewModels.Base;
using Xamarin.Forms;
using Xunit;

namespace BrinoRen.Tests
{
    /// <summary>
    /// The booking flow's first four pages: the search form, the trips, the seats and the passenger
    /// details. Dates lie a few days ahead, one day per test, so the server's holds don't meet.
    /// </summary>
    [Collection("App")]
    public class PurchaseFlowTests
    {
        private readonly AppFixture _app;

        public PurchaseFlowTests(AppFixture app) => _app = app;

        private static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>
        /// Route, date and departure time joined as route-yyyyMMdd-HHmm, the form the legs' TripID
        /// is compared against.
        /// </summary>
        private static string TripId(string route, int days, string time) =>
            $"{route}-{DateTime.Today.AddDays(days):yyyyMMdd}-{time}";

        // Another customer holding seats on the server.
        private static async Task Hold(string tripId, int count, string seats = "")
        {
            // The count goes in both count arguments; seats is either empty or a query fragment
            // naming one seat and its deck.
            var held = await ViewModelLocator.Resolve<IGetSeatService>().GetSeatAllowAsync(tripId, count, count, seats, false);
            Assert.Equal("0", held.Status);
        }

        /// <summary>
        /// Holds only while the main page is a NavigationPage whose current page is bound to the
        /// passenger view model; otherwise a cast throws.
        /// </summary>
        private static PurchasePassengerViewModel PassengerPage() =>
            (PurchasePassengerViewModel)((NavigationPage)Application.Current.MainPage).CurrentPage.BindingContext;

        // The form filled for a one-way trip; returns the trips page.
        private static string SearchOneWay(Screen screen, string to, int days, int adults)
        {
            screen.Run("pick From Central Town");
            screen.Run("pick TO " + to);
            screen.Run($"date 1 {Day(days)}");
            screen.Run($"pick ADULT {adults}");
            return screen.Run("tap NEXT");
        }

        [Fact]
        public void SearchFormAlertsEachMistakeThenOpensTheTrips()
        {
            var screen = _app.StartApp();

            // An empty form is refused first for its locations.
            Assert.Contains("ALERT WARNING: Please select your locations", screen.Run("tap NEXT"));

            screen.Run("pick From Central Town");
            screen.Run("pick TO North Town");
            screen.Run($"date 1 {Day(3)}");
            // With locations and date set, zero adults is the next refusal.
            screen.Run("pick ADULT 0");
            Assert.Contains("ALERT WARNING: Minimum passenger is", screen.Run("tap NEXT"));

            screen.Run("pick ADULT 1");
            screen.Run("pick INFANT 1");
            screen.Run($"date 2 {Day(4)}");
            // With an infant on a one-way trip, date #2 is the infant's date of birth; four days
            // ahead is refused, and thirty days back is used next.
            Assert.Contains("ALERT WARNING: INFANT (0-2) 1Please select your Infant date of birth", screen.Run("tap NEXT"));
            screen.Run($"date 2 {Day(-30)}");

            // Return: date #2 is now the return date, before the departure.
            screen.Run("tap TWO-WAY");
            screen.Run("pick #3 North Town");
            screen.Run("pick #4 Central Town");
            screen.Run($"date 2 {Day(2)}");
            // The return date two days ahead falls before the departure three days ahead, and is
            // refused with this message.
            Assert.Contains("ALERT WARNING: Departure date cannot before today's date.", screen.Run("tap NEXT"));

            screen.Run($"date 2 {Day(4)}");
            var trips = screen.Run("tap NEXT");
            Assert.Contains("== PurchaseTripView ==", trips);
            // A two-way search gives the trips page a RETURN tab.
            Assert.Contains("tap: <RETURN>", trips);
            Assert.DoesNotContain("ERROR", trips);
        }

        [Fact]
        public async Task ChooseTripsListsTheRoutesTripsAndChecksTheChoice()
        {
            var screen = _app.StartApp();
            // Holds 28 seats on the 21:00 trip five days ahead, so the list below shows 4 left on
            // it.
            await Hold(TripId("CT-NT", 5, "2100"), 28);

            var trips = SearchOneWay(screen, "North Town", 5, 5);
            var date = DateTime.Today.AddDays(5).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
            // The placeholders and zero date are part of the row's text as laid out; the trip date
            // follows as dd-MMM-yyyy.
            Assert.Contains($"1. 30 | Number of seat | MYR 35.00 | from <From> to <To> , 00-Jan-0000 | {date} | Departure:<Time> | 08:00", trips);
            Assert.Contains($"2. 4 | Number of seat | MYR 45.00 | from <From> to <To> , 00-Jan-0000 | {date} | Departure:<Time> | 21:00", trips);

            Assert.Contains("ALERT WARNING: Please select a departure trip", screen.Run("tap NEXT"));
            screen.Run("select 2");
            // Trip 2 has 4 seats left for 5 adults and is refused; trip 1, with 30, is then
            // accepted.
            Assert.Contains("ALERT WARNING: Departure seats available", screen.Run("tap NEXT"));
            screen.Run("select 1");
            Assert.Contains("== PurchaseSeatView ==", screen.Run("tap NEXT"));
        }

        [Fact]
        public async Task ChooseSeatsShowsTheTakenSeatsAndNeedsOneSeatAPassenger()
        {
            var screen = _app.StartApp();
            // The other customer holds RC_0101 on deck 1, which the seat map shows as 1A with a
            // colour code of its own.
            await Hold(TripId("CT-NT", 6, "0800"), 1, "&SeatID=RC_0101&SeatDeck=1");
            SearchOneWay(screen, "North Town", 6, 2);
            screen.Run("select 1");

            var seats = screen.Run("tap NEXT");
            Assert.Contains("[1A]{FFEB3B} [1B]{651FFF} [1C]{651FFF}", seats);
            Assert.Contains("[10A]{651FFF} [10B]{651FFF} [10C]{651FFF}", seats);

            // Tapping the held 1A leaves its code as it was, while a free seat that is tapped
            // takes another code.
            Assert.Contains("[1A]{FFEB3B}", screen.Run("tap 1A"));
            Assert.Contains("[2A]{00E676}", screen.Run("tap 2A"));
            // Two passengers with one seat chosen are refused at CONFIRM.
            Assert.Contains("ALERT WARNING: Maximum seat you may select is", screen.Run("tap CONFIRM"));

            screen.Run("tap 2B");
            Assert.Contains("== PurchasePassengerView ==", screen.Run("tap CONFIRM"));
            // 2A and 2B reach the passenger page as RC_0201 and RC_0202.
            Assert.Equal(new[] { "RC_0201", "RC_0202" }, PassengerPage().DepartReturnSeatItemList[0].SeatSelected.Select(s => s.SeatID));
        }

        [Fact]
        public void PassengerDetailsAreCheckedThenHandedToTheConfirmPage()
        {
            var screen = _app.StartApp();
            SearchOneWay(screen, "North Town", 7, 1);
            screen.Run("select 1");
            screen.Run("tap NEXT");
            screen.Run("tap 3A");
            screen.Run("tap CONFIRM");

            // The name is left empty, the e-mail lacks a domain suffix and the contact number is
            // valid.
            screen.Run("type \"Your Name\" \"\"");
            screen.Run("type \"Email Address\" ann@example");
            screen.Run("type \"Contact Number\" 0123456789");
            var refused = screen.Run("tap Confirm Passenger Details");
            Assert.Contains("Please enter Name", refused);
            // The e-mail format message, as the app's resources word it.
            Assert.Contains("Please enter contact number with numeric character only", refused);
            Assert.Contains("== PurchasePassengerView ==", refused);

            screen.Run("type \"Your Name\" Ann Lee");
            screen.Run("type \"Email Address\" ann@example.com");
            // The values typed after the refusal are read back from the view model, with the
            // contact number kept from before.
            var passenger = PassengerPage();
            Assert.Equal(("Ann Lee", "ann@example.com", "0123456789"), (passenger.Name.Value, passenger.Email.Value, passenger.Contact.Value));
            var leg = Assert.Single(passenger.DepartReturnSeatItemList);
            Assert.Equal(TripId("CT-NT", 7, "0800"), leg.TripID);
            // The leg carries the adult count and the departure day searched for.
            Assert.Equal((1, DateTime.Today.AddDays(7)), (leg.DepartReturnItem.AdultCount, leg.DepartReturnItem.DepartDate));
            Assert.Equal("RC_0301", Assert.Single(leg.SeatSelected).SeatID);

            var confirm = screen.Run("tap Confirm Passenger Details");
            Assert.Contains("== PurchaseConfirmView ==", confirm);
            Assert.Contains("Seat No\n3A\n", confirm);
        }

        [Fact]
        public void ATripWithoutSeatChoiceGoesOnWithOneUnnamedSeatAPassenger()
        {
            var screen = _app.StartApp();
            // The child is picked before the search, so the trip seats 2 adults and 1 child, three
            // seats in all.
            screen.Run("pick CHILD 1");
            SearchOneWay(screen, "South Town", 8, 2);
            screen.Run("select 1");

            var seats = screen.Run("tap NEXT");
            Assert.Contains("Not available", seats);
            Assert.DoesNotContain("[1A]", seats);

            Assert.Contains("== PurchasePassengerView ==", screen.Run("tap CONFIRM"));
            var seated = PassengerPage().DepartReturnSeatItemList[0].SeatSelected;
            Assert.Equal(3, seated.Count);
            // Seats on a trip without seat choice have no deck, deck 0.
            Assert.All(seated, s => Assert.Equal(0, s.Deck));
        }

        [Fact]
        public void AReturnNeedsItsOwnTripAndSeats()
        {
            var screen = _app.StartApp();
            screen.Run("tap TWO-WAY");
            screen.Run("pick #1 Central Town");
            screen.Run("pick #2 North Town");
            screen.Run($"date 1 {Day(9)}");
            screen.Run("pick #3 North Town");
            screen.Run("pick #4 Central Town");
            // No return trip exists 90 days ahead, so the RETURN tab finds none.
            screen.Run($"date 2 {Day(90)}");
            screen.Run("tap NEXT");
            Assert.Contains("No Return Trip Found!", screen.Run("tap RETURN"));
            screen.Run("back");

            screen.Run($"date 2 {Day(10)}");
            screen.Run("tap NEXT");
            // Only the departure, the 21:00 trip on row 2, is chosen, and NEXT is refused until a
            // return trip is chosen too.
            screen.Run("select 2");
            Assert.Contains("ALERT WARNING: Please select a return trip", screen.Run("tap NEXT"));
            Assert.Contains("22:00", screen.Run("tap RETURN"));
            screen.Run("select 1");

            // The 21:00 coach has two decks; the return (09:00) has one.
            var seats = screen.Run("tap NEXT");
            Assert.Contains("[1A]{651FFF} [1B]{651FFF} [1C]{651FFF}", seats);
            Assert.Contains("[L1A]{651FFF} [L1B]{651FFF}", seats);
            screen.Run("tap L1A");
            // L1A covers the departure only; the return leg still has no seat.
            Assert.Contains("ALERT WARNING: Maximum seat you may select is", screen.Run("tap CONFIRM"));
            // The single-deck return bus has no L1A.
            Assert.DoesNotContain("[L1A]", screen.Run("tap RETURN"));
            screen.Run("tap 5A");

            Assert.Contains("== PurchasePassengerView ==", screen.Run("tap CONFIRM"));
            var legs = PassengerPage().DepartReturnSeatItemList;
            Assert.Equal(new[] { TripId("CT-NT", 9, "2100"), TripId("NT-CT", 10, "0900") }, legs.Select(l => l.TripID));
            // L1A on the 21:00 coach is RC_0101 on deck 2; 5A on the return is RC_0501 on deck 1.
            Assert.Equal((2, "RC_0101"), (legs[0].SeatSelected.Single().Deck, legs[0].SeatSelected.Single().SeatID));
            Assert.Equal((1, "RC_0501"), (legs[1].SeatSelected.Single().Deck, legs[1].SeatSelected.Single().SeatID));
        }
    }
}

/*
 * Tests of the TRACK tab's two searches, by passenger and by trip, against the fixture server's
 * GPS seed. The constructor alters the shared seed for each test: it sets a password holding
 * query-reserved characters and puts a short vehicle number first in the first motorcade. Dispose
 * undoes both and points the GPS address back at the fixture server. By-passenger tests first book
 * and pay a seat on the server's today over HTTP. They then fill the form and check the trip list
 * and the map link the app opens.
 */
using System;
using System.Linq;
using BrinoRen.Launcher;
using BrinoRen.Server;
using Xunit;

namespace BrinoRen.Tests
{
    [Collection("App")]
    public class TrackTabTests : IDisposable
    {
        private readonly AppFixture _app;
        private readonly string _password;
        /// <summary>
        /// A one-off vehicle, removed again by reference in Dispose.
        /// </summary>
        private readonly VehicleSeed _shortNumber = new VehicleSeed { VehNoF = "BRN1", SystemNo = "89999", Latitude = "0", Longitude = "0" };

        // The GPS password holds characters that a query reserves, and the fleet list starts with
        // a number shorter than a registration.
        public TrackTabTests(AppFixture app)
        {
            _app = app;
            var gps = _app.Server.Seed.Gps;
            _password = gps.Password;
            // In a query string, & splits a value and + reads as a space. This password therefore
            // only reaches the server intact if the app escapes it.
            gps.Password = "Gps&Local+2024";
            // Index 0 makes it the first vehicle the app reads from the fleet list.
            gps.Motorcades[0].Vehicles.Insert(0, _shortNumber);
        }

        public void Dispose()
        {
            _app.Server.Seed.Gps.Password = _password;
            _app.Server.Seed.Gps.Motorcades[0].Vehicles.Remove(_shortNumber);
            // Restores the GPS address after
            // ByPassengerWithTheGpsServerOutOfReachTellsOfTheLostConnection.
            GlobalSetting.Instance.GpsBaseAddress = _app.Server.BaseAddress;
        }

        // The server's today (Malaysian time).
        private static string Today => AppFixture.MalaysianToday.ToString("yyyy-MM-dd");

        /// <summary>
        /// Uses the device's local date, unlike Today. The window tests take offsets -2, 0 and 2
        /// from it.
        /// </summary>
        private static string Day(int offset) => DateTime.Today.AddDays(offset).ToString("yyyy-MM-dd");

        // Books and pays one seat on today's 08:00 Central Town -> North Town bus, over HTTP as
        // the app's purchase services make them: GetSeat, ConfirmSeat, UpdateSeat.
        private void BookPaidSeatToday(string name, string contact)
        {
            // Dashes are removed, so the trip id carries the date as yyyyMMdd.
            var trip = "CT-NT-" + Today.Replace("-", "") + "-0800";
            var block = (string)_app.Call("GetSeat", trip, $"RouteTypeDR=null&blockid=null&tripid={trip}&adultQty=1&SeatQty=1&SeatID=&SeatDeck=1&earlyBird=False")["BlockID"];
            // The name is escaped because it contains a space.
            var refNo = (string)_app.Call("ConfirmSeat", block, $"blockID={block}&discount=0&PassengerName={Uri.EscapeDataString(name)}&ContactNo={contact}&Email=null&InfantQty=0&infantDob=null&earlyBird=False&type=O")["ConfirmRefNo"];
            Assert.Equal("0", (string)_app.Call("UpdateSeat", block, $"blockID={block}&RefNo={refNo}")["Status"]);
        }

        // That passenger's track form, filled in.
        private Screen TrackPassengerToday(string name, string contact)
        {
            BookPaidSeatToday(name, contact);
            var screen = _app.StartApp();
            screen.Run("tab TRACK");
            screen.Run("tap BY PASSENGER");
            screen.Run("type #1 " + name);
            screen.Run("type #2 " + contact);
            // Sets the first date picker to the server's today, the date of the booked trip.
            screen.Run("date 1 " + Today);
            return screen;
        }

        [Fact]
        public void ByPassengerListsTheTripsAndOpensTheBusPosition()
        {
            var screen = TrackPassengerToday("Track Passenger", "0198765432");

            var list = screen.Run("tap NEXT");
            Assert.Contains("== TrackListView ==", list);
            // The booked 08:00 trip is listed with bus BRN1001, not the short BRN1 placed first in
            // the fleet.
            Assert.Contains("1. BRN1001 | Departure: | Central Town | 08:00 | Arrival: | North Town | 12:00", list);
            // Selecting the trip opens a map search at that bus's latitude and longitude.
            Assert.Contains("OPEN https://www.google.com/maps/search/?api=1&query=3.1390,101.6869", screen.Run("select 1"));
        }

        [Fact]
        public void ByPassengerWithTheGpsServerOutOfReachTellsOfTheLostConnection()
        {
            var screen = TrackPassengerToday("Track Unreached", "0191111111");
            // Changed after the booking, so the purchase succeeds and only the GPS calls fail.
            GlobalSetting.Instance.GpsBaseAddress = AppFixture.UnreachableAddress();

            var list = screen.Run("tap NEXT");
            Assert.Contains("ALERT ERROR: Unable to make connection with our server", list);
            Assert.Contains("== TrackListView ==", list);
            // The list view still opens, and selecting a row repeats the error.
            Assert.Contains("ALERT ERROR: Unable to make connection with our server", screen.Run("select 1"));
        }

        [Fact]
        public void ByTripListsTheBusesOnTheRouteAndOpensTheChosenOnesPosition()
        {
            var screen = _app.StartApp();
            screen.Run("tab TRACK");
            screen.Run("tap BY TRIP");
            screen.Run("pick #1 Central Town");
            screen.Run("pick #2 North Town");

            var list = screen.Run("tap NEXT");
            Assert.Contains("== TrackByTripListView ==", list);
            // The second bus on the route leaves at 21:00 and arrives at 01:00.
            Assert.Contains("2. BRN1002 | Departure: | Central Town | 21:00 | Arrival: | North Town | 01:00", list);
            Assert.Contains("OPEN https://www.google.com/maps/search/?api=1&query=4.5975,101.0901", screen.Run("select 2"));
        }

        [Fact]
        public void ByPassengerRejectsEmptyFieldsADateOutsideTheWindowAndAnUnknownPassenger()
        {
            var screen = _app.StartApp();
            screen.Run("tab TRACK");
            screen.Run("tap BY PASSENGER");

            var empty = screen.Run("tap NEXT");
            Assert.Contains("ALERT WARNING: Please make sure all the fields are not empty", empty);
            // The fields' own error lines, under each entry.
            Assert.Contains("\nPlease enter Name\n", empty);
            Assert.Contains("\nPlease enter contact number\n", empty);

            screen.Run("type #1 Nobody Here");
            screen.Run("type #2 0100000000");
            // Two days ahead falls outside the accepted date window.
            screen.Run("date 1 " + Day(2));
            Assert.Contains("ALERT WARNING: Please select a combination of location, date and time.", screen.Run("tap NEXT"));

            // Today is inside the window, so the form passes and the unknown name gets NO RECORD
            // while the app stays on TrackView.
            screen.Run("date 1 " + Day(0));
            var unknown = screen.Run("tap NEXT");
            Assert.Contains("ALERT WARNING: NO RECORD", unknown);
            Assert.Contains("== TrackView ==", unknown);
        }

        [Fact]
        public void ByTripRejectsNoLocationAndADateOutsideTheWindow()
        {
            var screen = _app.StartApp();
            screen.Run("tab TRACK");
            screen.Run("tap BY TRIP");
            // NEXT with neither location picked.
            Assert.Contains("ALERT WARNING: Please select your locations", screen.Run("tap NEXT"));

            screen.Run("pick #1 Central Town");
            screen.Run("pick #2 North Town");
            // Two days back also falls outside the window.
            screen.Run("date 1 " + Day(-2));
            var early = screen.Run("tap NEXT");
            Assert.Contains("ALERT WARNING: Please select a combination of location, date and time.", early);
            Assert.Contains("== TrackByTrip ==", early);
        }
    }
}

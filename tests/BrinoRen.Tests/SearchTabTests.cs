/*
 * End-to-end tests of the SEARCH tab. They drive a started app through text screen commands
 * against the fixture's local booking server. Each test first buys real bookings over HTTP with
 * BuyTickets. It then either searches for one by reference and name, or seeds the local history
 * table through OpenHistory and walks RECORD, the detail view, PRINT and CLEAR ALL. OpenHistory
 * empties the App.Conn table before seeding, so each history test sees only the rows it passes in.
 * Trips are dated a number of days after the server's Malaysian today, and each test uses its own
 * day offset.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BrinoRen.Launcher;
using BrinoRen.Models.TicketItem;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrinoRen.Tests
{
    /// <summary>
    /// Tests in the "App" collection share one AppFixture, and xUnit runs them one after another
    /// rather than in parallel.
    /// </summary>
    [Collection("App")]
    public class SearchTabTests
    {
        /// <summary>
        /// Entry placeholders, quotes included: the screen takes them this way in type commands and
        /// prints them this way, as the empty-field check shows.
        /// </summary>
        private const string RefField = "\"Please enter your reference no\"";
        private const string NameField = "\"Please enter your visa name\"";
        private readonly AppFixture _app;

        public SearchTabTests(AppFixture app) => _app = app;

        /// <summary>
        /// Day offsets count from the server's Malaysian date, not the device's local date.
        /// </summary>
        private static DateTime MalaysianToday => AppFixture.MalaysianToday;

        /// <summary>
        /// Invariant culture keeps English month abbreviations in the expected text whatever
        /// culture the device uses.
        /// </summary>
        private static string Day(int days) => MalaysianToday.AddDays(days).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);

        /// <summary>
        /// Every booking step must answer Status "0", so a failed server step stops the test at
        /// that step rather than at a later assertion.
        /// </summary>
        private JObject Call(string path, string hashOn, string query)
        {
            var answer = _app.Call(path, hashOn, query);
            Assert.Equal("0", (string)answer["Status"]);
            return answer;
        }

        /// <summary>A paid booking of two seats from Central Town (08:00, days from today), with one
        /// seat back (09:00) when returnDays is given: hold, confirm, pay, as the app's purchase services do.</summary>
        private (string RefNo, string BlockId, JArray Seats) BuyTickets(string name, int days, int? returnDays = null)
        {
            // The trip id is route, date as yyyyMMdd, then time; days = 21 gives the CT-NT trip 21
            // days after the Malaysian today at 0800.
            var depart = $"CT-NT-{MalaysianToday.AddDays(days):yyyyMMdd}-0800";
            // GetSeat holds two adult seats and returns the block id. Every later call uses that
            // id as its hash input and as the key of the booking.
            var block = (string)Call("GetSeat", depart, $"RouteTypeDR=null&blockid=null&tripid={depart}&adultQty=2&SeatQty=2&earlyBird=False")["BlockID"];
            // Shared by the one-way and return paths; each appends its own type.
            var confirm = $"blockID={block}&discount=0&PassengerName={name}&ContactNo=0123456789&Email=null&InfantQty=0&infantDob=null&earlyBird=False";
            if (returnDays == null)
            {
                // type=O confirms a one-way booking.
                var one = Call("ConfirmSeat", block, confirm + "&type=O");
                var refNo = (string)one["ConfirmRefNo"];
                // UpdateSeat with the confirmed reference marks the booking paid.
                Call("UpdateSeat", block, $"blockID={block}&RefNo={refNo}");
                return (refNo, block, (JArray)one["SeatDetails"]);
            }
            // Return trip id: NT-CT on the return day at 0900.
            var back = $"NT-CT-{MalaysianToday.AddDays(returnDays.Value):yyyyMMdd}-0900";
            // This second GetSeat adds one seat to the same block as the return leg
            // (routetypeDR=R). The booking then holds three seats: two out and one back.
            Call("GetSeat", back, $"blockid={block}&tripid={back}&routetypeDR=R&adultQty=1&SeatQty=1&earlyBird=False");
            // type=T confirms the outbound half. ConfirmReturnSeat then takes its reference as
            // refno, so both legs share one reference number.
            var first = Call("ConfirmSeat", block, confirm + "&type=T");
            var refNo2 = (string)first["ConfirmRefNo"];
            var second = Call("ConfirmReturnSeat", block, confirm + "&refno=" + refNo2);
            Call("UpdateSeat", block, $"blockID={block}&RefNo={refNo2}");
            // Outbound seats come first, then the return seat. Seats[0] and Seats[1] are the
            // outward seats and Seats[2] is the return, as FindATicketShowsItsDepartAndReturnTabs
            // expects.
            return (refNo2, block, new JArray(first["SeatDetails"].Concat(second["SeatDetails"])));
        }

        /// <summary>The history row PurchaseSummaryViewModel saves after a paid purchase.</summary>
        private static void SaveToHistory((string RefNo, string BlockId, JArray Seats) booking) =>
            App.Conn.SaveItemAsync(new TicketItem
            {
                ConfirmationNo = booking.RefNo, BookingNo = booking.RefNo, LockID = booking.BlockId, SeatNo = "", Date = "",
                PurchaseDate = DateTime.Today.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture), Destination = "", Time = "", TransactionNo = "T" + booking.RefNo
            }).Wait();

        /// <summary>
        /// Expected list text for one seat; callers prefix the row number and, where checked,
        /// append the price.
        /// </summary>
        private static string Row(JToken seat) => $"Booking Number | {seat["SeatTicketNo"]} | SELECT YOUR SEAT NO | {seat["SeatName"]} | TICKET PRICE";

        /// <summary>
        /// Starts the app, replaces the history table with the given bookings in order, and opens
        /// the SEARCH tab.
        /// </summary>
        private Screen OpenHistory(params (string, string, JArray)[] bookings)
        {
            var screen = _app.StartApp();
            // Clears rows left by earlier tests, which share the same App.Conn.
            App.Conn.DeleteAllItemAsync().Wait();
            foreach (var booking in bookings) SaveToHistory(booking);
            screen.Run("tab SEARCH");
            return screen;
        }

        /// <summary>
        /// The PDF for a booking goes to the public Downloads folder, named by its reference
        /// number.
        /// </summary>
        private static string Downloaded(string refNo) =>
            Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath, refNo + ".pdf");

        [Fact]
        public void FindATicketShowsItsDepartAndReturnTabs()
        {
            // Outbound 21 days ahead, return 23 days ahead.
            var booking = BuyTickets("Lee", 21, 23);
            var screen = _app.StartApp();
            screen.Run("tab SEARCH");
            screen.Run($"type {RefField} {booking.RefNo}");
            // The name is typed in lower case while the booking was made as "Lee", and the search
            // still has to find it.
            screen.Run($"type {NameField} lee");

            // "#2" taps the second SEARCH shown on the screen.
            var depart = screen.Run("tap SEARCH #2");
            Assert.Contains("Central Town To North Town", depart);
            Assert.Contains(Day(21), depart);
            Assert.Contains("08:00", depart);
            // Each outbound seat is listed with a price of 35.
            Assert.Contains("1. " + Row(booking.Seats[0]) + " | 35", depart);
            Assert.Contains("2. " + Row(booking.Seats[1]) + " | 35", depart);

            var back = screen.Run("tap RETURN");
            Assert.Contains("North Town To Central Town", back);
            Assert.Contains(Day(23), back);
            Assert.Contains("1. " + Row(booking.Seats[2]), back);
            // The RETURN tab lists only the return seat.
            Assert.DoesNotContain(Row(booking.Seats[0]), back);
        }

        // Empty fields show both messages and ask nothing; an unknown reference is "no record".
        [Fact]
        public void FindATicketWithEmptyFieldsOrAnUnknownReference()
        {
            var screen = _app.StartApp();
            screen.Run("tab SEARCH");

            var empty = screen.Run("tap SEARCH #2");
            // The empty reference shows as "" with its error line beneath it.
            Assert.Contains(RefField + ": \"\"\nReference Number\n", empty);
            Assert.Contains("Please enter Name", empty);
            Assert.DoesNotContain("ALERT", empty);

            // CR0000 is a reference the server has no booking for.
            screen.Run($"type {RefField} CR0000");
            screen.Run($"type {NameField} Lee");
            var unknown = screen.Run("tap SEARCH #2");
            Assert.Contains("ALERT WARNING: NO RECORD", unknown);
            Assert.Contains("Please enter your booking details", unknown);
        }

        [Fact]
        public void HistoryListsPurchasesNewestFirstAndOpensOne()
        {
            // Bought and saved older first; the record list must still number the newer booking 1.
            var older = BuyTickets("Lee", 26);
            var newer = BuyTickets("Tan", 27);
            var screen = OpenHistory(older, newer);

            var list = screen.Run("tap RECORD");
            Assert.Contains($"1. REF | {newer.RefNo} | Purchase Date", list);
            Assert.Contains($"2. REF | {older.RefNo} | Purchase Date", list);

            // Row 2 is the older booking, so its detail shows that booking's two seats.
            var detail = screen.Run("select 2");
            Assert.Contains("== HistoryDetailView ==", detail);
            Assert.Contains($"1. Booking Number | {older.Seats[0]["SeatTicketNo"]} | Central Town To North Town | {Day(26)} | 08:00", detail);
            Assert.Contains($"2. Booking Number | {older.Seats[1]["SeatTicketNo"]}", detail);
        }

        // On a device set to German, whose month abbreviations differ from the server's.
        [Fact]
        public void PrintAndPrintAllSaveThePdfToDownloadsAndOpenIt()
        {
            var booking = BuyTickets("Lee", 28);
            var file = Downloaded(booking.RefNo);
            File.Delete(file);
            // New threads use German formatting from here on. The finally block resets the culture
            // so later tests in the shared collection run with the default.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                var screen = OpenHistory(booking);
                screen.Run("tap RECORD");
                // Opens the booking's detail view.
                screen.Run("select 1");

                // Picks the second seat, so PRINT renders only that ticket.
                screen.Run("select 2");
                // PRINT writes the file to Downloads and opens it through a content URI that ends
                // in the file's full path.
                Assert.Contains("OPEN content://com.BeldeRia.BrinoRen.com.BeldeRia.BrinoRen.provider/root" + file, screen.Run("tap PRINT"));
                var one = File.ReadAllText(file);
                Assert.StartsWith("%PDF", one);
                // "/Count" in the PDF page tree gives the page count: one for a single ticket.
                Assert.Contains("/Count 1", one);

                Assert.Contains("OPEN content://", screen.Run("tap PRINT ALL"));
                // PRINT ALL overwrites the same file with both seats, two pages.
                Assert.Contains("/Count 2", File.ReadAllText(file));
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        // PRINT with no ticket chosen asks for one; a ticket dated before the server's date has
        // expired, for PRINT and PRINT ALL alike, and nothing is saved.
        [Fact]
        public void PrintWithNoTicketSelectedOrAnExpiredTicket()
        {
            // The detail view is open but no ticket is picked before PRINT.
            var screen = OpenHistory(BuyTickets("Lee", 29));
            screen.Run("tap RECORD");
            screen.Run("select 1");
            Assert.Contains("ALERT WARNING: Please select Evdaren Ticket Bus and Evdaren Train", screen.Run("tap PRINT"));

            // DaysBack = 1 lets the seed server sell a trip dated yesterday. The finally block
            // puts it back even if the purchase fails.
            _app.Server.Seed.DaysBack = 1;
            (string, string, JArray) past;
            try { past = BuyTickets("Lee", -1); }
            finally { _app.Server.Seed.DaysBack = 0; }
            // Deleted first, so the File.Exists check at the end shows that this run saved
            // nothing.
            File.Delete(Downloaded(past.Item1));
            screen = OpenHistory(past);
            screen.Run("tap RECORD");
            screen.Run("select 1");
            // The second select picks the expired ticket inside the detail view.
            screen.Run("select 1");

            const string expired = "ALERT WARNING: Your ticket has expired. Please make a purchase again";
            Assert.Contains(expired, screen.Run("tap PRINT"));
            Assert.Contains(expired, screen.Run("tap PRINT ALL"));
            Assert.False(File.Exists(Downloaded(past.Item1)));
        }

        [Fact]
        public async System.Threading.Tasks.Task ClearHistoryAsksFirstThenEmptiesTheList()
        {
            var booking = BuyTickets("Lee", 30);
            var screen = OpenHistory(booking);
            screen.Run("tap RECORD");

            // The first tap only asks; the booking is still listed.
            var asked = screen.Run("tap CLEAR ALL");
            Assert.Contains("ALERT WARNING: Clear all history?", asked);
            Assert.Contains($"1. REF | {booking.RefNo}", asked);

            // Tapping CLEAR ALL again while the question is shown carries it out.
            var cleared = screen.Run("tap CLEAR ALL");
            Assert.Contains("No PDF printed\n(empty list)", cleared);
            // The stored table is empty too, not only the screen list.
            Assert.Empty(await App.Conn.GetItemsGroupOrderByDescAsync());
        }
    }
}

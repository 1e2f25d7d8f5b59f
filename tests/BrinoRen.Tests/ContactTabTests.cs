/*
 * Checks the Contact tab: its contacts grouped by department, the detail page of one contact, and
 * dialing a tapped number.
 */
using Xunit;

namespace BrinoRen.Tests
{
    [Collection("App")]
    public class ContactTabTests
    {
        private readonly AppFixture _app;

        public ContactTabTests(AppFixture app) => _app = app;

        [Fact]
        public void ContactsAreGroupedByDepartmentUnderTheVersionLine()
        {
            var screen = _app.StartApp().Run("tab Contact");

            Assert.Contains("App Version 1.0", screen);
            // Numbering runs on across groups, 1 and 2 under TICKETING and then 3 under CUSTOMER
            // SERVICE; [^\n]* lets the rest of each entry's line vary.
            Assert.Matches(@"-- TICKETING\s+1\. CENTRAL COUNTER[^\n]*\s+2\. NORTH COUNTER[^\n]*\s+-- CUSTOMER SERVICE\s+3\. HELP DESK", screen);
        }

        [Fact]
        public void DetailShowsTheContactWithItsNumbersAndMap()
        {
            var screen = _app.StartApp();
            screen.Run("tab Contact");

            var detail = screen.Run("select 1");

            Assert.Contains("CENTRAL COUNTER", detail);
            Assert.Contains("ticketing@brinoren.example", detail);
            Assert.Contains("tap: <0500000001>", detail);
            Assert.Contains("tap: <0500000002>", detail);
            // Only two of the numbers are offered as taps; the third shows as a plain line.
            Assert.Contains("\n0500000003\n", detail);
            Assert.Contains("map: CENTRAL COUNTER, NO 1, MAIN ROAD, CENTRAL TOWN, 10000", detail);
        }

        [Fact]
        public void TappingANumberDialsIt()
        {
            var screen = _app.StartApp();
            screen.Run("tab Contact");
            screen.Run("select 2");

            // A tapped number opens a tel: address.
            Assert.Contains("OPEN tel:0500000004", screen.Run("tap 0500000004"));
        }
    }
}

/*
 * Tests of the start-up version check, the maintenance flag, the loading of the From/TO pickers,
 * and failures reaching the server. Each test changes the fixture server's seeded version record,
 * or the app's GlobalSetting addresses and secret, then starts the app and reads the alerts it
 * shows. Dispose runs after each test and restores the seeded version, the two Settings flags and
 * the client secret. The shared fixture therefore starts the next test without an update or
 * maintenance alert.
 */
using System;
using BrinoRen.Helpers;
using BrinoRen.Launcher;
using Xunit;

namespace BrinoRen.Tests
{
    [Collection("App")]
    public class ServerJobsTests : IDisposable
    {
        /// <summary>
        /// The update alert's text, followed by its buttons in brackets.
        /// </summary>
        private const string UpdateAlert = "ALERT NEW VERSION: There are new update [YES | NO]";
        private const string LostConnection = "Unable to make connection with our server";
        private readonly AppFixture _app;

        public ServerJobsTests(AppFixture app) => _app = app;

        // The seed's version (the app's own, 1.0) and the app's flags back for the next test.
        public void Dispose()
        {
            SetVersion("1.0", false, false);
            // These flags are reset as well, because a forced-update case leaves IsForceUpdate
            // true.
            Settings.IsForceUpdate = Settings.IsUpdating = false;
            // Undoes the wrong secret set in
            // WrongHashIsRefusedAndShownAsUnauthorisedWithLostConnection.
            GlobalSetting.Instance.ClientSecret = _app.Server.Seed.ClientSecret;
        }

        private void SetVersion(string android, bool force, bool updating)
        {
            _app.Server.Seed.Version.VersionNumberAndroid = android;
            _app.Server.Seed.Version.ForceUpdate = force;
            _app.Server.Seed.Version.IsUpdating = updating;
        }

        [Fact]
        public void StartWithAVersionNewerByMoreThanThresholdForcesTheUpdateAndYesOpensTheStore()
        {
            // 1.5 against the app's 1.0 is a step of 0.5. That forces the update with ForceUpdate
            // false, while 1.1 (a step of 0.1) only offers it in VersionCheckBranches.
            SetVersion("1.5", false, false);
            var screen = _app.StartApp();

            Assert.Contains(UpdateAlert, screen.Show());
            // YES opens the app's store page.
            Assert.Contains("OPEN market://details/?id=com.BeldeRia.BrinoRen", screen.Run("tap YES"));
        }

        // ForceUpdate forces even a small step; a small step only offers it; IsUpdating tells of
        // maintenance instead.
        [Theory]
        [InlineData("1.1", true, false, UpdateAlert, true)]
        [InlineData("1.1", false, false, UpdateAlert, false)]
        [InlineData("1.5", false, true, "ALERT BrinoRen is under maintenance: Updating... [BACK TO MENU]", false)]
        public void VersionCheckBranches(string android, bool force, bool updating, string alert, bool forced)
        {
            // Only the first row, with ForceUpdate true, leaves IsForceUpdate set after start.
            SetVersion(android, force, updating);
            Assert.Contains(alert, _app.StartApp().Show());
            Assert.Equal(forced, Settings.IsForceUpdate);
        }

        // A version that is not a plain number ends the check: the language switch still works.
        [Fact]
        public void StartWithAVersionThatIsNotANumberLeavesTheLanguageSwitchWorking()
        {
            // "1.0.1" has two dots and is not read as a number, so the check stops without an
            // error alert.
            SetVersion("1.0.1", false, false);
            var screen = _app.StartApp();

            Assert.DoesNotContain("ERROR", screen.Show());
            // Chinese tab titles show that the switch took effect.
            Assert.Contains("tabs: [购票]", screen.Run("tap 中"));
        }

        [Fact]
        public void UnderMaintenanceNextTellsOfItInsteadOfListingTrips()
        {
            // The version matches, so start shows no update alert; the maintenance flag only shows
            // once NEXT is tapped.
            SetVersion("1.0", false, true);
            var screen = _app.StartApp();
            screen.Run("pick From Central Town");
            screen.Run("pick TO North Town");

            var next = screen.Run("tap NEXT");
            Assert.Contains("ALERT BrinoRen is under maintenance", next);
            // The trip list view is never opened.
            Assert.DoesNotContain("PurchaseTripView", next);
        }

        [Fact]
        public void PurchaseFromPickerLoadsAndChoosingFromFillsTo()
        {
            var screen = _app.StartApp();

            // TO is empty until From is chosen.
            Assert.Contains("picker #1 \"From\": -   (Central Town | North Town | South Town)", screen.Show());
            Assert.Contains("picker #2 \"TO\": -   (North Town | South Town)", screen.Run("pick From Central Town"));
            // The TO list holds the destinations served from the chosen From, not every other
            // town: North Town offers only Central Town.
            Assert.Contains("picker #2 \"TO\": -   (Central Town)", screen.Run("pick From North Town"));
        }

        [Fact]
        public void LostConnectionThenRetryLoadsTheListsOnceTheServerIsBack()
        {
            // Points booking calls at an address nothing answers.
            GlobalSetting.Instance.BookingBaseAddress = AppFixture.UnreachableAddress();
            var screen = Screen.Start();

            var lost = screen.Show();
            Assert.Contains(LostConnection, lost);
            // The From picker loads empty when the lists cannot be fetched.
            Assert.Contains("picker #1 \"From\": -   ()", lost);

            GlobalSetting.Instance.BookingBaseAddress = _app.Server.BaseAddress;
            // Tapping the lost-connection message retries, now against the real server address.
            var back = screen.Run("tap " + LostConnection);
            Assert.Contains("(Central Town | North Town | South Town)", back);
            Assert.DoesNotContain(LostConnection, back);
        }

        [Fact]
        public void WrongHashIsRefusedAndShownAsUnauthorisedWithLostConnection()
        {
            // A wrong secret makes the request hashes fail on the server. The app then shows both
            // the unauthorised alert and the lost-connection message.
            GlobalSetting.Instance.ClientSecret = "wrong";
            var screen = _app.StartApp().Show();

            Assert.Contains("ALERT ERROR: You are not authorized to use the service", screen);
            Assert.Contains(LostConnection, screen);
        }
    }
}

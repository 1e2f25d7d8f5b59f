using System;
using BrinoRen.Launcher;
using BrinoRen.Server;
using Xunit;

// One app at a time: Xamarin.Forms keeps the running application in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrinoRen.Tests
{
    /// <summary>
    /// The replacement server on a free loopback port, with the app's settings pointed at it.
    /// </summary>
    public class AppFixture : IDisposable
    {
        public ReplacementServer Server { get; } = ReplacementServer.Start();

        public AppFixture()
        {
            GlobalSetting.Instance.BookingBaseAddress = Server.BaseAddress;
            GlobalSetting.Instance.GpsBaseAddress = Server.BaseAddress;
        }

        /// <summary>
        /// Starts the app as the launcher does: MainActivity.OnCreate on the one UI thread.
        /// </summary>
        public Screen StartApp()
        {
            GlobalSetting.Instance.BookingBaseAddress = Server.BaseAddress;
            GlobalSetting.Instance.GpsBaseAddress = Server.BaseAddress;
            return Screen.Start();
        }

        public void Dispose() => Server.Dispose();
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}

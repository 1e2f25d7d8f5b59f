using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using BrinoRen.Launcher;
using BrinoRen.Server;
using Newtonsoft.Json.Linq;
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

        // Asia/Kuala_Lumpur keeps UTC+8 all year.
        public static DateTime MalaysianToday => DateTime.UtcNow.AddHours(8).Date;

        /// <summary>
        /// Calls the booking server directly, signed as the app signs it: operator code and the MD5
        /// of client id, secret, hashOn and the server's date.
        /// </summary>
        public JObject Call(string path, string hashOn, string query)
        {
            var seed = Server.Seed;
            var hash = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(
                seed.ClientId + seed.ClientSecret + hashOn + MalaysianToday.ToString("yyyyMMdd", CultureInfo.InvariantCulture)))).ToLowerInvariant();
            return JObject.Parse(Http.GetStringAsync($"{Server.BaseAddress}{path}?operatorcode={seed.ClientId}&hashcode={hash}&{query}").Result);
        }

        /// <summary>A loopback address where nothing listens.</summary>
        public static string UnreachableAddress()
        {
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            return $"http://127.0.0.1:{port}/";
        }

        private static readonly HttpClient Http = new HttpClient();

        public void Dispose() => Server.Dispose();
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}

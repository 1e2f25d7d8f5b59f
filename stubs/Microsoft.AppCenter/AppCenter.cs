// Stand-in for Microsoft.AppCenter (not served on NuGet): App starts it with Analytics and Crashes.
// Headless, nothing is sent; Start records the secret and the services.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static string _appSecret;
        private static readonly List<Type> _services = new List<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            lock (_services)
            {
                _appSecret = appSecret;
                foreach (var service in services)
                    if (!_services.Contains(service))
                        _services.Add(service);
            }
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    // Named only as a service type passed to AppCenter.Start.
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    // Named only as a service type passed to AppCenter.Start.
    public static class Crashes
    {
    }
}

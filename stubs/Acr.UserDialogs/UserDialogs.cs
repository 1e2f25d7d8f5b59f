// Stand-in for Acr.UserDialogs (not served on NuGet): headless, an alert prints an ALERT line and is
// acknowledged at once.
using System;
using System.Threading.Tasks;
using Android.App;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }

        public static void Init(Activity activity) { Instance = new UserDialogsImpl(); }
    }

    class UserDialogsImpl : IUserDialogs
    {
        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            Console.WriteLine($"ALERT {title}: {message}");
            return Task.CompletedTask;
        }
    }
}

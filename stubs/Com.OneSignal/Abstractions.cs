// Stand-in for Com.OneSignal.Abstractions (not served on NuGet): the types App's init chain and
// opened-handler name.
namespace Com.OneSignal.Abstractions
{
    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
    }

    public class OSNotification
    {
        public OSNotificationPayload payload;
    }

    public class OSNotificationPayload
    {
        public string title;
        public string body;
    }
}

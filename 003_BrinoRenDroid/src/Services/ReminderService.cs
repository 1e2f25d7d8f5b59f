using Android.App;
using Android.Content;
using Android.OS;

namespace BrinoRen.Droid.Services
{
    /// <summary>
    /// Started by the alarm NotificationService.SetReminder sets: posts the departure reminder
    /// from the intent's title, message and time extras.
    /// </summary>
    [Service]
    public class ReminderService : Android.App.Service
    {
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            Notification.Builder builder = new Notification.Builder(this)
                .SetAutoCancel(true)
                .SetContentTitle(intent.GetStringExtra("title"))
                .SetContentText(intent.GetStringExtra("message") + " " + intent.GetStringExtra("time"))
                .SetSmallIcon(Resource.Drawable.notification_icon)
                .SetDefaults(NotificationDefaults.All);

            var notificationManager = GetSystemService(NotificationService) as NotificationManager;
            notificationManager.Notify(startId, builder.Build());

            return StartCommandResult.NotSticky;
        }
    }
}

// NotificationService imports this namespace too.
namespace BrinoRen.Droid.Service
{
}

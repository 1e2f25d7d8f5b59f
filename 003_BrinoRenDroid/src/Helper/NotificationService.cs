/*
 * Builds and posts local Android notifications and schedules reminder alarms, getting system
 * services through the current Forms context cast to MainActivity. GenerateNotification picks a
 * small icon from a numeric code, puts the message in a big-text style and posts it under an ID
 * taken from the time of day. SetReminder works out a delay before a departure time and registers
 * a one-shot alarm that starts ReminderService with the title, message and departure time as
 * extras.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Widget;
using System;
using System.Threading.Tasks;
using BrinoRen.Droid.Activities;
using BrinoRen.Droid.Service;
using BrinoRen.Droid.Services;
using BrinoRen.Helpers;
using Plugin.Permissions.Abstractions;
using Permission = Plugin.Permissions.Abstractions.Permission;
using Acr.UserDialogs;
using BrinoRen.Models.PaymentItem;
using Xamarin.Forms;
using Com.Norvevo;
using Plugin.CurrentActivity;

namespace BrinoRen.Droid.Helper
{
    public class NotificationService : INotificationService
    {
        public async Task GenerateNotification(string title, string msg, int notificationID, int iconUse)
        {
            var activity = Forms.Context as MainActivity;
            await Task.Delay(100);


            int icon = 0;
            // Codes 1 and 2 select specific drawables; any other value, including 0 or a negative
            // number, falls back to the app icon.
            switch (iconUse)
            {
                case 1:
                    icon = Resource.Drawable.notification_evdaren_notification;
                    break;
                case 2:
                    icon = Resource.Drawable.notification_icon;
                    break;
                default:
                    icon = Resource.Drawable.Icon;
                    break;
            }

            // The builder never sets content text, so the message is shown only through this
            // big-text style when the notification is expanded, with the title repeated as the
            // summary line.
            var style = new Notification.BigTextStyle();
            style.BigText(msg);
            style.SetSummaryText(title);


            Notification.Builder builder = new Notification.Builder(activity)
                .SetPriority(Notification.PriorityHigh)
                .SetVisibility(NotificationVisibility.Private)
                .SetAutoCancel(true)
                .SetContentTitle(title)
                .SetSmallIcon(icon)
                .SetCategory(Notification.CategoryMessage)
                .SetStyle(style)
                .SetDefaults(NotificationDefaults.All);


            // The ID is the time of day as digits, e.g. 14:05:09 becomes "140509" and then 140509;
            // it stays between 0 and 235959, so Convert.ToInt32 cannot overflow.
            string NewId = DateTime.Now.ToString("HHmmss");


            var notificationManager = activity.GetSystemService(Android.Content.Context.NotificationService) as NotificationManager;

            notificationManager.Notify(Convert.ToInt32(NewId), builder.Build());

        }



        public void SetReminder(DateTime departureTime, string title, string msg)
        {
            var activity = Forms.Context as MainActivity;
            var reminderService = new ReminderService();

            TimeSpan t = departureTime - DateTime.Now;
            if (t.Ticks > 0)
            {
                // The alarm fires two hours before departure: a departure three hours away fires
                // in one hour, while one 90 minutes away gives a negative span that is replaced by
                // 20 seconds. Departures already past schedule nothing.
                t = departureTime.AddHours(-2) - DateTime.Now;
                if (t.Ticks<0)
                {
                    t= TimeSpan.FromSeconds(20);
                }
                // form intent with the time span before the intent is to be fired
                Intent intent = new Intent(activity, reminderService.GetType());
                intent.PutExtra("title", title);
                intent.PutExtra("message", msg);
                intent.PutExtra("time", departureTime.ToString("HH:mm"));
                // Request code 10 with UpdateCurrent produces the same PendingIntent on every
                // call, so a new reminder replaces any pending one along with its extras.
                PendingIntent pendingIntent = PendingIntent.GetService(activity, 10, intent, PendingIntentFlags.UpdateCurrent);

                AlarmManager alarmManager = (AlarmManager)activity.GetSystemService(Context.AlarmService);
                // ElapsedRealtime counts from boot, so the delay is unaffected by wall-clock
                // changes, but this alarm type does not wake a sleeping device.
                alarmManager.Set(AlarmType.ElapsedRealtime, SystemClock.ElapsedRealtime() + (long)t.TotalMilliseconds, pendingIntent);
            }
        }
    }
}

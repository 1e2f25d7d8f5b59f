// Stand-in for Android.App of Xamarin.Android (not served on NuGet): headless activities, services,
// notifications (printed as NOTIFY lines) and alarms (kept, for the caller to fire).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// Imitates Android's app classes without a device: activities start synchronously inside the
    /// caller, most notification settings are dropped, Notify prints instead of posting, and alarms
    /// are only stored.
    /// </summary>
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        // The last activity started for a result; it answers through DispatchActivityResult.
        public Intent ResultIntent { get; private set; }
        public int ResultRequestCode { get; private set; }

        public Intent Intent { get; set; }

        Activity caller;
        Result resultCode = Result.Canceled;
        Intent resultData;

        // An intent naming an activity class starts that activity; its result comes back to this
        // one when it finishes.
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            ResultIntent = intent;
            ResultRequestCode = requestCode;
            if (intent.Component != null && typeof(Activity).IsAssignableFrom(intent.Component))
            {
                // Unlike Android, which launches the activity later, the new instance is created
                // and its OnCreate runs here with a null bundle, before StartActivityForResult
                // returns.
                var started = (Activity)Activator.CreateInstance(intent.Component);
                started.Intent = intent;
                started.caller = this;
                started.OnCreate(null);
            }
        }

        public void SetResult(Result resultCode, Intent data)
        {
            this.resultCode = resultCode;
            resultData = data;
        }

        // As on Android, the result reaches the caller after the current work on the main thread.
        public virtual void Finish()
        {
            var to = caller;
            caller = null;
            if (to == null) return;
            var context = System.Threading.SynchronizationContext.Current;
            if (context != null) context.Post(_ => to.DispatchActivityResult(to.ResultRequestCode, resultCode, resultData), null);
            else to.DispatchActivityResult(to.ResultRequestCode, resultCode, resultData);
        }

        // What Android does when the activity started for a result finishes.
        public void DispatchActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public enum StartCommandFlags { Redelivery = 1, Retry = 2 }
    public enum StartCommandResult { NotSticky = 2, Sticky = 1, RedeliverIntent = 3 }

    // Declares a service to Android (its manifest entry).
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    public abstract class Service : Context
    {
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
    }

    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }

    public class Notification : Java.Lang.Object
    {
        public const int PriorityHigh = 1;
        public const string CategoryMessage = "msg";
        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";
        public const string ExtraBigText = "android.bigText";

        public Bundle Extras { get; } = new Bundle();

        public abstract class Style : Java.Lang.Object
        {
            internal abstract void Apply(Bundle extras);
        }

        public class BigTextStyle : Style
        {
            string bigText;
            public BigTextStyle BigText(string cs) { bigText = cs; return this; }
            public BigTextStyle SetSummaryText(string cs) => this;
            internal override void Apply(Bundle extras) => extras.PutString(ExtraBigText, bigText);
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            Style style;

            public Builder(Context context) { }
            /// <summary>
            /// Priority, visibility, auto-cancel, icon, category and defaults are ignored here,
            /// while Android's builder applies them; only title, text and big-text style reach the
            /// notification.
            /// </summary>
            public Builder SetPriority(int pri) => this;
            public Builder SetVisibility(NotificationVisibility visibility) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetContentTitle(string title) { n.Extras.PutString(ExtraTitle, title); return this; }
            public Builder SetContentText(string text) { n.Extras.PutString(ExtraText, text); return this; }
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetCategory(string category) => this;
            public Builder SetStyle(Style style) { this.style = style; return this; }
            public Builder SetDefaults(NotificationDefaults defaults) => this;
            public Notification Build() { style?.Apply(n.Extras); return n; }
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification)
        {
            // The id is ignored and nothing is posted, so a second Notify with the same id prints
            // again rather than replacing the first as on Android.
            var e = notification.Extras;
            Console.WriteLine($"NOTIFY {e.GetString(Notification.ExtraTitle)}: {e.GetString(Notification.ExtraText) ?? e.GetString(Notification.ExtraBigText)}");
        }
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x8000000 }

    public class PendingIntent : Java.Lang.Object
    {
        static readonly List<PendingIntent> all = new List<PendingIntent>();
        static int startId;

        readonly int requestCode;
        PendingIntent(int requestCode, Intent intent) { this.requestCode = requestCode; Intent = intent; }

        internal Intent Intent { get; }

        // The same request code and service give the same PendingIntent; UpdateCurrent replaces its extras.
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (all)
            {
                var p = all.Find(x => x.requestCode == requestCode && x.Intent.Component == intent.Component && x.Intent.Action == intent.Action);
                if (p == null)
                {
                    all.Add(p = new PendingIntent(requestCode, new Intent(context, intent.Component)));
                    p.Intent.ReplaceExtras(intent);
                }
                else if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
                    p.Intent.ReplaceExtras(intent);
                return p;
            }
        }

        // Starts the service the intent names, as Android does when the PendingIntent fires.
        public void Send()
        {
            // Each Send creates a fresh service and calls its OnCreate, whereas Android reuses a
            // running service and calls only OnStartCommand again.
            var service = (Service)Activator.CreateInstance(Intent.Component);
            service.OnCreate();
            service.OnStartCommand(Intent, 0, System.Threading.Interlocked.Increment(ref startId));
        }
    }

    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    public class AlarmManager : Java.Lang.Object
    {
        public class Alarm
        {
            public AlarmType Type { get; internal set; }
            public long TriggerAtMillis { get; internal set; }
            public PendingIntent Operation { get; internal set; }
        }

        // The alarms set and not replaced; firing one is Operation.Send().
        public static readonly List<Alarm> Alarms = new List<Alarm>();

        // Setting an alarm for a PendingIntent that already has one replaces it.
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            lock (Alarms)
            {
                Alarms.RemoveAll(a => a.Operation == operation);
                Alarms.Add(new Alarm { Type = type, TriggerAtMillis = triggerAtMillis, Operation = operation });
            }
        }
    }
}

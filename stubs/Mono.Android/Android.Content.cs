// Stand-in for Android.Content of Xamarin.Android (not served on NuGet): contexts and intents, headless
// (starting an activity prints the address it opens).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;

namespace Android.Content
{
    /// <summary>
    /// Imitates Android's Context and Intent without a device: ApplicationContext is the context
    /// itself, each GetSystemService call builds a new manager, and StartActivity only prints.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string AlarmService = "alarm";
        public const string ConnectivityService = "connectivity";

        public virtual Context ApplicationContext => this;
        public virtual string PackageName => AppManifest.Package;

        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            NotificationService => new NotificationManager(),
            AlarmService => new AlarmManager(),
            ConnectivityService => new Android.Net.ConnectivityManager(),
            _ => null
        };

        public virtual void StartActivity(Intent intent)
        {
            // Android would launch the named activity; here none is created, even for an intent
            // naming an activity class.
            Console.WriteLine("OPEN " + (intent.Data?.ToString() ?? intent.Component?.FullName));
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        ClearWhenTaskReset = 0x80000,
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, Type type) { Component = type; }

        public string Action { get; }
        public Type Component { get; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v : null;
        internal void ReplaceExtras(Intent from) { extras.Clear(); foreach (var e in from.extras) extras[e.Key] = e.Value; }

        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
    }
}

namespace Android.Content.PM
{
    // The app only imports this namespace.
    static class Namespace { }
}

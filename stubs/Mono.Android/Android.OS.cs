// Stand-in for Android.OS of Xamarin.Android (not served on NuGet): bundles, the clock, and the public
// storage folders (real folders under the system temp folder).
using System.Collections.Generic;

namespace Android.OS
{
    public interface IBinder { }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public void PutString(string key, string value) { values[key] = value; }
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v : null;
    }

    public static class SystemClock
    {
        // Milliseconds since the machine started.
        public static long ElapsedRealtime() => System.Environment.TickCount64;
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-storage", type);
            System.IO.Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }
    }
}

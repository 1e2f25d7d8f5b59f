// Stand-in for Android.Net, Android.Widget, Android.Webkit and the support library's FileProvider of
// Xamarin.Android (not served on NuGet): headless (a toast prints a TOAST line).
using System;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string value;
        Uri(string value) { this.value = value; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => value;
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Console.WriteLine("TOAST " + text);
    }
}

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute { }
}

namespace Android.Support.V4.App
{
    // The app only imports this namespace.
    static class Namespace { }
}

namespace Android.Support.V4.Content
{
    public class FileProvider : Java.Lang.Object
    {
        // A content address for the file; the authority must be one the manifest declares.
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var declared = AppManifest.Authorities;
            if (declared != null && !declared.Contains(authority))
                throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            return Android.Net.Uri.Parse("content://" + authority + "/root" + file.AbsolutePath.Replace('\\', '/'));
        }
    }
}

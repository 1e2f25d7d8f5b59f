// Stand-in for Android.Net (Uri, the connectivity state), Android.Widget, Android.Webkit and the support library's FileProvider of
// Xamarin.Android (not served on NuGet): headless (a toast prints a TOAST line, a web view loading an
// address a WEB line).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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

    // The machine's own network state stands for the device's: connected while an interface is up
    // (loopback counts, as the replacement servers listen there).
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo =>
            System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                .Any(i => i.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up
                    || i.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback) ? new NetworkInfo() : null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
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

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebView : Java.Lang.Object
    {
        // Every web view created, in order.
        public static readonly List<WebView> Created = new List<WebView>();

        readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();

        public WebView(Context context) { lock (Created) Created.Add(this); }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => interfaces[interfaceName] = obj;

        public void LoadUrl(string url)
        {
            Url = url;
            Console.WriteLine("WEB " + url);
        }

        // What the page's script `name.method(args)` does: calls the [JavascriptInterface] method
        // exported under that name on the interface added as name; a script error otherwise.
        public void RunScript(string interfaceName, string method, params object[] args)
        {
            var target = Settings.JavaScriptEnabled && interfaces.TryGetValue(interfaceName, out var o) ? o : null;
            var call = target?.GetType().GetMethods().FirstOrDefault(m => m.IsDefined(typeof(JavascriptInterfaceAttribute))
                && m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == method);
            if (call == null) throw new InvalidOperationException($"TypeError: {interfaceName}.{method} is not a function");
            call.Invoke(target, args);
        }
    }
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

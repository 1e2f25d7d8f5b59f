// Stand-in for Android.Runtime of Xamarin.Android (not served on NuGet): the binding attributes and
// the app manifest (read from AndroidManifest.xml next to the app, as Android reads the package's).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) : this(name) { Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    static class AppManifest
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        static readonly XDocument doc = Load();

        static XDocument Load()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            return File.Exists(path) ? XDocument.Load(path) : null;
        }

        public static string Package => (string)doc?.Root.Attribute("package")
            ?? Assembly.GetEntryAssembly()?.GetName().Name.ToLowerInvariant();

        // Authorities of the declared providers, or null when the app has no manifest.
        public static string[] Authorities => doc?.Descendants("provider")
            .SelectMany(p => ((string)p.Attribute(A + "authorities") ?? "").Split(';'))
            .Select(a => a.Replace("${applicationId}", Package)).ToArray();
    }
}

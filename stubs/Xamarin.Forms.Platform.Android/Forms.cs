// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init (not served on NuGet): sets up the
// Xamarin.Forms core headless. The platform services run on the thread Init is called on (its
// SynchronizationContext is the UI queue); opened addresses are printed as OPEN lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Android.Content.Context Context { get; private set; }

        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new Platform.Android.HeadlessPlatformServices(SynchronizationContext.Current);
            Device.Info = new Platform.Android.HeadlessDeviceInfo();
            // The idiom is fixed to Phone in this stub, whereas Xamarin.Forms on Android chooses
            // Tablet or Phone from the device's screen width.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, Platform.Android.PropertiesDeserializer>();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    // Device.PlatformServices headless.
    public class HeadlessPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly SynchronizationContext ui;
        readonly int uiThread = Environment.CurrentManagedThreadId;

        internal HeadlessPlatformServices(SynchronizationContext ui) { this.ui = ui; }

        public bool IsInvokeRequired => Environment.CurrentManagedThreadId != uiThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub, while the Android platform reports the system's dark or light
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            if (ui != null) ui.Post(_ => action(), null);
            else action();
        }

        public Ticker CreateTicker() => new HeadlessTicker(this);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Header => 14,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            NamedSize.Caption => 12,
            _ => 14
        };

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();

        public void OpenUriAction(Uri uri)
        {
            // This stub only prints the address; the Android platform starts an activity to view
            // it.
            Console.WriteLine("OPEN " + uri);
        }

        // Runs the callback on the UI thread every interval until it returns false.
        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            BeginInvokeOnMainThread(async () => { do await Task.Delay(interval); while (callback()); });

        public void QuitApplication() => Console.WriteLine("QUIT");

        // No native views: a view measures as one line of text.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 320), Math.Min(heightConstraint, 20)));
    }

    // Drives animations from the UI thread, a frame every 16 ms while enabled.
    internal class HeadlessTicker : Ticker
    {
        readonly HeadlessPlatformServices services;
        int generation;

        public HeadlessTicker(HeadlessPlatformServices services) { this.services = services; }

        protected override void EnableTimer()
        {
            var mine = Interlocked.Increment(ref generation);
            services.BeginInvokeOnMainThread(async () =>
            {
                while (mine == generation)
                {
                    await Task.Delay(16);
                    if (mine == generation) SendSignals(16);
                }
            });
        }

        protected override void DisableTimer() => Interlocked.Increment(ref generation);
    }

    internal class HeadlessDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// These screen metrics are fixed in this stub; on Android they come from the device's
        /// display.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    // The system styles Device.Styles names.
    internal class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            // Each style here is empty, while the Android platform fills these styles with text
            // sizes and colours from the device theme.
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                resources[key] = new Style(typeof(Label));
            return resources;
        }
    }

    // Application.Properties, kept in memory for the life of the process.
    internal class PropertiesDeserializer : IDeserializer
    {
        /// <summary>
        /// Unlike Xamarin.Forms, which writes Application.Properties to a file in the app's storage
        /// and reads it back on the next start, this stub keeps nothing between runs.
        /// </summary>
        static readonly Dictionary<string, object> stored = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            lock (stored) return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(stored));
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            lock (stored)
            {
                stored.Clear();
                foreach (var p in properties) stored[p.Key] = p.Value;
            }
            return Task.CompletedTask;
        }
    }

    // The application's private store: a folder under the temp folder.
    internal class FolderStorage : IIsolatedStorageFile
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "forms-app-store");

        string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}

// Stand-in for the phone's platform services, which Xamarin.Forms needs and no platform gives
// here: the main thread, named sizes, screen size, a store folder and the ad service.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Modie.Consola
{
    /// <summary>
    /// The main thread's queue. It counts the running async void work, so the phone knows when
    /// the app is idle.
    /// </summary>
    public class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int running;

        public int Running => Volatile.Read(ref running);

        public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));

        public override void OperationStarted() => Interlocked.Increment(ref running);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref running);
            queue.Add(() => { });
        }

        public override SynchronizationContext CreateCopy() => this;

        public bool TryTake(out Action work, TimeSpan wait) => queue.TryTake(out work, wait);
    }

    class PlatformServices : IPlatformServices
    {
        readonly MainThread mainThread;

        public PlatformServices(MainThread mainThread) => this.mainThread = mainThread;

        public bool IsInvokeRequired => SynchronizationContext.Current != mainThread;

        /// <summary>
        /// The platform is always reported as Android, whatever machine runs this.
        /// </summary>
        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public void BeginInvokeOnMainThread(Action action) => mainThread.Post(_ => action(), null);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        /// <summary>
        /// Named sizes are fixed numbers here rather than values from a device.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Subtitle: return 18;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 22;
                case NamedSize.Header: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Every view measures as zero size here, while a phone's platform measures its native
        /// control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        public IIsolatedStorageFile GetUserStoreForApplication() => new StoreFolder();

        /// <summary>
        /// Tickers and timers throw here, so animations and Device.StartTimer fail, where a phone
        /// runs them.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => throw new NotSupportedException();

        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();

        public void QuitApplication() => throw new NotSupportedException();
    }

    /// <summary>
    /// The app's store: a folder on disk.
    /// </summary>
    class StoreFolder : IIsolatedStorageFile
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "modie-store");

        string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    class ScreenInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(App.ScreenWidth, App.ScreenHeight);

        public override Size ScaledScreenSize => PixelScreenSize;

        public override double ScalingFactor => 1;
    }

    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// Stand-in for the ad network: it only tells that an interstitial was shown.
    /// </summary>
    public class ConsoleAd : AdInterstitial
    {
        public void ShowAd()
        {
            Console.WriteLine("(an interstitial ad was shown)");
        }
    }
}

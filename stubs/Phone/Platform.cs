// Stand-in for the phone's platform (what Xamarin.Forms.Init does on Android): the UI thread's
// loop, the platform services that Xamarin.Forms asks for, and the store that keeps
// Application.Current.Properties in properties.json in the data folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// The UI thread: posted work waits in a queue and runs when the phone runs the loop. Async
    /// void methods (the app's event handlers) count as work under way until they finish.
    /// </summary>
    class UiLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int operations;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => d(state);

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Runs posted work until none is queued and no handler is under way, except one that
        /// waits for the user; gives up when nothing arrives for ten seconds.
        /// </summary>
        public void RunUntilIdle(Func<bool> waitingForUser)
        {
            while (true)
            {
                while (queue.TryTake(out var work))
                    work();
                if (operations == 0 || waitingForUser())
                    return;
                if (!queue.TryTake(out var next, TimeSpan.FromSeconds(10)))
                    throw new TimeoutException("The app did not become idle.");
                next();
            }
        }
    }

    class PlatformServices : IPlatformServices
    {
        readonly UiLoop loop;

        public PlatformServices(UiLoop loop)
        {
            this.loop = loop;
        }

        public bool IsInvokeRequired => SynchronizationContext.Current != loop;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);

        public Ticker CreateTicker() => new StillTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        /// <summary>
        /// Device.OpenUri: a tel: link goes to the dialer, anything else to the browser.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine((uri.Scheme == "tel" ? "[dialer] " : "[browser] ") + uri.OriginalString);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        /// <summary>
        /// Nothing is animated: the screen is text.
        /// </summary>
        class StillTicker : Ticker
        {
            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// Keeps Application.Current.Properties as JSON in properties.json in the data folder.
    /// </summary>
    class PropertiesStore : IDeserializer
    {
        public static string Path => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = File.Exists(Path)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Path))
                : null;
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(Path, JsonConvert.SerializeObject(properties, Formatting.Indented));
            return Task.CompletedTask;
        }
    }
}

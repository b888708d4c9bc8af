// Stands in for Xamarin.Forms.Platform.Android (Forms, ExportRendererAttribute and the platform services), which no registry here serves.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        public static void SetFlags(params string[] flags)
        {
            Device.SetFlags(flags);
        }

        /// <summary>
        /// Sets up Xamarin.Forms for the activity: platform services, device info, system
        /// resources, and the renderers and dependencies the loaded assemblies register.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // Always Phone in this stub; Xamarin.Forms on Android picks Tablet when the screen's
            // smallest width is 600 dp or more.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired
        {
            get { return !MainLooper.IsMainThread; }
        }

        public OSAppTheme RequestedTheme
        {
            // Always Light in this stub; Xamarin.Forms on Android follows the system's night mode.
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            MainLooper.Enqueue(action);
        }

        public Ticker CreateTicker()
        {
            return new LooperTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Header:
                    return 96;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return new HttpClient().GetStreamAsync(uri, cancellationToken);
        }

        /// <summary>
        /// Throws in this stub, where Xamarin.Forms on Android returns the app's isolated store.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            // Only image renderers cache through it, and there are none here.
            throw new NotSupportedException();
        }

        /// <summary>Another app would open the URI; here it is printed and recorded.</summary>
        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("URI opened: " + uri);
            FormsApplicationActivity.OpenedUris.Add(uri);
        }

        /// <summary>Runs the callback on the main thread after each interval until it returns false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Delay(interval).ContinueWith(t => MainLooper.Enqueue(() =>
            {
                if (callback())
                {
                    StartTimer(interval, callback);
                }
            }));
        }

        public void QuitApplication()
        {
            // Android has no way for an app to quit itself.
            Console.Error.WriteLine("QuitApplication is not supported on Android.");
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Always 0 by 0 whatever the constraints in this stub; Xamarin.Forms on Android
            // measures the view through its native renderer.
            return new SizeRequest(new Size(0, 0));
        }
    }

    /// <summary>Animation frames, about 60 a second, on the main thread.</summary>
    internal class LooperTicker : Ticker
    {
        private Timer m_timer;

        protected override void EnableTimer()
        {
            m_timer = new Timer(state => MainLooper.Enqueue(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            m_timer?.Dispose();
            m_timer = null;
        }
    }

    /// <summary>A 1080 x 1920 phone at 3 pixels per unit.</summary>
    internal class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize
        {
            get { return new Size(1080, 1920); }
        }

        public override Size ScaledScreenSize
        {
            get { return new Size(360, 640); }
        }

        public override double ScalingFactor
        {
            get { return 3; }
        }
    }

    internal class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Empty in this stub; Xamarin.Forms on Android fills it with the platform text styles
            // that Device.Styles names.
            return new ResourceDictionary();
        }
    }
}

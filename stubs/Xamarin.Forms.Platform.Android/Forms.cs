// Stand-in for Xamarin.Forms' Android platform: starts the real Xamarin.Forms on the stand-in device,
// hands the loaded app to its Screen and draws buttons through their registered renderers.
using System;
using System.IO;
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

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            // Only Button gets a built-in renderer here, while Xamarin.Forms on Android registers
            // one for each of its views. Any other view gets a renderer only through an
            // ExportRenderer attribute that RegisterAll finds.
            Registrar.Registered.Register(typeof(Button), typeof(ButtonRenderer));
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
    public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        protected void LoadApplication(Application application)
        {
            Screen.Load(application);
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public class ButtonRenderer : IRegisterable
    {
        public Button Element { get; private set; }

        public global::Android.Widget.Button Control { get; private set; }

        public void SetElement(Button element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<Button>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            if (Control == null)
                Control = new global::Android.Widget.Button();
        }

        public void Draw(global::Android.Graphics.Canvas canvas)
        {
            OnDraw(canvas);
        }

        /// <summary>
        /// Draws the button as its text or image between brackets, a space standing for inner padding.
        /// </summary>
        protected virtual void OnDraw(global::Android.Graphics.Canvas canvas)
        {
            string label = string.IsNullOrEmpty(Element.Text) ? Screen.ImageName(Element.ImageSource) : Element.Text;
            canvas.DrawText("[" + (Control.PaddingLeft > 0 ? " " : "") + label + (Control.PaddingRight > 0 ? " " : "") + "]", Control.PaddingLeft, Control.PaddingTop, null);
        }
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired
        {
            get { return Thread.CurrentThread != Looper.MainLooper.Thread; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public OSAppTheme RequestedTheme
        {
            // Always Light here, whereas Android reports Dark when the device's night mode is on.
            get { return OSAppTheme.Light; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            Looper.MainLooper.Post(action);
        }

        public System.Reflection.Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 18;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public void QuitApplication()
        {
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            // Device.StartTimer throws here, while on Android it runs the callback on the main
            // thread at each interval until the callback returns false.
            throw new NotSupportedException();
        }

        public string GetHash(string input)
        {
            throw new NotSupportedException();
        }

        public string GetMD5Hash(string input)
        {
            throw new NotSupportedException();
        }

        public void OpenUriAction(Uri uri)
        {
            throw new NotSupportedException();
        }

        public Ticker CreateTicker()
        {
            throw new NotSupportedException();
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException();
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            throw new NotSupportedException();
        }
    }
}

// Stand-in for Mono.Android: a plain Android device with the members the app calls. Activities run on
// the device's main thread; an intent for another app (a browser, the store, mail) is printed as that
// app would open it; a toast is printed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void PutString(string key, string value)
        {
            values[key] = value;
        }

        public override string ToString()
        {
            return string.Join(" ", values.Select(v => v.Key + "=" + v.Value));
        }
    }

    public class PersistableBundle
    {
    }

    /// <summary>
    /// The device's main thread and its queue of work.
    /// </summary>
    public sealed class Looper
    {
        public static Looper MainLooper { get; } = new Looper();

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int pending;

        public Thread Thread { get; }

        Looper()
        {
            // The main looper runs on its own background thread named main, not on the process's
            // first thread as on Android, so Program.Main's thread never runs activities.
            Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperContext());
            foreach (var work in queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    // An exception from posted work is printed and the loop goes on, while on
                    // Android an uncaught exception on the main thread ends the app's process.
                    Console.Error.WriteLine("FATAL EXCEPTION: main " + e);
                }
                Interlocked.Decrement(ref pending);
            }
        }

        public void Post(Action work)
        {
            Interlocked.Increment(ref pending);
            queue.Add(work);
        }

        /// <summary>
        /// Returns once the main thread has no work left.
        /// </summary>
        public void WaitIdle()
        {
            while (Volatile.Read(ref pending) > 0)
                Thread.Sleep(5);
        }

        class LooperContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                MainLooper.Post(() => d(state));
            }
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
        }

        protected virtual void OnResume()
        {
        }

        public virtual void OnBackPressed()
        {
        }

        internal void Launch()
        {
            // Only OnCreate, with a null bundle, and then OnResume are called, whereas Android
            // also calls OnStart between them.
            OnCreate(null);
            OnResume();
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        /// <summary>
        /// The package of the app's AndroidManifest.xml, which the app's build copies beside it.
        /// </summary>
        public string PackageName
        {
            get { return (string)XDocument.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root.Attribute("package"); }
        }

        public PackageManager PackageManager { get; } = new PackageManager();

        public void StartActivity(Intent intent)
        {
            if (intent.Component != null)
            {
                Looper.MainLooper.Post(() => ((Android.App.Activity)Activator.CreateInstance(intent.Component)).Launch());
                return;
            }
            string app = intent.Resolve();
            if (app == null)
                throw new ActivityNotFoundException();
            Console.WriteLine("intent: " + app + " " + intent);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class ActivityNotFoundException : Exception
    {
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        readonly string action;
        readonly Android.Net.Uri data;
        string type;
        readonly List<string> extras = new List<string>();

        public Intent(string action, Android.Net.Uri uri = null)
        {
            this.action = action;
            data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Type Component { get; }

        public Intent AddFlags(ActivityFlags flags)
        {
            // The flags are ignored here, while Android keeps them on the intent and they change
            // how the activity is started.
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras.Add(name + "=" + value);
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            return PutExtra(name, string.Join(",", value));
        }

        public Intent SetType(string type)
        {
            this.type = type;
            return this;
        }

        /// <summary>
        /// The app of the device that handles the intent: a browser, the store or mail; null for none.
        /// </summary>
        internal string Resolve()
        {
            string scheme = data?.ToString().Split(':')[0];
            if (action == ActionView && (scheme == "http" || scheme == "https"))
                return "browser";
            if (action == ActionView && scheme == "market")
                return "store";
            if (action == ActionSend && type == "message/rfc822")
                return "mail";
            return null;
        }

        public override string ToString()
        {
            return string.Join(" ", new[] { action, type, data?.ToString() }.Concat(extras).Where(s => s != null));
        }
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags
    {
    }

    public class ResolveInfo
    {
    }

    public class PackageManager
    {
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var found = new List<ResolveInfo>();
            if (intent.Resolve() != null)
                found.Add(new ResolveInfo());
            return found;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string uri;

        Uri(string uri)
        {
            this.uri = uri;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return uri;
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            System.Diagnostics.Debug.WriteLine(tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast
    {
        string text;

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            // The context and duration are ignored, and Show prints the text at once instead of
            // showing a toast for a short or long time.
            return new Toast { text = text };
        }

        public void Show()
        {
            Console.WriteLine("toast: " + text);
        }
    }

    public class Button
    {
        public int PaddingLeft { get; private set; } = 16;
        public int PaddingTop { get; private set; } = 8;
        public int PaddingRight { get; private set; } = 16;
        public int PaddingBottom { get; private set; } = 8;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
    }

    public class Paint
    {
    }

    /// <summary>
    /// Keeps the text drawn on it, which is how the device's screen shows a view.
    /// </summary>
    public class Canvas
    {
        readonly System.Text.StringBuilder drawn = new System.Text.StringBuilder();

        public void DrawText(string text, float x, float y, Paint paint)
        {
            // The position and paint are ignored and only the text is kept, in call order, where
            // Android draws it at x and y.
            drawn.Append(text);
        }

        public override string ToString()
        {
            return drawn.ToString();
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Java.Lang
{
    public class Class
    {
        public static Class FromType(Type type)
        {
            return new Class();
        }
    }
}

namespace Java.Util
{
    public class Locale
    {
        readonly string name;

        Locale(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The device language, from LANG ("de_DE.UTF-8" gives de_DE); en_US where it names none.
        /// </summary>
        public static Locale Default
        {
            get
            {
                string lang = (Environment.GetEnvironmentVariable("LANG") ?? "").Split('.', '@')[0];
                return new Locale(lang.Length >= 2 && lang != "C" && lang != "POSIX" ? lang : "en_US");
            }
        }

        public override string ToString()
        {
            return name;
        }
    }
}

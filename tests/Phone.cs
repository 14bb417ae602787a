using System;
using System.IO;
using System.Text;
using Plugin.InAppBilling;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AskGoogleHome.Tests
{
    /// <summary>
    /// The one stand-in device the tests share: starts the app as the launcher does, runs typed
    /// touches, and returns what was printed followed by the screen.
    /// </summary>
    static class Phone
    {
        static readonly StringBuilder printed = new StringBuilder();
        static readonly string data = Path.Combine(Path.GetTempPath(), "askgooglehome-tests-" + Environment.ProcessId);

        static Phone()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            Console.SetOut(TextWriter.Synchronized(new StringWriter(printed)));
        }

        /// <summary>
        /// Empties the app's settings and the store, as on a new device.
        /// </summary>
        public static void Reset()
        {
            if (Directory.Exists(data))
                Directory.Delete(data, true);
            CrossInAppBilling.Current.Purchases.Clear();
            CrossInAppBilling.Current.Products.Clear();
        }

        public static string Start()
        {
            printed.Clear();
            var screen = Launcher.Program.Start();
            return Take() + screen;
        }

        public static string Run(params string[] commands)
        {
            printed.Clear();
            string screen = null;
            foreach (var command in commands)
                screen = Screen.Run(command);
            return Take() + screen;
        }

        static string Take()
        {
            var text = printed.ToString();
            printed.Clear();
            return text;
        }
    }
}

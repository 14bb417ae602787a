// The device's launcher, a short example: starts the activity whose [Activity] has MainLauncher = true,
// prints the screen, then runs each typed command from standard input and prints the screen again.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace Launcher
{
    public static class Program
    {
        public static void Main()
        {
            Console.Write(Start());
            string command;
            while ((command = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + command);
                Console.Write(Screen.Run(command));
            }
        }

        /// <summary>
        /// Starts the app's launcher activity, waits until it has loaded its app and returns the screen.
        /// </summary>
        public static string Start()
        {
            var loaded = Screen.Application;
            var launcher = Directory.GetFiles(AppContext.BaseDirectory, "*.dll")
                .SelectMany(TypesOf)
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Application.Context.StartActivity(new Intent(Application.Context, launcher));
            for (int waited = 0; Screen.Application == loaded; waited += 10)
            {
                if (waited > 30000)
                    throw new TimeoutException("The app did not load.");
                Thread.Sleep(10);
            }
            return Screen.Run("");
        }

        static Type[] TypesOf(string assemblyFile)
        {
            try
            {
                return Assembly.LoadFrom(assemblyFile).GetTypes();
            }
            catch (Exception)
            {
                return new Type[0];
            }
        }
    }
}

// Stand-in for the Plugin.Share package: the device's share sheet prints what it is given.
using System;
using System.Threading.Tasks;

namespace Plugin.Share.Abstractions
{
    public class ShareMessage
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Url { get; set; }
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static ShareSheet Current { get; } = new ShareSheet();
    }

    public class ShareSheet
    {
        public Task<bool> Share(Abstractions.ShareMessage message)
        {
            // Prints one line instead of opening the platform's share dialog, as Plugin.Share
            // does.
            Console.WriteLine("share: " + message.Title + " | " + message.Text.Replace("\r\n", " ") + " | " + message.Url);
            return Task.FromResult(true);
        }
    }
}

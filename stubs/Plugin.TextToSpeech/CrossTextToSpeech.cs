// Stand-in for the Plugin.TextToSpeech package: hands the text to espeak-ng, which writes the speech
// to a WAV file whose path is printed.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Plugin.TextToSpeech.Abstractions;

namespace Plugin.TextToSpeech.Abstractions
{
    public interface ITextToSpeech
    {
        Task Speak(string text, string locale = null, float? pitch = null, float? speakRate = null, float? volume = null);
    }
}

namespace Plugin.TextToSpeech
{
    public static class CrossTextToSpeech
    {
        public static ITextToSpeech Current { get; } = new EspeakTextToSpeech();
    }

    class EspeakTextToSpeech : ITextToSpeech
    {
        int spoken;

        public Task Speak(string text, string locale = null, float? pitch = null, float? speakRate = null, float? volume = null)
        {
            // 1 is espeak-ng's normal pitch (50), rate (175 words a minute) and amplitude (100).
            string wav = Path.Combine(Path.GetTempPath(), "speech-" + Process.GetCurrentProcess().Id + "-" + ++spoken + ".wav");
            // The text goes in on standard input, so it needs no quoting.
            string args = "-w \"" + wav + "\" -p " + Scale(pitch, 50) + " -s " + Scale(speakRate, 175) + " -a " + Scale(volume, 100);
            if (locale != null)
                args += " -v " + locale;
            var start = new ProcessStartInfo("espeak-ng", args) { UseShellExecute = false, RedirectStandardInput = true };
            using (var espeak = Process.Start(start))
            {
                espeak.StandardInput.Write(text);
                espeak.StandardInput.Close();
                espeak.WaitForExit();
            }
            Console.WriteLine("speech: " + text + " (pitch " + pitch + ", rate " + speakRate + ", volume " + volume + ") -> " + wav);
            return Task.CompletedTask;
        }

        static string Scale(float? factor, int normal)
        {
            return ((int)Math.Round((factor ?? 1) * normal)).ToString(CultureInfo.InvariantCulture);
        }
    }
}

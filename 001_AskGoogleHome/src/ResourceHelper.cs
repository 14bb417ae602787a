/*
 * Translates hard-coded English UI strings using a per-language CSV embedded in the assembly. The
 * static constructor records the two-letter UI language and, unless it is English, loads that file
 * into localStrings. GetLocalString looks up each English string there and returns the
 * translation. It returns the input unchanged when the language is English or no entry matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace AskGoogleHome
{
    /// <summary>
    /// One CSV record. English is the lookup key, and Localized is the text returned for it.
    /// </summary>
    public class LocalString
    {
        public string English;
        public string Localized;
    }


    /// <summary>
    /// This is used to translate hard coded strings from English
    /// </summary>
    public static class LocalizedStrings
    {
        private static string lang;
        private static List<LocalString> localStrings;

        static string locale;

        /// <summary>
        /// Runs once, before the first use of the class. Any failure here falls back to English, so
        /// lookups pass their input straight through.
        /// </summary>
        static LocalizedStrings()
        {
            try
            {
                // Required for localisation
                localStrings = new List<LocalString>();

                // For a German UI the name de becomes DE, which selects the resource
                // AskGoogleHome.Helpers.AppText-DE.csv.
                locale = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpper();

                if (locale != "EN")
                {
                    RefreshLangauge();
                }
            }
            catch (Exception)
            {
                locale = "EN";
            }
        }


        public static void RefreshLangauge()
        {
            var assembly = typeof(CategoryList).GetTypeInfo().Assembly;
            string fileContent = "";

            // Clearing first keeps repeated calls from adding duplicate entries. Each call reloads
            // the locale stored by the static constructor.
            localStrings.Clear();

            try
            {
                // A missing resource makes the reader throw, and the exception is swallowed. That
                // leaves the list empty, so every lookup returns its English input.
                Stream stream = assembly.GetManifestResourceStream(GlobalSettings.AppTextFilePath + "AppText-" + locale + ".csv");

                using (var reader = new System.IO.StreamReader(stream))
                {
                    fileContent = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
            }

            if (fileContent.Length == 0)
            {
                return;
            }

            // Strip first line
            if (!fileContent.EndsWith("\r"))
            {
                // A trailing carriage return makes sure every record, the last included, is
                // terminated, so the search for the next record always finds one.
                fileContent += "\r";
            }

            if (fileContent.StartsWith("English"))
            {
                fileContent = fileContent.Substring(fileContent.IndexOf("\r") + 1);
            }

            int pos = 0;
            var nextRecord = fileContent.IndexOf("\r");
            var record = fileContent.Substring(0, nextRecord);
            int comOffset, comPos, comLen, skipLen, endOffset;

            // Main Loop
            while ((record.Length > 0) && (nextRecord > 0))
            {
                // common parts
                comOffset = 0;

                // Quoted form "Hello","Hallo" gives English Hello and Localized Hallo, with
                // endOffset -1 dropping the closing quote. Unquoted form Hello,Hallo splits at the
                // first comma.
                if (record.StartsWith("\""))
                {
                    comOffset = 1;
                    comPos = record.IndexOf("\",\"");
                    skipLen = 3;
                    endOffset = -1;
                }
                else
                {
                    comOffset = 0;
                    comPos = record.IndexOf(",");
                    skipLen = 1;
                    endOffset = 0;
                }

                // Add the string
                LocalString item = new LocalString();

                // For the unquoted record Hi,Hallo, comPos is 2 and English is Substring(0, 2) =
                // Hi. comPos then becomes 3, and Localized is Substring(3, 8 - 3) = Hallo.
                item.English = record.Substring(comOffset, comPos - comOffset);

                comPos += skipLen;

                item.Localized = record.Substring(comPos, record.Length - comPos + endOffset);

                // Add
                localStrings.Add(item);

                // check if next immediate exists
                pos = nextRecord + 1;

                // Parsing stops at the end of the text here. It also stops at an empty record
                // through the loop condition, so a blank line ends parsing.
                if (pos >= fileContent.Length)
                {
                    break;
                }

                // Records are split on carriage returns only. After these steps nextRecord again
                // holds the index of the current record's terminating return.
                nextRecord = fileContent.IndexOf("\r", pos) + 1;

                record = fileContent.Substring(pos, nextRecord - pos - 1);


                nextRecord = nextRecord - 1;
            } // while
        }

        public static string GetLocalString(string englishString)
        {
            // Entries are checked in file order, each first exactly and then ignoring case under
            // the current culture, so the first matching entry wins over later duplicates.
            if (locale == "EN")
            {
                return englishString;
            }

            foreach (var s in localStrings)
            {
                if (s.English == englishString)
                {
                    return s.Localized;
                }

                if (s.English.Equals(englishString, StringComparison.CurrentCultureIgnoreCase))
                {
                    return s.Localized;
                }
            }

            return englishString;
        }
    }
}

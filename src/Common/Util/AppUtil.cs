using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Common.Util
{
    public static class AppUtil
    {
        private const string TrialDateFormat = "yyyy-MM-dd";

        /// <summary>
        /// The trial record is the plain expiry date, that many days from today.
        /// </summary>
        public static string CreateTrialKey(int days)
        {
            return DateTime.Today.AddDays(days).ToString(TrialDateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Whole days left before the trial expires; 0 when expired, missing or unreadable.
        /// </summary>
        public static int TrialDaysLeft(string trial)
        {
            DateTime expiry;
            if (!DateTime.TryParseExact(trial, TrialDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out expiry))
            {
                return 0;
            }
            return Math.Max(0, (expiry - DateTime.Today).Days);
        }

        /// <summary>
        /// The vendor's key scheme is not part of this program's sources, so no key can be
        /// recognised here: every key validates as TRIAL, Register refuses it and the trial
        /// rules the start.
        /// </summary>
        public static MyProduct ValidateProductKey(string key)
        {
            return MyProduct.TRIAL;
        }

        /// <summary>
        /// Opens the page with the system's handler. Returns null when that worked, else the error
        /// text for the caller to show.
        /// </summary>
        public static string OpenUrl(string url)
        {
            try
            {
                Process.Start(url);
                return null;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Copies the files and subfolders of source into target, replacing files of the same name.
        /// </summary>
        public static void Copy(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(source))
            {
                Copy(dir, Path.Combine(target, Path.GetFileName(dir)));
            }
        }

        public static T StrToEnum<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }
    }
}

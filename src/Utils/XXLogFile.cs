/*
 * Collects timestamped log lines in memory while IsActive is set, then Display writes them all to
 * a file and opens that file with the shell. Times are milliseconds since the first entry logged,
 * and the file location falls back to the temp folder and a default name when none is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;

namespace dorronor.Utils
{
    public static class XXLogFile
    {
        private static string fileName = null;
        private static string filePath = null;
        private static bool isActive = false;
        /// <summary>
        /// Entries are kept for the process lifetime; Display writes them but does not clear the
        /// list.
        /// </summary>
        private static List<string> _log = new List<string>();
        private static TimeSpan _startTime = new TimeSpan(0);

        public static void AppendLog(string logEntry)
        {
            if (!IsActive)
                return;

            // Date and time together, so an entry logged after midnight counts on from the first.
            TimeSpan stopTime = new TimeSpan(DateTime.UtcNow.Ticks);
            // A zero start time marks "not yet started"; the first call sets it to the current
            // time.
            if (_startTime == new TimeSpan(0)) _startTime = stopTime;

            // E.g. a call 1.5 s after the first gives "1500(ms): ..."; the first entry always
            // shows 0.
            int deltaTime = (int)(stopTime.TotalMilliseconds - _startTime.TotalMilliseconds);
            string entry = deltaTime.ToString() + "(ms): " + logEntry;
            _log.Add(entry);
        }

        public static void Display()
        {
            if (!HasEntries) { return; }

            string logFile = FullFileName;
            // Overwrites any existing file with the whole list.
            File.WriteAllLines(logFile, _log.ToArray(), Encoding.Default);
            if (File.Exists(logFile))
            {
                ProcessStartInfo info = new ProcessStartInfo(logFile);
                info.UseShellExecute = true;
                try
                {
                    using (Process process = System.Diagnostics.Process.Start(info))
                    {
                        // Blocks the caller until the program opened for the file exits.
                        process.WaitForExit();
                    }
                }
                catch (Exception ex)
                {
                    // If the shell cannot open the file, the error is added to the file itself.
                    File.AppendAllText(logFile, logFile + ": " + ex.Message, Encoding.Default);
                }
            }
        }

        public static bool HasEntries
        {
            get { return _log.Count > 0; }
        }

        public static bool IsActive { get { return isActive; } set { isActive = value; } }
        public static string FileName { get { return fileName; } set { fileName = value; } }
        public static string FilePath { get { return filePath; } set { filePath = value; } }
        public static string DefFilePath { get { return Path.GetTempPath(); } }
        public static string DefFileName { get { return "log.txt"; } }
        public static string FullFileName
        {
            get
            {
                // Null or empty path and name fall back separately, so setting only FileName still
                // writes into the temp folder.
                string f = (string.IsNullOrEmpty(filePath)) ? DefFilePath : filePath;
                string n = (string.IsNullOrEmpty(fileName)) ? DefFileName : fileName;
                return Path.Combine(f, n);
            }
        }

        }

}

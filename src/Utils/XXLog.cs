/*
 * Times code sections with one static Stopwatch shared by all callers and writes elapsed seconds
 * to Trace; start restarts it, log writes without stopping and starts it if needed, and stop or
 * stopAndGetString end the measurement.
 */
using System;
using System.Diagnostics;

namespace dorronor.Utils
{
    /// <summary>
    /// quick runtime logging in VS output window
    /// </summary>
    public class XXLog
    {
        static Stopwatch _watch = new Stopwatch();
        public static void start()
        {
            _watch.Reset();
            _watch.Start();
        }
        public static void stop(String logString)
        {
            Trace.WriteLine(stopAndGetString(logString));
        }
        public static string stopAndGetString(String logString)
        {
            if (!_watch.IsRunning)
                return string.Empty;
            _watch.Stop();
            // Ticks divided by Stopwatch.Frequency give seconds, printed with six decimals; when
            // the watch is not running, an empty string is returned.
            return String.Format("{0:F6} sek: {1}", (float)_watch.ElapsedTicks / (float)Stopwatch.Frequency, logString);
        }
        public static void log(String logString)
        {
            // if not running, just start
            if (!_watch.IsRunning)
            {
                _watch.Reset();
                _watch.Start();
            }
            Trace.WriteLine(String.Format("{0:F6} sek: {1}", (float)_watch.ElapsedTicks / (float)Stopwatch.Frequency, logString));
        }
    }
}

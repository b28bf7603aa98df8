/*
 * Checks XXLog's timing lines, caught through a Trace listener, and XXLogFile, which collects
 * entries while active and writes them out on Display. Both keep static state, so each test puts
 * back what it changed.
 */
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using dorronor.Utils;
using Xunit;

namespace dorronor.Tests
{
    /// <summary>
    /// XXLog's timing lines and XXLogFile; these tests alone use their static state.
    /// </summary>
    public class LogTests
    {
        [Fact]
        public void TimingLinesGiveTheSecondsSinceStart()
        {
            StringWriter traced = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(traced);
            // Catches Trace output in memory; the listener is removed in finally so later tracing
            // does not reach it.
            Trace.Listeners.Add(listener);
            try
            {
                // The trace ends up holding only the "step" line. stopAndGetString returns its
                // line rather than tracing it, and stop after the timer has stopped writes
                // nothing.
                XXLog.start();
                XXLog.log("step");
                string line = XXLog.stopAndGetString("done");
                XXLog.stop("after stop");
                listener.Flush();

                // Seconds with six decimals; the separator depends on the culture, so both "." and
                // "," are accepted.
                Assert.Matches(new Regex(@"^\d+[.,]\d{6} sek: done$"), line);
                // Empty when no timing is running.
                Assert.Equal("", XXLog.stopAndGetString("not running"));
                Assert.Matches(new Regex(@"^\d+[.,]\d{6} sek: step\r?\n\r?\n$"), traced.ToString());
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void LogFileKeepsEntriesWhileActiveAndDisplayWritesThem()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                // A null path and an empty name fall back to the temp folder and "log.txt".
                XXLogFile.FilePath = null;
                XXLogFile.FileName = "";
                Assert.Equal(Path.Combine(Path.GetTempPath(), "log.txt"), XXLogFile.FullFileName);

                // While inactive, AppendLog keeps nothing, and Display without entries does not
                // throw.
                XXLogFile.IsActive = false;
                XXLogFile.AppendLog("ignored");
                Assert.False(XXLogFile.HasEntries);
                XXLogFile.Display();

                XXLogFile.IsActive = true;
                XXLogFile.AppendLog("first");
                XXLogFile.AppendLog("second");
                // The path and name are set after appending; Display writes to the place set at
                // that moment.
                XXLogFile.FilePath = dir;
                XXLogFile.FileName = "test.log";
                XXLogFile.Display();

                Assert.True(XXLogFile.HasEntries);
                string[] lines = File.ReadAllLines(Path.Combine(dir, "test.log"));
                // Each entry carries the milliseconds since the first entry, so the first one
                // reads 0.
                Assert.Equal("0(ms): first", lines[0]);
                Assert.Matches(new Regex(@"^\d+\(ms\): second$"), lines[1]);
            }
            finally
            {
                XXLogFile.IsActive = false;
                Directory.Delete(dir, true);
            }
        }
    }
}

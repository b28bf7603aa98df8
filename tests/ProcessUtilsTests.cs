/*
 * Starts real "sleep 30" processes and checks how ProcessUtils counts processes by name and spots
 * another process with the current process's name. It also checks the errors raised when
 * activating a process that has no main window. The tests need "sleep" on the path and /bin/sleep,
 * and each one kills and waits for what it started.
 */
using System;
using System.Diagnostics;
using System.IO;
using dorronor.Utils;
using Xunit;

namespace dorronor.Tests
{
    /// <summary>
    /// ProcessUtils on sleep processes that the tests start and end.
    /// </summary>
    public class ProcessUtilsTests
    {
        private static Process StartSleep(string pFileName)
        {
            // Runs the file directly, without the shell; 30 seconds keeps it alive through the
            // test.
            return Process.Start(new ProcessStartInfo(pFileName, "30") { UseShellExecute = false });
        }

        [Fact]
        public void CountsTheRunningInstancesOfAProgram()
        {
            // Other sleep processes may already be running, so the test expects exactly two more
            // than this count.
            int before = ProcessUtils.NrApplicationsRunning("sleep");
            Process first = StartSleep("sleep");
            Process second = StartSleep("sleep");
            try
            {
                Assert.True(ProcessUtils.IsApplicationRunning("sleep"));
                Assert.Equal(before + 2, ProcessUtils.NrApplicationsRunning("sleep"));
                // A random name matches no process: false and 0.
                Assert.False(ProcessUtils.IsApplicationRunning(Path.GetRandomFileName()));
                Assert.Equal(0, ProcessUtils.NrApplicationsRunning(Path.GetRandomFileName()));
            }
            finally
            {
                // Waiting for exit makes sure the processes are gone before another test counts
                // them.
                first.Kill();
                second.Kill();
                first.WaitForExit();
                second.WaitForExit();
            }
        }

        [Fact]
        public void AnotherProcessOfMyNameCountsAsMyApplicationRunning()
        {
            // a copy of sleep that bears the name of this process
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The process name comes from the file name, so the copied sleep runs under this test
            // process's name.
            string copy = Path.Combine(dir, Process.GetCurrentProcess().ProcessName);
            Directory.CreateDirectory(dir);
            File.Copy("/bin/sleep", copy);
            Process other = StartSleep(copy);
            try
            {
                Assert.True(ProcessUtils.IsMyApplicationRunning());
            }
            finally
            {
                other.Kill();
                other.WaitForExit();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ActivatingAProcessWithoutAMainWindowThrows()
        {
            Process sleep = StartSleep("sleep");
            try
            {
                // The test process has no main window, so activation throws a plain Exception that
                // says so.
                Exception byProcess = Assert.Throws<Exception>(() => ProcessUtils.ActivateApplicationByProcess(Process.GetCurrentProcess()));
                // The error names the process in quotes.
                Exception byName = Assert.Throws<Exception>(() => ProcessUtils.ActivateApplicationByProcessName("sleep"));

                Assert.Contains("does not have a main window", byProcess.Message);
                Assert.Contains("'sleep", byName.Message);
                // A name that matches no process does not throw.
                ProcessUtils.ActivateApplicationByProcessName(Path.GetRandomFileName());
            }
            finally
            {
                sleep.Kill();
                sleep.WaitForExit();
            }
        }
    }
}

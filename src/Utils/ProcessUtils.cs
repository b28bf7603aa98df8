/*
 * Finds running processes by name and brings their main windows to the front, restoring minimized
 * ones first, or reports how many instances of a name are running. Win32 failures are turned into
 * exceptions carrying the last error code.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace dorronor.Utils
{
    public class ProcessUtils
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int IsIconic(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int OpenIcon(IntPtr hwnd);

        public static void ActivateApplicationByProcessName(string processName) {
            Process[] processes = Process.GetProcessesByName(processName);
            // Each matching process is activated in turn; an exception from one stops the
            // remaining ones.
            foreach (Process process in processes) {
                ActivateApplicationByProcess(process);
            }
        }

        public static void ActivateApplicationByProcess(Process process) {
            if (process.MainWindowHandle != IntPtr.Zero) {
                // A minimized window is restored before activation; OpenIcon returning zero counts
                // as failure.
                if (IsIconic(process.MainWindowHandle) != 0) {
                    if (OpenIcon(process.MainWindowHandle) == 0) {
                        throw new Exception("Windows error " + Marshal.GetLastWin32Error() + " when restoring minimized window for process '" + process.ProcessName + "'");
                    }
                }
                if (SetForegroundWindow(process.MainWindowHandle) == 0) {
                    throw new Exception("Windows error " + Marshal.GetLastWin32Error() + " when activating main window for process '" + process.ProcessName + "'");
                }
            } else {
                // A process without a main window raises here instead of being skipped.
                throw new Exception("Process '" + process.ProcessName + " does not have a main window.");
            }
        }

        public static bool IsApplicationRunning(string processName)
        {
            Process[] processes = Process.GetProcessesByName(processName);
            bool anyRunning = (processes != null && processes.Length > 0);
            return anyRunning;
        }

        public static int NrApplicationsRunning(string processName)
        {
            Process[] processes = Process.GetProcessesByName(processName);
            int n = (processes == null) ? 0 : processes.Length;
            return n;
        }

        public static bool IsMyApplicationRunning()
        {
            // The current process is counted too, so more than one match means another instance
            // with the same name is running.
            string myName = Process.GetCurrentProcess().ProcessName;
            int n = NrApplicationsRunning(myName);
            bool yes = n > 1;
            return yes;
        }
     }
}

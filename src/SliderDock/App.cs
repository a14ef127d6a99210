/*
 * Enforces one running instance per user. At startup the constructor looks for other processes
 * with the same name, asks WMI who owns each one, and shuts down if one belongs to the current
 * user. Otherwise it installs a last-resort handler that logs unhandled exceptions.
 */
namespace SliderDock {
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Threading;
    using System.Management;

    public sealed partial class App : Application {
        public App() {
            string userName = Environment.UserName;
            var processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
            foreach (var process in processes) {
                if (process.Id != Process.GetCurrentProcess().Id)
                {
                    string owner = GetProcessOwner(process);
                    // Only the user name is compared, not the domain, so same-named accounts in
                    // different domains count as the same user.
                    if (owner == userName)
                    {
                        System.Windows.Application.Current.Shutdown();
                        // Returning here skips registering the crash handler for the instance that
                        // is shutting down.
                        return;
                    }
                }
            }
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(AppDomainOnUnhandledException);
        }

        private static void AppDomainOnUnhandledException(object sender,UnhandledExceptionEventArgs e) {
            try {
                Window1 mainWindow = (Window1)Application.Current.MainWindow;
                mainWindow.iconImage.SetTopMost(true, true);
                Logger.WriteErrorLog("crash_log.txt", e.ExceptionObject.ToString());
            } catch (Exception) {
                // If logging fails, this fallback tells the user with a message box instead;
                // errors here are swallowed so the handler itself cannot throw.
                try {
                    Window1 mainWindow = (Window1)Application.Current.MainWindow;
                    mainWindow.iconImage.SetTopMost(true, true);
                    MessageBox.Show("Something went wrong and the application was not able to handle it.");
                } catch {}
            }
        }

        private String GetProcessOwner(Process process) {
            string query = "Select * From Win32_Process Where ProcessID = " + process.Id;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            var processList = searcher.Get();

            foreach (ManagementObject obj in processList) {
                string[] argList = new string[]{string.Empty,string.Empty};
                // GetOwner fills argList with the user name and domain and returns 0 on success.
                int returnVal = Convert.ToInt32(obj.InvokeMethod("GetOwner",argList));
                if (returnVal == 0) {
                    return argList[0];
                }
            }
            return "NO OWNER";
        }
    }
}

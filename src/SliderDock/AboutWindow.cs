/*
 * Shows the version and two links in an always-on-top window, and lets the user ask for an update
 * check. The constructor hooks the checker's completion event once. Each button click starts a
 * background check, and when it finishes the handler reports the resulting status in a message
 * box. Closing the window triggers a garbage collection and a working-set trim.
 */
namespace SliderDock {
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;

    public sealed partial class AboutWindow : Window {
        private const string WikiUrl = "https://docs.example/sliderdock/wiki/Customization";

        private UpdateChecker updateChecker;

        public AboutWindow() {
            InitializeComponent();

            Closed += new EventHandler(App_CleanRAM);
            this.Topmost = true;

            versionText.Text = "Version " + Window1.PriVars().version.ToString();
            updateChecker = new UpdateChecker();
            // Subscribed once here, so repeated button clicks reuse this one handler rather than
            // adding more.
            updateChecker.AddCheckCompleted(new EventHandler(OnUpdateCheckCompleted));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Sizes the window to the laid-out height of its root grid, which is only known once
            // loading has finished.
            Height = rootGrid.ActualHeight;
        }

        private void Hyperlink_source(object sender, RoutedEventArgs e) {
            Process.Start(WikiUrl);
        }

        private void Hyperlink_author(object sender, RoutedEventArgs e) {
            Process.Start("https://profiles.example/id/dock-author/");
        }

        private void App_CleanRAM(object sender, EventArgs e) {
            try {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // Passing -1 for both sizes asks Windows to trim the process working set as far as
                // it can; any failure in this cleanup is ignored.
                NativeMethods.SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, new IntPtr(-1), new IntPtr(-1));
            } catch { }
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            updateChecker.StartBackgroundCheck();
        }

        /// <summary>
        /// Only the three listed statuses produce a message; any other status ends silently.
        /// </summary>
        private void OnUpdateCheckCompleted(object sender, EventArgs e) {
            if (updateChecker.Status == UpdateChecker.UpdateStatus.UpdateAvailable) {
                // A new topmost Form owns the message box so the box can appear above this topmost
                // window.
                System.Windows.Forms.Form parent = new System.Windows.Forms.Form();
                parent.TopMost = true;
                string messageBoxText = "Would you like to see a new version of SliderDockEX?\n If now, you can check the wiki later.";
                string caption = "New version available.";

                if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(parent, messageBoxText, caption, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk)) {
                    Process.Start(WikiUrl);
                }
            } else if (updateChecker.Status == UpdateChecker.UpdateStatus.UpToDate) {
                System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form() { TopMost = true }, "No new updates available.");
            } else if (updateChecker.Status == UpdateChecker.UpdateStatus.Unknown) {
                System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form() { TopMost = true }, "Attempt failed, try later.");
            }
        }
    }
}

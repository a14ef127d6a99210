namespace SliderDock {
    using System;
    using System.Reflection;
    using System.Windows;

    public sealed partial class Window1 : Window {
        private static Window1 mainWindow;

        internal Version version = Assembly.GetExecutingAssembly().GetName().Version;

        // Read by ShellIconProvider: false takes the jumbo system image list.
        internal bool useLargeIcons;

        public Window1() {
            InitializeComponent();
            mainWindow = this;
        }

        /// <summary>
        /// Kept in a static field so that worker threads, such as UpdateChecker's, can read it.
        /// </summary>
        internal static Window1 PriVars() {
            return mainWindow;
        }
    }
}

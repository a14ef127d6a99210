/*
 * Shows a semi-transparent, topmost copy of a dragged icon that follows the cursor. It stays
 * hidden until StartDrag fills in the image, offset and size. Callers then move it with PositionAt
 * on each mouse move.
 */
namespace SliderDock {
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Media.Effects;

    public sealed partial class DragImageWindow : Window {
        private const int GWL_EXSTYLE = -20;
        private const uint WS_EX_TRANSPARENT = 0x20;
        private const uint WS_EX_TOOLWINDOW = 0x80;
        private const uint WS_EX_LAYERED = 0x80000;
        private const uint WS_EX_APPWINDOW = 0x40000;

        private Point pointDeltaMouseWindowPosition = new Point();

        public DragImageWindow() {
            this.InitializeComponent();
            this.Visibility = Visibility.Hidden;
            this.Loaded += OnLoadedHandler;
        }

        /// <summary>
        /// Window style changes need the native handle, which exists only once the window has
        /// loaded.
        /// </summary>
        private void OnLoadedHandler(object sender, System.Windows.RoutedEventArgs e) {
            windowLoaded();
        }

        // Makes the window click-through and keeps it out of the taskbar.
        private void windowLoaded() {
            this.Topmost = true;
            IntPtr windowHandle = getWindowHandle();

            NativeMethods.SetWindowLong(windowHandle, GWL_EXSTYLE,
                (NativeMethods.GetWindowLong(windowHandle, GWL_EXSTYLE)
                   | WS_EX_TRANSPARENT | WS_EX_TOOLWINDOW | WS_EX_LAYERED) & ~WS_EX_APPWINDOW);

            this.Opacity = 0.6;
            this.Topmost = true;
        }

        private IntPtr getWindowHandle() {
            return new WindowInteropHelper(this).Handle;
        }

        internal void StartDrag(Image imageToDrag, Point mousePosition, Point deltaMouseWindowPosition, double scale) {
            DragImage.Source = imageToDrag.Source;
            // The offset is stored before PositionAt runs, because PositionAt subtracts it from
            // the mouse position.
            this.pointDeltaMouseWindowPosition = deltaMouseWindowPosition;
            PositionAt(mousePosition);
            // Size scales from a 40-unit base, e.g. a scale of 1.5 gives a 60 by 60 window.
            this.Width = 40 * scale;
            this.Height = 40 * scale;
            this.Visibility = Visibility.Visible;
        }

        internal void PositionAt(Point mousePosition) {
            // Keeps the cursor at the same point of the image: a mouse at (500, 300) with an
            // offset of (20, 20) puts the top-left corner at (480, 280).
            this.Left = mousePosition.X - pointDeltaMouseWindowPosition.X;
            this.Top = mousePosition.Y - pointDeltaMouseWindowPosition.Y;
            this.Topmost = true;
        }
    }
}

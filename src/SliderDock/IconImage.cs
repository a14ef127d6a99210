namespace SliderDock {
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The main window's icon; it brings its window to the front.
    /// </summary>
    public sealed class IconImage : Image {
        public void SetTopMost(bool topMost, bool activate) {
            Window window = Window.GetWindow(this);
            window.Topmost = topMost;
            if (activate) {
                window.Activate();
            }
        }
    }
}

namespace SliderDock {
    using System;

    internal static class ResourceLocator {
        /// <summary>
        /// The path is relative to the program's folder, for example a shader file beside the .exe.
        /// </summary>
        internal static Uri Get(string relativePath) {
            return new Uri("pack://siteoforigin:,,,/" + relativePath);
        }
    }
}

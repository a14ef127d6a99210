namespace SliderDock {
    using System;

    [Serializable()]
    public sealed class RotatingIcon {
        /// <summary>
        /// The icon's place in its IconList.
        /// </summary>
        internal int positionNumber;
    }
}

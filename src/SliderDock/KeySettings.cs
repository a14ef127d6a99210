namespace SliderDock {
    /// <summary>
    /// The key and click choices that customComboBox shows and reads back.
    /// </summary>
    public struct KeySettings {
        public bool key_clickToShow;
        public bool key_clickToClose;
        public bool key_keyboardCtrl;
        public bool key_keyboardAlt;
        public System.Windows.Forms.Keys key_keyboardChoice;
    }
}

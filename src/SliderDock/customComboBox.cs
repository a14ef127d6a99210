/*
 * Lets the user pick a key and set four modifier checkboxes, and converts between these controls
 * and a KeySettings value. The combo box is filled with WinForms key names plus friendlier "Enter"
 * and "Page Down" labels. Two helper methods translate those labels to and from enum names, so
 * parsing and selection agree.
 */
namespace SliderDock {
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;

    public sealed partial class customComboBox : System.Windows.Controls.UserControl {
        public customComboBox() {
            this.InitializeComponent();
            keyComboBox.Items.Add(System.Windows.Forms.Keys.None.ToString());
            // Codes 65 to 90 are the letters A to Z.
            for (int a = 65; a < 91; a++) {
                keyComboBox.Items.Add(((System.Windows.Forms.Keys)a).ToString());
            }

            // Codes 96 to 123 cover the numeric keypad keys and F1 to F12.
            for (int c = 96; c < 124; c++) {
                keyComboBox.Items.Add(((System.Windows.Forms.Keys)c).ToString());
            }

            for (int d = 32; d < 41; d++) {
                // Code 34 gets its own label, which convertToForms maps back to Keys.Next.
                if (d != 34) {
                    keyComboBox.Items.Add(((System.Windows.Forms.Keys)d).ToString());
                } else {
                    keyComboBox.Items.Add("Page Down");
                }
            }

            keyComboBox.Items.Add((System.Windows.Forms.Keys.Delete).ToString());
            keyComboBox.Items.Add("Enter");
            keyComboBox.Items.Add((System.Windows.Forms.Keys.Back).ToString());

            // Codes 48 to 57 are the top-row digits.
            for (int e = 48; e < 58; e++) {
                keyComboBox.Items.Add(((System.Windows.Forms.Keys)e).ToString());
            }
        }

        public String GetKeyText() {
            return keyText.Text;
        }

        public void SetKeyText(string s) {
            keyText.Text = s;
        }

        public void TryGetSettings(out KeySettings k) {
            // Each IsChecked.Value throws if its checkbox is in the indeterminate null state.
            k.key_clickToShow = shiftCheckBox.IsChecked.Value;

            k.key_clickToClose = ctrlCheckBox.IsChecked.Value;

            k.key_keyboardCtrl = altCheckBox.IsChecked.Value;
            k.key_keyboardAlt = winCheckBox.IsChecked.Value;

            // Enum.Parse throws if the combo text is empty or is not a Keys name, so a key must be
            // selected first.
            k.key_keyboardChoice = (System.Windows.Forms.Keys) Enum.Parse(typeof(System.Windows.Forms.Keys), convertToForms(keyComboBox.Text));
        }

        public void ApplySettings(KeySettings k) {
            shiftCheckBox.IsChecked = k.key_clickToShow;
            ctrlCheckBox.IsChecked = k.key_clickToClose;
            altCheckBox.IsChecked = k.key_keyboardCtrl;
            winCheckBox.IsChecked = k.key_keyboardAlt;
            // Converted to the label the list holds, e.g. Keys.Return becomes "Enter", so the
            // matching item gets selected.
            keyComboBox.SelectedValue = convertStringToForms(k.key_keyboardChoice.ToString());
        }

        private string convertStringToForms(string s) {
            string converted = s;

            if (s.CompareTo(System.Windows.Forms.Keys.Return.ToString()) == 0) {
                converted = "Enter";
            }

            if (s.CompareTo(System.Windows.Forms.Keys.Next.ToString()) == 0) {
                converted = "Page Down";
            }

            return converted;
        }

        private string convertToForms(string s) {
            string convertedString = s;

            if (s.CompareTo("Enter") == 0) {
                convertedString = System.Windows.Forms.Keys.Return.ToString();
            }

            if (s.CompareTo("Page Down") == 0) {
                convertedString = System.Windows.Forms.Keys.Next.ToString();
            }

            return convertedString;
        }
    }
}

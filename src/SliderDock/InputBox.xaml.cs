/*
 * Shows a modal, topmost text prompt whose entered text, or null on cancel, is read from Result
 * after the dialog closes.
 */
namespace SliderDock {
  using System.Windows;
  using System.Windows.Input;

  /// <summary>Interaction logic for InputBox.xaml</summary>
  public sealed partial class InputBox : Window {
    /// <summary>
    /// Stays null unless OK or Enter closed the window, so callers can tell cancellation apart.
    /// </summary>
    public string Result;

    public InputBox(string title, string prompt, string defaultText) {
      InitializeComponent();
      Title = title;
      PromptLabel.Content = prompt;
      InputTextBox.Text = defaultText;
      InputTextBox.KeyDown += InputTextBox_KeyDown;
      Topmost = true;
    }

    public void ShowAndFocus() {
      // Focus is set first because ShowDialog blocks until the window closes.
      InputTextBox.Focus();
      ShowDialog();
    }

    private void OkButton_Click(object sender, RoutedEventArgs e) {
      Result = InputTextBox.Text;
      Close();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e) {
      Result = null;
      Close();
    }

    private void InputTextBox_KeyDown(object sender, KeyboardEventArgs e) {
      if (e.KeyboardDevice.IsKeyDown(Key.Return)) {
        e.Handled = true;
        Result = InputTextBox.Text;
        Close();
      }
    }
  }
}

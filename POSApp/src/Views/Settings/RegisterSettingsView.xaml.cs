/*
 * Code-behind for the register settings view: MEF supplies the view model through the imported
 * property, which stores it as the DataContext. Preview-input handlers reject keystrokes that
 * would leave a box's text outside a numeric pattern, and text-changed handlers put "0" back into
 * an emptied hour or minute box.
 */
using System;
using System.Text.RegularExpressions;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class RegisterSettingsView : UserControl
    {
        [Import]
        public RegisterSettingsViewModel viewModel
        {
            get { return DataContext as RegisterSettingsViewModel; }
            set { DataContext = value; }
        }

        public RegisterSettingsView()
        {
            InitializeComponent();
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            // Tests the text as it would read after the keystroke, with the typed characters
            // inserted at the caret; setting Handled cancels the input. With "12" and the caret at
            // the end, typing "." gives "12." and is accepted, while "1.2" plus "." gives "1.2."
            // and is rejected.
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void txt_min_TextChanged(object sender, TextChangedEventArgs e)
        {

            RadWatermarkTextBox rtbox = sender as RadWatermarkTextBox;
            // Only a truly empty box is refilled, because IsNullOrEmpty is false for whitespace.
            // Writing "0" raises TextChanged again, but the text is then no longer empty, so the
            // handler stops there.
            if (string.IsNullOrEmpty(rtbox.Text) && string.IsNullOrWhiteSpace(rtbox.Text))
            {
                rtbox.Text = "0";
            }
        }

        private void txt_hour_TextChanged(object sender, TextChangedEventArgs e)
        {
            RadWatermarkTextBox rtbox = sender as RadWatermarkTextBox;
            if (string.IsNullOrEmpty(rtbox.Text) && string.IsNullOrWhiteSpace(rtbox.Text))
            {
                rtbox.Text = "0";
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            var text = textBox.Text.Insert(textBox.SelectionStart, e.Text);

            // A lone "-" is let through so a negative value can be started, since the pattern
            // needs at least one digit. After that, "-5" matches and "5-" is rejected.
            if (text.Equals("-"))
            {
                e.Handled = false;
                return;
            }
            var regex = new System.Text.RegularExpressions.Regex(@"^[+-]*[0-9]+$");
            e.Handled = !regex.IsMatch(text);
        }

    }
}

/*
 * Code-behind for the loyalty settings control. MEF injects the view model as its DataContext. One
 * handler filters typed characters to a decimal-number shape, and two handlers put "0" back
 * whenever the minute or hour box is emptied.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class LoyaltySettingsView : System.Windows.Controls.UserControl
    {
        #region Constructor

        public LoyaltySettingsView()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Import

        [Import]
        public LoyaltySettingsViewModel viewModel
        {
            get { return this.DataContext as LoyaltySettingsViewModel; }
            set { this.DataContext = value; }
        }

        #endregion Import

        #region Event

        /// <summary>
        /// Tests the text as it would read once the keystroke is inserted at the caret. The pattern
        /// allows digits with at most one dot, a dot-led fraction such as ".5", and the empty
        /// string. For "12" with the caret at the end, "." gives "12." and is accepted, while a
        /// second "." gives "12.." and is blocked by setting Handled.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void txt_min_TextChanged(object sender, TextChangedEventArgs e)
        {
            RadWatermarkTextBox myTextBox = sender as RadWatermarkTextBox;
            // Together the two checks amount to an empty-text test. Writing "0" raises TextChanged
            // again, but that second pass sees "0" and changes nothing.
            if (string.IsNullOrEmpty(myTextBox.Text) && string.IsNullOrWhiteSpace(myTextBox.Text))
            {
                myTextBox.Text = "0";
            }
        }

        private void txt_hour_TextChanged(object sender, TextChangedEventArgs e)
        {
            RadWatermarkTextBox myTextBox = sender as RadWatermarkTextBox;
            // Same empty-to-"0" rule as the minute box.
            if (string.IsNullOrEmpty(myTextBox.Text) && string.IsNullOrWhiteSpace(myTextBox.Text))
            {
                myTextBox.Text = "0";
            }
        }

        #endregion Event
    }
}

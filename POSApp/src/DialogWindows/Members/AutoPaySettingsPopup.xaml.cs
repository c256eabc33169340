/*
 * A modal window that edits a member's auto-pay settings, with every button forwarding to an
 * AutoPaySettingsPopupViewModel built from the member passed in. The view model gets a reference
 * back to the window and serves as its data context. The numeric text box filter checks each
 * keystroke before it reaches the box.
 */
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.ViewModels;
using POSApp.ViewModels.Members;
using POSApp.Data.DataModels.Settings;
using System.Security.Policy;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for AutoPaySettingsPopup.xaml
    /// </summary>
    public partial class AutoPaySettingsPopup : Window
    {
        private object obj;
        private Membership user;

        /// <summary>
        /// InitializeComponent runs before the view model exists, so bindings resolve only once
        /// DataContext is assigned at the end.
        /// </summary>
        public AutoPaySettingsPopup(Membership user)
        {
            InitializeComponent();
            this.user = user;
            this.viewModel = new AutoPaySettingsPopupViewModel(user);
            this.viewModel.autoPaySettingsPopup = this;
            DataContext = viewModel;
        }

        public AutoPaySettingsPopupViewModel viewModel { get; set; }
        private void SaveAutoPay_Click(object sender, RoutedEventArgs e)
        {
            viewModel.OnAutoPaySettings();
        }

        private void AddCard_Click(object sender, RoutedEventArgs e)
        {
            viewModel.OnAddCards();
        }

        private void AddBank_Click(object sender, RoutedEventArgs e)
        {
            viewModel.OnAddBank();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The candidate text must be digits with at most one dot, or a dot followed by digits.
            // For example, typing "." into "12" gives "12." and is accepted, but a second "."
            // gives "12.." and is rejected.
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            // The candidate is the current text with the typed characters inserted at the
            // selection start; setting Handled to true drops the keystroke.
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
    }
}

/*
 * A membership settings view with an MEF-imported view model as its DataContext, plus a text input
 * filter that allows only signed integer text.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.Settings
{
    [Export]
    /// <summary>
    /// Interaction logic for MembershipSettingsView.xaml
    /// </summary>
    public partial class MembershipSettingsView : UserControl
    {
        public MembershipSettingsView()
        {
            InitializeComponent();
        }

        [Import]
        public MembershipSettingsViewModel viewModel
        {
            get
            {
                return this.DataContext as MembershipSettingsViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Builds the text as it would be after the keystroke by inserting e.Text at the caret,
        /// then cancels the input unless the result matches the pattern. For example, typing 'a'
        /// after "12" gives "12a" and is blocked. Typing '-' before "5" gives "-5" and is allowed.
        /// A lone '-' in an empty box is blocked because at least one digit is required.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[+-]*[0-9]+$");
            e.Handled = !regex.IsMatch(((TextBox)sender).Text.Insert(((TextBox)sender).SelectionStart, e.Text));
        }
    }
}

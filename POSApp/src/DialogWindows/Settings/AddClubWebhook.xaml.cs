/*
 * Dialog for adding or editing a club webhook entry, built the same way as the email dialog. The
 * constructor creates an AddEditClubWebhookViewModel from the given CommunicationsWebhook, the
 * event aggregator and the window itself, and sets it as DataContext through the viewModel
 * property. The handlers close the window and filter keystrokes in the watermark text box.
 */
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddClubWebhook.xaml
    /// </summary>
    [Export]
    public partial class AddClubWebhook : Window
    {
        #region Constructors

        public AddClubWebhook(CommunicationsWebhook CommunicationsWebhook, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new AddEditClubWebhookViewModel(this, CommunicationsWebhook, eventAggregator);
        }
        #endregion

        #region Properties

        [Import]
        public AddEditClubWebhookViewModel viewModel
        {
            // DataContext is the only storage, so the getter yields null if DataContext was
            // replaced by an object of another type.
            set { DataContext = value; }
            get { return DataContext as AddEditClubWebhookViewModel; }
        }

        #endregion

        #region Event Treeglers
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void RadWatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Text.Replace(" ", "");
            // Any typed character other than a letter, digit, hyphen, underscore, @ or dot marks
            // the input handled, which discards it; for example "/" in a URL is blocked while
            // "hook-1" is accepted.
            Regex regex = new Regex("[^A-Za-z0-9\\-_@.]");
            e.Handled = regex.IsMatch(e.Text);
        }

        #endregion

    }
}

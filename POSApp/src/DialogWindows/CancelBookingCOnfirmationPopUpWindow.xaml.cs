/*
 * Asks the user to confirm cancelling a booking and keeps two choices in public fields: whether to
 * send a cancellation email, and NoShoeRevenue. The email choice starts from the
 * SendCancellationEmailDefault setting, and NoShoeRevenue starts false. Each checkbox's change
 * handler copies the box's state back into its field.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CancelBookingCOnfirmationPopUpWindow.xaml
    /// </summary>
    public partial class CancelBookingCOnfirmationPopUpWindow : Window
    {
        public bool ShouldSendCancellationEmail;
        public bool NoShoeRevenue;
        [Import]
        public CancelBookingCOnfirmationPopUpViewModel viewModel
        {
            get
            {
                return this.DataContext as CancelBookingCOnfirmationPopUpViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public CancelBookingCOnfirmationPopUpWindow()
        {
            InitializeComponent();
            // The view model receives this window and becomes the DataContext through the
            // viewModel setter.
            viewModel = new CancelBookingCOnfirmationPopUpViewModel(this);
            // Convert.ToBoolean turns the stored setting into the initial email choice, and the
            // checkbox below is set to match it.
            ShouldSendCancellationEmail = Convert.ToBoolean(ApplicationData.Instance.Settings.SendCancellationEmailDefault);
            CheckBoxCancellationEmail.IsChecked = this.ShouldSendCancellationEmail;
            // NoShoeRevenue still holds its default of false at this point, so the box starts
            // unchecked.
            CheckBoxNoShowRevenue.IsChecked = NoShoeRevenue;
        }

        private void CheckBoxCancelEmail_Checked_Changed(object sender, RoutedEventArgs e)
        {
            this.ShouldSendCancellationEmail = CheckBoxCancellationEmail.IsChecked.Value;
        }

        private void CheckBoxNoShowRevenue_Checked_Changed(object sender, RoutedEventArgs e)
        {
            this.NoShoeRevenue = CheckBoxNoShowRevenue.IsChecked.Value;
        }
    }
}

using POSApp.Models;
using POSApp.ViewModels.Settings;
using System;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Adds or edits a payment type section of a terminal location; the caller's event reloads its
    /// list after a save.
    /// </summary>
    public partial class AddEditPaymentTypesLocation : Window
    {
        public AddEditPaymentTypesLocation(PaymentTypesSectionlist paymentTypesSectionlist, EventHandler refreshPaymentTypesListEvent)
        {
            InitializeComponent();
            viewModel = new AddEditPaymentTypesLocationViewModel(paymentTypesSectionlist, refreshPaymentTypesListEvent, this);
        }

        public AddEditPaymentTypesLocationViewModel viewModel
        {
            get { return DataContext as AddEditPaymentTypesLocationViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

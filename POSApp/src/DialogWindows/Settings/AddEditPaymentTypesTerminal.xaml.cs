using POSApp.Models;
using POSApp.ViewModels.Settings;
using System;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Adds or edits a payment type section of a terminal terminal; the caller's event reloads its
    /// list after a save.
    /// </summary>
    public partial class AddEditPaymentTypesTerminal : Window
    {
        public AddEditPaymentTypesTerminal(PaymentTypesSectionlist paymentTypesSectionlist, EventHandler refreshPaymentTypesListEvent)
        {
            InitializeComponent();
            viewModel = new AddEditPaymentTypesTerminalViewModel(paymentTypesSectionlist, refreshPaymentTypesListEvent, this);
        }

        public AddEditPaymentTypesTerminalViewModel viewModel
        {
            get { return DataContext as AddEditPaymentTypesTerminalViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

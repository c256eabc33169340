using System;
using System.Windows;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Dialog window to pick the date used for "Import Transactions"
    /// </summary>
    public partial class ImportTransactionsDateWindow : Window
    {
        /// <summary>
        /// Selected date chosen by the user
        /// </summary>
        public DateTime? SelectedDate { get; private set; }

        public ImportTransactionsDateWindow(DateTime? defaultDate = null)
        {
            InitializeComponent();

            var initial = defaultDate ?? DateTime.Today;
            // With no argument the picker preselects today and shows the current month.
            this.ImportDatePicker.SelectedValue = initial;
            // Telerik RadDatePicker exposes DisplayDate
            this.ImportDatePicker.DisplayDate = initial;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // If the picker was cleared, the displayed date is used, so OK always returns a date.
            SelectedDate = this.ImportDatePicker.SelectedValue ?? this.ImportDatePicker.DisplayDate;
            DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}

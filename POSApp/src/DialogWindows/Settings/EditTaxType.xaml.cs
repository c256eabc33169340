/*
 * Dialog for adding or editing a tax type. It passes this window, the tax, the isEdit flag and the
 * event aggregator to EditTaxTypeViewModel and stores the view model as DataContext.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Adds or edits a tax type and its chart of accounts.
    /// </summary>
    public partial class EditTaxType : Window
    {
        public EditTaxType(GF_Tax tax, bool isEdit, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new EditTaxTypeViewModel(this, tax, isEdit, eventAggregator);
        }

        /// <summary>
        /// Returns null while DataContext holds anything other than this view model.
        /// </summary>
        public EditTaxTypeViewModel viewModel
        {
            get { return DataContext as EditTaxTypeViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

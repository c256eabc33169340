/*
 * Code-behind for a customer email dialog. The constructor passes the window, a CustomerEmailList
 * entry, an edit flag and the event aggregator to the view model, which becomes the DataContext.
 * The window closes in one of three ways: from the close button, through ClosePopup for code
 * holding the window, or from the email button.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Settings;
using POSApp.Data.DataModels.CRM;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Events;

namespace POSApp.DialogWindows.Customers
{
    /// <summary>
    /// Interaction logic for CustomerEmailPopup.xaml
    /// </summary>
    [Export]
    public partial class CustomerEmailPopup : Window
    {
        [Import]
        public CustomerEmailPopupViewModel viewModel
        {
            get
            {
                return this.DataContext as CustomerEmailPopupViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public CustomerEmailPopup(CustomerEmailList obj, bool isEdit, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new CustomerEmailPopupViewModel(this, obj, isEdit, eventAggregator);
            DataContext = viewModel;
        }

        private void CloseEditEmailPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Public close, so the view model or another caller that holds this window can dismiss it.
        /// </summary>
        public void ClosePopup()
        {
            this.Close();
        }
        /// <summary>
        /// OnAddEmail runs before Close, so the view model acts while the window is still open; the
        /// window closes after it returns.
        /// </summary>
        private void EmailButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.OnAddEmail();
            this.Close();
        }

    }
}

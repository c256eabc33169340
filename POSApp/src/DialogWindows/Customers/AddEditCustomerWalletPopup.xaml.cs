/*
 * Code-behind for a dialog that adds or edits a customer wallet. Each constructor loads the XAML
 * and builds an AddEditCustomerWalletPopupViewModel, passing the window itself and the event
 * aggregator. The view model is then stored as the window's DataContext, so the XAML bindings read
 * from it. The second constructor also hands an existing CustomerWalletDetails to the view model.
 */
using POSApp.Data.DataModels.Spreedly;
using POSApp.ViewModels;
using POSApp.ViewModels.CRM;

using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using POSApp;
using POSApp.ViewModels.Settings;


namespace POSApp.DialogWindows.Customers
{
    /// <summary>
    /// Interaction logic for AddEditCustomerWalletPopup.xaml
    /// </summary>

    [Export]
    public partial class AddEditCustomerWalletPopup : Window
    {
        /// <summary>
        /// The view model has no field of its own: the getter casts DataContext, so it returns null
        /// whenever DataContext holds another type.
        /// </summary>
        [Import]
        public AddEditCustomerWalletPopupViewModel viewModel
        {
            get
            {
                return this.DataContext as AddEditCustomerWalletPopupViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

		public AddEditCustomerWalletPopup(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new AddEditCustomerWalletPopupViewModel(this, eventAggregator);
            DataContext = viewModel;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Works like the first constructor, but the given wallet details go to the view model as
        /// well.
        /// </summary>
        public AddEditCustomerWalletPopup(CustomerWalletDetails obj, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new AddEditCustomerWalletPopupViewModel(this, obj, eventAggregator);
            DataContext = viewModel;
        }
    }
}

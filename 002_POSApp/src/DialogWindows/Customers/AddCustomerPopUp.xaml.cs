using System.Windows;
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels.CRM;

namespace POSApp.DialogWindows.Customers
{
    /// <summary>
    /// The customer profile window: adds a new customer, or shows and edits an existing one with its
    /// membership, billing, history, vouchers, cards and messages tabs.
    /// </summary>
    public partial class AddCustomerPopUp : Window
    {
        public AddCustomerPopupViewModel viewModel
        {
            get { return DataContext as AddCustomerPopupViewModel; }
            set { DataContext = value; }
        }

        public AddCustomerPopUp(IEventAggregator eventAggregator, bool closeImmediatelyAfterCreation = false)
        {
            InitializeComponent();
            viewModel = new AddCustomerPopupViewModel(this, eventAggregator, closeImmediatelyAfterCreation);
        }

        /// <summary>
        /// Opens an existing customer: the profile and its tabs load from the server.
        /// </summary>
        public AddCustomerPopUp(long customerId, IEventAggregator eventAggregator)
            : this(eventAggregator, false)
        {
            viewModel.CustomerId = customerId;
            viewModel.LoadCustomerProfile();
        }
    }
}

/*
 * Loyalty adjustment window for one customer. The constructor builds
 * CustomerLoyaltyAdjustmentViewModel from this window, the event aggregator and the customer id,
 * and the viewModel property stores it as DataContext.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels.Members;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for CustomerLoyaltyAdjustmentWindow.xaml
    /// </summary>
    public partial class CustomerLoyaltyAdjustmentWindow : Window
    {
        [Import]       
        public CustomerLoyaltyAdjustmentViewModel viewModel
        {
            get { return this.DataContext as CustomerLoyaltyAdjustmentViewModel; }
            set { this.DataContext = value; }
        }

        public CustomerLoyaltyAdjustmentWindow(IEventAggregator eventAggregator,long customerId)
        {
            // Assigned before InitializeComponent, so the XAML bindings find the view model on
            // load.
            viewModel = new CustomerLoyaltyAdjustmentViewModel(this, eventAggregator, customerId);
            InitializeComponent();
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

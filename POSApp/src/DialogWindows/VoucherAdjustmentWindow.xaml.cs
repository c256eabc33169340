/*
 * Edits the award on one voucher through a VoucherAdjustmentViewModel that is built from this
 * window, the event aggregator and the voucher. Saving awaits the view model's adjustment, and the
 * dialog closes only when the view model sets IsClosePopup.
 */
using POSApp.Data.DataModels;
using POSApp.ViewModels.Vouchers;
using System;
using System.Windows;
using Microsoft.Practices.Prism.Events;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for VoucherAdjustmentWindow.xaml
    /// </summary>
    public partial class VoucherAdjustmentWindow : Window
    {
        private IEventAggregator eventAggregator;
        private Voucher Vouchers;
        public VoucherAdjustmentWindow(IEventAggregator eventAggregator, Voucher voucher)
        {
            InitializeComponent();
            // The view model becomes the DataContext that the viewModel property reads back.
            this.viewModel = new VoucherAdjustmentViewModel(this, eventAggregator, voucher);
            this.eventAggregator = eventAggregator;
            this.Vouchers = voucher;
        }

        public VoucherAdjustmentViewModel viewModel
        {

            get { return this.DataContext as VoucherAdjustmentViewModel; }
            set { this.DataContext = value; }
        }


        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void SaveVoucherAdjustmentBtn_Click(object sender, RoutedEventArgs e)
        {
           // IsClosePopup is checked only after the adjustment finishes, so the dialog stays open
           // whenever the view model leaves it false.
           await this.viewModel.OnVoucherAwardAdjustment();
            if (this.viewModel.IsClosePopup)
            {
                Close();
            }
        }
    }

}

/*
 * Shows the order's customer wallets in a grid and lets the user confirm one. Each selection
 * change stores the chosen row in SelectedItem. OK sets Result to "Ok" and copies the selected
 * wallet's Id into WalletId, while Close sets Result to "Cancel". The caller reads Result,
 * WalletId and SelectedItem once the window has closed. WalletId stays 0 when OK is pressed with
 * nothing selected, and Result stays null if the window is closed without either button.
 */
namespace POSApp.DialogWindows
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.Spreedly;
    using RestSharp;

    /// <summary>
    /// Interaction logic for CustomerWalletModeWindow.xaml
    /// </summary>
    public partial class CustomerWalletModeWindow : Window
    {
        private POSOrder pOSOrder;
        private string result;
        private long walletId;
        private CustomerWalletDetails selectedItem;

        public string Result
        {
            get => result;
            private set => result = value;
        }

        public long WalletId
        {
            get => walletId;
            private set => walletId = value;
        }

        public CustomerWalletDetails SelectedItem
        {
            get => selectedItem;
            private set => selectedItem = value;
        }

        public CustomerWalletModeWindow(POSOrder order)
        {
            this.pOSOrder = order;
            this.InitializeComponent();
            WalletId = 0;
        }

        private void CustomerWalletDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            SelectedItem = (CustomerWalletDetails)dataGrid?.SelectedItem;
        }

        private void CustomerWalletDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            var dataGrid = sender as DataGrid;

            // Requires the order to have a Customer with a wallet collection, because ToList is
            // called on it directly. The wallet panel is made visible only when at least one
            // wallet exists.
            var dataSource = pOSOrder.Customer.CustomerWallets.ToList();

            if (dataSource != null && dataSource.Any())
            {
                dataGrid.ItemsSource = dataSource;
                giftCardGrid.Visibility = Visibility.Visible;
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Result = "Cancel";
            this.Close();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            this.Result = "Ok";
            if (this.SelectedItem != null)
            {
                this.WalletId = SelectedItem.Id;
            }
            this.Close();
        }
    }
    /// <summary>
    /// Request body for the credit voucher lookup that SelectCreditBookVoucher posts as JSON. It
    /// carries the search text, the club, the voucher type, and the page wanted with its size.
    /// </summary>
    public class CreditBookRequestModel
    {
        public string SearchString { get; set; }
        public long ClubId { get; set; }
        public string VoucherType { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
    }
}

/*
 * Backs a dialog that records a deposit amount against a selected holding account for a voucher.
 * The constructor builds CreditBookDepositsViewModel from the voucher and the event aggregator,
 * then starts a card swipe session whose events go to VoucherSwipeDetected. The caller reads
 * Result after the window closes. It is Ok once a holding account is selected, an amount is
 * entered and vm.SetTotal has run, and Cancel when the close button is used. Both exits close the
 * swipe session first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using System.Text.RegularExpressions;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CreditBookDepositsView.xaml
    /// </summary>
    [Export]
    public partial class CreditBookDepositsView : Window, IPartImportsSatisfiedNotification
    {
        public POSApp.Handler.MTSCRAHandler mTSCRAHandler
        {
            get;
            set;
        }
        
        [Import]
        public IEventAggregator EventAggregator
        {
            get; set;
        }

        private Data.DataModels.Voucher voucherData;
        private CreditVoucherPopup result;

        [Import]
        public CreditBookDepositsViewModel vm
        {
            get { return this.DataContext as CreditBookDepositsViewModel; }
            set { this.DataContext = value; }
        }
        
        public CreditBookDepositsView(Data.DataModels.Voucher voucher, IEventAggregator eventAggregator)
        {
            this.voucherData = voucher;
            this.EventAggregator = eventAggregator;
            InitializeComponent();
            this.vm = new CreditBookDepositsViewModel(this.voucherData, this.EventAggregator);

            // The handler is subscribed before the swipe starts, so it is in place for the first
            // swipe.
            mTSCRAHandler = new POSApp.Handler.MTSCRAHandler();
            mTSCRAHandler.CardSwipeDetectedEventHandler += VoucherSwipeDetected;
            mTSCRAHandler.InitiateCardSwipe(true);
        }

        public CreditVoucherPopup Result
        {
            get { return result; }
            private set { result = value; }
        }

        public void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            if (mTSCRAHandler != null)
            {
                mTSCRAHandler.CloseCardSwipe();
            }
            this.Result = CreditVoucherPopup.Cancel;
            Close();
        }

        public void AddGiftVoucherBtn_Click(object sender, RoutedEventArgs e)
        {
            if (vm.SelectedVoucher == null)
            {
                MessageBox.Show("Please select Holding Account", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // A lone decimal point would pass the empty-text check below, so it is rejected here.
            if (VoucherAmount.Text == ".")
            {
                MessageBox.Show("Please enter valid amount", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (VoucherAmount.Text != "")
            {
                if (mTSCRAHandler != null)
                {
                    mTSCRAHandler.CloseCardSwipe();
                }
                vm.SetTotal();
                this.Result = CreditVoucherPopup.Ok;
                this.Close();
            }
            else
            {
                MessageBox.Show("Please Enter Voucher Amount", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            //No comma, only one decimal allowed
            Regex regex = new Regex("^[0-9]+[.]{0,1}[0-9]*$");
            // Validates the text as it would read with the typed characters inserted at the caret:
            // at least one digit, then at most one point, then any digits. Example: "12" plus "."
            // gives "12." and is accepted, while "1.5" plus "." gives "1.5." and is blocked.
            e.Handled = !regex.IsMatch(((sender as TextBox).Text).Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void VoucherAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txbx = sender as TextBox;
            // Setting Text here raises TextChanged again. That second pass finds no spaces and
            // stops.
            if (txbx.Text.Contains(" "))
            {
                string tempString = txbx.Text;
                txbx.Text = tempString.Replace(" ", string.Empty);
                txbx.Select(txbx.Text.Length, 0); //reset the caret if needed
            }
            // An emptied box becomes "0", so it never stays blank after deletions.
            if (string.IsNullOrEmpty(txbx.Text))
            {
                txbx.Text = "0";
            }
        }

        private void VoucherSwipeDetected(object sender, POSApp.Handler.SwipeEventHandlerArguments e)
        {
            // Takes the Track2 text before the first '=', trims leading whitespace and removes
            // ';'. Example: ";1234=5678" gives "1234".
            string cardNumber = (sender as POSApp.Handler.SwipeCardData).Track2.Split('=')[0].TrimStart().Replace(";", "");
        }

        public void OnImportsSatisfied()
        {
        }
    }
}

/*
 * Window for issuing a credit voucher: the constructor wraps the given voucher in a view model,
 * makes it the DataContext and starts listening for card swipes through MTSCRAHandler. A swipe
 * fills the voucher-number box from the card's Track2 data. The add button checks amount and
 * dates, copies the chosen end date and voucher type into the view model's voucher, stops swipe
 * listening and asks the view model to set its total before closing. The amount box takes only
 * digits with at most one dot and is reset to "0" whenever it is emptied.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.Handler;
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CreditBookDistributionWindow.xaml
    /// </summary>
    [Export]
    public partial class CreditBookDistributionWindow : Window,IPartImportsSatisfiedNotification
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Backed by DataContext, so assigning it rebinds the XAML, and reading it gives null if
        /// DataContext holds another type.
        /// </summary>
        [Import]
        public CreditBookDistributionViewModel vm
        {
            get { return DataContext as CreditBookDistributionViewModel; }
             set { DataContext = value; }
        }

        public MTSCRAHandler mTSCRAHandler { get; set; }

        private Voucher voucherData;
        private CreditVoucherPopup result;

        public CreditBookDistributionWindow(Voucher voucher, IEventAggregator eventAggregator)
        {            
            voucherData = voucher;
            EventAggregator = eventAggregator;
            InitializeComponent();           
            vm = new CreditBookDistributionViewModel(this, voucherData, EventAggregator);
            mTSCRAHandler = new MTSCRAHandler();
            mTSCRAHandler.CardSwipeDetectedEventHandler += VoucherSwipeDetected;
            // Swipe listening starts as soon as the window is built; both buttons stop it before
            // closing the window.
            mTSCRAHandler.InitiateCardSwipe(true);
          
        }
        public void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            if (mTSCRAHandler != null)
            {
                mTSCRAHandler.CloseCardSwipe();
            }
            Close();

        }

        public void AddGiftVoucherBtn_Click(object sender, RoutedEventArgs e)
        {
            // A lone "." is not an amount and is refused before anything is copied into the
            // voucher.
            if (VoucherAmount.Text == ".")
            {
                MessageBox.Show("Please enter valid amount", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // The end date and voucher type are written into vm.Voucher before the amount and date
            // checks, so they stay set even when a check below keeps the window open.
            if (ToDate.SelectedDate.HasValue)
            {
                vm.Voucher.ValidityEndDate = ToDate.SelectedDate;
            }

            if (vm.SelectedVoucherType != null)
            {
                vm.Voucher.ClubVoucherTypeId = vm.SelectedVoucherType.Id;
            }

            if (VoucherAmount.Text != "")
            {

                // Refuses when an end date is set and the start date is not strictly earlier:
                // equal dates warn, and so does a missing start date, since a lifted comparison
                // with null yields false.
                if (!(FromDate.SelectedDate < ToDate.SelectedDate) && (ToDate.SelectedDate != null))
                {
                    MessageBox.Show("Expiration end date should be greater than start date.", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (mTSCRAHandler != null)
                {
                    mTSCRAHandler.CloseCardSwipe();
                }
                // SetTotal runs only after swipe listening has stopped and just before the window
                // closes.
                vm.SetTotal();
                Close();
            }
            else
            {
                MessageBox.Show("Please Enter Voucher Amount", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The text as it would read after inserting the typed characters at the caret is
            // tested: typing "5" after "12." gives "12.5" and passes, while a second dot ("12..")
            // or a leading dot is refused.
            Regex regex = new Regex(@"^[0-9]+[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void VoucherAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox item = sender as TextBox;

            // Spaces are stripped and the caret moved to the end; an emptied box is reset to "0"
            // so the amount is never blank.
            if (item.Text.Contains(" "))
            {
                var text = item.Text;
                item.Text = text.Replace(" ", string.Empty);
                item.Select(item.Text.Length, 0);
            }

            if (string.IsNullOrEmpty(item.Text))
            {
                item.Text = "0";
            }
        }

        private void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            var swipedCard = sender as SwipeCardData;
            // Only the part of Track2 before the first '=' is kept; leading spaces and every ';'
            // are then removed, so ";123456=789" yields "123456".
            string sCc = swipedCard.Track2.Split('=')[0];
            sCc = sCc.TrimStart();            
            sCc = sCc.Replace(";", "");
            VoucherNo.Text = sCc;
            CBSpecifyVoucherNo.Text = "Specified";
        }

        public void OnImportsSatisfied()
        {
        }
    }

   
}

/*
 * Edits a cash payout in a dialog: the passed record is kept and wrapped in a CashpayoutViewModel
 * as DataContext. Save sets Result to Ok and close sets Cancel; both then close the window. The
 * caller reads Result afterwards to decide what to do.
 */
using POSApp.Data.DataModels;
using POSApp.PrintReceipt;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for EditCashPayoutPopup.xaml
    /// </summary>
    [Export]
    public partial class EditCashPayoutPopup : Window
    {
        private CashPayoutPopup _result;
        private POSApp.Data.DataModels.CashPayout _cashPayoutRecepitData;

        public CashPayoutPopup Result
        {
            get { return _result; }
            set { _result = value; }
        }

        public POSApp.Data.DataModels.CashPayout CashPayoutRecepitData
        {
            get { return _cashPayoutRecepitData; }
            set { _cashPayoutRecepitData = value; }
        }


        public EditCashPayoutPopup(POSApp.Data.DataModels.CashPayout Cashpayout)
        {
            InitializeComponent();
            CashPayoutRecepitData = Cashpayout;
            this.DataContext = new CashpayoutViewModel(Cashpayout);
        }
        private void CloseEditCashPayoutPopup_Click(object sender, RoutedEventArgs e)
        {
            Result = CashPayoutPopup.Cancel;
            this.Close();
        }
        private void SaveCashPayoutBtn_Click(object sender, RoutedEventArgs e)
        {
            Result = CashPayoutPopup.Ok;
            this.Close();
        }
        private void PrintCashPayoutBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only a CashPayoutReceipt is constructed from the stored record; the window stays
            // open and Result is not changed.
            new POSApp.PrintReceipt.CashPayoutReceipt(CashPayoutRecepitData);
        }
    }
}

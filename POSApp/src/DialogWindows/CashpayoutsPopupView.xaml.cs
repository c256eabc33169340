/*
 * Shows a cash payout dialog whose controls bind to a CashpayoutViewModel built over a new, empty
 * CashPayout. The shown handlers close the window with Result set to Cancel and filter typed
 * numeric text.
 */
using Microsoft.Win32;
using POSApp.Data.DataModels;  
using POSApp.Models; 
using POSApp.ViewModels;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls; 
using System.Windows.Input;
  
namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CashpayoutsPopupView.xaml
    /// </summary>
    public partial class CashpayoutsPopupView : Window
    {
        private CreditVoucherPopup result;
        public CreditVoucherPopup Result
        {
            get
            {
                return result;
            }
            private set
            {
                result = value;
            }
        }

        public CashpayoutViewModel vm;
        private CashPayout cashpayout;
        public CashPayout Cashpayout
        {
            get
            {
                return cashpayout;
            }
            private set
            {
                cashpayout = value;
            }
        }

        public CashpayoutsPopupView()
        {
            InitializeComponent();

            vm = new CashpayoutViewModel(new CashPayout());
            this.DataContext = vm;
        }

        public void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Result = CreditVoucherPopup.Cancel;
            this.Close();
        }
        /// <summary>
        /// Checks the text as it would look with the typed characters inserted at the caret,
        /// without removing any selected text: "12" plus "." passes, while "1.2" plus "." fails.
        /// The pattern allows an optional leading minus, digits and at most one point, or a point
        /// followed by digits.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"^[.][0-9]+$|^-?[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
    }
}

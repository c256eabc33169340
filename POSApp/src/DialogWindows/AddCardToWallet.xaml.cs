/*
 * Modal dialog that collects a card number, expiry month and year, CVV, holder name and a credit
 * or debit choice, checks them when OK is pressed and exposes the accepted values through
 * properties with private setters. The constructor fills the month, year and type combo boxes, and
 * each list starts with a placeholder at index 0 that the OK handler treats as "not chosen". Key
 * handlers limit what can be typed into the number and CVV boxes, and preview-command handlers
 * block copy, cut and paste there. A caller shows the window and then reads Result; the other
 * properties are filled only on the path that sets it to Ok.
 */
using POSApp.Handler;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    
    public partial class AddCardToWallet : Window
    {

        private CardSwipeDialogResult result;
        public CardSwipeDialogResult Result { get => result; private set => result = value; }


        private CCInformation ccInformation;
        public CCInformation CCInformation { get => ccInformation; private set => ccInformation = value; }

        private string firstName;
        public string FirstName { get => firstName; private set => firstName = value; }

        private string year;
        public string Year { get => year; private set => year = value; }

        private string month;
        public string Month { get => month; private set => month = value; }

        private string lastName;
        public string LastName { get => lastName; private set => lastName = value; }

        private string creditOrDebit;
        public string CreditOrDebit { get => creditOrDebit; private set => creditOrDebit = value; }

        public AddCardToWallet()
        {
            InitializeComponent();
            // Result starts as Cancel, so closing through the close button or the window frame
            // reports Cancel; only a fully checked OK changes it.
            Result = CardSwipeDialogResult.Cancel;
            #region Multiple Months changes
            List<string> yearsDataSource = new List<string>();
            yearsDataSource.Add("YY");
            // The year list holds the current year and the 49 years after it, all as four-digit
            // strings, behind the "YY" placeholder.
            Enumerable.Range(DateTime.Today.Year, 50).ToList().ForEach(x => { yearsDataSource.Add(x.ToString()); });
            ComboBoxYear.ItemsSource = yearsDataSource;

            List<string> monthsDataSource = new List<string>();
            monthsDataSource.Add("MM");
            // Months are zero-padded ("01" to "12") so they join the two year digits into a
            // fixed-width MMYY string.
            Enumerable.Range(1, 12).ToList().ForEach(x => { monthsDataSource.Add(x.ToString("00")); });
            ComboBoxMonth.ItemsSource = monthsDataSource;
            #endregion Multiple Months changes

            List<string> CreateDebitOrCreditTypeList = new List<string>();
            CreateDebitOrCreditTypeList.Add("Select");
            CreateDebitOrCreditTypeList.Add("Credit");
            CreateDebitOrCreditTypeList.Add("Debit");
            DebitOrCreditTypeList.ItemsSource = CreateDebitOrCreditTypeList;



        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            string ccNumber = RadWatermarkTextBoxCCNumber.Text;          
            string cvv = RadWatermarkTextBoxCVV2.Text;
            // Names are null-guarded and trimmed, so a name made only of spaces fails the
            // mandatory check below.
            string firstName = (RadWatermarkTextBoxFirstName.Text ?? "").Trim();           
            string lastName = (RadWatermarkTextBoxLastName.Text ?? "").Trim();

            if (firstName.Length == 0)
            {                
                System.Windows.MessageBox.Show("First name is mandatory");
                return;
            }

            // Trimming leading zeros refuses both an empty box and one holding only zeros, e.g.
            // "0000" trims to "" and is rejected.
            if (ccNumber.TrimStart('0').Length == 0)
            {                
                System.Windows.MessageBox.Show("Valid card number is mandatory"); 

                return;
            }

            // Index 0 is the "MM" or "YY" placeholder added in the constructor.
            if (ComboBoxMonth.SelectedIndex == 0 || ComboBoxYear.SelectedIndex == 0)
            {
                System.Windows.MessageBox.Show("Card expiration date is mandatory");
                return;
            }

            // Only the length is checked here: three or four characters pass.
            if (cvv.Length < 3 || cvv.Length > 4)
            {
                System.Windows.MessageBox.Show("Valid CVV is mandatory");
                return;
            }

            if(DebitOrCreditTypeList.SelectedIndex == 0)
            {
                System.Windows.MessageBox.Show("Select Credit or Debit option");
                return;
            }
            




            Month = ComboBoxMonth.SelectedItem.ToString();
            Year = ComboBoxYear.SelectedItem.ToString();
            // Characters 2 and 3 of the four-digit year give YY; with month "07" and a year ending
            // in 29 the expiration becomes "0729".
            string yearLastTwoDigits = ComboBoxYear.SelectedItem.ToString().Substring(2, 2);            
            string cardExpiration = Month + yearLastTwoDigits;


            CreditOrDebit = DebitOrCreditTypeList.SelectedItem.ToString();

            
            // Card data is stored only after every check above has passed.
            CCInformation = new CCInformation
            {
                CCNumber = ccNumber,
                CCExpiration = cardExpiration,
                CVV2 = cvv
            };
            this.FirstName = firstName;
            this.LastName = lastName;
            // Result becomes Ok only here, just before closing, so a caller that sees Ok can rely
            // on the properties set above.
            Result = CardSwipeDialogResult.Ok;
            this.Close();
        }

        private void RadWatermarkTextBoxCCNumber_KeyDown(object sender, KeyEventArgs e)
        {       
            
            // Once the box holds 19 characters, every further key is swallowed except the
            // editing and navigation keys.
            if(RadWatermarkTextBoxCCNumber.Text.Length == 19)
            {
                e.Handled = !isEditingKey(e.Key);
                return;
            }

            
            handleForNonNumericKey(e);

        }

        /// <summary>
        /// Setting Handled stops the key from reaching the box; keys that pass are left alone so
        /// the text box handles them normally.
        /// </summary>
        public void handleForNonNumericKey(KeyEventArgs e)
        {
            //Only digit keys of the main keyboard and the numeric key pad, and the editing and navigation keys, pass
            if ((
                 (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                 (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                 isEditingKey(e.Key)
                ) == false
            )
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shared by both card-number checks so that deleting and moving the caret still work when
        /// the box is full.
        /// </summary>
        private static bool isEditingKey(Key key)
        {
            return key == Key.Back || key == Key.Delete || key == Key.Left || key == Key.Right ||
                key == Key.Home || key == Key.End || key == Key.Tab;
        }

        private void RadWatermarkTextBoxCVV2_KeyDown(object sender, KeyEventArgs e)
        {
            
            // Once five characters are present, every further key is swallowed.
            if (RadWatermarkTextBoxCVV2.Text.Length == 5)
            {
                e.Handled = true;
                return;
            }
        }

        private void RadWatermarkTextBoxCCNumber_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
        }

        /// <summary>
        /// Shared by the card-number and CVV boxes; handling the preview event cancels the command
        /// before the text box runs it, so no text moves between the clipboard and these fields.
        /// </summary>
        private static void handleShortcutCommands(ExecutedRoutedEventArgs e)
        {
            if ((e.Command == ApplicationCommands.Copy) ||
                (e.Command == ApplicationCommands.Cut) ||
                (e.Command == ApplicationCommands.Paste)
            )
            {
                //Disable the Copy Cut, Paste
                e.Handled = true;
            }
        }

        private void RadWatermarkTextBoxCVV2_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
        }

        /// <summary>
        /// Closes without touching Result, so the caller sees Cancel.
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

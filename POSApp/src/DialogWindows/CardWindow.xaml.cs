/*
 * Gathers manually keyed card details and the cardholder's name, and exposes them to the caller
 * once OK passes validation. The constructor fills the expiry combo boxes with a placeholder at
 * index 0 followed by real values, and both the getters and ButtonOk_Click treat index 0 as no
 * selection. Key and command handlers on the card number and CVV boxes filter input before it
 * reaches the boxes. ButtonOk_Click then checks the finished values, builds CCInformation and sets
 * Result to Ok before closing. Result stays Cancel on every other way out.
 */
using POSApp.Data.DataModels;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CardWindow.xaml
    /// </summary>
    public partial class CardWindow : Window
    {
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Invokes PropertyChanged only when a handler is attached; the POSOrder and
		/// RegisterTabNumber setters call it with their own property names.
		/// </summary>
		public void RaisePropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		private CardSwipeDialogResult result;
        public CardSwipeDialogResult Result
        {
            get { return result; }
            private set { result = value; }
        }

        private CCInformation ccInformation;
        public CCInformation CCInformation 
        { 
            get
            {
                return ccInformation;
            }
            private set
            {
                ccInformation = value;
            }
        }

        private String firstName;
        public String FirstName
        {
            get
            {
                return firstName;
            }
            private set
            {
                firstName = value;
            }
        }

        private String lastName;
        public String LastName
        {
            get
            {
                return lastName;
            }
            private set
            {
                lastName = value;
            }
        }

        private POSOrder pOSOrder;
        public POSOrder POSOrder
        {
            get
            {
                return pOSOrder;
            }
            set
            {
                pOSOrder = value;
                this.RaisePropertyChanged("POSOrder");
            }
        }

        private int? _RegisterTabNumber;

		public int? RegisterTabNumber
		{
			get { return _RegisterTabNumber; }
			set
			{
				_RegisterTabNumber = value;
				this.RaisePropertyChanged("RegisterTabNumber");
			}
		}

		public MemberNoOptions MemberNoOptions { get; set; }

		/// <summary>
		/// These read the text boxes live, so they return whatever the boxes hold at the moment of
		/// reading, whether it has been validated or not.
		/// </summary>
		public string CardNo { get { return this.RadWatermarkTextBoxCCNumber.Text; } }
		public string Cvv { get { return this.RadWatermarkTextBoxCVV2.Text; } }
		/// <summary>
		/// Index 0 is the "MM" or "YY" placeholder, so only a real choice yields a value; otherwise
		/// the result is null.
		/// </summary>
		public string ExpiryMonth { get { return this.ComboBoxMonth.SelectedIndex > 0 ? this.ComboBoxMonth.SelectedItem.ToString() : null; } }
		public string ExpiryYear { get { return this.ComboBoxYear.SelectedIndex > 0 ? this.ComboBoxYear.SelectedItem.ToString() : null; } }

		/// <summary>
		/// MMYY, the same form ButtonOk_Click builds.
		/// </summary>
		public string Expiry { get { return ExpiryMonth != null && ExpiryYear != null ? ExpiryMonth + ExpiryYear.Substring(2, 2) : null; } }

		public string CardCountryCode { get; set; }
		public string BankName { get; set; }
		public string City { get; set; }
		public string Company { get; set; }
		public string State { get; set; }
		public string Email { get; set; }
		public string CardType { get; set; }
		public string ZipCode { get; set; }
		public string Address { get; set; }
		public string CardToken { get; set; }
		public string Country { get; set; }
		public string PhoneNumber { get; set; }
		public decimal Amount { get; set; }
		public bool? IsPartialChecked { get; set; }

		/// <summary>
		/// Chains to the main constructor with tab number 0 and no order, then copies the
		/// customer's email and mobile number.
		/// </summary>
		public CardWindow(Customer customer, MemberNoOptions memberNoOptions)
			: this(customer, 0, null)
		{
			MemberNoOptions = memberNoOptions;
			Email = customer.Email;
			PhoneNumber = customer.MobileNo;
		}

		public CardWindow(Customer customer, int aRegisterTabNumber, POSOrder aPOSOrder)
        {
            InitializeComponent();
			POSOrder = aPOSOrder;
			RegisterTabNumber = aRegisterTabNumber;

			Result = CardSwipeDialogResult.Cancel;

            // Index 0 holds the "YY" placeholder, and the next 50 entries are consecutive
            // four-digit years starting with the current one; the expiry code later keeps only the
            // last two digits.
            var yearsDataSource = new List<string>();
            yearsDataSource.Add("YY");
            Enumerable.Range(DateTime.Today.Year, 50).ToList().ForEach(x => yearsDataSource.Add(x.ToString()));
            this.ComboBoxYear.ItemsSource = yearsDataSource;

            var monthsDataSource = new List<string>();
            monthsDataSource.Add("MM");
            // Months are zero-padded, "01" to "12", so the expiry always has two month digits.
            Enumerable.Range(1, 12).ToList().ForEach(x => monthsDataSource.Add(x.ToString("00")));
            this.ComboBoxMonth.ItemsSource = monthsDataSource;

            this.RadWatermarkTextBoxFirstName.Text = customer.FirstName;
            this.RadWatermarkTextBoxLastName.Text = customer.LastName;
        }

        /// <summary>
        /// The checks run in a fixed order. The first failure shows a message and returns, leaving
        /// Result at Cancel and the window open. The last name is trimmed but not required.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            string ccNumber = this.RadWatermarkTextBoxCCNumber.Text;
			string cvv = this.RadWatermarkTextBoxCVV2.Text;
			string firstName = (this.RadWatermarkTextBoxFirstName.Text ?? "").Trim();
			string lastName = (this.RadWatermarkTextBoxLastName.Text ?? "").Trim();

			if (firstName.Length == 0)
            {
                MessageBox.Show("First name is mandatory");
                return;
            }

            // Stripping leading zeros rejects an empty box and one holding only zeros, such as
            // "0000". Any other text passes here, because this check makes no length test.
            if (ccNumber.TrimStart(new Char[] { '0' }).Length == 0)
            {
                MessageBox.Show("Valid card number is mandatory");
                return;
            }

            if (this.ComboBoxMonth.SelectedIndex <= 0 || this.ComboBoxYear.SelectedIndex <= 0)
            {
                MessageBox.Show("Card expiration date is mandatory");
                return;
            }

            // A CVV of three or four characters passes; its content is not checked here.
            if ((cvv.Length < 3) || (cvv.Length > 4))
            {
                MessageBox.Show("Valid CVV is mandatory");
                return;
            }

            string cmonth = this.ComboBoxMonth.SelectedItem.ToString();
            // Keeps the last two digits of the four-digit year, so month "07" with a year ending
            // in 31 gives "0731".
            string cyear = this.ComboBoxYear.SelectedItem.ToString().Substring(2, 2);

            string ccExpiration = cmonth + cyear;

            this.CCInformation = new CCInformation() { CCNumber = ccNumber, CCExpiration = ccExpiration, CVV2 = cvv };
            this.FirstName = firstName;
            this.LastName = lastName;
            this.Result = CardSwipeDialogResult.Ok;
            this.Close();
        }

		private void RadWatermarkTextBoxCCNumber_KeyDown(object sender, KeyEventArgs e)
        {
			// Once the box holds 19 characters, every key is swallowed except the editing and
			// navigation keys.
			if (this.RadWatermarkTextBoxCCNumber.Text.Length == 19)
            {
                e.Handled = !isEditingKey(e.Key);
				return;
            }
			else
			{
				handleForNonNumericKey(e);
			}
        }

		/// <summary>
		/// Lets only top-row and numpad digit keys and the editing and navigation keys through.
		/// Every other key is marked handled and never reaches the box.
		/// </summary>
		public void handleForNonNumericKey(KeyEventArgs e)
		{
			bool isAllowedKey = false;

			if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || isEditingKey(e.Key))
			{
				isAllowedKey = true;
			}

			if (!isAllowedKey)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Tab is among these keys so that focus can still leave a full card number box.
		/// </summary>
		private static bool isEditingKey(Key key)
		{
			return key == Key.Back || key == Key.Delete || key == Key.Left || key == Key.Right ||
				key == Key.Home || key == Key.End || key == Key.Tab;
		}

		private void RadWatermarkTextBoxCVV2_KeyDown(object sender, KeyEventArgs e)
        {
            // Once five characters are present, every KeyDown is marked handled; below that length
            // no key is filtered here. ButtonOk_Click still accepts only three or four characters.
            if (this.RadWatermarkTextBoxCVV2.Text.Length == 5)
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
		/// Marks copy, cut and paste handled in the preview phase so the box never runs them;
		/// without this, a paste would insert text that bypasses the KeyDown filters.
		/// </summary>
		private static void handleShortcutCommands(ExecutedRoutedEventArgs e)
		{
			if (e.Command == ApplicationCommands.Copy ||
									e.Command == ApplicationCommands.Cut ||
									e.Command == ApplicationCommands.Paste)
			{
				e.Handled = true;
			}
		}

		private void RadWatermarkTextBoxCVV2_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			handleShortcutCommands(e);
		}

		/// <summary>
		/// Closes without touching Result, so the caller sees the Cancel set in the constructor.
		/// </summary>
		private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

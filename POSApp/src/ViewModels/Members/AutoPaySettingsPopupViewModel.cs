/*
 * Drives a popup where users view and change a member's autopay setting and manage that customer's
 * wallet of stored cards and bank accounts. The constructor wires the commands and fills the
 * expiry lists, and the ViewLoaded command then loads the saved setting and the wallet from the
 * server. Adding a card runs ValidateCardDetails, an optional Basys customer-key and card-token
 * step, a Spreedly payment-method request and finally AddCardToCustomerWallet; a bank account goes
 * either straight to the wallet or through Spreedly first. Form fields, SaveBasysToken and
 * CustomerWallets are shared across these callbacks, and UI updates from server replies are
 * marshalled onto the WPF dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using log4net;

/// <summary>
/// ViewModel for the AutoPaySettingsPopup
/// </summary>
namespace POSApp.ViewModels.Members
{
    using Common;

    using Data.DataModels;
    using Data.DataModels.RequestBody;
    using Data.DataModels.Settings;
    using Data.DataModels.Spreedly;

    using DataAccessHelper;

    using DialogWindows.Members;


    using Handler;

    using Microsoft.Practices.Prism.Commands;
    using Data.Repository;
    using Newtonsoft.Json;
    using RestSharp;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Class implements ViewModel for AutoPaySettingsPopup
    /// </summary>
    public class AutoPaySettingsPopupViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// Instance of Basys account
        /// </summary>
        private BasysAccount basysAccount { get; set; }

        /// <summary>
        /// Instance of FirstPay account
        /// </summary>
        private FirstPayAccount firstPayAccount { get; set; }

        /// <summary>
        /// The user
        /// </summary>
        private Membership user;

        /// <summary>
        /// The save auto pay command
        /// </summary>
        private ICommand saveAutoPayCommand;

        /// <summary>
        /// The is success
        /// </summary>
        private bool isSuccess;

        /// <summary>
        /// The membership auto pay setting data
        /// </summary>
        private MembershipAutoPaySetting membershipAutoPaySettingData;

        /// <summary>
        /// The is amount
        /// </summary>
        private bool isAmount;

        /// <summary>
        /// The monthly amount
        /// </summary>
        private decimal? monthlyAmount;

        /// <summary>
        /// The membership detail
        /// </summary>
        private Membership membershipDetail;

        /// <summary>
        /// The month
        /// </summary>
        private ObservableCollection<string> month;

        /// <summary>
        /// The selected month
        /// </summary>
        private string selectedMonth;

        /// <summary>
        /// The year
        /// </summary>
        private ObservableCollection<string> year;

        /// <summary>
        /// The selected year
        /// </summary>
        private string selectedYear;

        /// <summary>
        /// The credit card type
        /// </summary>
        private string creditCardType;

        /// <summary>
        /// The name on card
        /// </summary>
        private string nameOnCard;

        /// <summary>
        /// The credit card number
        /// </summary>
        private string creditCardNumber;

        /// <summary>
        /// The CVV code
        /// </summary>
        private string cVVCode;

        /// <summary>
        /// The phone number
        /// </summary>
        private string phoneNumber;

        /// <summary>
        /// The billing address
        /// </summary>
        private string billingAddress;

        /// <summary>
        /// The address1
        /// </summary>
        private string address1;

        /// <summary>
        /// The address2
        /// </summary>
        private string address2;

        /// <summary>
        /// The city
        /// </summary>
        private string city;

        /// <summary>
        /// The state
        /// </summary>
        private string state;

        /// <summary>
        /// The country
        /// </summary>
        private string country;

        /// <summary>
        /// The zip code
        /// </summary>
        private string zipCode;

        /// <summary>
        /// The first name
        /// </summary>
        private string firstName;

        /// <summary>
        /// The last name
        /// </summary>
        private string lastName;

        /// <summary>
        /// The routing number
        /// </summary>
        private string routingNumber;

        /// <summary>
        /// The account number
        /// </summary>
        private string accountNumber;

        /// <summary>
        /// The is checking
        /// </summary>
        private bool isChecking;

        /// <summary>
        /// The is savings
        /// </summary>
        private bool isSavings;

        /// <summary>
        /// The is business
        /// </summary>
        private bool isBusiness;

        /// <summary>
        /// The customer wallets
        /// </summary>
        private ObservableCollection<CustomerWalletDetails> customerWallets;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is monthly amount enable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is monthly amount enable; otherwise, <c>false</c>.
        /// </value>
        private bool isMonthlyAmountEnable;
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoPaySettingsPopupViewModel" /> class.
        /// </summary>
        /// <param name="user">The user.</param>
        public AutoPaySettingsPopupViewModel(Membership user)
        {
            // Commands are created first because ViewLoadedCommand, RemoveCardCommand and
            // SetDefaultCardCommand are plain auto-properties that raise no change notification,
            // so they must already hold their values when the view binds. The user passed in must
            // not be null: ViewLoaded, GetCustomerWallet and the request builders read User.ID,
            // User.CustomerId or User.MemberShipId without checking.
            this.InitCommand();
            this.User = user;
            // MembershipDetail starts as an empty Membership so bindings against it do not see
            // null.
            this.MembershipDetail = new Membership();

            // The expiry lists do not depend on the server, so they are filled once here;
            // everything loaded from the server waits for ViewLoaded.
            this.PopulateCombox();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the save auto pay command.
        /// </summary>
        /// <value>
        /// The save auto pay command.
        /// </value>
        public ICommand SaveAutoPayCommand
        {
            get
            {
                return this.saveAutoPayCommand;
            }

            set
            {
                this.saveAutoPayCommand = value;
                this.RaisePropertyChanged("SaveAutoPayCommand");
            }
        }

        /// <summary>
        /// Gets or sets the view loaded command.
        /// </summary>
        /// <value>
        /// The view loaded command.
        /// </value>
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>
        /// The user.
        /// </value>
        public Membership User
        {
            get
            {
                return this.user;
            }

            // The setter only stores and notifies; a new User does not reload the setting or the
            // wallet, so PopulateRecords and GetCustomerWallet would have to run again to match
            // it.
            set
            {
                this.user = value;
                this.RaisePropertyChanged("User");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is success.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is success; otherwise, <c>false</c>.
        /// </value>
        public bool IsSuccess
        {
            get
            {
                return this.isSuccess;
            }

            // Set to true only after a fixed-amount save returns OK in OnAutoPaySettings; nothing
            // in this class sets it back to false, and the full-amount save does not touch it.
            set
            {
                this.isSuccess = value;
                this.RaisePropertyChanged("IsSuccess");
            }
        }

        /// <summary>
        /// Gets or sets the membership auto pay setting data.
        /// </summary>
        /// <value>
        /// The membership auto pay setting data.
        /// </value>
        public MembershipAutoPaySetting MembershipAutoPaySettingData
        {
            get
            {
                return this.membershipAutoPaySettingData;
            }

            // PopulateRecords first resets this to an empty MembershipAutoPaySetting and only then
            // copies in the server record, so a response without a Record leaves the empty
            // instance in place.
            set
            {
                this.membershipAutoPaySettingData = value;
                this.RaisePropertyChanged("MembershipAutoPaySettingData");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is amount.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is amount; otherwise, <c>false</c>.
        /// </value>
        public bool IsAmount
        {
            get
            {
                return this.isAmount;
            }

            // True selects paying the full amount, sent as "full_amount" by OnAutoPaySettings;
            // false selects a fixed monthly amount taken from MonthlyAmount.
            set
            {
                this.isAmount = value;
                // Choosing full amount discards any typed amount and locks the amount field, so
                // switching back to fixed amount needs a fresh entry before OnAutoPaySettings will
                // send anything; switching to false only unlocks the field and leaves
                // MonthlyAmount as it is.
                if (this.isAmount)
                {
                    this.MonthlyAmount = null;
                    this.IsMonthlyAmountEnable = false;
                }
                else
                {
                    this.IsMonthlyAmountEnable = true;
                }
                
                // The notification is raised after MonthlyAmount and IsMonthlyAmountEnable are
                // updated, so listeners that react to IsAmount already see the matching values.
                this.RaisePropertyChanged("IsAmount");
            }
        }

        /// <summary>
        /// Gets or sets the monthly amount.
        /// </summary>
        /// <value>
        /// The monthly amount.
        /// </value>
        public decimal? MonthlyAmount
        {
            get
            {
                return this.monthlyAmount;
            }

            // Null means no amount has been entered, and OnAutoPaySettings refuses a fixed-amount
            // save in that case; 0 counts as a value and is sent as is.
            set
            {
                this.monthlyAmount = value;
                this.RaisePropertyChanged("MonthlyAmount");
            }
        }

        /// <summary>
        /// Gets or sets the membership detail.
        /// </summary>
        /// <value>
        /// The membership detail.
        /// </value>
        public Membership MembershipDetail
        {
            get
            {
                return this.membershipDetail;
            }

            set
            {
                this.membershipDetail = value;
                this.RaisePropertyChanged("MembershipDetail");
            }
        }

        /// <summary>
        /// Gets or sets the month.
        /// </summary>
        /// <value>
        /// The month.
        /// </value>
        public ObservableCollection<string> Month
        {
            get
            {
                return this.month;
            }

            set
            {
                this.month = value;
                this.RaisePropertyChanged("Month");
            }
        }

        /// <summary>
        /// Gets or sets the selected month.
        /// </summary>
        /// <value>
        /// The selected month.
        /// </value>
        public string SelectedMonth
        {
            get
            {
                return this.selectedMonth;
            }

            // Holds one of the strings "1" to "12" from Month; AfterBasysCustomerKey parses it
            // with Convert.ToInt32 and pads it, so "3" becomes "03". ClearCardDetails sets it to
            // null, which ValidateCardDetails reports as missing.
            set
            {
                this.selectedMonth = value;
                this.RaisePropertyChanged("SelectedMonth");
            }
        }

        /// <summary>
        /// Gets or sets the year.
        /// </summary>
        /// <value>
        /// The year.
        /// </value>
        public ObservableCollection<string> Year
        {
            get
            {
                return this.year;
            }

            set
            {
                this.year = value;
                this.RaisePropertyChanged("Year");
            }
        }

        /// <summary>
        /// Gets or sets the selected year.
        /// </summary>
        /// <value>
        /// The selected year.
        /// </value>
        public string SelectedYear
        {
            get
            {
                return this.selectedYear;
            }

            // Holds a four-character string from Year such as "2025"; AfterBasysCustomerKey keeps
            // only Substring(2, 2), giving "25", while the Spreedly card request receives the full
            // string.
            set
            {
                this.selectedYear = value;
                this.RaisePropertyChanged("SelectedYear");
            }
        }

        /// <summary>
        /// Gets or sets the type of the credit card.
        /// </summary>
        /// <value>
        /// The type of the credit card.
        /// </value>
        public string CreditCardType
        {
            get
            {
                return this.creditCardType;
            }

            // Filled by ValidateCardDetails through GetCreditCardType once the number passes the
            // length check; the card wallet request takes card_type from the payment-method
            // response, not from this property.
            set
            {
                this.creditCardType = value;
                this.RaisePropertyChanged("CreditCardType");
            }
        }

        /// <summary>
        /// Gets or sets the name on card.
        /// </summary>
        /// <value>
        /// The name on card.
        /// </value>
        public string NameOnCard
        {
            get
            {
                return this.nameOnCard;
            }

            set
            {
                this.nameOnCard = value;
                this.RaisePropertyChanged("NameOnCard");
            }
        }

        /// <summary>
        /// Gets or sets the credit card number.
        /// </summary>
        /// <value>
        /// The credit card number.
        /// </value>
        public string CreditCardNumber
        {
            get
            {
                return this.creditCardNumber;
            }

            // The typed number goes as number to the Spreedly card request and as CardNum to the
            // Basys card-token request; the wallet entry stores the number returned in the
            // payment-method response instead.
            set
            {
                this.creditCardNumber = value;
                this.RaisePropertyChanged("CreditCardNumber");
            }
        }

        /// <summary>
        /// Gets or sets the CVV code.
        /// </summary>
        /// <value>
        /// The CVV code.
        /// </value>
        public string CVVCode
        {
            get
            {
                return this.cVVCode;
            }

            // Only its length is checked, 3 or 4 characters, not whether they are digits; it is
            // sent only as verification_value in the Spreedly card request.
            set
            {
                this.cVVCode = value;
                this.RaisePropertyChanged("CVVCode");
            }
        }

        /// <summary>
        /// Gets or sets the phone number.
        /// </summary>
        /// <value>
        /// The phone number.
        /// </value>
        public string PhoneNumber
        {
            get
            {
                return this.phoneNumber;
            }

            set
            {
                this.phoneNumber = value;
                this.RaisePropertyChanged("PhoneNumber");
            }
        }

        /// <summary>
        /// Gets or sets the billing address.
        /// </summary>
        /// <value>
        /// The billing address.
        /// </value>
        public string BillingAddress
        {
            get
            {
                return this.billingAddress;
            }

            // Read only on the card path, where it becomes Address1 of the wallet request; both
            // bank paths use Address1 instead.
            set
            {
                this.billingAddress = value;
                this.RaisePropertyChanged("BillingAddress");
            }
        }

        /// <summary>
        /// Gets or sets the address1.
        /// </summary>
        /// <value>
        /// The address1.
        /// </value>
        public string Address1
        {
            get
            {
                return this.address1;
            }

            // Required by ValidateBankDetails and copied into both bank wallet requests; the card
            // path does not read it.
            set
            {
                this.address1 = value;
                this.RaisePropertyChanged("Address1");
            }
        }

        /// <summary>
        /// Gets or sets the address2.
        /// </summary>
        /// <value>
        /// The address2.
        /// </value>
        public string Address2
        {
            get
            {
                return this.address2;
            }

            set
            {
                this.address2 = value;
                this.RaisePropertyChanged("Address2");
            }
        }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        /// <value>
        /// The city.
        /// </value>
        public string City
        {
            get
            {
                return this.city;
            }

            set
            {
                this.city = value;
                this.RaisePropertyChanged("City");
            }
        }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public string State
        {
            get
            {
                return this.state;
            }

            set
            {
                this.state = value;
                this.RaisePropertyChanged("State");
            }
        }

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        /// <value>
        /// The country.
        /// </value>
        public string Country
        {
            get
            {
                return this.country;
            }

            set
            {
                this.country = value;
                this.RaisePropertyChanged("Country");
            }
        }

        /// <summary>
        /// Gets or sets the zip code.
        /// </summary>
        /// <value>
        /// The zip code.
        /// </value>
        public string ZipCode
        {
            get
            {
                return this.zipCode;
            }

            set
            {
                this.zipCode = value;
                this.RaisePropertyChanged("ZipCode");
            }
        }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        /// <value>
        /// The first name.
        /// </value>
        public string FirstName
        {
            get
            {
                return this.firstName;
            }

            set
            {
                this.firstName = value;
                this.RaisePropertyChanged("FirstName");
            }
        }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>
        /// The last name.
        /// </value>
        public string LastName
        {
            get
            {
                return this.lastName;
            }

            set
            {
                this.lastName = value;
                this.RaisePropertyChanged("LastName");
            }
        }

        /// <summary>
        /// Gets or sets the routing number.
        /// </summary>
        /// <value>
        /// The routing number.
        /// </value>
        public string RoutingNumber
        {
            get
            {
                return this.routingNumber;
            }

            set
            {
                this.routingNumber = value;
                this.RaisePropertyChanged("RoutingNumber");
            }
        }

        /// <summary>
        /// Gets or sets the account number.
        /// </summary>
        /// <value>
        /// The account number.
        /// </value>
        public string AccountNumber
        {
            get
            {
                return this.accountNumber;
            }

            set
            {
                this.accountNumber = value;
                this.RaisePropertyChanged("AccountNumber");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checking.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is checking; otherwise, <c>false</c>.
        /// </value>
        public bool IsChecking
        {
            get
            {
                return this.isChecking;
            }

            // Request builders map true to "checking" and anything else to "savings"; ViewLoaded
            // and ClearCardDetails set it to true as the default.
            set
            {
                this.isChecking = value;
                this.RaisePropertyChanged("IsChecking");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is savings.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is savings; otherwise, <c>false</c>.
        /// </value>
        public bool IsSavings
        {
            get
            {
                return this.isSavings;
            }

            // No request builder reads IsSavings; the account type comes from IsChecking alone, so
            // the view has to keep the two flags consistent.
            set
            {
                this.isSavings = value;
                this.RaisePropertyChanged("IsSavings");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is business.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is business; otherwise, <c>false</c>.
        /// </value>
        public bool IsBusiness
        {
            get
            {
                return this.isBusiness;
            }

            // True maps to "business" and false to "personal" on both bank paths; ClearCardDetails
            // resets it to false.
            set
            {
                this.isBusiness = value;
                this.RaisePropertyChanged("IsBusiness");
            }
        }

        /// <summary>
        /// Gets or sets the customer wallets.
        /// </summary>
        /// <value>
        /// The customer wallets.
        /// </value>
        public ObservableCollection<CustomerWalletDetails> CustomerWallets
        {
            get
            {
                return this.customerWallets;
            }

            // Each wallet refresh assigns a new collection instead of editing the old one, so this
            // setter's notification is what makes the view rebind. OnAddBank treats a null or
            // empty list as no entries yet and marks the new bank account as default.
            set
            {
                this.customerWallets = value;
                this.RaisePropertyChanged("CustomerWallets");
            }
        }

        /// <summary>
        /// Gets or sets the remove card command.
        /// </summary>
        /// <value>
        /// The remove card command.
        /// </value>
        public ICommand RemoveCardCommand { get; set; }

        /// <summary>
        /// Gets or sets the set default card command.
        /// </summary>
        /// <value>
        /// The set default card command.
        /// </value>
        public ICommand SetDefaultCardCommand { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is monthly amount enable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is monthly amount enable; otherwise, <c>false</c>.
        /// </value>
        public bool IsMonthlyAmountEnable
        {
            get
            {
                return this.isMonthlyAmountEnable;
            }

            // Set only by the IsAmount setter: false when full amount is chosen and true for a
            // fixed amount.
            set
            {
                this.isMonthlyAmountEnable = value;
                this.RaisePropertyChanged("IsMonthlyAmountEnable");
            }
        }

        /// <summary>
        /// Gets or sets the window.
        /// </summary>
        /// <value>
        /// The window.
        /// </value>
        public AutoPaySettingsPopup autoPaySettingsPopup { get; set; }


        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes the command.
        /// </summary>
        private void InitCommand()
        {
            // ViewLoaded takes no argument, while remove and set-default receive the bound wallet
            // row as an object parameter, hence DelegateCommand<object>.
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.RemoveCardCommand = new DelegateCommand<object>(this.OnRemoveCard);
            this.SetDefaultCardCommand = new DelegateCommand<object>(this.OnDefaultCard);
        }

        /// <summary>
        /// Views the loaded.
        /// </summary>
        private void ViewLoaded()
        {
            // The setting and the wallet are requested one after the other without waiting;
            // neither result is needed by the other, and they fill separate properties.
            this.PopulateRecords();
            this.GetCustomerWallet();
            // Checking is preset so a bank account added without touching the account-type choice
            // is sent as "checking".
            this.IsChecking = true;
        }

        /// <summary>
        /// Populates the combox.
        /// </summary>
        private void PopulateCombox()
        {          
            // Month values are plain strings without leading zeros, "1" to "12";
            // AfterBasysCustomerKey adds the padding when it builds the expiry.
            this.Month = new ObservableCollection<string>();
            this.Month.Add("1");
            this.Month.Add("2");
            this.Month.Add("3");
            this.Month.Add("4");
            this.Month.Add("5");
            this.Month.Add("6");
            this.Month.Add("7");
            this.Month.Add("8");
            this.Month.Add("9");
            this.Month.Add("10");
            this.Month.Add("11");
            this.Month.Add("12");

            this.Year = new ObservableCollection<string>();
            // Produces 24 entries, "2017" through "2040"; each has four characters, which
            // Substring(2, 2) in AfterBasysCustomerKey relies on.
            for (int year = 2017; year <= 2040; year++)
            {
                this.Year.Add(year.ToString());
            }
        }

        /// <summary>
        /// Called when [remove card].
        /// </summary>
        /// <param name="obj">The object.</param>
        public void OnRemoveCard(object obj)
        {
            try
            {
                // The parameter is the wallet row bound to the command; if it is not a
                // CustomerWalletDetails the as cast yields null and the CCName access throws,
                // which the catch below turns into a message.
                CustomerWalletDetails customerWalletDetails = obj as CustomerWalletDetails;
                // Nothing is sent unless the user answers Yes in the confirmation box.
                if (System.Windows.Forms.MessageBox.Show("Do you want to remove " + customerWalletDetails.CCName + " Card?", "Fenvoria", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                    == System.Windows.Forms.DialogResult.Yes)
                {
                    Data.Repository.POSDataAccess.RemoveThisCardtoAutoPayData((long)customerWalletDetails.Id, (response) =>
                    {
                        // A 401 logs the user out instead of showing an error, the same handling
                        // OnAutoPaySettings and PopulateRecords use.
                        if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // On success the whole wallet is fetched again instead of removing the
                            // row locally, so the list reflects what the server now holds.
                            this.GetCustomerWallet();                            
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Something went wrong");
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised while reading the row or sending the request end here and are
                // shown through HandleResponseMessage.
                this.HandleResponseMessage(ex.Message, null);
            }
        }

        /// <summary>
        /// Setups the default card detail.
        /// </summary>
        /// <param name="obj">The object.</param>
        public void OnDefaultCard(object obj)
        {
            try
            {
                CustomerWalletDetails customerWalletDetails = obj as CustomerWalletDetails;
                // IsDefault is changed on the bound row itself, and that same object is what gets
                // sent; GetCustometWalletCallBack then replaces the whole CustomerWallets list
                // from the reply.
                customerWalletDetails.IsDefault = true;
                MembersDataAccess membersDataAccess = new MembersDataAccess();
                membersDataAccess.SetDefaultCustomerWallet(
                    customerWalletDetails,
                    this.GetCustometWalletCallBack);

                // The alert appears as soon as the request has been issued, without waiting for
                // GetCustometWalletCallBack to report the outcome.
                AlertManager.ShowAlert("Default card set to " + customerWalletDetails.DisplayName);
            }
            catch (Exception ex)
            {
                this.HandleResponseMessage(ex.Message, null);
            }
        }

        /// <summary>
        /// Gets the customer wallet.
        /// </summary>
        public void GetCustomerWallet()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // Unlike the request builders, which call CustomerId.Value, this passes CustomerId as
            // it is, so a missing id does not throw here.
            parameters.Add("customerId", this.User.CustomerId);

            MembersDataAccess membersDataAccess = new MembersDataAccess();
            // OnDefaultCard uses the same callback, so every wallet read or change ends by
            // replacing CustomerWallets from the reply.
            membersDataAccess.GetCustomerWallet(
                parameters,
                this.GetCustometWalletCallBack);
        }

        /// <summary>
        /// CardDetailResponsebody.
        /// </summary>
        /// <param name="customerCardDetailResponsebody">The customer card detail responsebody.</param>
        private void GetCustometWalletCallBack(CustomerCardDetailResponsebody customerCardDetailResponsebody)
        {
            // Traces: a body with a null Record first gets an empty list here and then, by the
            // else-if below, its Message or, if that is empty, the generic error; a body whose
            // Record has CustomerWallets gets them copied; a null body only reaches the final
            // else.
            if (customerCardDetailResponsebody != null && customerCardDetailResponsebody.Record == null)
            {
                this.CustomerWallets = new ObservableCollection<CustomerWalletDetails>();
            }

            // A Record whose CustomerWallets is null leaves the current list untouched and falls
            // through to the message branches.
            if (customerCardDetailResponsebody != null && customerCardDetailResponsebody.Record != null
                && customerCardDetailResponsebody.Record.CustomerWallets != null)
            {
                // The list from the reply is copied into a fresh ObservableCollection so the
                // setter raises one change notification for the whole set.
                this.CustomerWallets = new ObservableCollection<CustomerWalletDetails>(
                    customerCardDetailResponsebody.Record.CustomerWallets);
            }
            else if (customerCardDetailResponsebody != null && !string.IsNullOrEmpty(customerCardDetailResponsebody.Message))
            {
                this.HandleResponseMessage(customerCardDetailResponsebody.Message, null);
            }
            else
            {
                // Reached for a null body, or for a body with no usable wallet list and an empty
                // Message.
                this.HandleResponseMessage("Internal Server Error Occurred", null);
            }
        }

        /// <summary>
        /// Called when [add cards].
        /// </summary>
        public void OnAddCards()
        {
            // Nothing is requested unless the form passes ValidateCardDetails, which also fills
            // CreditCardType.
            if (this.ValidateCardDetails())
            {
                // The Basys account comes from the globally selected course; when that course has
                // none, the card goes to Spreedly without a new Basys token and SaveBasysToken
                // keeps whatever value it last had.
                this.basysAccount = ApplicationData.Instance.SelectedCourse.BasysAccount;

                if (this.basysAccount != null)
                {
                    // Missing Basys settings stop the whole add, including the Spreedly request,
                    // after ValidateBasysAccount has shown what is missing.
                    if (!this.ValidateBasysAccount(basysAccount))
                    {
                        return;
                    }

                    // Starts the two-step token request whose second step, AfterBasysCustomerKey,
                    // stores SaveBasysToken for BuildCustomerCardWalletRequest to read.
                    this.GenerateBasysToken(basysAccount);
                }

                SpreedlyDataAccess spreedlyDataAccess = new SpreedlyDataAccess();
                // Issued right after the Basys step is started; on success
                // SpeedlyCreatePaymentCallBack turns the returned payment method into a wallet
                // entry, and on failure SpeedlyErrorCallBack lists the errors.
                spreedlyDataAccess.CreatePaymentMethod(
                    this.BuildSpreedlyCreateCardPaymentRequest(),
                    this.SpeedlyCreatePaymentCallBack,
                    this.SpeedlyErrorCallBack);
            }
        }

        /// <summary>
        /// Called when [add bank].
        /// </summary>
        public void OnAddBank()
        {
            // Bank details must pass ValidateBankDetails before either path below is taken.
            if (this.ValidateBankDetails())
            {
                // Only the first FirstPay account of the selected course is considered.
                this.firstPayAccount = ApplicationData.Instance.SelectedCourse.FirstPayAccounts.FirstOrDefault();
                if (this.firstPayAccount != null)
                {
                    // A null WithSpreedly counts as false, so an account without that flag takes
                    // the direct wallet path below.
                    if (this.firstPayAccount.WithSpreedly == null || this.firstPayAccount.WithSpreedly == false)
                    {
                        //// add card to customer wallet as firstpay
                        var isDefault = this.CustomerWallets == null || this.CustomerWallets.Count == 0 ? true : false;

                        // The request carries the full routing and account numbers typed into the
                        // form, with the fixed CardType "Bank"; isDefault above is true when
                        // CustomerWallets is null or empty, so the first entry of a wallet becomes
                        // its default. CustomerId.Value throws if the member has no customer id.
                        CustomerCardWalletRequestBody customerCardWalletRequestBody = new CustomerCardWalletRequestBody()
                        {
                            CCName = this.FirstName + " " + this.LastName,
                            FirstName = this.FirstName,
                            LastName = this.LastName,
                            Address1 = this.Address1,
                            State = this.State,
                            City = this.City,
                            Zipcode = this.ZipCode,
                            RoutingNumber = this.RoutingNumber,
                            AccountNumber = this.AccountNumber,
                            AccountType = this.IsChecking ? "checking" : "savings",
                            AccountHolderType = this.IsBusiness ? "business" : "personal",
                            CustomerId = this.User.CustomerId.Value,
                            MembershipID = this.User.MemberShipId,
                            IsDefault = isDefault,
                            CardType = "Bank"
                        };

                        MembersDataAccess memberDataAccess = new MembersDataAccess();
                        // The reply goes to AfterCardAddedToWallet, the same handler the Spreedly
                        // paths end in.
                        memberDataAccess.AddCardToCustomerWallet(customerCardWalletRequestBody, this.AfterCardAddedToWallet);

                        // Returning here keeps the direct path from also creating a Spreedly bank
                        // method.
                        return;
                    }
                }

                // Reached when the course has no FirstPay account or its WithSpreedly flag is
                // true.
                SpreedlyDataAccess spreedlyDataAccess = new SpreedlyDataAccess();
                spreedlyDataAccess.CreatePaymentMethod(
                    this.BuildSpreedlyCreateBankPaymentRequest(),
                    this.SpeedlyCreatePaymentCallBack,
                    this.SpeedlyErrorCallBack);
            }
        }

        /// <summary>
        /// Generates the basys token.
        /// </summary>
        private void GenerateBasysToken(BasysAccount basysAccount)
        {
            // When called from OnAddCards, ValidateBasysAccount has already rejected null or empty
            // credentials, so Trim has a string to work on. Only UserName, Password, TransType,
            // Vendor, CustomerID and CustomerName carry values; every other field is sent as an
            // empty string, and CustomerID uses CustomerId.Value, which throws if the member has
            // none.
            Dictionary<string, string> basyscustomeKeyModel = new Dictionary<string, string>
                                                      {
                                                          { "UserName", basysAccount.Username.Trim() },
                                                          { "Password", basysAccount.Password.Trim() },
                                                          { "TransType", "ADD" },
                                                          { "Vendor", basysAccount.MerchantId },
                                                          { "CustomerKey", "" },
                                                          { "CustomerID", this.User.CustomerId.Value.ToString() },
                                                          { "CustomerName", this.NameOnCard },
                                                          { "FirstName", "" },
                                                          { "LastName", "" },
                                                          { "Title", "" },
                                                          { "Department", "" },
                                                          { "Street1", "" },
                                                          { "Street2", "" },
                                                          { "Street3", "" },
                                                          { "City", "" },
                                                          { "StateID", "" },
                                                          { "Province", "" },
                                                          { "Zip", "" },
                                                          { "CountryID", "" },
                                                          { "DayPhone", "" },
                                                          { "NightPhone", "" },
                                                          { "Fax", "" },
                                                          { "Email", "" },
                                                          { "Mobile", "" },
                                                          { "Status", "" },
                                                          { "ExtData", "" }
                                                      };
            BasysCreditCardTokenGenerator basysCreditCardTokenGenerator = new BasysCreditCardTokenGenerator();
            // The result arrives in AfterBasysCustomerKey as a customer key string.
            basysCreditCardTokenGenerator.GenerateBasysCustomerKeyToken(
                basyscustomeKeyModel,
                this.AfterBasysCustomerKey);
        }

        /// <summary>
        /// Afters the basys customer key.
        /// </summary>
        /// <param name="customeKey">The customer key.</param>
        public void AfterBasysCustomerKey(string customeKey)
        {
            // An empty customer key stops the card-token step here. SaveBasysToken is then
            // cleared, so no earlier card's token is reused.
            if (string.IsNullOrEmpty(customeKey))
            {
                this.SaveBasysToken = null;
                return;
            }

            // The expiry is built as MMYY: SelectedMonth "3" becomes "03" through the "00" format
            // and SelectedYear "2025" gives "25", producing "0325". Both must be set, which
            // ValidateCardDetails checks before this chain starts.
            var expDate = Convert.ToInt32(this.SelectedMonth).ToString("00") + this.SelectedYear.Substring(2, 2);
            // Uses the customer key just received and the credentials kept in basysAccount by
            // OnAddCards; name, street and zip are sent empty.
            Dictionary<string, string> basysCardTokenModel = new Dictionary<string, string>
                                                 {
                                                     { "UserName", this.basysAccount.Username.Trim() },
                                                     { "Password", this.basysAccount.Password.Trim() },
                                                     { "TokenMode", "DEFAULT" },
                                                     { "CardNum", this.CreditCardNumber },
                                                     { "ExpDate", expDate },
                                                     { "CustomerKey", customeKey },
                                                     { "NameOnCard", "" },
                                                     { "Street", "" },
                                                     { "Zip", "" },
                                                     { "ExtData", "" }
                                                 };
            BasysCreditCardTokenGenerator basysCreditCardTokenGenerator = new BasysCreditCardTokenGenerator();
            // This step is synchronous: the card token is read straight from the returned response
            // rather than through a callback.
            BasysCardTokenResponse response = basysCreditCardTokenGenerator.GenerateBasysCardToken(basysCardTokenModel);
            // BuildCustomerCardWalletRequest later reads this as CardSafeToken for the new wallet
            // entry.
            this.SaveBasysToken = response.CardSafeToken;
        }

        /// <summary>
        /// Gets or sets the save basys token.
        /// </summary>
        /// <value>
        /// The save basys token.
        /// </value>
        public string SaveBasysToken { get; set; }

        /// <summary>
        /// Validates the card details.
        /// </summary>
        /// <returns>
        /// returns bool.
        /// </returns>
        public bool ValidateCardDetails()
        {
            // Every check runs, so all problems are collected and shown together in one message
            // instead of stopping at the first.
            bool isValid = true;
            StringBuilder stringBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(this.NameOnCard))
            {
                stringBuilder.AppendFormat("  {0}", "Please enter name on card");
                stringBuilder.AppendLine();
            }

            // Only the length is tested, at least 16 characters, so 13-, 14- and 15-digit numbers
            // never reach GetCreditCardType from here; a long enough number that matches no
            // pattern gets CreditCardType "invalid" without adding an error.
            if (string.IsNullOrEmpty(this.CreditCardNumber) || this.CreditCardNumber.Length < 16)
            {
                stringBuilder.AppendFormat("  {0}", "Please enter valid card number");
                stringBuilder.AppendLine();
            }
            else
            {
                this.CreditCardType = this.GetCreditCardType(this.CreditCardNumber);
            }

            // Accepts 3 or 4 characters; "12" and "12345" both add the cvv message.
            if (string.IsNullOrEmpty(this.CVVCode) || this.CVVCode.Length < 3 || this.CVVCode.Length > 4)
            {
                stringBuilder.AppendFormat("  {0}", "Please enter valid cvv code");
                stringBuilder.AppendLine();
            }

            // Month and year are tested only for null, which is exactly what ClearCardDetails
            // leaves behind.
            if (this.SelectedMonth == null)
            {
                stringBuilder.AppendFormat("  {0}", "Please select expiry month");
                stringBuilder.AppendLine();
            }

            if (this.SelectedYear == null)
            {
                stringBuilder.AppendFormat("  {0}", "Please select expiry year");
                stringBuilder.AppendLine();
            }

            // Any collected line means failure; the lines, each indented by two spaces, go to
            // HandleResponseMessage as one message.
            if (stringBuilder.Length > 0)
            {
                isValid = false;
                this.HandleResponseMessage(stringBuilder.ToString(), null);
            }

            return isValid;
        }

        /// <summary>
        /// Validates the bank details.
        /// </summary>
        /// <returns>returns bool.</returns>
        public bool ValidateBankDetails()
        {
            // Works like ValidateCardDetails: each broken rule adds a line and all lines are shown
            // together.
            bool isValid = true;
            StringBuilder stringBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(this.FirstName))
            {
                stringBuilder.AppendFormat("  {0}", "Please enter the first name of account holder");
                stringBuilder.AppendLine();
            }

            if (string.IsNullOrEmpty(this.LastName))
            {
                stringBuilder.AppendFormat("  {0}", "Please enter the last name of account holder");
                stringBuilder.AppendLine();
            }

            // The routing number must be exactly 9 characters after trimming, so " 123456789 "
            // passes while "12345678" fails; the characters are not checked for digits.
            if (string.IsNullOrEmpty(this.RoutingNumber) || this.RoutingNumber.Trim().Length != 9)
            {
                stringBuilder.AppendFormat("  {0}", "Please enter a valid routing number of bank account");
                stringBuilder.AppendLine();
            }

            // The account number must be 5 to 17 characters after trimming; "1234" and an
            // 18-character value both fail.
            if (string.IsNullOrEmpty(this.AccountNumber) || (this.AccountNumber.Trim().Length < 5 || this.AccountNumber.Trim().Length > 17))
            {
                stringBuilder.AppendFormat("  {0}", "Please enter a valid account number for the account");
                stringBuilder.AppendLine();
            }

            // The address fields only need to be non-empty, so whitespace alone passes these
            // checks.
            if (string.IsNullOrEmpty(this.Address1))
            {
                stringBuilder.AppendFormat("  {0}", "Please enter the account holder's address");
                stringBuilder.AppendLine();
            }

            if (string.IsNullOrEmpty(this.City))
            {
                stringBuilder.AppendFormat("  {0}", "Please enter the account holder's city");
                stringBuilder.AppendLine();
            }

            if (string.IsNullOrEmpty(this.State))
            {
                stringBuilder.AppendFormat("  {0}", "Please enter the account holder's state");
                stringBuilder.AppendLine();
            }

            if (string.IsNullOrEmpty(this.ZipCode))
            {
                stringBuilder.AppendFormat("  {0}", "Please enter the account holder's zip code");
                stringBuilder.AppendLine();
            }

            if (stringBuilder.Length > 0)
            {
                isValid = false;
                this.HandleResponseMessage(stringBuilder.ToString(), null);
            }

            return isValid;
        }

        /// <summary>
        /// Validates the basys account.
        /// </summary>
        /// <param name="basysAccount">The basys account.</param>
        /// <returns>returns bool.</returns>
        public bool ValidateBasysAccount(BasysAccount basysAccount)
        {
            // Checks the course's stored Basys settings rather than form input; each missing value
            // adds a line, and OnAddCards stops when any is missing.
            bool isValid = true;
            StringBuilder stringBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(basysAccount.Username))
            {
                stringBuilder.AppendFormat("  {0}", "Please enter username for basys account");
                stringBuilder.AppendLine();
            }

            if (string.IsNullOrEmpty(basysAccount.Password))
            {
                stringBuilder.AppendFormat("  {0}", "Please enter password for basys account");
                stringBuilder.AppendLine();
            }

            if (string.IsNullOrEmpty(basysAccount.MerchantId))
            {
                stringBuilder.AppendFormat("  {0}", "Please enter merchanht id for basys account");
                stringBuilder.AppendLine();
            }

            if (stringBuilder.Length > 0)
            {
                isValid = false;
                this.HandleResponseMessage(stringBuilder.ToString(), null);
            }

            return isValid;
        }

        /// <summary>
        /// Gets the type of the credit card.
        /// </summary>
        /// <param name="CreditCardNumber">The credit card number.</param>
        /// <returns>
        /// cardType.
        /// </returns>
        public string GetCreditCardType(string CreditCardNumber)
        {
            // The patterns are tried in the order below and the first match wins; each is anchored
            // at both ends, so spaces or dashes in the number make every pattern fail.
            Regex VISA = new Regex("^4[0-9]{12}(?:[0-9]{3})?$");
            Regex MasterCard = new Regex("^5[1-5][0-9]{14}$");
            Regex AmericanExpress = new Regex("^3[47][0-9]{13}$");
            Regex Diners = new Regex("^3(?:0[0-5]|[68][0-9])[0-9]{11}$");
            Regex Discover = new Regex("^6(?:011|5[0-9]{2})[0-9]{12}$");
            Regex JCB = new Regex("^(?:2131|1800|35\\d{3})\\d{11}$");

            // Examples: "4111111111111111" matches VISA (a 4 then 15 digits), "5500000000000004"
            // matches MasterCard and "6011000000000004" matches Discover.
            if (VISA.IsMatch(CreditCardNumber))
            {
                return "VISA";
            }
            else if (MasterCard.IsMatch(CreditCardNumber))
            {
                return "MASTER";
            }
            else if (AmericanExpress.IsMatch(CreditCardNumber))
            {
                return "AEXPRESS";
            }
            else if (Diners.IsMatch(CreditCardNumber))
            {
                return "DINERS";
            }
            else if (Discover.IsMatch(CreditCardNumber))
            {
                return "DISCOVERS";
            }
            else if (JCB.IsMatch(CreditCardNumber))
            {
                return "JCB";
            }

            // A number that fits no pattern gets "invalid"; ValidateCardDetails stores it without
            // reporting an error.
            return "invalid";
        }

        /// <summary>
        /// Speedlies the create payment call back.
        /// </summary>
        /// <param name="spreedlyResponseBody">The spreedly response body.</param>
        private void SpeedlyCreatePaymentCallBack(ISpreedlyPaymentMethodResponse spreedlyResponseBody)
        {
            // A null response is dropped without any message.
            if (spreedlyResponseBody != null)
            {
                // BuildCardWalletRequest picks the card or bank builder by the runtime type of the
                // response.
                var requestBody = this.BuildCardWalletRequest(spreedlyResponseBody);

                if (requestBody != null)
                {
                    MembersDataAccess memberDataAccess = new MembersDataAccess();
                    memberDataAccess.AddCardToCustomerWallet(requestBody, this.AfterCardAddedToWallet);
                }
            }
        }

        /// <summary>
        /// Speedlies the error call back.
        /// </summary>
        /// <param name="spreedlyErrorResponse">The spreedly error response.</param>
        private void SpeedlyErrorCallBack(SpreedlyErrorResponse spreedlyErrorResponse)
        {
            if (spreedlyErrorResponse != null)
            {
                StringBuilder stringBuilder = new StringBuilder();
                // Each error's message becomes one indented line, so several errors appear in a
                // single message.
                foreach (SpreedlyErrorDetails spreedlyErrorDetails in spreedlyErrorResponse.errors)
                {
                    stringBuilder.AppendFormat("  {0}", spreedlyErrorDetails.message);
                    stringBuilder.AppendLine();
                }

                this.HandleResponseMessage(stringBuilder.ToString(), null);
            }
        }

        /// <summary>
        /// Afters the card added to wallet.
        /// </summary>
        /// <param name="customerCardWalletResponse">The customer card wallet response.</param>
        private void AfterCardAddedToWallet(CustomerCardWalletResponse customerCardWalletResponse)
        {
            // Success needs a body, Status equal to 1 and a non-null Record; any other body with a
            // Message shows it, and a body without one shows nothing.
            if (customerCardWalletResponse != null && customerCardWalletResponse.Status == 1 && customerCardWalletResponse.Record != null)
            {
                // The form is cleared before the UI work is queued, so card and bank fields are
                // already empty when the alert appears.
                this.ClearCardDetails();
                // The alert, the wallet refresh and the tab change are queued on the WPF
                // dispatcher because they touch UI state from inside a server callback.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                    (Action)(() =>
                    {
                        AlertManager.ShowAlert("Card added to wallet");
                        this.GetCustomerWallet();
                        // autoPaySettingsPopup is optional; when the popup has set it, the first
                        // tab is selected again after a successful add.
                        if (autoPaySettingsPopup != null) this.autoPaySettingsPopup.autoPayTab.SelectedIndex = 0;
                    }));
            }
            else if (customerCardWalletResponse != null && !string.IsNullOrEmpty(customerCardWalletResponse.Message))
            {
                this.HandleResponseMessage(customerCardWalletResponse.Message, null);
            }
        }

        /// <summary>
        /// Builds the card wallet request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns>
        /// returns request.
        /// </returns>
        private CustomerCardWalletRequestBody BuildCardWalletRequest(ISpreedlyPaymentMethodResponse response)
        {
            // Anything that is not a SpreedlyCardMethodResponse is treated as a bank response; if
            // it is neither, the as cast hands null to BuildCustomerBankWalletRequest.
            if (response is SpreedlyCardMethodResponse)
            {
                return this.BuildCustomerCardWalletRequest(response as SpreedlyCardMethodResponse);
            }
            else
            {
                return this.BuildCustomerBankWalletRequest(response as SpreedlyBankMethodResponse);
            }
        }

        /// <summary>
        /// Builds the customer card wallet request.
        /// </summary>
        /// <param name="spreedlyResponseBody">The spreedly response body.</param>
        /// <returns>
        /// returns Request.
        /// </returns>
        private CustomerCardWalletRequestBody BuildCustomerCardWalletRequest(SpreedlyCardMethodResponse spreedlyResponseBody)
        {
            // Most fields come from the payment method in the response; Address1 alone comes from
            // the form's BillingAddress and CardSafeToken from SaveBasysToken. Entries added this
            // way are always sent with IsDefault false.
            CustomerCardWalletRequestBody customerCardWalletRequestBody = new CustomerCardWalletRequestBody()
            {
                FirstName = spreedlyResponseBody.transaction.payment_method.first_name,
                LastName = spreedlyResponseBody.transaction.payment_method.last_name,
                CCName = spreedlyResponseBody.transaction.payment_method.full_name,
                Address1 = this.BillingAddress,
                Address2 = spreedlyResponseBody.transaction.payment_method.address2,
                City = spreedlyResponseBody.transaction.payment_method.city,
                State = spreedlyResponseBody.transaction.payment_method.state,
                CreatedOn = Convert.ToDateTime(spreedlyResponseBody.transaction.payment_method.created_at),
                CCNumber = spreedlyResponseBody.transaction.payment_method.number,
                CardType = spreedlyResponseBody.transaction.payment_method.card_type,
                CardSafeToken = this.SaveBasysToken,
                ExpMonth = spreedlyResponseBody.transaction.payment_method.month,
                ExpYear = spreedlyResponseBody.transaction.payment_method.year,
                SpreedlyToken = spreedlyResponseBody.transaction.payment_method.token,
                Zipcode = spreedlyResponseBody.transaction.payment_method.zip,
                CustomerId = this.User.CustomerId.Value,
                MembershipID = this.User.MemberShipId,
                IsDefault = false
            };

            return customerCardWalletRequestBody;
        }

        /// <summary>
        /// Builds the customer bank wallet request.
        /// </summary>
        /// <param name="spreedlyResponseBody">The spreedly response body.</param>
        /// <returns>
        /// returns request.
        /// </returns>
        private CustomerCardWalletRequestBody BuildCustomerBankWalletRequest(SpreedlyBankMethodResponse spreedlyResponseBody)
        {
            // Here the address comes from the form while names, account type and holder type come
            // from the response; the routing and account numbers are the display digits the
            // response provides, not the full numbers. CardType is the lowercase "bank", whereas
            // the direct path in OnAddBank sends "Bank".
            CustomerCardWalletRequestBody customerCardWalletRequestBody = new CustomerCardWalletRequestBody()
            {
                FirstName = spreedlyResponseBody.transaction.payment_method.first_name,
                LastName = spreedlyResponseBody.transaction.payment_method.last_name,
                CCName = spreedlyResponseBody.transaction.payment_method.full_name,
                Address1 = this.Address1,
                City = this.City,
                State = this.State,
                Zipcode = this.ZipCode,
                CreatedOn = Convert.ToDateTime(spreedlyResponseBody.transaction.payment_method.created_at),
                CardType = "bank",
                RoutingNumber = spreedlyResponseBody.transaction.payment_method.routing_number_display_digits,
                AccountNumber = spreedlyResponseBody.transaction.payment_method.account_number_display_digits,
                SpreedlyToken = spreedlyResponseBody.transaction.payment_method.token,
                AccountType = spreedlyResponseBody.transaction.payment_method.account_type,
                AccountHolderType = spreedlyResponseBody.transaction.payment_method.account_holder_type,
                CustomerId = this.User.CustomerId.Value,
                MembershipID = this.User.MemberShipId,
                IsDefault = false
            };

            return customerCardWalletRequestBody;
        }
      
        /// <summary>
        /// Clears the card details.
        /// </summary>
        private void ClearCardDetails()
        {
            // Card and bank inputs are reset together, since a successful add from either tab ends
            // here.
            this.NameOnCard = null;
            this.CreditCardNumber = null;
            this.CVVCode = null;
            this.SelectedMonth = null;
            this.SelectedYear = null;
            this.RoutingNumber = null;
            this.AccountNumber = null;
            this.PhoneNumber = null;
            this.BillingAddress = null;
            this.Address1 = null;
            this.City = null;
            this.State = null;
            this.ZipCode = null;
            this.FirstName = null;
            this.LastName = null;
            // The account choices go back to the load-time defaults: checking, and personal
            // because IsBusiness is false.
            this.IsChecking = true;
            this.IsBusiness = false;
        }

        /// <summary>
        /// Builds the Spreedly credit card request from the form. The nested initializer has no
        /// new, so it assigns into payment_method and credit_card instances that
        /// SpreedlyCreditRequestBody must already create; the backing fields selectedYear and
        /// selectedMonth hold the same strings as the properties, for example "2025" and "3".
        /// </summary>
        private SpreedlyCreditRequestBody BuildSpreedlyCreateCardPaymentRequest()
        {
            SpreedlyCreditRequestBody spreedlyCreativeRequestBody = new SpreedlyCreditRequestBody()
            {
                payment_method = 
                {
                     credit_card = 
                     {
                         full_name = this.NameOnCard,
                         number = this.CreditCardNumber,
                         verification_value = this.CVVCode,
                         year = this.selectedYear,
                         month = this.selectedMonth
                     }
                }
            };

            return spreedlyCreativeRequestBody;
        }

        /// <summary>
        /// Builds the spreedly create bank payment request.
        /// </summary>
        /// <returns>
        /// returns SpreedlyBankRequestBody.
        /// </returns>
        private SpreedlyBankRequestBody BuildSpreedlyCreateBankPaymentRequest()
        {
            // Builds a bank payment method from the form with retained set to true and the
            // member's Email read through the user field, the same object User returns. The
            // account type follows IsChecking and the holder type follows IsBusiness, as on the
            // direct path in OnAddBank.
            SpreedlyBankRequestBody spreedlyCreativeBankRequestBody = new SpreedlyBankRequestBody()
            {
                payment_method = new SpreedlyBankPaymentMethod()
                {
                    bank_account = new SpreedlyBankAccountDetail()
                    {
                        first_name = this.FirstName,
                        last_name = this.LastName,                        
                        bank_routing_number = this.RoutingNumber,
                        bank_account_number = this.AccountNumber,
                        bank_account_type = this.IsChecking ? "checking" : "savings",
                        bank_account_holder_type = this.IsBusiness ? "business" : "personal",
                    },
                    retained = true,
                    email = user.Email
                }
            };

            return spreedlyCreativeBankRequestBody;
        }

        /// <summary>
        /// Called when [auto pay settings].
        /// </summary>
        public void OnAutoPaySettings()
        {
            // IsAmount false means a fixed monthly amount, which must be entered; true saves the
            // full-amount type with no Amount.
            if (!this.IsAmount)
            {
                if(this.MonthlyAmount.HasValue)
                {
                    // The body is an anonymous object of User.ID as a nullable long, the amount
                    // and Type "fixed_amount"; an amount of 50 is sent as Amount 50.
                    Data.Repository.POSDataAccess.SaveAutoPaySettingData(
                       new { Id = (long?)this.User.ID, Amount = MonthlyAmount, Type = "fixed_amount" }, (response) =>
                       {
                           if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                           {
                               LogoutonUnAuthorizedAccess();
                           }
                           else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                           {
                               // Parsing the reply and showing the dialog are queued on the
                               // dispatcher so they run on the UI thread.
                               System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                   (Action)(() =>
                                   {
                                       // The reply must carry Status and Message tokens, and
                                       // Status must be a numeric string for Int64.Parse to
                                       // succeed.
                                       var myJObject = JObject.Parse(response.Content);
                                       Int64 statusResult = Int64.Parse((string)myJObject.SelectToken("Status").Value<JValue>());
                                       string statusMessage = (string)myJObject.SelectToken("Message").Value<JValue>();
                                       System.Windows.MessageBox.Show(statusMessage);
                                       // After a fixed-amount save, IsSuccess turns true and
                                       // IsAmount is set to false again, which keeps the amount
                                       // field enabled and the entered amount in place.
                                       this.IsSuccess = true;
                                       this.IsAmount = false;
                                   })
                               );
                           }
                           else
                           {
                               System.Windows.MessageBox.Show("Something went wrong");
                           }
                       });
                }
                else
                {
                    // A fixed amount with nothing entered is refused locally, and no request is
                    // sent.
                    this.HandleResponseMessage("Please enter amount to set for autopay setting.", null);
                }
            }
            else
            {
                // The full-amount save sends only Id and Type "full_amount"; it reports through a
                // non-blocking alert rather than a message box and leaves IsSuccess untouched.
                Data.Repository.POSDataAccess.SaveAutoPaySettingData(
                       new { Id = (long?)this.User.ID, Type = "full_amount" }, (response) =>
                       {
                           if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                           {
                               LogoutonUnAuthorizedAccess();
                           }
                           else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                           {
                               System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                   (Action)(() =>
                                   {
                                       var myJObject = JObject.Parse(response.Content);
                                       Int64 statusResult = Int64.Parse((string)myJObject.SelectToken("Status").Value<JValue>());
                                       string statusMessage = (string)myJObject.SelectToken("Message").Value<JValue>();
                                       AlertManager.ShowAlert(statusMessage);
                                   })

                               );
                           }
                           else
                           {
                               System.Windows.MessageBox.Show("Something went wrong");
                           }
                       });
            }
        }

        /// <summary>
        /// Populates the records.
        /// </summary>
        public void PopulateRecords()
        {
            // Loads the member's saved setting by User.ID; the response status decides between
            // logout, the dispatched update below and a generic error.
            Data.Repository.POSDataAccess.GetAutoPaySetting(this.User.ID,
                    (response) =>
                    {

                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (response.StatusCode == HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                (Action)(() =>
                                {
                                    // The body is deserialized into
                                    // MembershipsAutoPaySettingResponseBody, and
                                    // MembershipAutoPaySettingData is reset before the record is
                                    // examined.
                                    var responseResult = JsonConvert.DeserializeObject<MembershipsAutoPaySettingResponseBody>(response.Content);
                                    this.MembershipAutoPaySettingData = new MembershipAutoPaySetting();
                                    if (responseResult.Record != null)
                                    {
                                        this.MembershipAutoPaySettingData = responseResult.Record.MembershipAutoPaySetting;

                                        // Only the exact string "fixed_amount" selects fixed mode;
                                        // any other Type, including null, selects full amount.
                                        // IsAmount is set to false before MonthlyAmount is loaded,
                                        // because setting it to true afterwards would clear the
                                        // amount again.
                                        if (this.MembershipAutoPaySettingData.Type == "fixed_amount")
                                        {
                                            this.IsAmount = false;
                                            this.MonthlyAmount = this.MembershipAutoPaySettingData.Amount;
                                        }
                                        else
                                        {
                                            this.IsAmount = true;
                                        }
                                    }
                                    else
                                    {
                                        // Without a Record the same body is read again as JSON to
                                        // show its Message; Status must be numeric for
                                        // Int64.Parse.
                                        var myJObject = JObject.Parse(response.Content);
                                        Int64 statusResult = Int64.Parse((string)myJObject.SelectToken("Status").Value<JValue>());
                                        string statusMessage = (string)myJObject.SelectToken("Message").Value<JValue>();
                                        System.Windows.MessageBox.Show(statusMessage);
                                    }

                                })
                            );
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Something went wrong");
                        }
                    });

        }
        #endregion Methods
    }
}

/*
 * Backs a settings tab that loads, edits, checks and saves CardConnect payment account settings
 * for the selected club. It keeps two parallel sets of bindable values: a club-wide set, and a set
 * whose names end in Terminal for the current terminal. CardConnectSetting fills both sets from
 * one server reply and keeps the returned records so a later save can send their IDs back. Each
 * save builds a request, copies its credential fields into a CardConnectAccount, runs
 * CardConnectVerifyCredentials, and only then posts through SaveCardConnectSetting, which
 * refreshes the matching set. Two single-flag commands save the integration and debit PIN options
 * and mirror the echoed value into ApplicationData settings.
 */
namespace POSApp.ViewModels.Settings
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Net;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    using Microsoft.Practices.Prism.Commands;
    using Newtonsoft.Json;

    using POSApp.Common;
    using POSApp.Data;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.Settings;
    using POSApp.Data.Repository;
    using POSApp.DataAccessHelper;
    using POSApp.Models;

    using RestSharp;

    /// <summary>
    /// Class for Card Connect Settings
    /// </summary>
    [Export(typeof(CardConnectTabViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CardConnectTabViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for IsBusy. The load, save and verification paths raise it when they start
        /// and clear it once their reply has been handled.
        /// </summary>
        private bool isBusy;

        /// <summary>
        /// Most fields from here to the Clover Go ones come in pairs. The plain name holds the
        /// club-wide account value and the Terminal-suffixed name holds the same value for the
        /// current terminal. CardConnectSetting and SaveCardConnectSetting each fill one half at a
        /// time.
        /// </summary>
        private string achmerchantID;

        private string merchantId;

        private string merchantName;

        private bool isCardSwipe;

        private bool isAllowManualentryfromPOS;

        private string cardPointeUserName;

        private string cardPointePassword;

        private string achMIDUserName;

        private string achMIDPassword;

        private string authorizationKey;

        private string hsn;

        /// <summary>
        /// Not part of either account record. It is seeded from ApplicationData settings when the
        /// view loads and saved on its own through TerminalSpecificIntegrationCommand.
        /// </summary>
        private bool isTerminalSpecificIntegration;

        /// <summary>
        /// Like the integration flag, this lives in the shared application settings rather than in
        /// an account record, and AllowDebitPinEntryCommand saves it alone.
        /// </summary>
        private bool _AllowDebitPinEntry;

        private string merchantIdTerminal;

        private string achmerchantIdTerminal;

        private string authorizationKeyTerminal;

        /// <summary>
        /// These six public fields back Terminal, AccountType, MID, User, Password and Status.
        /// Assigning one of them directly skips the change notification the matching property
        /// raises, so a bound view would not update.
        /// </summary>
        public string _Terminal;

        public string _AccountType;

        public string _MID;

        public string _User;

        public string _Password;

        public string _Status;

        private string hsnTerminal;

        private string merchantNameTerminal;

        private bool isCardSwipeTerminal;

        private string cardPointeUserNameTerminal;

        private string cardPointePasswordTerminal;

        private bool isReaderBeepSound;

        private bool isReaderBeepSoundTerminal;

        private bool isProduction;

        private bool isProductionTerminal;

        private string achMIDUserNameTerminal;

        private string achMIDPasswordTerminal;

        /// <summary>
        /// Funding merchant credentials are the third set that CardConnectVerifyCredentials tests,
        /// after the Ecom merchant and the ACH merchant, and are labelled Funding when the test
        /// fails.
        /// </summary>
        private string _FundingMerchantID;

        private string _FundingMerchantUser;

        private string _FundingMerchantPassword;

        private string _FundingMerchantIDTerminal;

        private string _FundingMerchantUserTerminal;

        private string _FundingMerchantPasswordTerminal;

        /// <summary>
        /// Clover Go values are loaded and saved with the rest of the account.
        /// CardConnectVerifyCredentials does not read them itself, although they travel inside the
        /// CardConnectAccount it receives.
        /// </summary>
        private string cloverGoApiKey;

        private string cloverGoToken;

        private string cloverGoDeviceName;

        private string cloverGoDeviceId;

        private string cloverGoApiSecret;

        private string cloverGoApiKeyTerminal;

        private string cloverGoTokenTerminal;

        private string cloverGoDeviceNameTerminal;

        private string cloverGoDeviceIdTerminal;

        private string cloverGoApiSecretTerminal;

        /// <summary>
        /// The last club-wide record received, either from a load or from a successful save. Its ID
        /// becomes the Id of the next club-wide save request, so it has to be replaced whenever the
        /// server returns a newer record.
        /// </summary>
        private CardConnectAccount cardConnect;

        /// <summary>
        /// Terminal counterpart of cardConnect. Its ID feeds the Id of the next terminal save.
        /// </summary>
        private CardConnectAccount cardConnectTerminal;

        /// <summary>
        /// Set from ApplicationData.Instance.TerminalId when settings load and sent with the load
        /// request. It is then overwritten by the TerminalId of any terminal record the server
        /// returns, on load or after a terminal save.
        /// </summary>
        private long? terminalId;

        /// <summary>
        /// Set by PopulateRecord to a placeholder text when the verify-accounts list comes back
        /// with no items.
        /// </summary>
        private string _NoRecordsFoundText;

        private bool isSignAndTipOnDevice;

        private bool isSignAndTipOnDeviceTerminal;

        /// <summary>
        /// Nullable day count copied as is between the account record and the view. A null stays
        /// null and is never turned into zero.
        /// </summary>
        private long? FundingExecutedInDays_;

        private long? FundingExecutedInDaysTerminal_;

        /// <summary>
        /// PopulateRecord replaces this collection as a whole; items are never added to or removed
        /// from an existing instance here.
        /// </summary>
        private ObservableCollection<CardConnectVerifyCredentials> CardConnectAccountList_;

        private bool isReaderDefaultPrintReceipts;

        /// <summary>
        /// The misspelled name is used consistently in the property and its change notification, so
        /// any rename must change the string passed to RaisePropertyChanged as well.
        /// </summary>
        private bool isReaderDefaultPrintReceiptTermial;

        /// <summary>
        /// Gets or sets a value indicating whether is busy
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }

            set
            {
                this.isBusy = value;
                // The string must match the property name exactly. WPF bindings look up the
                // changed property by this name, so a mismatch leaves the view showing the old
                // value. Every property below follows the same pattern.
                this.RaisePropertyChanged("IsBusy");
            }
        }


        /// <summary>
        /// Gets or sets ACHMerchantID
        /// </summary>
        public string ACHMerchantID
        {
            // A non-empty ACH merchant ID triggers a verification call using AchMIDUserName and
            // AchMIDPassword. A failure there is reported as ACH in the confirmation prompt.
            get
            {
                return this.achmerchantID;
            }

            set
            {
                this.achmerchantID = value;
                this.RaisePropertyChanged("ACHMerchantID");
            }
        }

        /// <summary>
        /// Gets or sets MerchantId
        /// </summary>
        public string MerchantId
        {
            // A non-empty value makes CardConnectVerifyCredentials test CardPointeUserName and
            // CardPointePassword against it. A failure there is reported as Ecom.
            get
            {
                return this.merchantId;
            }

            set
            {
                this.merchantId = value;
                this.RaisePropertyChanged("MerchantId");
            }
        }


        /// <summary>
        /// Gets or sets MerchantName
        /// </summary>
        public string MerchantName
        {
            get
            {
                return this.merchantName;
            }

            set
            {
                this.merchantName = value;
                this.RaisePropertyChanged("MerchantName");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsCardSwipe
        /// </summary>
        public bool IsCardSwipe
        {
            // When true, a club-wide save needs a non-blank HSN. CardConnectVerifyCredentials
            // shows a prompt and refuses the save otherwise, before any credential question is
            // asked.
            get
            {
                return this.isCardSwipe;
            }

            set
            {
                this.isCardSwipe = value;
                this.RaisePropertyChanged("IsCardSwipe");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsAllowManualentryfromPOS
        /// </summary>
        public bool IsAllowManualentryfromPOS
        {
            // Only the club-wide save sends this value. The terminal request always sends true in
            // its place.
            get
            {
                return this.isAllowManualentryfromPOS;
            }

            set
            {
                this.isAllowManualentryfromPOS = value;
                this.RaisePropertyChanged("IsAllowManualentryfromPOS");
            }
        }

        /// <summary>
        /// Gets or sets CardPointeUserName
        /// </summary>
        public string CardPointeUserName
        {
            get
            {
                return this.cardPointeUserName;
            }

            set
            {
                this.cardPointeUserName = value;
                this.RaisePropertyChanged("CardPointeUserName");
            }
        }

        /// <summary>
        /// Gets or sets CardPointePassword
        /// </summary>
        public string CardPointePassword
        {
            get
            {
                return this.cardPointePassword;
            }

            set
            {
                this.cardPointePassword = value;
                this.RaisePropertyChanged("CardPointePassword");
            }
        }

        /// <summary>
        /// Gets or sets AchMIDUserName
        /// </summary>
        public string AchMIDUserName
        {
            get
            {
                return this.achMIDUserName;
            }

            set
            {
                this.achMIDUserName = value;
                this.RaisePropertyChanged("AchMIDUserName");
            }
        }

        /// <summary>
        /// Gets or sets AchMIDPassword
        /// </summary>
        public string AchMIDPassword
        {
            get
            {
                return this.achMIDPassword;
            }

            set
            {
                this.achMIDPassword = value;
                this.RaisePropertyChanged("AchMIDPassword");
            }
        }


        /// <summary>
        /// Gets or sets AuthorizationKey
        /// </summary>
        public string AuthorizationKey
        {
            get
            {
                return this.authorizationKey;
            }

            set
            {
                this.authorizationKey = value;
                this.RaisePropertyChanged("AuthorizationKey");
            }
        }

        /// <summary>
        /// Gets or sets HSN
        /// </summary>
        public string HSN
        {
            // Must hold more than whitespace whenever IsCardSwipe is on, or the save stops with a
            // prompt to enter it.
            get
            {
                return this.hsn;
            }

            set
            {
                this.hsn = value;
                this.RaisePropertyChanged("HSN");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsTerminalSpecificIntegration
        /// </summary>
        public bool IsTerminalSpecificIntegration
        {
            // Filled from the shared settings when the view loads, and from the server's echo
            // after TerminalSpecificIntegrationCommand succeeds. Setting it only raises change
            // notification; nothing is saved until the command runs.
            get
            {
                return this.isTerminalSpecificIntegration;
            }

            set
            {
                this.isTerminalSpecificIntegration = value;
                this.RaisePropertyChanged("IsTerminalSpecificIntegration");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether AllowDebitPinEntry
        /// </summary>
        public bool AllowDebitPinEntry
        {
            get
            {
                return this._AllowDebitPinEntry;
            }

            // Assigning this only updates the view. The value reaches the server when
            // AllowDebitPinEntryCommand runs, and the shared settings only after the server
            // confirms it.
            set
            {
                this._AllowDebitPinEntry = value;
                this.RaisePropertyChanged("AllowDebitPinEntry");
            }
        }
        /// <summary>
        /// Gets or sets MerchantIdTerminal
        /// </summary>
        public string MerchantIdTerminal
        {
            // Terminal counterpart of MerchantId. It is verified the same way, with the terminal
            // CardPointe credentials, when SaveTerminalSettingCommand runs.
            get
            {
                return this.merchantIdTerminal;
            }

            set
            {
                this.merchantIdTerminal = value;
                this.RaisePropertyChanged("MerchantIdTerminal");
            }
        }

        /// <summary>
        /// Gets or sets ACHMerchantIDTerminal
        /// </summary>
        public string ACHMerchantIDTerminal
        {
            get
            {
                return this.achmerchantIdTerminal;
            }

            set
            {
                this.achmerchantIdTerminal = value;
                this.RaisePropertyChanged("ACHMerchantIDTerminal");
            }
        }

        /// <summary>
        /// Gets or sets AuthorizationKeyTerminal
        /// </summary>
        public string AuthorizationKeyTerminal
        {
            get
            {
                return this.authorizationKeyTerminal;
            }

            set
            {
                this.authorizationKeyTerminal = value;
                this.RaisePropertyChanged("AuthorizationKeyTerminal");
            }
        }

        public string Terminal
        {
            get
            {
                return this._Terminal;
            }

            set
            {
                this._Terminal = value;
                this.RaisePropertyChanged("Terminal");
            }
        }

        public string AccountType
        {
            get
            {
                return this._AccountType;
            }

            set
            {
                this._AccountType = value;
                this.RaisePropertyChanged("AccountType");
            }
        }

        public string MID
        {
            get
            {
                return this._MID;
            }

            set
            {
                this._MID = value;
                this.RaisePropertyChanged("MID");
            }
        }

        public string User
        {
            get
            {
                return this._User;
            }

            set
            {
                this._User = value;
                this.RaisePropertyChanged("User");
            }
        }

        public string Password
        {
            get
            {
                return this._Password;
            }

            set
            {
                this._Password = value;
                this.RaisePropertyChanged("Password");
            }
        }

        public string Status
        {
            get
            {
                return this._Status;
            }

            set
            {
                this._Status = value;
                this.RaisePropertyChanged("Status");
            }
        }

        /// <summary>
        /// Gets or sets HSNTerminal
        /// </summary>
        public string HSNTerminal
        {
            // Terminal counterpart of HSN. The same rule applies: it must not be blank while
            // IsCardSwipeTerminal is on.
            get
            {
                return this.hsnTerminal;
            }

            set
            {
                this.hsnTerminal = value;
                this.RaisePropertyChanged("HSNTerminal");
            }
        }

        /// <summary>
        /// Gets or sets MerchantNameTerminal
        /// </summary>
        public string MerchantNameTerminal
        {
            get
            {
                return this.merchantNameTerminal;
            }

            set
            {
                this.merchantNameTerminal = value;
                this.RaisePropertyChanged("MerchantNameTerminal");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsCardSwipeTerminal
        /// </summary>
        public bool IsCardSwipeTerminal
        {
            get
            {
                return this.isCardSwipeTerminal;
            }

            set
            {
                this.isCardSwipeTerminal = value;
                this.RaisePropertyChanged("IsCardSwipeTerminal");
            }
        }

        /// <summary>
        /// Gets or sets CardPointeUserNameTerminal
        /// </summary>
        public string CardPointeUserNameTerminal
        {
            get
            {
                return this.cardPointeUserNameTerminal;
            }

            set
            {
                this.cardPointeUserNameTerminal = value;
                this.RaisePropertyChanged("CardPointeUserNameTerminal");
            }
        }

        /// <summary>
        /// Gets or sets CardPointePasswordTerminal
        /// </summary>
        public string CardPointePasswordTerminal
        {
            get
            {
                return this.cardPointePasswordTerminal;
            }

            set
            {
                this.cardPointePasswordTerminal = value;
                this.RaisePropertyChanged("CardPointePasswordTerminal");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsReaderBeepSound
        /// </summary>
        public bool IsReaderBeepSound
        {
            get
            {
                return this.isReaderBeepSound;
            }

            set
            {
                this.isReaderBeepSound = value;
                this.RaisePropertyChanged("IsReaderBeepSound");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsReaderBeepSoundTerminal
        /// </summary>
        public bool IsReaderBeepSoundTerminal
        {
            get
            {
                return this.isReaderBeepSoundTerminal;
            }

            set
            {
                this.isReaderBeepSoundTerminal = value;
                this.RaisePropertyChanged("IsReaderBeepSoundTerminal");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsProduction
        /// </summary>
        public bool IsProduction
        {
            // Sent both in the save request and, through the CardConnectAccount, to each
            // verification call.
            get
            {
                return this.isProduction;
            }

            set
            {
                this.isProduction = value;
                this.RaisePropertyChanged("IsProduction");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsProductionTerminal
        /// </summary>
        public bool IsProductionTerminal
        {
            get
            {
                return this.isProductionTerminal;
            }

            set
            {
                this.isProductionTerminal = value;
                this.RaisePropertyChanged("IsProductionTerminal");
            }
        }

        /// <summary>
        /// Gets or sets AchMIDUserNameTerminal
        /// </summary>
        public string AchMIDUserNameTerminal
        {
            get
            {
                return this.achMIDUserNameTerminal;
            }

            set
            {
                this.achMIDUserNameTerminal = value;
                this.RaisePropertyChanged("AchMIDUserNameTerminal");
            }
        }

        /// <summary>
        /// Gets or sets AchMIDPasswordTerminal
        /// </summary>
        public string AchMIDPasswordTerminal
        {
            get
            {
                return this.achMIDPasswordTerminal;
            }

            set
            {
                this.achMIDPasswordTerminal = value;
                this.RaisePropertyChanged("AchMIDPasswordTerminal");
            }
        }

        /// <summary>
        /// A non-empty value triggers the third verification call, with FundingMerchantUser and
        /// FundingMerchantPassword.
        /// </summary>
        public string FundingMerchantID
        {
            get
            {
                return this._FundingMerchantID;
            }

            set
            {
                this._FundingMerchantID = value;
                this.RaisePropertyChanged("FundingMerchantID");
            }
        }

        public string FundingMerchantUser
        {
            get
            {
                return this._FundingMerchantUser;
            }

            set
            {
                this._FundingMerchantUser = value;
                this.RaisePropertyChanged("FundingMerchantUser");
            }
        }

        public string FundingMerchantPassword
        {
            get
            {
                return this._FundingMerchantPassword;
            }

            set
            {
                this._FundingMerchantPassword = value;
                this.RaisePropertyChanged("FundingMerchantPassword");
            }
        }

        public string FundingMerchantIDTerminal
        {
            get
            {
                return this._FundingMerchantIDTerminal;
            }

            set
            {
                this._FundingMerchantIDTerminal = value;
                this.RaisePropertyChanged("FundingMerchantIDTerminal");
            }
        }

        public string FundingMerchantUserTerminal
        {
            get
            {
                return this._FundingMerchantUserTerminal;
            }

            set
            {
                this._FundingMerchantUserTerminal = value;
                this.RaisePropertyChanged("FundingMerchantUserTerminal");
            }
        }

        public string FundingMerchantPasswordTerminal
        {
            get
            {
                return this._FundingMerchantPasswordTerminal;
            }

            set
            {
                this._FundingMerchantPasswordTerminal = value;
                this.RaisePropertyChanged("FundingMerchantPasswordTerminal");
            }
        }
        public string CloverGoApiKey
        {
            get
            {
                return this.cloverGoApiKey;
            }

            set
            {
                this.cloverGoApiKey = value;
                this.RaisePropertyChanged("CloverGoApiKey");
            }
        }
        public string CloverGoToken
        {
            get
            {
                return this.cloverGoToken;
            }

            set
            {
                this.cloverGoToken = value;
                this.RaisePropertyChanged("CloverGoToken");
            }
        }

        public string CloverGoDeviceName
        {
            get
            {
                return this.cloverGoDeviceName;
            }

            set
            {
                this.cloverGoDeviceName = value;
                this.RaisePropertyChanged("CloverGoDeviceName");
            }
        }
        public string CloverGoDeviceId
        {
            get
            {
                return this.cloverGoDeviceId;
            }

            set
            {
                this.cloverGoDeviceId = value;
                this.RaisePropertyChanged("CloverGoDeviceId");
            }
        }

        public string CloverGoApiSecret
        {
            get
            {
                return this.cloverGoApiSecret;
            }

            set
            {
                this.cloverGoApiSecret = value;
                this.RaisePropertyChanged("CloverGoApiSecret");
            }
        }

        public string CloverGoApiKeyTerminal
        {
            get
            {
                return this.cloverGoApiKeyTerminal;
            }

            set
            {
                this.cloverGoApiKeyTerminal = value;
                this.RaisePropertyChanged("CloverGoApiKeyTerminal");
            }
        }
        public string CloverGoTokenTerminal
        {
            get
            {
                return this.cloverGoTokenTerminal;
            }

            set
            {
                this.cloverGoTokenTerminal = value;
                this.RaisePropertyChanged("CloverGoTokenTerminal");
            }
        }

        public string CloverGoDeviceNameTerminal
        {
            get
            {
                return this.cloverGoDeviceNameTerminal;
            }

            set
            {
                this.cloverGoDeviceNameTerminal = value;
                this.RaisePropertyChanged("CloverGoDeviceNameTerminal");
            }
        }
        public string CloverGoDeviceIdTerminal
        {
            get
            {
                return this.cloverGoDeviceIdTerminal;
            }

            set
            {
                this.cloverGoDeviceIdTerminal = value;
                this.RaisePropertyChanged("CloverGoDeviceIdTerminal");
            }
        }

        public string CloverGoApiSecretTerminal
        {
            get
            {
                return this.cloverGoApiSecretTerminal;
            }

            set
            {
                this.cloverGoApiSecretTerminal = value;
                this.RaisePropertyChanged("CloverGoApiSecretTerminal");
            }
        }

        public string NoRecordsFoundText
        {
            get
            {
                return this._NoRecordsFoundText;
            }

            set
            {
                this._NoRecordsFoundText = value;
                this.RaisePropertyChanged("NoRecordsFoundText");
            }
        }

        /// <summary>
        /// A null SignAndTipOnDevice in a loaded record leaves this property unchanged, while a
        /// null in a record returned by a save sets it to false.
        /// </summary>
        public bool IsSignAndTipOnDevice
        {
            get
            {
                return this.isSignAndTipOnDevice;
            }
            set
            {
                this.isSignAndTipOnDevice = value;
                this.RaisePropertyChanged("IsSignAndTipOnDevice");
            }
        }
        public bool IsSignAndTipOnDeviceTerminal
        {
            get
            {
                return this.isSignAndTipOnDeviceTerminal;
            }
            set
            {
                this.isSignAndTipOnDeviceTerminal = value;
                this.RaisePropertyChanged("IsSignAndTipOnDeviceTerminal");
            }
        }


        public long? FundingExecutedInDays
        {
            get
            {
                return this.FundingExecutedInDays_;
            }

            set
            {
                this.FundingExecutedInDays_ = value;
                this.RaisePropertyChanged("FundingExecutedInDays");
            }
        }
        public long? FundingExecutedInDaysTerminal
        {
            get
            {
                return this.FundingExecutedInDaysTerminal_;
            }

            set
            {
                this.FundingExecutedInDaysTerminal_ = value;
                this.RaisePropertyChanged("FundingExecutedInDaysTerminal");
            }
        }


        /// <summary>
        /// Gets or sets CardConnectAccountList
        /// </summary>
        public ObservableCollection<CardConnectVerifyCredentials> CardConnectAccountList
        {
            get
            {
                return this.CardConnectAccountList_;
            }

            set
            {
                this.CardConnectAccountList_ = value;
                this.RaisePropertyChanged("CardConnectAccountList");
            }
        }




        /// <summary>
        /// Gets or sets a value indicating whether IsReaderDefaultPrintReceipts
        /// </summary>
        public bool IsReaderDefaultPrintReceipts
        {
            // Same null handling as the sign-and-tip flag. A null from a load keeps the current
            // value, and a null from a save clears it to false.
            get
            {
                return this.isReaderDefaultPrintReceipts;
            }

            set
            {
                this.isReaderDefaultPrintReceipts = value;
                this.RaisePropertyChanged("IsReaderDefaultPrintReceipts");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsReaderDefaultPrintReceiptTermial
        /// </summary>
        public bool IsReaderDefaultPrintReceiptTermial
        {
            get
            {
                return this.isReaderDefaultPrintReceiptTermial;
            }

            set
            {
                this.isReaderDefaultPrintReceiptTermial = value;
                this.RaisePropertyChanged("IsReaderDefaultPrintReceiptTermial");
            }
        }




        /// <summary>
        /// Gets or sets the View Loaded command
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Gets or sets the save setting command
        /// </summary>
        public ICommand SaveSettingCommand { get; set; }

        /// <summary>
        /// Gets or sets the save terminal setting command
        /// </summary>
        public ICommand SaveTerminalSettingCommand { get; set; }

        /// <summary>
        /// Gets or sets the save terminal specific integration command
        /// </summary>
        public ICommand TerminalSpecificIntegrationCommand { get; set; }

        /// <summary>
        /// Gets or sets the save allow debit pin entry command
        /// </summary>
        public ICommand AllowDebitPinEntryCommand { get; set; }

        /// <summary>
        /// Gets or sets VerifyAccounts
        /// </summary>
        public ICommand VerifyAccountCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the CardConnectTabViewModel class
        /// </summary>
        [ImportingConstructor]
        public CardConnectTabViewModel()
        {
            // Each command is a Prism DelegateCommand built without a CanExecute predicate, so it
            // always reports that it can execute.
            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            this.SaveSettingCommand = new DelegateCommand(this.OnSaveSetting);
            this.SaveTerminalSettingCommand = new DelegateCommand(this.OnSaveTerminalSetting);
            this.TerminalSpecificIntegrationCommand = new DelegateCommand(this.OnSaveTerminalSpecificIntegration);
            this.AllowDebitPinEntryCommand = new DelegateCommand(this.OnSaveAllowDebitPinEntry);
            // VerifyAccountCommand only loads the verify-accounts list. The fields on screen are
            // checked only inside the two save commands, through CardConnectVerifyCredentials.
            this.VerifyAccountCommand = new DelegateCommand(this.PopulateRecord);
        }

        /// <summary>
        /// Saves only the debit PIN entry flag for the selected club. It then adopts the value the
        /// server echoes back, in both this view model and ApplicationData settings, so other
        /// readers of the settings see the saved state.
        /// </summary>
        private void OnSaveAllowDebitPinEntry()
        {
            // The request carries only ClubId, UserId and the one flag.
            POSDataAccess.SaveTeetimeWebsiteSetting(new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                UserId = ApplicationData.Instance.CurrentUser.Id,
                AllowDebitPinEntry = this.AllowDebitPinEntry
            }, (res) =>
            {
                // An Unauthorized reply ends the session through LogoutonUnAuthorizedAccess and
                // returns before any parsing.
                if (res.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    this.IsBusy = false;
                    return;
                }
                // Any status other than OK or Unauthorized falls through without a message or a
                // change to the flag.
                if (res.StatusCode == HttpStatusCode.OK)
                {
                    // The reply handling is posted to the WPF dispatcher because the alert and the
                    // bound properties belong to the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            var response = JsonConvert.DeserializeObject<AppSettingsResponse>(res.Content);
                            // The server message is shown whatever the Status, so a rejected save
                            // still tells the user why.
                            AlertManager.ShowAlert(response.Message);
                            this.IsBusy = false;
                            // Status 1 marks success; only then is the echoed value written back.
                            if (response.Status == 1)
                            {
                                // Convert.ToBoolean turns a null value into false, so a missing
                                // flag in the reply reads as off.
                                this.AllowDebitPinEntry = Convert.ToBoolean(response.Record.AllowDebitPinEntry);
                                // Writing the value into ApplicationData.Instance.Settings keeps
                                // the shared settings in step. OnViewLoaded reads it from there
                                // the next time this tab opens.
                                ApplicationData.Instance.Settings.AllowDebitPinEntry = response.Record.AllowDebitPinEntry;
                            }
                        }));
                }
            });
        }

        /// <summary>
        /// Same flow as the debit PIN save, for the flag that selects terminal-specific CardConnect
        /// integration: send the flag, show the server message, and on Status 1 adopt the echoed
        /// value locally and in the shared settings.
        /// </summary>
        private void OnSaveTerminalSpecificIntegration()
        {
            POSDataAccess.SaveTeetimeWebsiteSetting(new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                UserId = ApplicationData.Instance.CurrentUser.Id,
                TerminalSpecificCardConnectIntegration = this.IsTerminalSpecificIntegration
            }, (res) =>
            {
                // An Unauthorized reply logs out and stops here, just as in the debit PIN save.
                if (res.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    this.IsBusy = false;
                    return;
                }
                if (res.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            var response = JsonConvert.DeserializeObject<AppSettingsResponse>(res.Content);
                            AlertManager.ShowAlert(response.Message);
                            this.IsBusy = false;
                            if (response.Status == 1)
                            {
                                // The value shown is the one the server returned, not the one that
                                // was sent, so a server-side override appears on screen.
                                this.IsTerminalSpecificIntegration = Convert.ToBoolean(response.Record.TerminalSpecificCardConnectIntegration);
                                // Updating the shared setting lets the next OnViewLoaded start
                                // from the saved value without another request.
                                ApplicationData.Instance.Settings.TerminalSpecificCardConnectIntegration = response.Record.TerminalSpecificCardConnectIntegration;
                            }
                        }));
                }
            });
        }
        /// <summary>
        /// Seeds the two standalone flags from the cached application settings, which need no
        /// request, and then starts the server load of both account records.
        /// </summary>
        private void OnViewLoaded()
        {
            // IsBusy is raised here and again inside CardConnectSetting; it drops only when the
            // load reply is handled.
            this.IsBusy = true;
            // Convert.ToBoolean maps a null cached setting to false, so a club that never saved
            // the flag shows it as off.
            this.IsTerminalSpecificIntegration = Convert.ToBoolean(ApplicationData.Instance.Settings.TerminalSpecificCardConnectIntegration);
            this.AllowDebitPinEntry = Convert.ToBoolean(ApplicationData.Instance.Settings.AllowDebitPinEntry);
            this.CardConnectSetting();
        }

        /// <summary>
        /// Fetches the club-wide and the terminal CardConnect records for the selected club and
        /// current terminal in one request, and copies each record into its own half of the
        /// properties. Either record may be null, in which case that half keeps whatever values it
        /// already had.
        /// </summary>
        private void CardConnectSetting()
        {
            this.IsBusy = true;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // terminalId is stored before the request so that the terminal record's own TerminalId
            // can replace it once the reply arrives.
            this.terminalId = ApplicationData.Instance.TerminalId == null ? null : (long?)ApplicationData.Instance.TerminalId;
            POSDataAccess.CardConnectSetting(clubId, this.terminalId, (xx) =>
            {
                // On Unauthorized the session is ended and nothing is loaded.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }

                // Only an OK reply is parsed; other statuses go to the error handler below.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                       new Action(() =>
                       {
                           // The full type name pins the response to the POSApp.Models type.
                           POSApp.Models.CardConnectResponse response = JsonConvert.DeserializeObject<POSApp.Models.CardConnectResponse>(xx.Content);
                           this.IsBusy = false;
                           // A Status other than 1 shows the server message in a modal box and
                           // leaves every field as it was.
                           if (response.Status == 1)
                           {
                               // setting is the club-wide record. Keeping it in cardConnect lets
                               // the next club-wide save send its ID.
                               if (response.record.setting != null)
                               {
                                   this.cardConnect = response.record.setting;
                                   this.MerchantId = response.record.setting.MerchantId;
                                   this.ACHMerchantID = response.record.setting.ACHMerchantID;
                                   this.MerchantName = response.record.setting.MerchantName;
                                   this.IsCardSwipe = response.record.setting.UseSwipe;
                                   this.CardPointeUserName = response.record.setting.CardPointeUserName;
                                   this.CardPointePassword = response.record.setting.CardPointePassword;
                                   this.AuthorizationKey = response.record.setting.AuthorizationKey;
                                   // A null manual-entry flag is set to false explicitly, so a
                                   // missing value never keeps a stale true.
                                   if (response.record.setting.AllowManualentryfromPOS != null)
                                   {
                                       this.IsAllowManualentryfromPOS = Convert.ToBoolean(response.record.setting.AllowManualentryfromPOS);
                                   }
                                   else
                                   {
                                       this.IsAllowManualentryfromPOS = false;
                                   }
                                   this.HSN = response.record.setting.HSN;
                                   this.IsReaderBeepSound = response.record.setting.ReaderBeepSound;
                                   this.AchMIDUserName = response.record.setting.ACHMerchantUserName;
                                   this.AchMIDPassword = response.record.setting.ACHMerchantPassword;
                                   this.FundingMerchantID = response.record.setting.FundingMerchantID;
                                   this.FundingMerchantUser = response.record.setting.FundingMerchantUser;
                                   this.FundingMerchantPassword = response.record.setting.FundingMerchantPassword;
                                   this.CloverGoApiKey = response.record.setting.CloverGoApiKey;
                                   this.CloverGoToken = response.record.setting.CloverGoToken;
                                   this.CloverGoDeviceName = response.record.setting.CloverGoDeviceName;
                                   this.CloverGoDeviceId = response.record.setting.CloverGoDeviceId;
                                   this.CloverGoApiSecret = response.record.setting.CloverGoApiSecret;
                                   this.IsProduction = response.record.setting.IsProduction;
                                   // Unlike the manual-entry flag, a null sign-and-tip value
                                   // leaves the current property value in place; the
                                   // print-receipts flag below behaves the same way.
                                   if (response.record.setting.SignAndTipOnDevice != null)
                                   {
                                       this.IsSignAndTipOnDevice = Convert.ToBoolean(response.record.setting.SignAndTipOnDevice);
                                   }
                                   // Copied as a nullable, so an unset day count stays null
                                   // instead of becoming zero.
                                   this.FundingExecutedInDays = response.record.setting.FundingExecutedInDays;
                                   if (response.record.setting.ReaderDefaultPrintReceipts != null)
                                   {
                                       this.IsReaderDefaultPrintReceipts = Convert.ToBoolean(response.record.setting.ReaderDefaultPrintReceipts);
                                   }
                               }
                               // settingTerminal is the record for the current terminal, and it
                               // fills only the Terminal-suffixed properties.
                               if (response.record.settingTerminal != null)
                               {
                                   this.cardConnectTerminal = response.record.settingTerminal;
                                   this.MerchantIdTerminal = response.record.settingTerminal.MerchantId;
                                   this.ACHMerchantIDTerminal = response.record.settingTerminal.ACHMerchantID;
                                   this.MerchantNameTerminal = response.record.settingTerminal.MerchantName;
                                   this.IsCardSwipeTerminal = response.record.settingTerminal.UseSwipe;
                                   // The terminal record's own TerminalId replaces the value taken
                                   // from ApplicationData.
                                   this.terminalId = response.record.settingTerminal.TerminalId;
                                   this.CardPointeUserNameTerminal = response.record.settingTerminal.CardPointeUserName;
                                   this.CardPointePasswordTerminal = response.record.settingTerminal.CardPointePassword;
                                   this.AuthorizationKeyTerminal = response.record.settingTerminal.AuthorizationKey;
                                   this.HSNTerminal = response.record.settingTerminal.HSN;
                                   this.IsReaderBeepSoundTerminal = response.record.settingTerminal.ReaderBeepSound;
                                   this.AchMIDUserNameTerminal = response.record.settingTerminal.ACHMerchantUserName;
                                   this.AchMIDPasswordTerminal = response.record.settingTerminal.ACHMerchantPassword;
                                   this.FundingMerchantIDTerminal = response.record.settingTerminal.FundingMerchantID;
                                   this.FundingMerchantUserTerminal = response.record.settingTerminal.FundingMerchantUser;
                                   this.FundingMerchantPasswordTerminal = response.record.settingTerminal.FundingMerchantPassword;
                                   this.CloverGoApiKeyTerminal = response.record.settingTerminal.CloverGoApiKey;
                                   this.CloverGoTokenTerminal = response.record.settingTerminal.CloverGoToken;
                                   this.CloverGoDeviceNameTerminal = response.record.settingTerminal.CloverGoDeviceName;
                                   this.CloverGoDeviceIdTerminal = response.record.settingTerminal.CloverGoDeviceId;
                                   this.CloverGoApiSecretTerminal = response.record.settingTerminal.CloverGoApiSecret;
                                   this.IsProductionTerminal = response.record.settingTerminal.IsProduction;
                                   if (response.record.settingTerminal.SignAndTipOnDevice != null)
                                   {
                                       this.IsSignAndTipOnDeviceTerminal = Convert.ToBoolean(response.record.settingTerminal.SignAndTipOnDevice);
                                   }
                                   this.FundingExecutedInDaysTerminal = response.record.settingTerminal.FundingExecutedInDays;
                                   // As in the club-wide block, a null print-receipts value keeps
                                   // the current terminal flag.
                                   if (response.record.settingTerminal.ReaderDefaultPrintReceipts != null)
                                   {
                                       this.IsReaderDefaultPrintReceiptTermial = Convert.ToBoolean(response.record.settingTerminal.ReaderDefaultPrintReceipts);
                                   }
                               }
                           }
                           else
                           {
                               MessageBox.Show(response.Message);
                           }
                       }));
                }
                else
                {
                    // For other statuses IsBusy is cleared directly in the callback and the error
                    // is passed to HandleUnprocessableResponseErrorMessage.
                    this.IsBusy = false;
                    this.HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }


        /// <summary>
        /// Called on the save setting command
        /// </summary>
        private async void OnSaveSetting()
        {
            // Builds the club-wide save request from the non-terminal properties, with IsTerminal
            // false and the current TerminalId. Id is the loaded record's ID when that is positive
            // and 0 otherwise; the 0L literal keeps both branches of type long. Example: after a
            // load returned ID 57 the request carries Id 57, while for a club with no record yet
            // it carries 0.
            var request = new
            {
                Id = this.cardConnect != null && this.cardConnect.ID > 0 ? this.cardConnect.ID : 0L,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                TerminalId = ApplicationData.Instance.TerminalId,
                this.MerchantId,
                this.ACHMerchantID,
                this.MerchantName,
                this.CardPointeUserName,
                this.CardPointePassword,
                this.AuthorizationKey,
                this.HSN,
                UseSwipe = this.IsCardSwipe,
                this.IsAllowManualentryfromPOS,
                IsTerminal = false,
                UserId = ApplicationData.Instance.CurrentUser.Id,
                ReaderBeepSound = this.IsReaderBeepSound,
                ACHMerchantUserName = this.AchMIDUserName,
                ACHMerchantPassword = this.AchMIDPassword,
                this.FundingMerchantID,
                this.FundingMerchantUser,
                this.FundingMerchantPassword,
                this.IsProduction,
                SignAndTipOnDevice = this.IsSignAndTipOnDevice,
                this.FundingExecutedInDays,
                this.CloverGoApiKey,
                this.CloverGoToken,
                this.CloverGoDeviceName,
                this.CloverGoDeviceId,
                this.CloverGoApiSecret,
                ReaderDefaultPrintReceipts = this.IsReaderDefaultPrintReceipts
            };

            // The account is copied into a CardConnectAccount because that is the type
            // CardConnectVerifyCredentials takes. MerchantName, AuthorizationKey and the
            // manual-entry flag are not copied. The verification reads only the merchant IDs,
            // their user names and passwords, HSN and UseSwipe directly.
            var cardconnectacc = new CardConnectAccount
            {
                MerchantId = request.MerchantId,
                CardPointeUserName = request.CardPointeUserName,
                CardPointePassword = request.CardPointePassword,
                ReaderBeepSound = request.ReaderBeepSound,
                ACHMerchantID = request.ACHMerchantID,
                HSN = request.HSN,
                ACHMerchantUserName = request.ACHMerchantUserName,
                ACHMerchantPassword = request.ACHMerchantPassword,
                FundingMerchantID = request.FundingMerchantID,
                FundingMerchantUser = request.FundingMerchantUser,
                FundingMerchantPassword = request.FundingMerchantPassword,
                IsProduction = request.IsProduction,
                SignAndTipOnDevice = request.SignAndTipOnDevice,
                FundingExecutedInDays = request.FundingExecutedInDays,
                CloverGoApiKey = request.CloverGoApiKey,
                CloverGoToken = request.CloverGoToken,
                CloverGoDeviceName = request.CloverGoDeviceName,
                CloverGoDeviceId = request.CloverGoDeviceId,
                CloverGoApiSecret = request.CloverGoApiSecret,
                UseSwipe = request.UseSwipe,
                ReaderDefaultPrintReceipts = request.ReaderDefaultPrintReceipts

            };
            // Awaiting the check means the save starts only after any HSN or credential prompt has
            // been answered. Because this method is async void, an exception thrown while awaiting
            // goes to the dispatcher and not to the command.
            bool canSave = await this.CardConnectVerifyCredentials(cardconnectacc);
            if (canSave == true)
            {
                // false makes SaveCardConnectSetting refresh the club-wide half of the properties
                // after saving.
                this.SaveCardConnectSetting(request, false);
            }



        }

        /// <summary>
        /// Called on the save terminal setting command
        /// </summary>
        private async void OnSaveTerminalSetting()
        {
            // Same request shape as the club-wide save, but drawn from the Terminal-suffixed
            // properties, with Id taken from cardConnectTerminal. Manual entry is always sent as
            // true, and the request has no IsTerminal member. The true passed to
            // SaveCardConnectSetting below only chooses which half of the properties is refreshed
            // afterwards.
            var request = new
            {
                Id = this.cardConnectTerminal != null && this.cardConnectTerminal.ID > 0 ? this.cardConnectTerminal.ID : 0L,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                TerminalId = ApplicationData.Instance.TerminalId,
                MerchantId = this.MerchantIdTerminal,
                ACHMerchantID = this.ACHMerchantIDTerminal,
                MerchantName = this.MerchantNameTerminal,
                CardPointeUserName = this.CardPointeUserNameTerminal,
                CardPointePassword = this.CardPointePasswordTerminal,
                AuthorizationKey = this.AuthorizationKeyTerminal,
                HSN = this.HSNTerminal,
                UseSwipe = this.IsCardSwipeTerminal,
                IsAllowManualentryfromPOS = true,
                ReaderBeepSound = this.IsReaderBeepSoundTerminal,
                ACHMerchantUserName = this.AchMIDUserNameTerminal,
                ACHMerchantPassword = this.AchMIDPasswordTerminal,
                FundingMerchantID = this.FundingMerchantIDTerminal,
                FundingMerchantUser = this.FundingMerchantUserTerminal,
                FundingMerchantPassword = this.FundingMerchantPasswordTerminal,
                IsProduction = this.IsProductionTerminal,
                SignAndTipOnDevice = this.IsSignAndTipOnDeviceTerminal,
                FundingExecutedInDays = this.FundingExecutedInDaysTerminal,
                CloverGoApiKey = this.CloverGoApiKeyTerminal,
                CloverGoToken = this.CloverGoTokenTerminal,
                CloverGoDeviceName = this.CloverGoDeviceNameTerminal,
                CloverGoDeviceId = this.CloverGoDeviceIdTerminal,
                CloverGoApiSecret = this.CloverGoApiSecretTerminal,
                ReaderDefaultPrintReceipts = this.IsReaderDefaultPrintReceiptTermial
            };
            // Built field for field like the club-wide account, so both saves go through the same
            // verification with the terminal credentials in place of the club-wide ones.
            var cardconnectacc = new CardConnectAccount
            {
                MerchantId = request.MerchantId,
                CardPointeUserName = request.CardPointeUserName,
                CardPointePassword = request.CardPointePassword,
                ReaderBeepSound = request.ReaderBeepSound,
                ACHMerchantID = request.ACHMerchantID,
                HSN = request.HSN,
                ACHMerchantUserName = request.ACHMerchantUserName,
                ACHMerchantPassword = request.ACHMerchantPassword,
                FundingMerchantID = request.FundingMerchantID,
                FundingMerchantUser = request.FundingMerchantUser,
                FundingMerchantPassword = request.FundingMerchantPassword,
                IsProduction = request.IsProduction,
                SignAndTipOnDevice = request.SignAndTipOnDevice,
                FundingExecutedInDays = request.FundingExecutedInDays,
                CloverGoApiKey = request.CloverGoApiKey,
                CloverGoToken = request.CloverGoToken,
                CloverGoDeviceName = request.CloverGoDeviceName,
                CloverGoDeviceId = request.CloverGoDeviceId,
                CloverGoApiSecret = request.CloverGoApiSecret,
                UseSwipe = request.UseSwipe,
                ReaderDefaultPrintReceipts = this.IsReaderDefaultPrintReceiptTermial
            };

            // A blank HSN with swipe on, or a No answer to the credential prompt, stops the
            // terminal save here.
            bool canSave = await this.CardConnectVerifyCredentials(cardconnectacc);
            if (canSave == true)
            {
                this.SaveCardConnectSetting(request, true);
            }           
        }

        /// <summary>
        /// Posts either save request and, on success, copies the saved record back into the half
        /// chosen by isTerminal. It also keeps the record as the current one, so a second save
        /// sends the returned ID. The object parameter lets both anonymous request types share this
        /// method.
        /// </summary>
        private void SaveCardConnectSetting(object request, bool isTerminal)
        {
            // IsBusy is cleared when the reply is handled on the dispatcher.
            this.IsBusy = true;

            POSDataAccess.SaveCardConnectSetting(request, (xx) =>
            {
                // On Unauthorized the session is ended and no properties are touched.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                       new Action(() =>
                       {
                           // CardConnectRes wraps the single saved record, unlike the load
                           // response, which holds two.
                           var response = JsonConvert.DeserializeObject<CardConnectRes>(xx.Content);
                           this.IsBusy = false;
                           if (response.Status == 1)
                           {
                               if (isTerminal)
                               {
                                   // Keeping the returned record means its ID is used as the Id of
                                   // the next terminal save.
                                   this.cardConnectTerminal = response.record;
                                   this.MerchantIdTerminal = response.record.MerchantId;
                                   this.MerchantNameTerminal = response.record.MerchantName;
                                   this.IsCardSwipeTerminal = response.record.UseSwipe;
                                   this.CardPointeUserNameTerminal = response.record.CardPointeUserName;
                                   this.CardPointePasswordTerminal = response.record.CardPointePassword;
                                   this.AuthorizationKeyTerminal = response.record.AuthorizationKey;
                                   this.HSNTerminal = response.record.HSN;
                                   this.terminalId = response.record.TerminalId;
                                   this.IsReaderBeepSoundTerminal = response.record.ReaderBeepSound;
                                   // The ACH user name and password are refreshed, but the ACH
                                   // merchant ID is not among the copied fields, so it keeps what
                                   // was entered.
                                   this.AchMIDUserNameTerminal = response.record.ACHMerchantUserName;
                                   this.AchMIDPasswordTerminal = response.record.ACHMerchantPassword;
                                   this.FundingMerchantIDTerminal = response.record.FundingMerchantID;
                                   this.FundingMerchantUserTerminal = response.record.FundingMerchantUser;
                                   this.FundingMerchantPasswordTerminal = response.record.FundingMerchantPassword;
                                   this.CloverGoApiKeyTerminal = response.record.CloverGoApiKey;
                                   this.CloverGoTokenTerminal = response.record.CloverGoToken;
                                   this.CloverGoDeviceNameTerminal = response.record.CloverGoDeviceName;
                                   this.CloverGoDeviceIdTerminal = response.record.CloverGoDeviceId;
                                   this.CloverGoApiSecretTerminal = response.record.CloverGoApiSecret;
                                   this.IsProductionTerminal = response.record.IsProduction;
                                   // Here, unlike on load, a null sign-and-tip or print-receipts
                                   // value resets the flag to false.
                                   if (response.record.SignAndTipOnDevice != null)
                                   {
                                       this.IsSignAndTipOnDeviceTerminal = Convert.ToBoolean(response.record.SignAndTipOnDevice);
                                   }
                                   else
                                   {
                                       this.IsSignAndTipOnDeviceTerminal = false;
                                   }
                                   this.FundingExecutedInDaysTerminal = response.record.FundingExecutedInDays;
                                   if (response.record.ReaderDefaultPrintReceipts != null)
                                   {
                                       this.IsReaderDefaultPrintReceiptTermial = Convert.ToBoolean(response.record.ReaderDefaultPrintReceipts);
                                   }
                                   else
                                   {
                                       this.IsReaderDefaultPrintReceiptTermial = false;
                                   }
                               }
                               else
                               {
                                   // The club-wide record replaces cardConnect, so its ID is sent
                                   // by the next club-wide save.
                                   this.cardConnect = response.record;
                                   this.MerchantId = response.record.MerchantId;
                                   this.MerchantName = response.record.MerchantName;
                                   this.IsCardSwipe = response.record.UseSwipe;
                                   this.CardPointeUserName = response.record.CardPointeUserName;
                                   this.CardPointePassword = response.record.CardPointePassword;
                                   this.AuthorizationKey = response.record.AuthorizationKey;
                                   // A null manual-entry flag becomes false, the same as on load.
                                   if (response.record.AllowManualentryfromPOS != null)
                                   {
                                       this.IsAllowManualentryfromPOS = Convert.ToBoolean(response.record.AllowManualentryfromPOS);
                                   }
                                   else
                                   {
                                       this.IsAllowManualentryfromPOS = false;
                                   }
                                   // As in the terminal branch, ACHMerchantID is not refreshed
                                   // from the record and keeps the entered value.
                                   this.HSN = response.record.HSN;
                                   this.IsReaderBeepSound = response.record.ReaderBeepSound;
                                   this.AchMIDUserName = response.record.ACHMerchantUserName;
                                   this.AchMIDPassword = response.record.ACHMerchantPassword;
                                   this.FundingMerchantID = response.record.FundingMerchantID;
                                   this.FundingMerchantUser = response.record.FundingMerchantUser;
                                   this.FundingMerchantPassword = response.record.FundingMerchantPassword;
                                   this.CloverGoApiKey = response.record.CloverGoApiKey;
                                   this.CloverGoToken = response.record.CloverGoToken;
                                   this.CloverGoDeviceName = response.record.CloverGoDeviceName;
                                   this.CloverGoDeviceId = response.record.CloverGoDeviceId;
                                   this.CloverGoApiSecret = response.record.CloverGoApiSecret;
                                   this.IsProduction = response.record.IsProduction;
                                   if (response.record.SignAndTipOnDevice != null)
                                   {
                                       this.IsSignAndTipOnDevice = Convert.ToBoolean(response.record.SignAndTipOnDevice);
                                   }
                                   else
                                   {
                                       this.IsSignAndTipOnDevice = false;
                                   }
                                   this.FundingExecutedInDays = response.record.FundingExecutedInDays;
                                   if (response.record.ReaderDefaultPrintReceipts != null)
                                   {
                                       this.IsReaderDefaultPrintReceipts = Convert.ToBoolean(response.record.ReaderDefaultPrintReceipts);
                                   }
                                   else
                                   {
                                       this.IsReaderDefaultPrintReceipts = false;
                                   }
                               }

                               // The success alert is shown for both halves, after the properties
                               // have been refreshed.
                               AlertManager.ShowAlert("Card connect Account Saved Successfully");

                           }
                           else
                           {
                               // A Status other than 1 shows the server message and leaves the
                               // properties as the user entered them.
                               MessageBox.Show(response.Message);
                           }
                       }));
                }
                else
                {
                    // Non-OK statuses clear IsBusy directly and pass the error to
                    // HandleUnprocessableResponseErrorMessage.
                    this.IsBusy = false;
                    this.HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        /// <summary>
        /// Loads the CardConnect accounts to verify for the selected club into
        /// CardConnectAccountList. Each call replaces the whole list with the server's Record
        /// collection.
        /// </summary>
        public void PopulateRecord()
        {
            this.IsBusy = true;
            POSDataAccess.GetCardConnectVerifyAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId, result =>
            {
                if (result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Unauthorized ends the session and returns before the list is read.
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        // Only the IsBusy reset is posted to the dispatcher. The parsing and list
                        // assignment below run directly in the callback.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.IsBusy = false;

                        }));
                        // A reply whose Record is null makes the Count check throw. The catch then
                        // shows that exception's message.
                        var reservationResponse = JsonConvert.DeserializeObject<CardConnectVerifyCredentialsresponse>(result.Content);
                        this.CardConnectAccountList = reservationResponse.Record;
                        // Zero items sets NoRecordsFoundText to the placeholder. A non-empty list
                        // does not change the text.
                        if (this.CardConnectAccountList.Count <= 0)
                        {
                            this.NoRecordsFoundText = $"No Records Found";
                        }
                    }
                    catch (Exception ex)
                    {
                        // Deserialization failures also land here and are shown as the exception
                        // message.
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    // Any status other than OK or Unauthorized shows a generic message.
                    MessageBox.Show("Something went wrong");
                }
                // Runs after both the OK branch and the error branch, so IsBusy is cleared whether
                // or not parsing succeeded.
                this.IsBusy = false;

            });

        }

        /// <summary>
        /// Tests up to three credential sets in the account by calling
        /// GetCardConnectFundingDataAsync for each merchant ID that is filled in, and returns
        /// whether the caller may go on to save. It returns false when UseSwipe is on with a blank
        /// HSN, or when a check failed and the user answers No. Otherwise it returns true, which
        /// includes the case where every merchant ID is empty and no call is made.
        /// </summary>
        public async Task<bool> CardConnectVerifyCredentials(CardConnectAccount cardConnectAccount)
        {
            this.IsBusy = true;
            // One timestamp is taken up front and passed to all three calls, so they all receive
            // the same value.
            DateTime dt = DateTime.Now;
            // Collects the labels of the failed checks as a comma-separated list; an empty string
            // means none failed.
            string ErrorMessage = "";
            bool retVal;
            // A null account, or a null or empty merchant ID, skips the Ecom check. The two
            // conditions together amount to a single non-empty test.
            if (cardConnectAccount?.MerchantId != null && !string.IsNullOrEmpty(cardConnectAccount?.MerchantId))
            {
                // Each check creates its own CardConnectDataAccess and passes the whole account
                // along with that set's user name, password and merchant ID.
                var result = await (new POSApp.DataAccessHelper.CardConnectDataAccess()).GetCardConnectFundingDataAsync(cardConnectAccount, cardConnectAccount.CardPointeUserName, cardConnectAccount.CardPointePassword, cardConnectAccount.MerchantId, dt);
                // Only a non-null result whose IsSuccess is false counts as a failure; a null
                // result is treated as passing.
                if (result != null && !result.IsSuccess)
                {
                    // The separator is added only when a label is already present. Example: Ecom
                    // fails, ACH is blank and skipped, and Funding fails, giving Ecom, Funding.
                    ErrorMessage += ErrorMessage == "" ? "Ecom" : ", Ecom";
                }
            }
            // The ACH check uses the ACH user name and password and runs only for a non-empty ACH
            // merchant ID.
            if (cardConnectAccount?.ACHMerchantID != null && !string.IsNullOrEmpty(cardConnectAccount?.ACHMerchantID))
            {
                var result = await (new POSApp.DataAccessHelper.CardConnectDataAccess()).GetCardConnectFundingDataAsync(cardConnectAccount, cardConnectAccount.ACHMerchantUserName, cardConnectAccount.ACHMerchantPassword, cardConnectAccount.ACHMerchantID, dt);
                if (result != null && !result.IsSuccess)
                {
                    ErrorMessage += ErrorMessage == "" ? "ACH" : ", ACH";
                }
            }

            // The funding check follows the same rule with the funding user and password.
            if (cardConnectAccount?.FundingMerchantID != null && !string.IsNullOrEmpty(cardConnectAccount?.FundingMerchantID))
            {
                var result = await (new POSApp.DataAccessHelper.CardConnectDataAccess()).GetCardConnectFundingDataAsync(cardConnectAccount, cardConnectAccount.FundingMerchantUser, cardConnectAccount.FundingMerchantPassword, cardConnectAccount.FundingMerchantID, dt);
                if (result != null && !result.IsSuccess)
                {
                    ErrorMessage += ErrorMessage == "" ? "Funding" : ", Funding";
                }
            }

            // The default is to allow the save; the checks below can only turn it to false.
            retVal = true;
            // IsBusy is cleared before any dialog, so the busy state is not still showing behind a
            // modal prompt.
            this.IsBusy = false;
            // The HSN rule is checked after the network calls and takes priority over credential
            // failures. With UseSwipe on and an HSN that is null, empty or whitespace, the method
            // returns false without asking about credentials.
            if (cardConnectAccount != null && string.IsNullOrWhiteSpace(cardConnectAccount.HSN) && cardConnectAccount.UseSwipe)
            {
                MessageBox.Show("Please Enter HSN for enabling 'Use for Card Swipe'");
                return false;
            }
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                // Uses the Windows Forms message box to offer a Yes/No choice. Yes keeps retVal
                // true, so credentials that failed can still be saved; No blocks the save.
                if (System.Windows.Forms.MessageBox.Show(" You have entered wrong credentials of " + ErrorMessage + ".\n Are you sure?\n Do you want to proceed with these credentials?"
                    , "Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                {
                    retVal = false;
                }
            }

            // Reaches here as true when nothing failed, or when the user chose to proceed despite
            // failures.
            return retVal;
        }
    }
}

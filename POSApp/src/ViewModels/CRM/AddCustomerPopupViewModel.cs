/*
 * Sets up the customer profile popup as a MEF-exported partial view model. The constructor seeds
 * flags that enable tabs and sections, paging counters, display strings, and empty customer,
 * address, membership and sitter models. It also binds the popup's grid, toolbar and dialog
 * actions to Prism DelegateCommand instances, and runs loaders for classes, tags, app settings,
 * lockers, bag racks, prefixes, suffixes and chat. Order matters inside the constructor: the event
 * aggregator is stored before OnImportsSatisfied is called, CustomerId is set to 0 before the tag
 * and class loaders run, and several defaults set by field initializers are overwritten by later
 * constructor assignments.
 */
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows.Customers;
using POSApp.Views;
using System.Collections.ObjectModel;
using POSApp.Data;

using System;
using System.Collections.Generic;

using System;

using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using System.Windows;
using DataModels = POSApp.Data.DataModels;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using System.Net.Http.Headers;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Security;
using POSApp.Common;
using System.ServiceModel.Channels;
using System.Media;
using System.Collections.ObjectModel;
using POSApp.ViewModels.Settings;
using POSApp.Views.CRM;
using POSApp.DialogWindows.Settings;
using POSApp.ViewModels;
using POSApp.DialogWindows;
using PusherClient;
using POSApp.Views.Reports;
using POSApp.Data.DataModels.CRM;
using System.Web;
using System.Web.UI;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Net.Mail;
using System.Drawing.Imaging;
using RestSharp;
using POSApp.DialogWindows.Settings;
using POSApp.DialogWindows.CRM;
using System.Drawing.Printing;
using System.Windows.Controls;
using System.Windows.Controls;
using System.Windows.Documents;
using POSApp.Data.DataModels.CRM;


namespace POSApp.ViewModels.CRM
{
    [Export(typeof(AddCustomerPopupViewModel))]
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification

    {
        private string _ModalTitle = "CUSTOMER PROFILE";

        #region Change Tabs Availability
        /// <summary>
        /// Every flag in this region starts true, so each navigation tab is usable unless code
        /// later sets its flag to false.
        /// </summary>
        private bool isDownloadEnable = true;
        // TO ENABLE OR DISABLE TABS ON MODAL NAVIGATION UI
        private bool buttonGeneralInfoEnabled = true;
        private bool buttonBillingEnabled = true;
        private bool buttonPaymentHistoryEnabled = true;
        private bool buttonPurchaseHistoryEnabled = true;
        private bool buttonLedgerEnabled = true;
        private bool buttonInvoicesEnabled = true;
        private bool buttonSubMemberEnabled = true;
        private bool buttonMemberGroupSitterEnabled = true;
        private bool buttonOnlineProfileEnabled = true;
        private bool buttonChargeNowEnabled = true;
        private bool buttonMinimumSpendRuleEnabled = true;
        private bool buttonDiscountRuleEnabled = true;
        private bool buttonAllPurchaseHistoryEnabled = true;
        /// <summary>
        /// Text-decoration value for the General Info tab label. It starts as "Underline", the same
        /// tab whose grid the constructor shows by setting GridStatusGeneralInfo to true.
        /// </summary>
        private string _UnderlineGeneralInfoTB = "Underline";             
        private bool buttonGiftcardEnabled = true;
        private bool buttonPunchcardEnabled = true;
        private bool buttonAwardEnabled = true;

        /// <summary>
        /// Starts in the add-new state, which fits the constructor setting CustomerId to 0 and
        /// creating empty customer, address and membership models.
        /// </summary>
        private bool isAddCustomer = true;

        private bool isFlag = true;
        private bool isGeneralChecks = true;
        #endregion

        /// <summary>
        /// maleMonitor starts true, like IsMale in the constructor. membershipidMonitor starts as
        /// an empty string rather than null, so string calls on it do not fail before a value is
        /// assigned.
        /// </summary>
        private bool maleMonitor = true;
        private string membershipidMonitor = "";

        #region Adding  class tags
        /// <summary>
        /// Created along with the instance, so adding to it needs no null check. The list itself
        /// does not stop the same class name from being added twice.
        /// </summary>
        private List<string> SelectedClasses = new List<string>();
        #endregion

        #region LedgerHistory Fields

        /// <summary>
        /// These initializers run first. The constructor then assigns false to
        /// IsPlayingHistoryEnable, IsEnablePayment and IsCardsTabEnabled, so what those properties
        /// report at the start comes from the constructor.
        /// </summary>
        private bool isEnablePlayingHistory = true;
        private bool _isEnablePayment = true;

        private bool _isCardsTabEnabled = true;

        #endregion

        #region

        /// <summary>
        /// Public paging values for this region. PgNo begins at page 1 and msgpagesize at 100.
        /// msgpagesize is nullable, so arithmetic on it gives null if it is ever cleared.
        /// </summary>
        public int PgNo = 1;
        public int? msgpagesize = 100;

        /// <summary>
        /// The constructor sets IsSendBtnEnable to false right after StartChatLookup. Any value set
        /// during that call is overwritten, and send starts disabled.
        /// </summary>
        private bool isSendBtnEnable = true;

        /// <summary>
        /// Empty only until the constructor copies RestConfig.APIUserTokenValue and
        /// RestConfig.POSVersionValue into the matching properties.
        /// </summary>
        private string aPIUserTokenValue = "";
        private string pOSVersionValue = "";

        #endregion

        #region AddNewCardEnabler

        /// <summary>
        /// Adding cards is allowed by default, and new cards default to "Credit". The constructor
        /// also sets StatusAddNewCard to true.
        /// </summary>
        private bool addNewCardEnabled = true;
        private string selectedDebitOrCreditOption = "Credit";

        #endregion

        #region HistoryFields


        /// <summary>
        /// Purchase-history paging starts at page 1 with pages of 100 rows, and the total-page
        /// counters start at 0. purchasehistorypagesize and purchaseHistoryPageSize are separate
        /// fields that both start at 100, so changing one leaves the other unchanged.
        /// </summary>
        public int purchasehistorycurrentpage = 1;
        int purchasehistorypagesize = 100;
        private int purchaseHistoryPageSize = 100;
        private int discountHistoryPageSize = 100;
        private int loyaltyHistoryPageSize = 100;
        private int? purchaseHistoryCurrentPage = 1;
        private int? loyaltyHistoryCurrentPage = 1;
        private int? purchaseHistoryTotalPages = 0;

        
        #endregion

        #region Customer Purchase Loyalty History
        /// <summary>
        /// allPurchaseHistoryCurrentPage starts at 0, while the public
        /// allPurchaseHistorycurrentpage below starts at 1. They are distinct fields with different
        /// start values, so code must read the one it intends.
        /// </summary>
        private int? loyaltyHistoryTotalPages = 0;
        
        private int? allPurchaseHistoryTotalPages = 0;
        private int? allPurchaseHistoryCurrentPage = 0;

        #endregion

        #region Common Fields
        /// <summary>
        /// Nullable counters follow C# lifted-operator rules: if allPurchaseHistorycurrentpage is
        /// null, allPurchaseHistorycurrentpage + 1 is also null, not 1.
        /// </summary>
        public int? allPurchaseHistorycurrentpage = 1;
        private int? allPurchaseHistorypagesize = 100;
        #endregion

        #region MembershipLedger
        /// <summary>
        /// Ledger paging has two current-page fields with different starts: public
        /// ledgercurrentpage at 1 and private ledgerCurrentPage at 0. The page size is 100, and the
        /// total starts at 0.
        /// </summary>
        public int? ledgercurrentpage = 1;
        private int? ledgerpagesize = 100;
        private int? ledgerTotalPages = 0;
        private int? ledgerCurrentPage = 0;

        #endregion

        #region MembershipInvoice
        /// <summary>
        /// Both invoice current-page fields start at 1. invoicepagesize is public, so code outside
        /// the class can change how many invoices each page requests.
        /// </summary>
        public int invoicecurrentpage = 1;
        public int invoicepagesize = 100;
        private int invoiceCurrentPage = 1;
        private int? invoiceTotalPages = 0;
        #endregion

        #region 18-12-2023
        /// <summary>
        /// Playing-history paging starts at page 1 with 100 rows per page. The constructor assigns
        /// PlayingHistoryCurrentPage = 1 again along with its other playing-history resets.
        /// </summary>
        public int playinghistorycurrentpage = 1;
        public int playinghistorypagesize = 100;
        private int playingHistoryCurrentPage = 1;
        private int? playingHistoryTotalPages = 0;

       /// <summary>
       /// Starts as an empty list of the EventManager ManageDepartment model, so it can be added to
       /// without a null check.
       /// </summary>
       private List<POSApp.Data.DataModels.EventManager.ManageDepartment> SelectedDepartmentList = new List<POSApp.Data.DataModels.EventManager.ManageDepartment>();
        #endregion

        #region
        /// <summary>
        /// Hex RGB string used as a foreground color, starting gray, while flagStatus starts true.
        /// </summary>
        private string flagForegroundColor = "#A9A9A9";
        private bool flagStatus = true;
        #endregion
        #region

        private bool isCreateBtnEnable = true;

        private bool _IsMemberShipEnabledTrue = true;
        /// <summary>
        /// These strings hold WPF Visibility names ("Visible", "Collapsed") as text. A misspelled
        /// value would not convert to a Visibility value when bound.
        /// </summary>
        private string isCheckBoxVisible = "Visible";
        private bool isCheckBoxEnable = true;
        private bool _isSaveCustomerEnable = true;
        private bool _isClassSaveEnable = true;



        /// <summary>
        /// All four foreground colors start at the same gray hex value, "#A9A9A9".
        /// </summary>
        private string memberForegroundColor = "#A9A9A9";
        private string directorySettingForegroundColor = "#A9A9A9";
        private string settingsForegroundColor = "#A9A9A9";
        private string uSGAForegroundColor = "#A9A9A9";


        /// <summary>
        /// Membership defaults: the membership id text box is editable and the group role is
        /// "SubAccount". The sub-account section and the member class list are shown, while the
        /// parent member class list and the charge account text box are collapsed.
        /// </summary>
        private bool isEnableMembershipIdText = true;
        private string membershipGroupRole = "SubAccount";
        private string isSubAccountSectionEnable = "Visible";
        private string isParentMemberClassListVisible = "Collapsed";
        private string isChargeAccountTextBoxVisible = "Collapsed";
        private string isMemberClassesListVisuible = "Visible";
        private string isMemberClassesVisible = "Visible";
        private bool isMemberClassesEnabled = true;
        #endregion





        /// <summary>
        /// Builds the view model from the popup view, the Prism event aggregator and a flag that is
        /// stored as CloseImmediatelyAfterCreation. It runs its steps in order: loyalty settings,
        /// event wiring, section flags, empty models, command wiring, then the loaders. Later steps
        /// overwrite earlier assignments to the same property, such as MembershipDetail and
        /// Customer.
        /// </summary>
        [ImportingConstructor]
        public AddCustomerPopupViewModel(AddCustomerPopUp addCustomerPopUp, IEventAggregator eventAggregator, bool closeImmediatelyAfterCreation)
        {
            // Convert.ToBoolean returns false for a null argument, so if Settings is null the
            // null-conditional gives null and loyalty is treated as not applicable.
            IsLoyaltyApplicable = Convert.ToBoolean(ApplicationData.Instance.Settings?.LoyaltyApplicable);
            LoyaltyLedgerVisible = ApplicationData.Instance.LoyaltyLedgerAdjustments;

            // The aggregator is assigned before OnImportsSatisfied is called, so that method can
            // already use EventAggregator. The popup view is stored only after that call.
            this.EventAggregator = eventAggregator;
            OnImportsSatisfied();
            this.addCustomerPopUp = addCustomerPopUp;

            // These sections and tabs start disabled, whatever their backing fields were
            // initialized to.
            IsPlayingHistoryEnable = false;
            IsPurchaseHistoryEnable = false;
            IsDiscountEnable = false;
            IsLoyaltyHistoryEnable = false;
            IsCardsTabEnabled = false;
            IsGiftCardEnableDisable = false;
            IsCustomerfileEnableDisable = false;
            IsCustomerAddressEnable = false;
            IsCustomerNotesEnableDisable = false; 
            IsCustomerEmailsEnableDisable = false;


            IsMessageTabEnable = false;
            IsEnablePayment = false;
            // LoadClasses runs before the assigned-class and tag collections are created just
            // below. Anything it placed in those properties is replaced by the new empty
            // collections.
            LoadClasses();
            AssignedCustomerClassesMonitor = new ObservableCollection<POSApp.Data.DataModels.CustomerClassTypeModel>();
            AssignedCustomerTagsMonitor = new ObservableCollection<POSApp.Data.DataModels.CustomerTagAssociationModel>();
            CustomerMonitor = new AddCustomerModel();
            AddressMonitor = new POSApp.Data.DataModels.CRM.Address();

            CourseMemberShipMonitor = new POSApp.Data.DataModels.CRM.CustomerCourseMemberShip();
            AssignedMemberClassesMonitor = new ObservableCollection<POSApp.Data.DataModels.CustomerClassTypeModel>();

            // Both the monitor and the working sub-member name and email fields start as empty
            // strings rather than null.
            FirstNameAddSubMemMonitor = "";
            LastNameAddSubMemMonitor = "";
            EmailIdAddSubMemMonitor = "";

            FirstNameAddSubMem = "";
            LastNameAddSubMem = "";
            EmailIdAddSubMem = "";

            // The sitter form starts blank: no date of birth, and male selected instead of female.
            MembershipGroupSitterData = new POSApp.Data.DataModels.MembershipGroupSitter();
            FirstNameSitter = "";
            LastNameSitter = "";
            DateOfBirthSitter = null;
            IsSitterMale = true;
            IsSitterFeMale = false;

            CloseImmediatelyAfterCreation = closeImmediatelyAfterCreation;

            EditClassTypeCommand = new DelegateCommand<CustomerClassTypeModel>(EditClassType);
            // CustomerId is 0 when LoadCustomerTags and LoadCustomerClasses run, so both loaders
            // see the unsaved-customer id.
            CustomerId = 0;
            LoadCustomerTags();
            LoadCustomerClasses();
            IsCardAvailable = false;
            RemoveClassGeneralCommand = new DelegateCommand<object>(RemoveClassGeneral);
            RemoveClassMemberCommand = new DelegateCommand<object>(RemoveClassMember);
            RemoveTagGeneralCommand = new DelegateCommand<object>(RemoveTagGeneral);
            AddImageCommand = new DelegateCommand(OnAddImage);
            AddMembershipGroupSitterCommand = new DelegateCommand(SaveMembershipGroupSitter);
            DeleteMembershipGroupSitterCommand = new DelegateCommand(DeleteMembershipGroupSitter);
            EditFlagCommand = new DelegateCommand<object>(OnEditMembershipFlag);
            CancelFlagCommand = new DelegateCommand<object>(OnCancelMembershipFlag);
            DeleteFlagCommand = new DelegateCommand<object>(OnDeleteMembershipFlag);
            SaveFlagCommand = new DelegateCommand<object>(OnSaveMembershipFlag);
            CreateFlagCommand = new DelegateCommand(OnCreateMembershipFlag);

            OnAutoPaySettingsCommand = new DelegateCommand(OnAutoPaySettings);
            OnAddBankCommand = new DelegateCommand(OnAddBank);
            OnAddCardsCommand = new DelegateCommand(OnAddCards);
            OnAuthManualCommand = new DelegateCommand(OnAddCardAuthManual);
            OnAuthBoltCommand = new DelegateCommand(OnAddCardAuthBolt);
            OnCloseCommand = new DelegateCommand(OnClose);
            MakeAdjustmentCommand = new DelegateCommand<object>(OnMakeLedgerAdjustment);
            MakeLoyaltyAdjustmentCommand = new DelegateCommand<object>(OnMakeLoyaltyAdjustment);
            RemoveCardCommand = new DelegateCommand<object>(OnRemoveCard);
            SetDefaultCardCommand = new DelegateCommand<object>(OnDefaultCard);
            SetCreditOrDebitOnSavedCardCommand = new DelegateCommand<object>(OnSavedCardSetCreditOrDebit);
            // Copies the REST token and POS version from RestConfig once, at construction. A later
            // change to RestConfig does not reach this instance.
            APIUserTokenValue = RestConfig.APIUserTokenValue;
            POSVersionValue = RestConfig.POSVersionValue;
            MembershipDetail = new POSApp.Data.DataModels.Settings.Membership();
            // PopulateCombox runs after MembershipDetail has been given a new Membership object,
            // so it sees a non-null membership.
            PopulateCombox();
            SaveRepeatBillingItemCommand = new DelegateCommand<object>(SaveRepeatBillingItem);
            EditRepeatBillingItemCommand = new DelegateCommand<object>(EditRepeatBillingItem);
            DeleteRepeatBillingItemCommand = new DelegateCommand<object>(DeleteRepeatBillingItem);
            CancelRepeatBillingItemCommand = new DelegateCommand<object>(CancelRepeatBillingItem);
            EditAdvanceBillingItemCommand = new DelegateCommand<object>(EditAdvanceBillingItem);
            // A course must already be selected: if ApplicationData.Instance.SelectedCourse is
            // null, reading ID throws and construction fails.
            SelectedCourse = ApplicationData.Instance.SelectedCourse.ID;
            RepeatBillingItems = new ObservableCollection<POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse>();


            #region
            // Payment history begins with no date range and no search term. Its page size is
            // copied from paymentHistorypagesize, and ShouldScrollToTop is true for the first
            // load.
            PaymentHistorySearchCommand = new DelegateCommand(PaymentHistorySearch);
            PaymentHistoryClearSearchCommand = new DelegateCommand(PaymentHistoryClearSearch);
            ShowAccuralHistoryCommand = new DelegateCommand(ShowAccrualHistory);
            ShowCashHistoryCommand = new DelegateCommand(ShowCashHistory);
            PaymentHistoryStartDate = null;
            PaymentHistoryEndDate = null;
            PaymentHistorySearchTerm = null;
            PaymentHistoryPageSize = paymentHistorypagesize;
            PaymentHistoryMembershipLedgerList = new ObservableCollection<POSApp.Data.DataModels.Member.MembershipLedger>();
            PaymentHistoryShouldScrollToTop = true;
            paymentHistoryFromDate = null;
            paymentHistoryToDate = null;

            #endregion

            LoyaltyHistorySearchCommand = new DelegateCommand(SearchedResult_LoyaltyHistory); 

            #region PurchaseHistory

            PurchaseHistorySearchCommand = new DelegateCommand(SearchedResult_PurchaseHistory);
            ClearPurchaseHistorySearchCommand = new DelegateCommand(PurchaseHistoryClearSearch);
            // Prism's DelegateCommand<T> passes the bound CustomerOrder row from the grid to
            // OpenReceiptDetails as its parameter.
            OpenReceiptCommand = new DelegateCommand<CustomerOrder>(OpenReceiptDetails);
            ExportExcelOfPurchaseHistoryCommand = new DelegateCommand(ExportExcelOfPurchaseHistory);
            ExportExcelOfLoyaltyHistoryCommand = new DelegateCommand(ExportExcelOfLoyaltyHistory);
            CustomerOrders = new ObservableCollection<CustomerOrder>();

            #endregion

            #region MembershipLedger

            // Ledger commands use the Member.MembershipLedger row type, and the ledger date
            // filters start empty.
            OpenLedgerReceiptCommand = new DelegateCommand<POSApp.Data.DataModels.Member.MembershipLedger>(OpenLedgerReceiptDetails);
            LedgerFilterCommand = new DelegateCommand(LedgerFilter);
            LedgerClearSearchCommand = new DelegateCommand(LedgerClearSearch);
            LedgerExcelExportAllCommand = new DelegateCommand(LedgerExcelExportAll);
            ShowAccuralCommand = new DelegateCommand(ShowAccural);
            ShowCashCommand = new DelegateCommand(ShowCash);
            OpenLedgerReceiptCommand = new DelegateCommand<POSApp.Data.DataModels.Member.MembershipLedger>(OpenLedgerReceiptDetails);
            AccountStatementCommand = new DelegateCommand(OnAccountStatement);
            LedgerStartDate = null;
            LedgerEndDate = null;

            #endregion

            #region MembershipInvoice Invoices

            // Invoice commands receive the clicked Settings.MembershipInvoice row, so charge,
            // download, mail and regenerate each act on one invoice.
            InvoiceChargeNowCommand = new DelegateCommand<POSApp.Data.DataModels.Settings.MembershipInvoice>(EditChargeNow);
            InvoiceFilterCommand = new DelegateCommand(InvoiceFilter);
            InvoiceClearSearchCommand = new DelegateCommand(InvoiceClearSearch);
            InvoiceExcelExportAllCommand = new DelegateCommand(InvoiceExcelExportAll);
            ShowAccuralInvoiceCommand = new DelegateCommand(ShowAccuralInvoice);
            ShowCashInvoiceCommand = new DelegateCommand(ShowCashInvoice);
            ChargeCashCommand = new DelegateCommand<POSApp.Data.DataModels.Settings.MembershipInvoice>(ChargeCash);
            InvoiceCashChargeNowCommand = new DelegateCommand<POSApp.Data.DataModels.Settings.MembershipInvoice>(InvoiceCashChargeNow);
            DownloadInvoiceCommand = new DelegateCommand<POSApp.Data.DataModels.Settings.MembershipInvoice>(DownloadInvoice);
            SendInvoiceMailCommand = new DelegateCommand<POSApp.Data.DataModels.Settings.MembershipInvoice>(SendInvoiceMail);
            ReGenerateInvoiceCommand = new DelegateCommand<POSApp.Data.DataModels.Settings.MembershipInvoice>(ReGenerateInvoice);
            // Prism calls CanViewInvoiceEmailStatus to decide whether this command can run. While
            // it returns false, bound controls stay disabled until RaiseCanExecuteChanged is
            // called.
            ViewInvoiceEmailStatusCommand = new DelegateCommand(ViewInvoiceEmailStatus, CanViewInvoiceEmailStatus);
            InvoiceStartDate = null;
            InvoiceEndDate = null;
            OpenChargeNowPopup = new DelegateCommand(OnOpenChargeNowPopup);
            // ProrateAmount starts as null, meaning no prorated amount is set yet.
            ProrateAmount = null;


            #endregion
            #region 18-12-2023
            #region PlayingHistory
            // Playing-history filters start with no dates, a fresh group member collection, page 1
            // and scroll-to-top. PlayingHistorySearchTerm is set to null and then to string.Empty,
            // and the later assignment wins.
            PlayingHistoryFilterCommand = new DelegateCommand(PlayingHistoryFilter);
            PlayingHistoryClearSearchCommand = new DelegateCommand(PlayingHistoryClearSearch);
            PlayingHistoryExcelExportAllCommand = new DelegateCommand(PlayingHistoryExcelExportAll);
            PlayingHistoryTeeBookingGroupMemberList = new ObservableCollection<POSApp.Data.DataModels.TeeBookingGroupMember>();
            PlayingHistoryStartDate = null;
            PlayingHistoryEndDate = null;
            PlayingHistorySearchTerm = null;
            PlayingHistoryShouldScrollToTop = true;
            PlayingHistoryCurrentPage = 1;
            fromDatePlayingHistory = null;
            toDatePlayingHistory = null;
            PlayingHistorySearchTerm = string.Empty;
            #endregion
            #endregion
            #region DiscountTab
            // Discount-rule commands take the CustomerDiscountRule row they act on, while adding a
            // new rule takes no parameter.
            AddCustomerDiscountRuleCommand = new DelegateCommand(AddCustomerDiscountRule);
            EditCustomerDiscountRuleCommand = new DelegateCommand<POSApp.Data.DataModels.CustomerDiscountRule>(EditCustomerDiscountRule);
            SaveCustomerDiscountRuleCommand = new DelegateCommand<POSApp.Data.DataModels.CustomerDiscountRule>(SaveCustomerDiscountRule);
            CancelCustomerDiscountRuleCommand = new DelegateCommand<POSApp.Data.DataModels.CustomerDiscountRule>(CancelCustomerDiscountRule);
            DeleteCustomerDiscountRuleCommand = new DelegateCommand<POSApp.Data.DataModels.CustomerDiscountRule>(DeleteCustomerDiscountRule);
            // The minimum-spend row commands route to Edit, Save, Cancel and Delete, and each
            // receives the CustomerMinimumSpendRule row from the grid.
            EditMinimumSpendRuleCommand = new DelegateCommand<POSApp.Data.DataModels.Settings.CustomerMinimumSpendRule>(Edit);
            SaveMinimumSpendRuleCommand = new DelegateCommand<POSApp.Data.DataModels.Settings.CustomerMinimumSpendRule>(Save);
            CancelMinimumSpendRuleCommand = new DelegateCommand<POSApp.Data.DataModels.Settings.CustomerMinimumSpendRule>(Cancel);
            DeleteMinimumSpendRuleCommand = new DelegateCommand<POSApp.Data.DataModels.Settings.CustomerMinimumSpendRule>(Delete);
            // The department checkbox handler receives an untyped object, so OnDeptCheckBox must
            // cast it to the shape it expects.
            CheckedDepartmentsCommand = new DelegateCommand<object>(OnDeptCheckBox);

            #region departmentMinimumSpend

            AddMinimumSpendRuleCommand = new DelegateCommand(Add);
            ShowMinimumsCommand = new DelegateCommand(PrintMinimumsOnReceipt);
            #endregion

            #endregion

            // Attachment download and delete take an untyped row parameter, while adding an
            // attachment takes none.
            AddAttachmentCommand = new DelegateCommand(OnAddAttachment);
            DownloadAttachmentCommand = new DelegateCommand<object>(OnDownloadAttachment);
            DeleteAttachmentCommand = new DelegateCommand<object>(OnDeleteAttachment);
            #region allPurchaseHistory
            AllPurchaseHistorySearchCommand = new DelegateCommand(SearchedResult_AllPurchaseHistory);
            ClearAllPurchaseHistorySearchCommand = new DelegateCommand(AllPurchaseHistoryClearSearch);
            ExportExcelOfAllPurchaseHistoryCommand = new DelegateCommand(ExportExcelOfAllPurchaseHistory);
            // Member orders get their own collection, separate from the CustomerOrders list used
            // by purchase history.
            MemberOrders = new ObservableCollection<CustomerOrder>();

            #endregion

            MembershipDetail = new POSApp.Data.DataModels.Settings.Membership();

            #region
            // Working models are created after their monitor counterparts, so the two sets start
            // as separate, unconnected objects.
            Customer = new AddCustomerModel();
            Address = new POSApp.Data.DataModels.CRM.Address();
            Customer = new AddCustomerModel();
            CourseMemberShip = new POSApp.Data.DataModels.CRM.CustomerCourseMemberShip();
            customerProfileDetails = new CustomerProfile();
            #endregion


            // Save handlers for the general, member, online profile, charge account and USGA
            // sections are wired here. Address edit and delete commands take the selected row as
            // an object.
            CheckboxAddCustomer = new DelegateCommand<object>(OnCheckboxAddCustomer);
            SaveCustomerCommand = new DelegateCommand(SaveCustomerHandler);

            MemberSaveCommand = new DelegateCommand(OnMemberSaveHandler);
            AddSubMemberAccountCommand = new DelegateCommand(OnAddSubMemberAccount);
            AddSearchSubMemberAccountCommand = new DelegateCommand<POSApp.Data.DataModels.Customer>(OnAddSearchSubMemberAccount);
            RemoveClassMemberInfoCommand = new DelegateCommand(OnRemoveClassMemberInfoCommand);
            EditMemberClassCommand = new DelegateCommand<CustomerClassTypeModel>(EditMemberClassType);
            SaveMemberClassCommand = new DelegateCommand<CustomerClassTypeModel>(SaveMemberClass);
            CancelClassHandlerCommand = new DelegateCommand<CustomerClassTypeModel>(CancelHandler);
            SubAccountDeleteCommand = new DelegateCommand<object>(OnSubAccountDelete);
            OnlineProfileSaveCommand = new DelegateCommand(OnlineProfileSaveSaveHandler);
            SaveChargeAccountSettingCommand = new DelegateCommand(OnSaveChargeAccountSetting);           
            SearchCustomerCommand = new DelegateCommand<PlayerDetail>(OnSearchCustomer);
            AddNewCustomerAddressCommand = new DelegateCommand(AddNewCustomerAddress);
            EditCustomerAddressCommand = new DelegateCommand<object>(EditNewCustomerAddress);           
            DeleteCustomerAddressCommand = new DelegateCommand<object>(DeleteCustomerAddress);
            OnSaveUSGACommand = new DelegateCommand(SaveUSGA);
            StatusAddNewCard = true;


            // Gender defaults to male, with female and other cleared, matching the IsSitterMale
            // default above.
            IsMale = true;
            IsFemale = false;
            IsOther = false;
            // LoadAppSettings runs after all commands exist, so anything it triggers can already
            // call them.
            LoadAppSettings();
            GridStatusGeneralInfo = true;


            //Customer profile Locker and Rack value intailization
            LoadLockerValues();
            // Bag rack values load right after the locker values, as part of the profile's storage
            // field setup.
            LoadBagRackValues();

            // Prefix and suffix choices load at construction, so their lists are filled before the
            // user opens the name fields.
            LoadPrefixes();
            LoadSuffixes();
            #region
            SendEmailCommand = new DelegateCommand(OnSendEmail);
            SendChatCommand = new DelegateCommand(OnSendChat);
            // The chat lookup starts during construction, and the send button is switched off
            // right after it.
            StartChatLookup();
            IsSendBtnEnable = false;
            #endregion

            #region  Notes
            // Note edit and remove commands are typed to CustomerNotesList and act on the note row
            // passed in.
            AddNewCustomerNotesCommand = new DelegateCommand(OnOpenCustomerNotesAdd);
            EditCustomerNotesCommand = new DelegateCommand<CustomerNotesList>(OnEditCustomerNotes);
            RemoveCustomerNotesCommnad = new DelegateCommand<CustomerNotesList>(OnRemoveCustomerNotes);
            #endregion

            #region  Email
            // Email commands mirror the notes commands: adding opens the email dialog, while edit
            // and remove take a CustomerEmailList row.
            AddNewCustomerEmailsCommand = new DelegateCommand(OnOpenCustomerEmailAdd);
            EditCustomerEmailCommand = new DelegateCommand<CustomerEmailList>(OnEditCustomerEmail);
            RemoveCustomerEmailCommnad = new DelegateCommand<CustomerEmailList>(OnRemoveCustomerEmail);
            #endregion

        }
    }
}

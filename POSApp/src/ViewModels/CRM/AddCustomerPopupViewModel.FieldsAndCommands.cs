/*
 * Declares the state and command slots of AddCustomerPopupViewModel that the customer popup's view
 * binds to: profile, membership, sub-account, flags, invoices, ledger, purchase and playing
 * history, billing and card data. Each public property stores into an m_-prefixed field and passes
 * its own name to RaisePropertyChanged on every assignment, with no equality check. The ICommand
 * auto-properties and the plain fields at the top make no such call. Only SelectedActionItem and
 * MinimumSelectedActionItem also run a handler after notifying. The class implements MEF's
 * IPartImportsSatisfiedNotification, so composition calls its OnImportsSatisfied once its imports
 * are set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows.Members;

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// These fields have no notifying property of their own. Writing one calls
        /// RaisePropertyChanged for nothing, so a binding will not see the change by itself.
        /// </summary>
        private List<string> _BagRackNumberList;
        private System.Windows.Input.ICommand _CheckboxAddCustomer;
        private POSApp.Data.DataModels.MembershipGroupSitter _MembershipGroupSitterData;
        private ObservableCollection<POSApp.Data.DataModels.Settings.CustomerMinimumSpendRule> _MinimumSpendRulesList;
        private List<string> _prefixList;
        /// <summary>
        /// Both dates are nullable, and nothing here checks that the start comes before the end.
        /// </summary>
        private DateTime? _purchaseHistoryEndDate;
        private DateTime? _purchaseHistoryStartDate;
        private string _SearchAllPurchaseHistoryOrderId;
        private POSApp.Data.DataModels.Settings.CustomerMinimumSpendRule _SelectedMinimumSpendRule;
        private string _selectedPath;
        private List<string> _suffixList;
        private string allPurchaseHistoryCourseMembershipGroupType;
        private string allPurchaseHistoryEntityType;
        /// <summary>
        /// Nullable, so it stays null until assigned. InvoiceCurrentPage, an int, reads 0 instead.
        /// </summary>
        private int? allPurchaseHistoryPage;
        private long? courseMembershipID;
        private ObservableCollection<POSApp.Data.DataModels.CRM.Address> customerAddressesList;
        private ObservableCollection<POSApp.Data.DataModels.CustomerAttachment> customerAttachmentList;
        private POSApp.DialogWindows.Members.CustomerLoyaltyAdjustmentWindow customerLoyaltyAdjustmentWindow;
        /// <summary>
        /// This is a separate field from m_CustomerProfileDetails. The CustomerProfileDetails
        /// property reads and writes only the m_ field, so assigning this one does not change what
        /// that property returns.
        /// </summary>
        private POSApp.Data.DataModels.CRM.CustomerProfile customerProfileDetails;
        private DateTime? dateOfBirthSitter;
        /// <summary>
        /// Two separate collections of the same type; changing one does not update the other.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.EventManager.ManageDepartment> departments;
        private ObservableCollection<POSApp.Data.DataModels.EventManager.ManageDepartment> departmentsList;
        private string firstNameSitter;
        private DateTime? fromDatePlayingHistory;
        private string invoiceFromDate;
        private bool invoiceIsSearchMode;
        private string invoiceToDate;
        private bool isAddressesSelected;
        private bool isAttachmentSelected;
        private bool isClassLoaded;
        private bool isEnabledAdd;
        private bool isSearchModeAllPurchaseHistory;
        /// <summary>
        /// Two independent flags. Nothing here keeps them exclusive, so both can be true or both
        /// false at once.
        /// </summary>
        private bool isSitterFeMale;
        private bool isSitterMale;
        private bool isTagLoaded;
        private string lastNameSitter;
        private POSApp.DialogWindows.Members.LedgerAdjustmentWindow ledgerAdjustmentWindow;
        private string memberErrorMessage;
        private ObservableCollection<POSApp.Data.DataModels.CustomerOrder> memberOrders;
        private POSApp.Data.DataModels.CRM.CustomersProfileDashboard playingHistoryDashboardProfile;
        private DateTime? playingHistoryEndDate;
        /// <summary>
        /// A plain int that starts at 0 until assigned.
        /// </summary>
        private int playingHistoryIndex;
        private bool playingHistoryIsSearchMode;
        private string playingHistorySearchTerm;
        private bool playingHistoryShouldScrollToTop;
        private DateTime? playingHistoryStartDate;
        private ObservableCollection<POSApp.Data.DataModels.TeeBookingGroupMember> playingHistoryTeeBookingGroupMemberList;
        /// <summary>
        /// Nullable, so "no amount" (null) stays distinct from an amount of 0.
        /// </summary>
        private decimal? prorateAmount;
        private POSApp.Data.DataModels.GF_CustomerMembershipFlag selectedFlag;
        private POSApp.Data.DataModels.Settings.Membership selectedMember;
        private DateTime? toDatePlayingHistory;

        /// <summary>
        /// These are plain auto-properties that never call RaisePropertyChanged. Each must be
        /// assigned before the view binds; otherwise the binding keeps the earlier value, which is
        /// null.
        /// </summary>
        public ICommand AccountStatementCommand { get; set; }
        public ICommand AddCustomerDiscountRuleCommand { get; set; }
        public ICommand AddNewCustomerAddressCommand { get; set; }
        public ICommand AddNewCustomerEmailsCommand { get; set; }
        public ICommand AddNewCustomerNotesCommand { get; set; }
        public ICommand AddSearchSubMemberAccountCommand { get; set; }
        public ICommand AddSubMemberAccountCommand { get; set; }
        public ICommand CancelClassHandlerCommand { get; set; }
        public ICommand CancelCustomerDiscountRuleCommand { get; set; }
        public ICommand CancelRepeatBillingItemCommand { get; set; }
        public ICommand ChargeCashCommand { get; set; }
        public ICommand DeleteCustomerAddressCommand { get; set; }
        public ICommand DeleteCustomerDiscountRuleCommand { get; set; }
        public ICommand DeleteRepeatBillingItemCommand { get; set; }
        public ICommand DownloadInvoiceCommand { get; set; }
        public ICommand EditAdvanceBillingItemCommand { get; set; }
        public ICommand EditCustomerAddressCommand { get; set; }
        public ICommand EditCustomerDiscountRuleCommand { get; set; }
        public ICommand EditCustomerEmailCommand { get; set; }
        public ICommand EditCustomerNotesCommand { get; set; }
        public ICommand EditMemberClassCommand { get; set; }
        public ICommand EditRepeatBillingItemCommand { get; set; }
        public ICommand InvoiceCashChargeNowCommand { get; set; }
        public ICommand InvoiceChargeNowCommand { get; set; }
        public ICommand InvoiceClearSearchCommand { get; set; }
        public ICommand InvoiceExcelExportAllCommand { get; set; }
        public ICommand InvoiceFilterCommand { get; set; }
        public ICommand LedgerClearSearchCommand { get; set; }
        public ICommand LedgerExcelExportAllCommand { get; set; }
        public ICommand LedgerFilterCommand { get; set; }
        public ICommand MakeAdjustmentCommand { get; set; }
        public ICommand MakeLoyaltyAdjustmentCommand { get; set; }
        public ICommand MemberSaveCommand { get; set; }
        public ICommand OnAddBankCommand { get; set; }
        public ICommand OnAddCardsCommand { get; set; }
        public ICommand OnAuthBoltCommand { get; set; }
        public ICommand OnAuthManualCommand { get; set; }
        public ICommand OnAutoPaySettingsCommand { get; set; }
        public ICommand OnCloseCommand { get; set; }
        public ICommand OnlineProfileSaveCommand { get; set; }
        public ICommand OpenLedgerReceiptCommand { get; set; }
        public ICommand PaymentHistoryClearSearchCommand { get; set; }
        public ICommand PaymentHistorySearchCommand { get; set; }
        public ICommand ReGenerateInvoiceCommand { get; set; }
        public ICommand RemoveCardCommand { get; set; }
        public ICommand RemoveClassMemberCommand { get; set; }
        public ICommand RemoveClassMemberInfoCommand { get; set; }
        public ICommand RemoveCustomerEmailCommnad { get; set; }
        public ICommand RemoveCustomerNotesCommnad { get; set; }
        public ICommand SaveChargeAccountSettingCommand { get; set; }
        public ICommand SaveCustomerDiscountRuleCommand { get; set; }
        public ICommand SaveMemberClassCommand { get; set; }
        public ICommand SaveRepeatBillingItemCommand { get; set; }
        public ICommand SearchCustomerCommand { get; set; }
        public ICommand SendInvoiceMailCommand { get; set; }
        public ICommand SetCreditOrDebitOnSavedCardCommand { get; set; }
        public ICommand SetDefaultCardCommand { get; set; }
        public ICommand ShowAccuralCommand { get; set; }
        public ICommand ShowAccuralHistoryCommand { get; set; }
        public ICommand ShowAccuralInvoiceCommand { get; set; }
        public ICommand ShowCashCommand { get; set; }
        public ICommand ShowCashHistoryCommand { get; set; }
        public ICommand ShowCashInvoiceCommand { get; set; }
        public ICommand SubAccountDeleteCommand { get; set; }
        public ICommand ViewInvoiceEmailStatusCommand { get; set; }

        /// <summary>
        /// A List&lt;T&gt; does not announce item changes. Adding to or removing from this list in
        /// place leaves the view stale; assign a new list so the setter notifies.
        /// </summary>
        private List<POSApp.ViewModels.ActionStatus> m_ActionStatusList;
        public List<POSApp.ViewModels.ActionStatus> ActionStatusList
        {
            get { return m_ActionStatusList; }
            set { m_ActionStatusList = value; RaisePropertyChanged("ActionStatusList"); }
        }

        /// <summary>
        /// Replacing the Address object notifies the view. Edits to the object's own members notify
        /// only if Address raises change events itself.
        /// </summary>
        private POSApp.Data.DataModels.CRM.Address m_AddressMonitor;
        public POSApp.Data.DataModels.CRM.Address AddressMonitor
        {
            get { return m_AddressMonitor; }
            set { m_AddressMonitor = value; RaisePropertyChanged("AddressMonitor"); }
        }

        /// <summary>
        /// Adding or removing items notifies through ObservableCollection itself. Assigning a new
        /// collection notifies through this setter, and bindings then follow the new instance.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.CustomerClassTypeModel> m_AssignedCustomerClassesMonitor;
        public ObservableCollection<POSApp.Data.DataModels.CustomerClassTypeModel> AssignedCustomerClassesMonitor
        {
            get { return m_AssignedCustomerClassesMonitor; }
            set { m_AssignedCustomerClassesMonitor = value; RaisePropertyChanged("AssignedCustomerClassesMonitor"); }
        }

        private ObservableCollection<POSApp.Data.DataModels.CustomerTagAssociationModel> m_AssignedCustomerTagsMonitor;
        public ObservableCollection<POSApp.Data.DataModels.CustomerTagAssociationModel> AssignedCustomerTagsMonitor
        {
            get { return m_AssignedCustomerTagsMonitor; }
            set { m_AssignedCustomerTagsMonitor = value; RaisePropertyChanged("AssignedCustomerTagsMonitor"); }
        }

        private ObservableCollection<POSApp.Data.DataModels.CustomerClassTypeModel> m_AssignedMemberClassesMonitor;
        public ObservableCollection<POSApp.Data.DataModels.CustomerClassTypeModel> AssignedMemberClassesMonitor
        {
            get { return m_AssignedMemberClassesMonitor; }
            set { m_AssignedMemberClassesMonitor = value; RaisePropertyChanged("AssignedMemberClassesMonitor"); }
        }

        /// <summary>
        /// Defaults to false, so a button bound to it stays disabled until code sets it to true.
        /// </summary>
        private bool m_ButtonChargeNowEnabled;
        public bool ButtonChargeNowEnabled
        {
            get { return m_ButtonChargeNowEnabled; }
            set { m_ButtonChargeNowEnabled = value; RaisePropertyChanged("ButtonChargeNowEnabled"); }
        }

        /// <summary>
        /// Nullable with no range check in the setter. Null is kept distinct from 0, and negative
        /// values are stored as given.
        /// </summary>
        private decimal? m_ChargeAccountLimit;
        public decimal? ChargeAccountLimit
        {
            get { return m_ChargeAccountLimit; }
            set { m_ChargeAccountLimit = value; RaisePropertyChanged("ChargeAccountLimit"); }
        }

        /// <summary>
        /// Defaults to false until assigned.
        /// </summary>
        private bool m_CloseImmediatelyAfterCreation;
        public bool CloseImmediatelyAfterCreation
        {
            get { return m_CloseImmediatelyAfterCreation; }
            set { m_CloseImmediatelyAfterCreation = value; RaisePropertyChanged("CloseImmediatelyAfterCreation"); }
        }

        /// <summary>
        /// Neither this setter nor the Password setter compares the two values.
        /// </summary>
        private string m_ConfirmPassword;
        public string ConfirmPassword
        {
            get { return m_ConfirmPassword; }
            set { m_ConfirmPassword = value; RaisePropertyChanged("ConfirmPassword"); }
        }

        private ObservableCollection<POSApp.Data.DataModels.Settings.CourseMemberShip> m_CourseMemberShipList;
        public ObservableCollection<POSApp.Data.DataModels.Settings.CourseMemberShip> CourseMemberShipList
        {
            get { return m_CourseMemberShipList; }
            set { m_CourseMemberShipList = value; RaisePropertyChanged("CourseMemberShipList"); }
        }

        private POSApp.Data.DataModels.CRM.CustomerCourseMemberShip m_CourseMemberShipMonitor;
        public POSApp.Data.DataModels.CRM.CustomerCourseMemberShip CourseMemberShipMonitor
        {
            get { return m_CourseMemberShipMonitor; }
            set { m_CourseMemberShipMonitor = value; RaisePropertyChanged("CourseMemberShipMonitor"); }
        }

        private POSApp.AddCustomerModel m_CustomerMonitor;
        public POSApp.AddCustomerModel CustomerMonitor
        {
            get { return m_CustomerMonitor; }
            set { m_CustomerMonitor = value; RaisePropertyChanged("CustomerMonitor"); }
        }

        /// <summary>
        /// The view binds here, and it is backed by m_CustomerProfileDetails, not by
        /// customerProfileDetails above.
        /// </summary>
        private POSApp.Data.DataModels.CRM.CustomerProfile m_CustomerProfileDetails;
        public POSApp.Data.DataModels.CRM.CustomerProfile CustomerProfileDetails
        {
            get { return m_CustomerProfileDetails; }
            set { m_CustomerProfileDetails = value; RaisePropertyChanged("CustomerProfileDetails"); }
        }

        /// <summary>
        /// Also a List&lt;T&gt;, so replace it rather than editing it in place to refresh the view.
        /// </summary>
        private List<POSApp.Data.DataModels.Settings.FrequencyStatus> m_DefaultFrequencyList;
        public List<POSApp.Data.DataModels.Settings.FrequencyStatus> DefaultFrequencyList
        {
            get { return m_DefaultFrequencyList; }
            set { m_DefaultFrequencyList = value; RaisePropertyChanged("DefaultFrequencyList"); }
        }

        /// <summary>
        /// A List&lt;int&gt;; in-place changes do not reach the view.
        /// </summary>
        private List<int> m_DisplayRecordList;
        public List<int> DisplayRecordList
        {
            get { return m_DisplayRecordList; }
            set { m_DisplayRecordList = value; RaisePropertyChanged("DisplayRecordList"); }
        }

        /// <summary>
        /// Non-nullable, so it reads 0 until assigned and has no separate "not set" state.
        /// </summary>
        private long m_EmailId;
        public long EmailId
        {
            get { return m_EmailId; }
            set { m_EmailId = value; RaisePropertyChanged("EmailId"); }
        }

        /// <summary>
        /// Holds its own value. Setting EmailIdAddSubMem does not change EmailIdAddSubMemMonitor,
        /// and the same holds for the FirstName and LastName pairs below.
        /// </summary>
        private string m_EmailIdAddSubMem;
        public string EmailIdAddSubMem
        {
            get { return m_EmailIdAddSubMem; }
            set { m_EmailIdAddSubMem = value; RaisePropertyChanged("EmailIdAddSubMem"); }
        }

        private string m_EmailIdAddSubMemMonitor;
        public string EmailIdAddSubMemMonitor
        {
            get { return m_EmailIdAddSubMemMonitor; }
            set { m_EmailIdAddSubMemMonitor = value; RaisePropertyChanged("EmailIdAddSubMemMonitor"); }
        }

        /// <summary>
        /// Setting null or an empty string still notifies; clearing works by assigning either.
        /// </summary>
        private string m_ErrorMessage;
        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
            set { m_ErrorMessage = value; RaisePropertyChanged("ErrorMessage"); }
        }

        private bool m_ExemptFromLateFee;
        public bool ExemptFromLateFee
        {
            get { return m_ExemptFromLateFee; }
            set { m_ExemptFromLateFee = value; RaisePropertyChanged("ExemptFromLateFee"); }
        }

        private DateTime? m_ExpiryDateMonitor;
        public DateTime? ExpiryDateMonitor
        {
            get { return m_ExpiryDateMonitor; }
            set { m_ExpiryDateMonitor = value; RaisePropertyChanged("ExpiryDateMonitor"); }
        }

        private string m_FirstNameAddSubMem;
        public string FirstNameAddSubMem
        {
            get { return m_FirstNameAddSubMem; }
            set { m_FirstNameAddSubMem = value; RaisePropertyChanged("FirstNameAddSubMem"); }
        }

        private string m_FirstNameAddSubMemMonitor;
        public string FirstNameAddSubMemMonitor
        {
            get { return m_FirstNameAddSubMemMonitor; }
            set { m_FirstNameAddSubMemMonitor = value; RaisePropertyChanged("FirstNameAddSubMemMonitor"); }
        }

        /// <summary>
        /// The flag fields are independent. Setting FlagEnable does not change FlagStatus, and no
        /// date is filled in automatically.
        /// </summary>
        private DateTime? m_FlagDate;
        public DateTime? FlagDate
        {
            get { return m_FlagDate; }
            set { m_FlagDate = value; RaisePropertyChanged("FlagDate"); }
        }

        private bool m_FlagEnable;
        public bool FlagEnable
        {
            get { return m_FlagEnable; }
            set { m_FlagEnable = value; RaisePropertyChanged("FlagEnable"); }
        }

        private string m_FlagNote;
        public string FlagNote
        {
            get { return m_FlagNote; }
            set { m_FlagNote = value; RaisePropertyChanged("FlagNote"); }
        }

        private bool m_FlagStatus;
        public bool FlagStatus
        {
            get { return m_FlagStatus; }
            set { m_FlagStatus = value; RaisePropertyChanged("FlagStatus"); }
        }

        private ObservableCollection<POSApp.Data.DataModels.GF_Flagtypes> m_FlagTypes;
        public ObservableCollection<POSApp.Data.DataModels.GF_Flagtypes> FlagTypes
        {
            get { return m_FlagTypes; }
            set { m_FlagTypes = value; RaisePropertyChanged("FlagTypes"); }
        }

        /// <summary>
        /// The three GridStatus flags are independent. Nothing here makes showing one hide the
        /// others.
        /// </summary>
        private bool m_GridStatusBilling;
        public bool GridStatusBilling
        {
            get { return m_GridStatusBilling; }
            set { m_GridStatusBilling = value; RaisePropertyChanged("GridStatusBilling"); }
        }

        private bool m_GridStatusGeneralInfo;
        public bool GridStatusGeneralInfo
        {
            get { return m_GridStatusGeneralInfo; }
            set { m_GridStatusGeneralInfo = value; RaisePropertyChanged("GridStatusGeneralInfo"); }
        }

        private bool m_GridStatusGiftcard;
        public bool GridStatusGiftcard
        {
            get { return m_GridStatusGiftcard; }
            set { m_GridStatusGiftcard = value; RaisePropertyChanged("GridStatusGiftcard"); }
        }

        private bool m_Haschargeaccount;
        public bool Haschargeaccount
        {
            get { return m_Haschargeaccount; }
            set { m_Haschargeaccount = value; RaisePropertyChanged("Haschargeaccount"); }
        }

        private bool m_HideProfileInOnlineDirectory;
        public bool HideProfileInOnlineDirectory
        {
            get { return m_HideProfileInOnlineDirectory; }
            set { m_HideProfileInOnlineDirectory = value; RaisePropertyChanged("HideProfileInOnlineDirectory"); }
        }

        /// <summary>
        /// InvoiceCollection and InvoiceMembershipList are separate collections, even though they
        /// share an element type.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.Settings.MembershipInvoice> m_InvoiceCollection;
        public ObservableCollection<POSApp.Data.DataModels.Settings.MembershipInvoice> InvoiceCollection
        {
            get { return m_InvoiceCollection; }
            set { m_InvoiceCollection = value; RaisePropertyChanged("InvoiceCollection"); }
        }

        /// <summary>
        /// Starts at 0. The setter does not bound it by InvoiceTotalPages; for example, page 5 is
        /// stored even when the total is 3.
        /// </summary>
        private int m_InvoiceCurrentPage;
        public int InvoiceCurrentPage
        {
            get { return m_InvoiceCurrentPage; }
            set { m_InvoiceCurrentPage = value; RaisePropertyChanged("InvoiceCurrentPage"); }
        }

        /// <summary>
        /// Nullable, with no ordering check against InvoiceStartDate.
        /// </summary>
        private DateTime? m_InvoiceEndDate;
        public DateTime? InvoiceEndDate
        {
            get { return m_InvoiceEndDate; }
            set { m_InvoiceEndDate = value; RaisePropertyChanged("InvoiceEndDate"); }
        }

        private bool m_InvoiceIsAllViewSelected;
        public bool InvoiceIsAllViewSelected
        {
            get { return m_InvoiceIsAllViewSelected; }
            set { m_InvoiceIsAllViewSelected = value; RaisePropertyChanged("InvoiceIsAllViewSelected"); }
        }

        private bool m_InvoiceIsRecordNull;
        public bool InvoiceIsRecordNull
        {
            get { return m_InvoiceIsRecordNull; }
            set { m_InvoiceIsRecordNull = value; RaisePropertyChanged("InvoiceIsRecordNull"); }
        }

        private ObservableCollection<POSApp.Data.DataModels.Settings.MembershipInvoice> m_InvoiceMembershipList;
        public ObservableCollection<POSApp.Data.DataModels.Settings.MembershipInvoice> InvoiceMembershipList
        {
            get { return m_InvoiceMembershipList; }
            set { m_InvoiceMembershipList = value; RaisePropertyChanged("InvoiceMembershipList"); }
        }

        private string m_InvoiceSearchTerm;
        public string InvoiceSearchTerm
        {
            get { return m_InvoiceSearchTerm; }
            set { m_InvoiceSearchTerm = value; RaisePropertyChanged("InvoiceSearchTerm"); }
        }

        /// <summary>
        /// Assigning true again still notifies, because the setter does not compare with the old
        /// value.
        /// </summary>
        private bool m_InvoiceShouldScrollToTop;
        public bool InvoiceShouldScrollToTop
        {
            get { return m_InvoiceShouldScrollToTop; }
            set { m_InvoiceShouldScrollToTop = value; RaisePropertyChanged("InvoiceShouldScrollToTop"); }
        }

        private DateTime? m_InvoiceStartDate;
        public DateTime? InvoiceStartDate
        {
            get { return m_InvoiceStartDate; }
            set { m_InvoiceStartDate = value; RaisePropertyChanged("InvoiceStartDate"); }
        }

        /// <summary>
        /// Stays null until assigned, distinct from 0 pages.
        /// </summary>
        private int? m_InvoiceTotalPages;
        public int? InvoiceTotalPages
        {
            get { return m_InvoiceTotalPages; }
            set { m_InvoiceTotalPages = value; RaisePropertyChanged("InvoiceTotalPages"); }
        }

        private bool m_IsAccountCashFirstBilling;
        public bool IsAccountCashFirstBilling
        {
            get { return m_IsAccountCashFirstBilling; }
            set { m_IsAccountCashFirstBilling = value; RaisePropertyChanged("IsAccountCashFirstBilling"); }
        }

        private bool m_IsCardAvailable;
        public bool IsCardAvailable
        {
            get { return m_IsCardAvailable; }
            set { m_IsCardAvailable = value; RaisePropertyChanged("IsCardAvailable"); }
        }

        private bool m_IsChecked;
        public bool IsChecked
        {
            get { return m_IsChecked; }
            set { m_IsChecked = value; RaisePropertyChanged("IsChecked"); }
        }

        private bool m_IsCustomerAddressEnable;
        public bool IsCustomerAddressEnable
        {
            get { return m_IsCustomerAddressEnable; }
            set { m_IsCustomerAddressEnable = value; RaisePropertyChanged("IsCustomerAddressEnable"); }
        }

        private bool m_IsCustomerEmailsEnableDisable;
        public bool IsCustomerEmailsEnableDisable
        {
            get { return m_IsCustomerEmailsEnableDisable; }
            set { m_IsCustomerEmailsEnableDisable = value; RaisePropertyChanged("IsCustomerEmailsEnableDisable"); }
        }

        private bool m_IsCustomerfileEnableDisable;
        public bool IsCustomerfileEnableDisable
        {
            get { return m_IsCustomerfileEnableDisable; }
            set { m_IsCustomerfileEnableDisable = value; RaisePropertyChanged("IsCustomerfileEnableDisable"); }
        }

        private bool m_IsCustomerNotesEnableDisable;
        public bool IsCustomerNotesEnableDisable
        {
            get { return m_IsCustomerNotesEnableDisable; }
            set { m_IsCustomerNotesEnableDisable = value; RaisePropertyChanged("IsCustomerNotesEnableDisable"); }
        }

        private bool m_IsDiscountEnable;
        public bool IsDiscountEnable
        {
            get { return m_IsDiscountEnable; }
            set { m_IsDiscountEnable = value; RaisePropertyChanged("IsDiscountEnable"); }
        }

        private bool m_IsDownloadEnable;
        public bool IsDownloadEnable
        {
            get { return m_IsDownloadEnable; }
            set { m_IsDownloadEnable = value; RaisePropertyChanged("IsDownloadEnable"); }
        }

        private bool m_IsEnablePayment;
        public bool IsEnablePayment
        {
            get { return m_IsEnablePayment; }
            set { m_IsEnablePayment = value; RaisePropertyChanged("IsEnablePayment"); }
        }

        /// <summary>
        /// IsMale, IsFemale and IsOther are three independent flags. Setting one true does not
        /// clear the other two.
        /// </summary>
        private bool m_IsFemale;
        public bool IsFemale
        {
            get { return m_IsFemale; }
            set { m_IsFemale = value; RaisePropertyChanged("IsFemale"); }
        }

        private bool m_IsFlag;
        public bool IsFlag
        {
            get { return m_IsFlag; }
            set { m_IsFlag = value; RaisePropertyChanged("IsFlag"); }
        }

        private bool m_IsGiftCardEnableDisable;
        public bool IsGiftCardEnableDisable
        {
            get { return m_IsGiftCardEnableDisable; }
            set { m_IsGiftCardEnableDisable = value; RaisePropertyChanged("IsGiftCardEnableDisable"); }
        }

        private bool m_IsLoyaltyApplicable;
        public bool IsLoyaltyApplicable
        {
            get { return m_IsLoyaltyApplicable; }
            set { m_IsLoyaltyApplicable = value; RaisePropertyChanged("IsLoyaltyApplicable"); }
        }

        private bool m_IsLoyaltyHistoryEnable;
        public bool IsLoyaltyHistoryEnable
        {
            get { return m_IsLoyaltyHistoryEnable; }
            set { m_IsLoyaltyHistoryEnable = value; RaisePropertyChanged("IsLoyaltyHistoryEnable"); }
        }

        private bool m_IsMale;
        public bool IsMale
        {
            get { return m_IsMale; }
            set { m_IsMale = value; RaisePropertyChanged("IsMale"); }
        }

        private bool m_IsOther;
        public bool IsOther
        {
            get { return m_IsOther; }
            set { m_IsOther = value; RaisePropertyChanged("IsOther"); }
        }

        private bool m_IsPlayingHistoryEnable;
        public bool IsPlayingHistoryEnable
        {
            get { return m_IsPlayingHistoryEnable; }
            set { m_IsPlayingHistoryEnable = value; RaisePropertyChanged("IsPlayingHistoryEnable"); }
        }

        private bool m_IsPurchaseHistoryEnable;
        public bool IsPurchaseHistoryEnable
        {
            get { return m_IsPurchaseHistoryEnable; }
            set { m_IsPurchaseHistoryEnable = value; RaisePropertyChanged("IsPurchaseHistoryEnable"); }
        }

        private bool m_IsSubAccountSectionVisible;
        public bool IsSubAccountSectionVisible
        {
            get { return m_IsSubAccountSectionVisible; }
            set { m_IsSubAccountSectionVisible = value; RaisePropertyChanged("IsSubAccountSectionVisible"); }
        }

        private string m_LastNameAddSubMem;
        public string LastNameAddSubMem
        {
            get { return m_LastNameAddSubMem; }
            set { m_LastNameAddSubMem = value; RaisePropertyChanged("LastNameAddSubMem"); }
        }

        private string m_LastNameAddSubMemMonitor;
        public string LastNameAddSubMemMonitor
        {
            get { return m_LastNameAddSubMemMonitor; }
            set { m_LastNameAddSubMemMonitor = value; RaisePropertyChanged("LastNameAddSubMemMonitor"); }
        }

        /// <summary>
        /// The ledger range has no ordering check; an end date before the start is stored as given.
        /// </summary>
        private DateTime? m_LedgerEndDate;
        public DateTime? LedgerEndDate
        {
            get { return m_LedgerEndDate; }
            set { m_LedgerEndDate = value; RaisePropertyChanged("LedgerEndDate"); }
        }

        private DateTime? m_LedgerStartDate;
        public DateTime? LedgerStartDate
        {
            get { return m_LedgerStartDate; }
            set { m_LedgerStartDate = value; RaisePropertyChanged("LedgerStartDate"); }
        }

        /// <summary>
        /// Left unassigned, this is the enum's default, Visibility.Visible, so the loyalty ledger
        /// shows until code sets Hidden or Collapsed.
        /// </summary>
        private System.Windows.Visibility m_LoyaltyLedgerVisible;
        public System.Windows.Visibility LoyaltyLedgerVisible
        {
            get { return m_LoyaltyLedgerVisible; }
            set { m_LoyaltyLedgerVisible = value; RaisePropertyChanged("LoyaltyLedgerVisible"); }
        }

        /// <summary>
        /// Item changes notify through ObservableCollection; assigning a new collection notifies
        /// through the setter.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.GF_CustomerMembershipFlag> m_MembershipFlagList;
        public ObservableCollection<POSApp.Data.DataModels.GF_CustomerMembershipFlag> MembershipFlagList
        {
            get { return m_MembershipFlagList; }
            set { m_MembershipFlagList = value; RaisePropertyChanged("MembershipFlagList"); }
        }

        private string m_MembershipidMonitor;
        public string MembershipidMonitor
        {
            get { return m_MembershipidMonitor; }
            set { m_MembershipidMonitor = value; RaisePropertyChanged("MembershipidMonitor"); }
        }

        private ObservableCollection<POSApp.Data.DataModels.Settings.CourseMemberShip> m_MembershipList;
        public ObservableCollection<POSApp.Data.DataModels.Settings.CourseMemberShip> MembershipList
        {
            get { return m_MembershipList; }
            set { m_MembershipList = value; RaisePropertyChanged("MembershipList"); }
        }

        /// <summary>
        /// Also a List&lt;T&gt;; replace the whole list to refresh the view.
        /// </summary>
        private List<POSApp.ViewModels.ActionStatus> m_MinimumActionStatusList;
        public List<POSApp.ViewModels.ActionStatus> MinimumActionStatusList
        {
            get { return m_MinimumActionStatusList; }
            set { m_MinimumActionStatusList = value; RaisePropertyChanged("MinimumActionStatusList"); }
        }

        /// <summary>
        /// Stores the value and notifies before calling DoOnActionMinimumSelection, so the handler
        /// reads the new value. It runs on every assignment, including null and the same item
        /// again.
        /// </summary>
        private ActionStatus m_MinimumSelectedActionItem;
        public ActionStatus MinimumSelectedActionItem
        {
            get { return m_MinimumSelectedActionItem; }
            set { m_MinimumSelectedActionItem = value; RaisePropertyChanged("MinimumSelectedActionItem"); DoOnActionMinimumSelection(); }
        }

        private string m_Name;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; RaisePropertyChanged("Name"); }
        }

        /// <summary>
        /// The setter stores the string and notifies like any other property.
        /// </summary>
        private string m_Password;
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; RaisePropertyChanged("Password"); }
        }

        private bool m_PaymentHistoryShouldScrollToTop;
        public bool PaymentHistoryShouldScrollToTop
        {
            get { return m_PaymentHistoryShouldScrollToTop; }
            set { m_PaymentHistoryShouldScrollToTop = value; RaisePropertyChanged("PaymentHistoryShouldScrollToTop"); }
        }

        private ObservableCollection<POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse> m_RepeatBillingItems;
        public ObservableCollection<POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse> RepeatBillingItems
        {
            get { return m_RepeatBillingItems; }
            set { m_RepeatBillingItems = value; RaisePropertyChanged("RepeatBillingItems"); }
        }

        private bool m_RequiresPhysicalInvoice;
        public bool RequiresPhysicalInvoice
        {
            get { return m_RequiresPhysicalInvoice; }
            set { m_RequiresPhysicalInvoice = value; RaisePropertyChanged("RequiresPhysicalInvoice"); }
        }

        /// <summary>
        /// Same order as MinimumSelectedActionItem: store, notify, then call DoOnActionSelection.
        /// The handler runs on every assignment, whether the value is null or unchanged.
        /// </summary>
        private ActionStatus m_SelectedActionItem;
        public ActionStatus SelectedActionItem
        {
            get { return m_SelectedActionItem; }
            set { m_SelectedActionItem = value; RaisePropertyChanged("SelectedActionItem"); DoOnActionSelection(); }
        }

        private GF_Flagtypes m_SelectedFlagType;
        public GF_Flagtypes SelectedFlagType
        {
            get { return m_SelectedFlagType; }
            set { m_SelectedFlagType = value; RaisePropertyChanged("SelectedFlagType"); }
        }

        private POSApp.Data.DataModels.Settings.MembershipInvoice m_SelectedInvoice;
        public POSApp.Data.DataModels.Settings.MembershipInvoice SelectedInvoice
        {
            get { return m_SelectedInvoice; }
            set { m_SelectedInvoice = value; RaisePropertyChanged("SelectedInvoice"); }
        }

        private DateTime? m_SinceDateMonitor;
        public DateTime? SinceDateMonitor
        {
            get { return m_SinceDateMonitor; }
            set { m_SinceDateMonitor = value; RaisePropertyChanged("SinceDateMonitor"); }
        }

        private POSApp.Data.DataModels.Settings.CourseMemberShip m_SubMemberSelected;
        public POSApp.Data.DataModels.Settings.CourseMemberShip SubMemberSelected
        {
            get { return m_SubMemberSelected; }
            set { m_SubMemberSelected = value; RaisePropertyChanged("SubMemberSelected"); }
        }

        /// <summary>
        /// Nullable, so it stays null until assigned.
        /// </summary>
        private long? m_TerminalId;
        public long? TerminalId
        {
            get { return m_TerminalId; }
            set { m_TerminalId = value; RaisePropertyChanged("TerminalId"); }
        }

        private string m_Token;
        public string Token
        {
            get { return m_Token; }
            set { m_Token = value; RaisePropertyChanged("Token"); }
        }

        /// <summary>
        /// The three Underline strings are independent; setting one does not clear the others.
        /// </summary>
        private string m_UnderlineAddAhCAccTB;
        public string UnderlineAddAhCAccTB
        {
            get { return m_UnderlineAddAhCAccTB; }
            set { m_UnderlineAddAhCAccTB = value; RaisePropertyChanged("UnderlineAddAhCAccTB"); }
        }

        private string m_UnderlineAddNewCardTB;
        public string UnderlineAddNewCardTB
        {
            get { return m_UnderlineAddNewCardTB; }
            set { m_UnderlineAddNewCardTB = value; RaisePropertyChanged("UnderlineAddNewCardTB"); }
        }

        private string m_UnderlinePaymentTB;
        public string UnderlinePaymentTB
        {
            get { return m_UnderlinePaymentTB; }
            set { m_UnderlinePaymentTB = value; RaisePropertyChanged("UnderlinePaymentTB"); }
        }

        /// <summary>
        /// Nullable, so it stays null until assigned.
        /// </summary>
        private long? m_UserId;
        public long? UserId
        {
            get { return m_UserId; }
            set { m_UserId = value; RaisePropertyChanged("UserId"); }
        }
    }
}

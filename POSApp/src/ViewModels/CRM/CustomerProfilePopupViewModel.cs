using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using static POSApp.Data.DataModels.MembershipRecurringBilling;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
using POSApp.Models;
using POSApp.ViewModels.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using RadWindow = Telerik.Windows.Controls.RadWindow;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Telerik.Windows.Controls.GridView;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// Property changes go through RaisePropertyChanged from ViewModelBase. The class-tab
    /// properties are the exception: they store their values by name through GetPropertyValue and
    /// SetPropertyValue. One instance serves one customer for the life of the popup, and nothing
    /// here changes customerId after construction.
    /// </summary>
    public class CustomerProfilePopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only by the constructors. Every request for this customer uses it.
        /// </summary>
        public Int64 customerId;
        /// <summary>
        /// Starts true and is only ever set to false here: by a profile reply that already carries
        /// a membership ID, and by a successful start request. Nothing turns it back on, so it
        /// stays false after the last member class is removed until a new popup is built.
        /// </summary>
        private bool isMembershipEnabled = true;
        public bool IsMembershipEnabled
        {
            get { return isMembershipEnabled; }
            set { isMembershipEnabled = value; RaisePropertyChanged("IsMembershipEnabled"); }
        }

        /// <summary>
        /// The fixed role filter sent with each group lookup in PopulateRecord.
        /// </summary>
        private string membershipGroupRole = "SubAccount";
        /// <summary>
        /// Collapsed until a membership is known to be its group's primary. GetMembershipProfile
        /// decides this from the server's group data. IsMemberTabSelected can also set it from
        /// ObjMembership's role on each visit, so whichever of the two runs last wins.
        /// </summary>
        private Visibility isSubAccountSectionVisible = Visibility.Collapsed;
        public Visibility IsSubAccountSectionVisible
        {
            get { return isSubAccountSectionVisible; }
            set { isSubAccountSectionVisible = value; RaisePropertyChanged("IsSubAccountSectionVisible"); }
        }

        private POSApp.DialogWindows.Customers.CustomerEditAddressPopup customerEditAddressPopup;

        private POSApp.Data.DataModels.Settings.Membership objMembership;
        public Membership ObjMembership
        {
            get { return objMembership; }
            set
            {
                objMembership = value;
                RaisePropertyChanged("ObjMembership");
            }
        }

        /// <summary>
        /// One busy flag covers every request in the class. Each loader sets it before its request
        /// and its reply clears it. With overlapping requests, the first reply to finish clears it
        /// while others are still pending.
        /// </summary>
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// Enabled state of the start-membership button. OnStartMembership clears it for the
        /// duration of the request and sets it back on both the success and the failure branch of
        /// the reply.
        /// </summary>
        private bool isStartMembership = true;
        public bool IsStartMembership
        {
            get { return isStartMembership; }
            set { isStartMembership = value; RaisePropertyChanged("IsStartMembership"); }
        }

        /// <summary>
        /// Enabled state of the general-tab save. OnGeneralSave clears it on entry. The
        /// invalid-email check restores it at once, and the reply callback restores it for any
        /// parsed reply.
        /// </summary>
        private bool isSaveEnable = true;
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set { isSaveEnable = value; RaisePropertyChanged("IsSaveEnable"); }
        }

        /// <summary>
        /// Cleared by OnMemberSaveHandler while its request is in flight. The callback sets it back
        /// for any status code.
        /// </summary>
        private bool _isClassSaveEnable = true;
        public bool IsClassSaveEnable
        {
            get { return _isClassSaveEnable; }
            set { _isClassSaveEnable = value; RaisePropertyChanged("IsClassSaveEnable"); RaisePropertyChanged("IsMemberSaveEnable"); }
        }

        private bool isAddRepeatBillingEnable = true;
        public bool IsAddRepeatBillingEnable
        {
            get { return isAddRepeatBillingEnable; }
            set { isAddRepeatBillingEnable = value; RaisePropertyChanged("IsAddRepeatBillingEnable"); }
        }

        private bool isSucess;
        public bool IsSucess
        {
            get { return isSucess; }
            set { isSucess = value; RaisePropertyChanged("IsSucess"); }
        }
        /// <summary>
        /// Purchase-history date pickers. Filter presets overwrite both through SetStartEndDates,
        /// and OnSearch sends them as DateTime values. The purchase export passes their text to the
        /// Excel writer, and that text is empty when a picker is null.
        /// </summary>
        private DateTime? _startDate;
        public DateTime? StartDate
        {
            get { return _startDate; }
            set { _startDate = value; RaisePropertyChanged("StartDate"); }
        }
        private DateTime? _endDate;
        public DateTime? EndDate
        {
            get { return _endDate; }
            set { _endDate = value; RaisePropertyChanged("EndDate"); }
        }

        /// <summary>
        /// Page index for purchase history, starting at 1. Filter changes and OnSearch reset it to
        /// 1, GetNextPage adds one before requesting, and every reply replaces it with the page the
        /// server reports. A value of 1 also tells the loaders to clear CustomerOrders before the
        /// reply arrives.
        /// </summary>
        private int _currentPage = 1;
        public int CurrentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; RaisePropertyChanged("CurrentPage"); }
        }

        /// <summary>
        /// yyyy-MM-dd strings written only by SetStartEndDates. Filtered loads send them as
        /// FromDate and ToDate. A ViewOptions.None reload during paging reuses whatever the last
        /// preset left here, so page 2 of a week filter still covers today minus six days through
        /// today.
        /// </summary>
        private string fromDate;
        private string toDate;
        /// <summary>
        /// Total page count from the last purchase-history reply. GetNextPage does not read it, so
        /// deciding whether another page exists is left to the caller of GetNextPage.
        /// </summary>
        private int _totalPages;
        public int TotalPages
        {
            get { return _totalPages; }
            set { _totalPages = value; RaisePropertyChanged("TotalPages"); }
        }

        /// <summary>
        /// Playing-history pickers. The presets in SetStartEndDatesPlayingHistory overwrite them.
        /// SearchResult_PlayingHistory turns them into text with the current culture, and the
        /// playing-history export passes that text to the Excel writer.
        /// </summary>
        private DateTime? _startDatePlayingHistory;
        public DateTime? StartDatePlayingHistory
        {
            get { return _startDatePlayingHistory; }
            set { _startDatePlayingHistory = value; RaisePropertyChanged("StartDatePlayingHistory"); }
        }
        private DateTime? _endDatePlayingHistory;
        public DateTime? EndDatePlayingHistory
        {
            get { return _endDatePlayingHistory; }
            set { _endDatePlayingHistory = value; RaisePropertyChanged("EndDatePlayingHistory"); }
        }

        /// <summary>
        /// Page index for playing history, starting at 1. LoadSelectedViewPlayingHistory resets it,
        /// GetNextPagePlayingHistory adds one, and each reply replaces it with the server's page.
        /// Each load replaces TeeBookingGroupMemberList, so the grid shows one page at a time
        /// rather than a growing list.
        /// </summary>
        private int _currentPagePlayingHistory = 1;
        public int CurrentPagePlayingHistory
        {
            get { return _currentPagePlayingHistory; }
            set { _currentPagePlayingHistory = value; RaisePropertyChanged("CurrentPagePlayingHistory"); }
        }

        /// <summary>
        /// Preset date strings for playing history, written only by SetStartEndDatesPlayingHistory.
        /// Both playing-history loaders declare locals with these same names.
        /// PopulatePlayingHistory copies the fields through "this.", while
        /// SearchResult_PlayingHistory builds its own strings from the pickers instead.
        /// </summary>
        string fromDatePlayingHistory;
        string toDatePlayingHistory;
        private int _totalPagesPlayingHistory;
        public int TotalPagesPlayingHistory
        {
            get { return _totalPagesPlayingHistory; }
            set { _totalPagesPlayingHistory = value; RaisePropertyChanged("TotalPagesPlayingHistory"); }
        }

        /// <summary>
        /// Set to true on every page-1 load and never set back to false here. The setter raises its
        /// notification even when the value is already true, so each reset still signals the view.
        /// </summary>
        private bool _shouldScrollToTop;
        public bool ShouldScrollToTop
        {
            get { return _shouldScrollToTop; }
            set { _shouldScrollToTop = value; RaisePropertyChanged("ShouldScrollToTop"); }
        }


        /// <summary>
        /// The profile as last received from the server, replaced whole by LoadCustomerProfile,
        /// LoadAfterEdit and a successful OnStartMembership. General save, address editing, the
        /// image, the billing requests and the 404 membership prefill all dereference it, so they
        /// depend on a profile reply having arrived.
        /// </summary>
        private POSApp.Data.DataModels.CRM.CustomerProfile customerProfileDetails;
        public POSApp.Data.DataModels.CRM.CustomerProfile CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set { customerProfileDetails = value; RaisePropertyChanged("CustomerProfileDetails"); }
        }

        public POSApp.Data.DataModels.CRM.CustomerProfile CustomerBackUp { get; set; }

        /// <summary>
        /// Set by SetCustomerImage after each full or post-edit profile load, either from the
        /// profile's Image URI or from the packaged fallback picture.
        /// </summary>
        private BitmapImage customerImage;
        public BitmapImage CustomerImage
        {
            get { return customerImage; }
            set { customerImage = value; RaisePropertyChanged("CustomerImage"); }
        }

        private POSApp.Data.DataModels.CRM.Address customerAddressDetails;
        public POSApp.Data.DataModels.CRM.Address CustomerAddressDetails
        {
            get { return customerAddressDetails; }
            set { customerAddressDetails = value; RaisePropertyChanged("CustomerAddressDetails"); }
        }

        /// <summary>
        /// Every command is created in InitCommand, which both argument-taking constructors call.
        /// The parameterless constructor skips InitCommand, so every command is null on such an
        /// instance.
        /// </summary>
        public ICommand AddImageCommand { get; set; }
        public ICommand GeneralSaveCommand { get; set; }
        public ICommand EditAddressCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddSubMemberAccountCommand { get; set; }
        public ICommand MemberSaveCommand { get; set; }
        public ICommand EditMemberAddressCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand SearchPlayingHistoryCommand { get; set; }
        public ICommand ClearPurchaseHistorySearchCommand { get; set; }
        public ICommand StartMembershipCommand { get; set; }
        public ICommand SubAccountDeleteCommand { get; set; }
        public ICommand ExportExcelOfPurchaseHistoryCommand { get; set; }
        public ICommand ClassNextCommand { get; set; }
        public ICommand AssignedClassCommand { get; set; }
        public ICommand RemovedClassCommand { get; set; }


        /// <summary>
        /// FirstName, LastName and EmailId are the inputs for a new sub-account.
        /// OnAddSubMemberAccount reads them and clears all three after any OK reply, or straight
        /// away when no membership is loaded.
        /// </summary>
        private string firstName;
        public string FirstName
        {
            get { return firstName; }
            set { firstName = value; RaisePropertyChanged("FirstName"); }
        }
        private string lastName;
        public string LastName
        {
            get { return lastName; }
            set { lastName = value; RaisePropertyChanged("LastName"); }
        }
        private string emailId;
        public string EmailId
        {
            get { return emailId; }
            set { emailId = value; RaisePropertyChanged("EmailId"); }
        }

        /// <summary>
        /// Sub-accounts of the membership group, set by PopulateRecord from the group lookup.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.Settings.CourseMemberShip> courseMemberShipList;
        public ObservableCollection<POSApp.Data.DataModels.Settings.CourseMemberShip> CourseMemberShipList
        {
            get { return courseMemberShipList; }
            set { courseMemberShipList = value; RaisePropertyChanged("CourseMemberShipList"); }
        }

        private ObservableCollection<POSApp.Data.DataModels.Settings.CourseMemberShip> membershipList;
        public ObservableCollection<POSApp.Data.DataModels.Settings.CourseMemberShip> MembershipList
        {
            get { return membershipList; }
            set { membershipList = value; RaisePropertyChanged("MembershipList"); }
        }
        private POSApp.Data.DataModels.Settings.CourseMemberShip subMemberSelected;
        public POSApp.Data.DataModels.Settings.CourseMemberShip SubMemberSelected
        {
            get { return subMemberSelected; }
            set { subMemberSelected = value; RaisePropertyChanged("SubMemberSelected"); }
        }

        private bool isMemberTabSelected;
        public bool IsMemberTabSelected
        {
            get { return isMemberTabSelected; }
            set
            {
                isMemberTabSelected = value; RaisePropertyChanged("IsMemberTabSelected");
                // The membership is fetched lazily on the first visit to the tab. Later visits
                // reuse it and only refresh sub-account visibility from ObjMembership's group
                // role.
                if (IsMemberTabSelected)
                {
                    // The test is on CourseMemberShip, not on a first-visit flag. After
                    // RemovedClassHandler clears the membership, the next visit to the tab fetches
                    // it again.
                    if (CourseMemberShip == null)
                    {
                        GetMembershipProfile();
                    }
                    if (ObjMembership != null)
                    {
                        // Only ObjMembership from the Membership-based constructor drives this.
                        // With the id-based constructor it stays null and visibility comes from
                        // GetMembershipProfile.
                        if (ObjMembership.MembershipGroupRole == "SubAccount")
                        {
                            IsSubAccountSectionVisible = Visibility.Collapsed;
                        }
                        if (ObjMembership.MembershipGroupRole == "PrimaryAccount")
                        {
                            IsSubAccountSectionVisible = Visibility.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The membership being viewed and edited. GetMembershipProfile sets it from the server or
        /// builds a new one, and RemovedClassHandler clears it when the last member class goes.
        /// OnMemberSaveHandler sends the whole object as Membership. Whether it is null also
        /// decides if assigning a member class re-fetches it or leaves the first fetch to the tab
        /// switch.
        /// </summary>
        private POSApp.Data.DataModels.CRM.CustomerCourseMemberShip courseMemberShip;
        public POSApp.Data.DataModels.CRM.CustomerCourseMemberShip CourseMemberShip
        {
            get => courseMemberShip;
            set { courseMemberShip = value; RaisePropertyChanged("CourseMemberShip"); }
        }
        /// <summary>
        /// Holds the latest Message text from the start-membership and general-save replies.
        /// OnStartMembership also decides success by comparing this text to "Success".
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Message from the last GetMembershipProfile reply. It is shown only for body statuses
        /// other than 1, 403 and 404.
        /// </summary>
        public string memberErrorMessage { get; set; }

        private bool isPlayingHistorySelected;
        public bool IsPlayingHistorySelected
        {
            get { return isPlayingHistorySelected; }
            set
            {
                isPlayingHistorySelected = value;
                // Every assignment of this property, even to false, resets the filter to "All",
                // which reloads playing history from page 1.
                SelectedFilterOptionPlayingHistory = "All";
                RaisePropertyChanged("IsPlayingHistorySelected");
            }
        }

        /// <summary>
        /// One page of playing history. Each load replaces the collection and then fills
        /// TeeBookingFrontSlotsDate and TeeBookingBackSlotsDate on each row's TeeBooking. The
        /// playing-history export reads these rows.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.TeeBookingGroupMember> teeBookingGroupMemberList;
        public ObservableCollection<POSApp.Data.DataModels.TeeBookingGroupMember> TeeBookingGroupMemberList
        {
            get { return teeBookingGroupMemberList; }
            set { teeBookingGroupMemberList = value; RaisePropertyChanged("TeeBookingGroupMemberList"); }
        }

        /// <summary>
        /// The Temp* properties carry the general-tab values across an address edit.
        /// LoadCustomerProfile copies them from the server, ViewModel_AfterSave copies the live
        /// edits into them, and LoadAfterEdit writes them back over the freshly loaded profile.
        /// </summary>
        private string tempFirstName;
        public string TempFirstName
        {
            get
            {
                return tempFirstName;
            }
            set
            {
                tempFirstName = value;
                RaisePropertyChanged("TempFirstName");
            }
        }
        private string tempLastName;
        public string TempLastName
        {
            get
            {
                return tempLastName;
            }
            set
            {
                tempLastName = value;
                RaisePropertyChanged("TempLastName");
            }
        }
        private string tempMobileNo;
        public string TempMobileNo
        {
            get
            {
                return tempMobileNo;
            }
            set
            {
                tempMobileNo = value;
                RaisePropertyChanged("TempMobileNo");
            }
        }
        private string tempEmail;
        public string TempEmail
        {
            get
            {
                return tempEmail;
            }
            set
            {
                tempEmail = value;
                RaisePropertyChanged("TempEmail");
            }
        }
        private DateTime? tempdateOfBirth;
        public DateTime? TempDateOfBirth
        {
            get
            {
                return tempdateOfBirth;
            }
            set
            {
                tempdateOfBirth = value;
                RaisePropertyChanged("TempDateOfBirth");
            }
        }
        private string tempgender;
        public string TempGender
        {
            get
            {
                return tempgender;
            }
            set
            {
                tempgender = value;
                RaisePropertyChanged("TempGender");
            }
        }

        /// <summary>
        /// Enabled by a profile with a membership ID, a successful start, an active member class in
        /// the class reply, or the assignment of a member class. LoadCustomerClasses is called
        /// after the profile reply sets it. For a customer with a membership ID but no active
        /// member class, the later class reply turns it off again.
        /// </summary>
        private bool isMemberTabEnable;
        public bool IsMemberTabEnable
        {
            get
            {
                return isMemberTabEnable;
            }
            set
            {
                isMemberTabEnable = value;
                RaisePropertyChanged("IsMemberTabEnable");
                RaisePropertyChanged("IsMemberSaveEnable");
            }
        }
        /// <summary>
        /// Only ever set to true here, by a profile with a membership ID or by a successful start.
        /// Removing the last member class leaves billing enabled.
        /// </summary>
        private bool isBillingTabEnable;
        public bool IsBillingTabEnable
        {
            get
            {
                return isBillingTabEnable;
            }
            set
            {
                isBillingTabEnable = value;
                RaisePropertyChanged("IsBillingTabEnable");
            }
        }
        /// <summary>
        /// The membership ID from the profile reply. A non-null value marks the customer as a
        /// member already. OnStartMembership sends whatever value it holds as MembershipId.
        /// </summary>
        private string membershipIDGeneral;
        public string MembershipIDGeneral
        {
            get { return membershipIDGeneral; }
            set { membershipIDGeneral = value; RaisePropertyChanged("MembershipIDGeneral"); }
        }
        /// <summary>
        /// Raised with a null sender and null arguments, so subscribers cannot tell which save
        /// triggered it. It fires on status 1 of the general save, of the class-and-membership save
        /// and of a sub-account delete.
        /// </summary>
        public event EventHandler AfterUpdate;
        /// <summary>
        /// Set to true by successful member saves, sub-account adds and sub-account deletes. No
        /// code here sets it back to false, so once raised it stays true for this instance.
        /// </summary>
        private bool isSuccess;
        public bool IsSuccess
        {
            get
            {
                return isSuccess;
            }
            set
            {
                isSuccess = value;
                RaisePropertyChanged("IsSuccess");
            }
        }

        /// <summary>
        /// Set to true on status 1 of the general save and never reset here.
        /// </summary>
        private bool isGeneralSaveSuccess;
        public bool IsGeneralSaveSuccess
        {
            get
            {
                return isGeneralSaveSuccess;
            }
            set
            {
                isGeneralSaveSuccess = value;
                RaisePropertyChanged("IsGeneralSaveSuccess");
            }
        }

        /// <summary>
        /// The default Visibility value is Visible, so the start button shows until a profile with
        /// a membership ID or a successful start collapses it.
        /// </summary>
        private Visibility startMembershipButtonVisibility;
        public Visibility StartMembershipButtonVisibility
        {
            get { return startMembershipButtonVisibility; }
            set { startMembershipButtonVisibility = value; RaisePropertyChanged("StartMembershipButtonVisibility"); }
        }

        /// <summary>
        /// Dashboard figures requested from the constructor. OnGeneralSave sends ProjectedRounds
        /// from this object together with the edited customer fields.
        /// </summary>
        private POSApp.Data.DataModels.CRM.CustomersProfileDashboard dashboardProfile;
        public POSApp.Data.DataModels.CRM.CustomersProfileDashboard DashboardProfile
        {
            get { return dashboardProfile; }
            set { dashboardProfile = value; RaisePropertyChanged("DashboardProfile"); }
        }

        /// <summary>
        /// The two frequency labels offered for new recurring items. The chosen string is sent
        /// unchanged as FrequencyType.
        /// </summary>
        private ObservableCollection<string> frequencyTypes;
        public ObservableCollection<string> FrequencyTypes
        {
            get { return frequencyTypes; }
            set { frequencyTypes = value; RaisePropertyChanged("FrequencyTypes"); }
        }

        private string selectedFrequencyType;
        public string SelectedFrequencyType
        {
            get { return selectedFrequencyType; }
            set { selectedFrequencyType = value; RaisePropertyChanged("SelectedFrequencyType"); }
        }

        /// <summary>
        /// Description, Amount, Discount and Notes make up the new recurring item. AddRepeatBilling
        /// sends Description as Title and resets all four once the server accepts the item.
        /// Discount is treated as a percentage: 12.5 passes, while -1 or 101 is rejected.
        /// </summary>
        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; RaisePropertyChanged("Description"); }
        }

        private float amount;
        public float Amount
        {
            get { return amount; }
            set { amount = value; RaisePropertyChanged("Amount"); }
        }

        private float discount;
        public float Discount
        {
            get { return discount; }
            set { discount = value; RaisePropertyChanged("Discount"); }
        }

        private string notes;
        public string Notes
        {
            get { return notes; }
            set { notes = value; RaisePropertyChanged("Notes"); }
        }

        public ICommand AddRepeatBillingCommand { get; set; }
        /// <summary>
        /// Recurring billing rows for the membership. GetMembershipRecurringBillingItems replaces
        /// the collection and AddRepeatBilling appends the server's new row.
        /// OnSaveRepeatBillingItem edits rows in place, and OnDeleteRepeatBillingItem removes them
        /// by reference.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse> repeatBillingItems;
        public ObservableCollection<POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse> RepeatBillingItems
        {
            get { return repeatBillingItems; }
            set { repeatBillingItems = value; RaisePropertyChanged("RepeatBillingItems"); }
        }

        private bool isBillingTabSelected;
        public bool IsBillingTabSelected
        {
            get { return isBillingTabSelected; }
            set
            {
                isBillingTabSelected = value; RaisePropertyChanged("IsBillingTabSelected");
                if (IsBillingTabSelected)
                {
                    GetMembershipRecurringBillingItems();
                }
            }
        }

        public ICommand DeleteRepeatBillingItemCommand { get; set; }
        public ICommand EditRepeatBillingItemCommand { get; set; }
        public ICommand SaveRepeatBillingItemCommand { get; set; }

        /// <summary>
        /// Assigns nothing. customerId stays 0, and commands, filter lists, frequency types, the
        /// billing collection and MembershipValidationInfo all stay null.
        /// </summary>
        public CustomerProfilePopupViewModel()
        {

        }

        /// <summary>
        /// The customer record from the last general save. It is replaced on every parsed reply,
        /// whatever the status.
        /// </summary>
        private POSApp.Data.DataModels.CRM.CustomerProfile updatedCustomer;
        public POSApp.Data.DataModels.CRM.CustomerProfile UpdatedCustomer
        {
            get { return updatedCustomer; }
            set { updatedCustomer = value; RaisePropertyChanged("UpdatedCustomer"); }
        }

        /// <summary>
        /// Same setup as the id-based constructor, plus ObjMembership, which drives sub-account
        /// visibility in IsMemberTabSelected.
        /// </summary>
        public CustomerProfilePopupViewModel(POSApp.Data.DataModels.Settings.Membership memb)
        {
            ObjMembership = memb;
            customerId = Convert.ToInt64(memb.CustomerId);
            // The dashboard request starts in the constructor, before the view loads. It reads
            // customerId, so that must be assigned first.
            var id = Convert.ToInt64(customerId);
            // Commands are wired first, then the placeholder collections and filter labels.
            // LoadFilterOptions only fills lists and selects no filter, so no history request
            // starts until a tab setter assigns one.
            InitCommand();
            LoadDummy();
            LoadFilterOptions();
            LoadCustomerProfileDashboard();
            LoadFrequencyTypes();
            // Created empty so that AddRepeatBilling can append a row before the billing tab has
            // loaded anything.
            RepeatBillingItems = new ObservableCollection<POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse>();
            // The club's required-field settings are copied once here. Changes made while the
            // popup is open do not apply until it is reopened.
            MembershipValidationInfo = new MembershipValidation
            {
                IsFirstName = Convert.ToBoolean(ApplicationData.Instance.Settings.IsFirstName),
                IsLastName = Convert.ToBoolean(ApplicationData.Instance.Settings.IsLastName),
                IsAddress = Convert.ToBoolean(ApplicationData.Instance.Settings.IsAddress),
                IsEmailId = Convert.ToBoolean(ApplicationData.Instance.Settings.IsEmailId),
                IsMobileNo = Convert.ToBoolean(ApplicationData.Instance.Settings.IsMobileNo)
            };
        }

        /// <summary>
        /// Takes the customer ID as any value Convert.ToInt64 accepts, such as a boxed long or a
        /// numeric string. A null argument gives 0.
        /// </summary>
        public CustomerProfilePopupViewModel(object data)
        {
            customerId = Convert.ToInt64(data);
            Int64 id = Convert.ToInt64(customerId);
            InitCommand();
            LoadDummy();
            LoadFilterOptions();
            LoadCustomerProfileDashboard();
            LoadFrequencyTypes();
            RepeatBillingItems = new ObservableCollection<POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse>();
            // Same required-field snapshot as the Membership-based constructor. Each setting goes
            // through Convert.ToBoolean, so it must hold a value that converts.
            MembershipValidationInfo = new MembershipValidation
            {
                IsFirstName = Convert.ToBoolean(ApplicationData.Instance.Settings.IsFirstName),
                IsLastName = Convert.ToBoolean(ApplicationData.Instance.Settings.IsLastName),
                IsAddress = Convert.ToBoolean(ApplicationData.Instance.Settings.IsAddress),
                IsEmailId = Convert.ToBoolean(ApplicationData.Instance.Settings.IsEmailId),
                IsMobileNo = Convert.ToBoolean(ApplicationData.Instance.Settings.IsMobileNo)
            };
        }
        
        /// <summary>
        /// Rebuilds the list on each call and leaves SelectedFrequencyType as it was.
        /// </summary>
        public void LoadFrequencyTypes()
        {
            FrequencyTypes = new ObservableCollection<string>();
            FrequencyTypes.Add("Monthly");
            FrequencyTypes.Add("Annually");
        }

        /// <summary>
        /// Parameterless commands call their handlers directly. The four
        /// DelegateCommand&lt;object&gt; commands receive the grid row as their parameter and cast
        /// it with "as". The billing ones expect a RecurringBillingResponse row and the sub-account
        /// delete expects a CourseMemberShip row.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            GeneralSaveCommand = new DelegateCommand(OnGeneralSave);
            MemberSaveCommand = new DelegateCommand(OnMemberSaveHandler);
            BillingSaveCommand = new DelegateCommand(OnBillingSave);
            ExcelExportAll = new DelegateCommand(ExportIntoExcelAll);
            SearchCommand = new DelegateCommand(OnSearch);
            AddImageCommand = new DelegateCommand(OnAddImage);
            AddSubMemberAccountCommand = new DelegateCommand(OnAddSubMemberAccount);
            EditAddressCommand = new DelegateCommand(OnEditAddress);
            EditMemberAddressCommand = new DelegateCommand(OnEditMemberAddress);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);
            SearchPlayingHistoryCommand = new DelegateCommand(OnSearchPlayingHistory);
            ClearPurchaseHistorySearchCommand = new DelegateCommand(OnClearPurchaseHistorySearch);
            ExcelExportAllPlayingHistory = new DelegateCommand(OnExcelExportAllPlayingHistory);
            ExportExcelOfPurchaseHistoryCommand = new DelegateCommand(ExportExcelOfPurchaseHistory);
            StartMembershipCommand = new DelegateCommand(OnStartMembership);
            AddRepeatBillingCommand = new DelegateCommand(AddRepeatBilling);
            DeleteRepeatBillingItemCommand = new DelegateCommand<object>(OnDeleteRepeatBillingItem);
            EditRepeatBillingItemCommand = new DelegateCommand<object>(OnEditRepeatBillingItem);
            SaveRepeatBillingItemCommand = new DelegateCommand<object>(OnSaveRepeatBillingItem);
            SubAccountDeleteCommand = new DelegateCommand<object>(OnSubAccountDelete);

            // The class-tab commands take no parameter; their handlers read the Select* properties
            // instead.
            ClassNextCommand = new DelegateCommand(ClassNextHandler);
            AssignedClassCommand = new DelegateCommand(AssignedClassHandler);
            RemovedClassCommand = new DelegateCommand(RemovedClassHandler);
        }

        /// <summary>
        /// Edits an existing recurring item in place. Discount is a percentage from 0 to 100 and
        /// the amount must not be negative. On status 1 the grid row is overwritten with the
        /// server's copy and leaves edit mode.
        /// </summary>
        private void OnSaveRepeatBillingItem(object obj)
        {
            var selectedRepeatBllingItem = obj as POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse;
            // A null or wrong-typed parameter fails on this first access, because the "as" cast
            // yields null.
            if (selectedRepeatBllingItem.Discount < 0)
            {
                RadWindow.Alert("Discount value must be positive");
                return;
            }
            if (selectedRepeatBllingItem.Amount < 0)
            {
                RadWindow.Alert("Amount value must be positive");
                return;
            }
            // The checks run in this order, so a row with Discount -5 and Amount -1 reports only
            // the discount. Discount 100 passes and 100.5 does not.
            if (selectedRepeatBllingItem.Discount > 100)
            {
                RadWindow.Alert("Discount value should not be more than 100 ");
                return;
            }

            // The request carries the edited row's values plus the profile's CourseMembershipId
            // and ClubId, with TaxId fixed at 1. The profile must therefore be loaded before a row
            // can be saved.
            POSApp.Data.Repository.POSDataAccess.EditMembershipRecurringBillingItem(new
            {
                Id = selectedRepeatBllingItem.ID,
                CourseMemberShipId = CustomerProfileDetails.CourseMembershipId,
                ClubId = CustomerProfileDetails.ClubId,
                Title = selectedRepeatBllingItem.Title,
                Amount = selectedRepeatBllingItem.Amount,
                Discount = selectedRepeatBllingItem.Discount,
                TaxId = 1,
                FrequencyType = selectedRepeatBllingItem.FrequencyType,
                Notes = selectedRepeatBllingItem.Notes
            }, (xx =>
            {
                // Only OK replies are handled. Any other status leaves the row in edit mode with
                // the typed values and shows nothing.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The body is read twice: as a JObject for Status and Message, and as
                        // MemberRepeatBillingResponseBody for the saved row.
                        var result = JObject.Parse(xx.Content);
                        var id = long.Parse(result.SelectToken("Status").Value<JValue>().ToString());
                        AlertManager.ShowAlert(result.SelectToken("Message").Value<JValue>().ToString());
                        var response = JsonConvert.DeserializeObject<MemberRepeatBillingResponseBody>(xx.Content);
                        // Other body statuses still show the server message but keep the row
                        // editable with the user's values.
                        if (id == 1)
                        {
                            // The row is matched by ID in the current list. If the list was
                            // reloaded or the row removed meanwhile, FirstOrDefault gives null and
                            // the next line throws.
                            var updatedRecurringBillingItemsFromServer = RepeatBillingItems.Where(x => x.ID == response.Record.RecurringBillingItem.ID).FirstOrDefault();
                            // Only these five fields are copied from the server's row. Any other
                            // field keeps its local value.
                            updatedRecurringBillingItemsFromServer.Title = response.Record.RecurringBillingItem.Title;
                            updatedRecurringBillingItemsFromServer.Amount = response.Record.RecurringBillingItem.Amount;
                            updatedRecurringBillingItemsFromServer.Discount = response.Record.RecurringBillingItem.Discount;
                            updatedRecurringBillingItemsFromServer.FrequencyType = response.Record.RecurringBillingItem.FrequencyType;
                            updatedRecurringBillingItemsFromServer.Notes = response.Record.RecurringBillingItem.Notes;
                            updatedRecurringBillingItemsFromServer.IsEditableMode = false;
                        }
                    }));
                }
            }));
        }

        /// <summary>
        /// The edit happens on the row object itself and no copy is taken. The row shows the typed
        /// values until a save overwrites them with the server's copy or a billing reload replaces
        /// the list.
        /// </summary>
        private void OnEditRepeatBillingItem(object obj)
        {
            var selectedRepeatBllingItem = obj as POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse;
            selectedRepeatBllingItem.IsEditableMode = true;
        }

        /// <summary>
        /// Asks for confirmation in a Windows Forms dialog and deletes only on Yes. A non-OK reply
        /// does nothing. An OK reply shows the server message, and only status 1 removes the local
        /// row.
        /// </summary>
        private void OnDeleteRepeatBillingItem(object obj)
        {
            var selectedRepeatBllingItem = obj as POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse;
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to Delete billing Item ?", "Fenvoria", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                POSApp.Data.Repository.POSDataAccess.DeleteMembershipRecurringBillingItem(selectedRepeatBllingItem.ID, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var result = JObject.Parse(xx.Content);
                            var id = long.Parse(result.SelectToken("Status").Value<JValue>().ToString());
                            AlertManager.ShowAlert(result.SelectToken("Message").Value<JValue>().ToString());
                            if (id == 1)
                            {
                                // Removal is by reference to the clicked row. If a billing reload
                                // replaced the collection in the meantime, that row is no longer
                                // in it and Remove leaves the list unchanged.
                                RepeatBillingItems.Remove(selectedRepeatBllingItem);
                            }
                        }));
                    }
                }));
            }
        }

        /// <summary>
        /// The add button is disabled right away and every exit re-enables it. Keep that pairing on
        /// any new early return, or the button stays disabled.
        /// </summary>
        private void AddRepeatBilling()
        {
            IsAddRepeatBillingEnable = false;


            // These bounds are the same as those in OnSaveRepeatBillingItem: Discount from 0 to
            // 100, Amount of at least 0. For example, Discount 150 is rejected, while 100 passes.
            if (Discount < 0)
            {
                RadWindow.Alert("Discount value must be positive");
                IsAddRepeatBillingEnable = true;
                return;
            }
            if (Amount < 0)
            {
                RadWindow.Alert("Amount value must be positive");
                IsAddRepeatBillingEnable = true;
                return;
            }
            if(Discount > 100)
            {
                RadWindow.Alert("Discount value should not be more than 100 ");
                IsAddRepeatBillingEnable = true;
                return;
            }

            // Description goes out as Title and SelectedFrequencyType as FrequencyType, with TaxId
            // fixed at 1 as in the edit request. CourseMembershipId and ClubId come from the
            // loaded profile.
            POSApp.Data.Repository.POSDataAccess.AddMembershipRecurringBillingItemWithClassType(new
            {
                CourseMemberShipId = CustomerProfileDetails.CourseMembershipId,
                ClubId = CustomerProfileDetails.ClubId,
                Title = Description,
                Amount = Amount,
                Discount = Discount,
                TaxId = 1,
                FrequencyType = SelectedFrequencyType,
                Notes = Notes
            }, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var obj = JObject.Parse(xx.Content);
                        var id = long.Parse(obj.SelectToken("Status").Value<JValue>().ToString());
                        POSApp.Common.AlertManager.ShowAlert(obj.SelectToken("Message").Value<JValue>().ToString(), null, 2000);
                        var response = JsonConvert.DeserializeObject<MemberRepeatBillingResponseBody>(xx.Content);
                        if (id == 1)
                        {
                            // The row added is the server's copy, carrying its assigned ID.
                            // OnSaveRepeatBillingItem later uses that ID to find the row again.
                            RepeatBillingItems.Add(response.Record.RecurringBillingItem);
                            // The form is cleared only after the server accepts the item, so a
                            // rejected entry stays editable.
                            Description = string.Empty;
                            Amount = 0; ;
                            Discount = 0; ;
                            SelectedFrequencyType = null;
                            Notes = string.Empty;
                            IsAddRepeatBillingEnable = true;
                        }
                        else
                        {
                            IsAddRepeatBillingEnable = true;
                        }
                    }));
                }
                else
                {
                    IsAddRepeatBillingEnable = true;
                }
            }));
        }

        /// <summary>
        /// The profile is fetched only when the view reports that it has loaded, while the
        /// dashboard request was already started by the constructor.
        /// </summary>
        private void OnViewLoaded()
        {
            LoadCustomerProfile();
        }

        /// <summary>
        /// Each profile load resets the Temp* fields and CustomerBackUp, the baseline that
        /// membership validation checks. It also reloads classes and the image.
        /// </summary>
        private void LoadCustomerProfile()
        {
            IsBusy = true;
            // The OK reply is deserialized on the callback thread, and the resulting profile is
            // applied through the Dispatcher.
            POSApp.Data.Repository.POSDataAccess.GetCustomerProfileDetails(customerId, (xx =>
            {
                // After an unauthorized reply, execution falls through to the OK check below,
                // which cannot match, so the callback ends without further work.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<CustomerProfileResponseBody>(xx.Content);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The new empty instance is replaced on the next line. Only the server
                        // object is kept, with two change notifications raised.
                        CustomerProfileDetails = new POSApp.Data.DataModels.CRM.CustomerProfile();
                        CustomerProfileDetails = response.Record.Customer;
                        TempFirstName = CustomerProfileDetails.FirstName;
                        TempLastName = CustomerProfileDetails.LastName;
                        TempMobileNo = CustomerProfileDetails.MobileNo;
                        TempEmail = CustomerProfileDetails.Email;
                        TempDateOfBirth = CustomerProfileDetails.DateOfBirth;
                        MembershipIDGeneral = response.Record.Customer.MembershipId;
                        // A null gender leaves TempGender at whatever value it held before.
                        if (CustomerProfileDetails.Gender != null) { TempGender = CustomerProfileDetails.Gender.Trim(); }
                        // A customer with a membership ID cannot start another. The member and
                        // billing tabs open and the start button is hidden.
                        if (MembershipIDGeneral != null)
                        {
                            IsMembershipEnabled = false;
                            IsMemberTabEnable = true;
                            IsBillingTabEnable = true;
                            StartMembershipButtonVisibility = Visibility.Collapsed;
                        }
                        CustomerBackUp = new POSApp.Data.DataModels.CRM.CustomerProfile();
                        // Only the names, mobile, email and address are backed up, which are the
                        // fields that member-class validation checks.
                        CustomerBackUp.FirstName = CustomerProfileDetails.FirstName;
                        CustomerBackUp.LastName = CustomerProfileDetails.LastName;
                        CustomerBackUp.MobileNo = CustomerProfileDetails.MobileNo;
                        CustomerBackUp.Email = CustomerProfileDetails.Email;
                        // The address is copied into a new object, so edits to the live profile's
                        // address do not change the baseline.
                        CustomerBackUp.Address = new POSApp.Data.DataModels.CRM.Address() { FullAddress = CustomerProfileDetails.Address?.FullAddress };

                        // Classes load only after CustomerProfileDetails is set. Their reply may
                        // call GetMembershipProfile, whose 404 branch builds a membership from the
                        // profile fields.
                        LoadCustomerClasses();
                        SetCustomerImage();
                        IsBusy = false;
                    }));
                }
            }));
        }

        /// <summary>
        /// Reloads the profile after an address edit but restores the name, contact, birth date and
        /// gender that were captured before it. Unsaved general-tab edits survive the server
        /// refresh this way.
        /// </summary>
        private void LoadAfterEdit()
        {
            IsBusy = true;
            POSApp.Data.Repository.POSDataAccess.GetCustomerProfileDetails(customerId, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<CustomerProfileResponseBody>(xx.Content);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CustomerProfileDetails = new POSApp.Data.DataModels.CRM.CustomerProfile();
                        // The address and every other server field are kept from this reply. Only
                        // the fields restored below come from Temp*.
                        CustomerProfileDetails = response.Record.Customer;
                        CustomerProfileDetails.FirstName = TempFirstName;
                        CustomerProfileDetails.LastName = TempLastName;
                        CustomerProfileDetails.MobileNo = TempMobileNo;
                        CustomerProfileDetails.Email = TempEmail;
                        CustomerProfileDetails.DateOfBirth = TempDateOfBirth;
                        CustomerProfileDetails.Gender = TempGender;
                        // CustomerBackUp and the class lists are not refreshed here. Membership
                        // validation keeps checking the address captured at the last full profile
                        // load.
                        SetCustomerImage();
                        IsBusy = false;
                    }));
                }
            }));
        }

        private void SetCustomerImage()
        {
            // A non-empty Image must be an absolute URI, or the Uri constructor throws. With no
            // image, the bundled default picture is shown.
            if (!string.IsNullOrEmpty(CustomerProfileDetails.Image))
            {
                CustomerImage = new BitmapImage(new Uri(CustomerProfileDetails.Image));
            }
            else
            {
                CustomerImage = new BitmapImage(new Uri(@"pack://application:,,,/POSApp;component/Images/man-user(Blue).png"));
            }
        }

        /// <summary>
        /// The callback sets DashboardProfile off the UI thread, relying on WPF marshalling
        /// property-change notifications for scalar bindings. OnGeneralSave reads ProjectedRounds
        /// from it, so that save throws if the dashboard has not arrived.
        /// </summary>
        public void LoadCustomerProfileDashboard()
        {
            // The request goes out as soon as a constructor calls this. A non-OK reply, or a body
            // status other than 1, leaves DashboardProfile unchanged.
            POSApp.Data.Repository.POSDataAccess.GetCustomerProfileDashboardData(customerId, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var obj = JObject.Parse(xx.Content);
                    var id = long.Parse(obj.SelectToken("Status").Value<JValue>().ToString());
                    // Body status 1 is required on top of HTTP OK before the dashboard is
                    // replaced.
                    if (id == 1)
                    {
                        var response = JsonConvert.DeserializeObject<CustomersProfileDashboardResponse>(xx.Content);
                        DashboardProfile = response.Record;
                    }
                }
            }));
        }

        /// <summary>
        /// The outcome is decided by comparing the message text to "Success", not by the status
        /// code. The start button is re-enabled on both branches. IsBusy is cleared only on
        /// success.
        /// </summary>
        private void OnStartMembership()
        {
            IsStartMembership = false;
            IsBusy = true;
            // MembershipId carries MembershipIDGeneral's current value, together with customerId.
            POSApp.Data.Repository.POSDataAccess.CreateNewMembership(new
            {
                CustomerId = Convert.ToInt64(customerId),
                MembershipId = MembershipIDGeneral,
            }, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var obj = JObject.Parse(xx.Content);
                        ErrorMessage = obj.SelectToken("Message").Value<JValue>().ToString();
                        var id = long.Parse(obj.SelectToken("Status").Value<JValue>().ToString());
                        POSApp.Common.AlertManager.ShowAlert(ErrorMessage, null, 2000);

                        if (ErrorMessage == "Success")
                        {
                            IsBillingTabEnable = true;
                            IsMemberTabEnable = true;
                            StartMembershipButtonVisibility = Visibility.Collapsed;
                            // The reply is parsed as a customer profile, so CustomerProfileDetails
                            // becomes the server's copy with the new membership.
                            var response = JsonConvert.DeserializeObject<CustomerProfileResponseBody>(xx.Content);
                            CustomerProfileDetails = new POSApp.Data.DataModels.CRM.CustomerProfile();
                            CustomerProfileDetails = response.Record.Customer;
                            IsBusy = false;
                            IsStartMembership = true;
                            IsMembershipEnabled = false;
                        }
                        else
                        {
                            // For any other message the button is re-enabled and the tabs and
                            // start button stay as they were.
                            IsStartMembership = true;
                        }
                    }));
                }
            }));
        }

        /// <summary>
        /// The file is read into memory before the size check. The size is converted to megabytes
        /// while the limit is converted to kilobytes, and the two values are compared as returned.
        /// </summary>
        private void OnAddImage()
        {
            // The dialog filter limits the picker to jpg, jpeg and png files.
            var openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "Image Files | *.jpg; *.jpeg; *.png";

            if (openFileDialog.ShowDialog() == true)
            {
                FileStream fs = System.IO.File.OpenRead(openFileDialog.FileName);
                byte[] imageBytes = new byte[fs.Length];
                // A single Read call with the Int32 length, so files of 2 GB or more throw before
                // the size check.
                fs.Read(imageBytes, 0, Convert.ToInt32(fs.Length));
                var bannerImageSize = POSApp.Models.CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                var allowedImageSize = POSApp.Models.CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));

                if (bannerImageSize > allowedImageSize)
                {
                    fs.Close();
                    System.Windows.MessageBox.Show("File size must " + allowedImageSize.ToString() + " MB or below ");
                    return;
                }
                fs.Close();
                IsBusy = true;
                // SelectedCourse supplies the club for the upload, so a course must be selected.
                Record selectedClub = ApplicationData.Instance.SelectedCourse;
                if (selectedClub == null)
                {
                    // Without a selected course this returns with IsBusy left set.
                    return;
                }

                // The image goes up as raw bytes, together with the club ID and customer ID.
                POSApp.Data.Repository.POSDataAccess.AddCustomerPhoto(selectedClub.Club.ClubId, customerId, imageBytes, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The server's message is shown in a modal box for any OK reply,
                            // whatever its status.
                            var response = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                            MessageBox.Show(response.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                            // A status of 1 reloads the whole profile so the new image URI shows.
                            if (response.Status == 1)
                            {
                                LoadCustomerProfile();
                            }
                            IsBusy = false;
                        }));
                    }
                }));
            }
        }

        /// <summary>
        /// Returning on a null profile leaves the save button disabled.
        /// </summary>
        private void OnGeneralSave()
        {
            IsSaveEnable = false;

            if (CustomerProfileDetails == null)
            {
                return;
            }

            // An empty email is allowed. Anything entered has to pass the format check.
            if(!string.IsNullOrEmpty(CustomerProfileDetails.Email) && !CommonFunctions.IsEmailValid(CustomerProfileDetails.Email))
            {
                System.Windows.Forms.MessageBox.Show("Enter Valid Email");
                IsSaveEnable = true;
                return;
            }

            // The request sends the live edited profile fields, with ClubId taken from
            // SelectedCourse.Club.ClubId, so a course must be selected. Gender goes out as "M" or
            // "F" derived from IsMale, not as the profile's Gender string.
            POSApp.Data.Repository.POSDataAccess.UpdateCustomer(new
            {
                Id = CustomerProfileDetails.ID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                FirstName = CustomerProfileDetails.FirstName,
                LastName = CustomerProfileDetails.LastName,
                Email = CustomerProfileDetails.Email,
                Gender = CustomerProfileDetails.IsMale ? "M" : "F",
                MobileNo = CustomerProfileDetails.MobileNo,
                DateOfBirth = CustomerProfileDetails.DateOfBirth,
                Notes = CustomerProfileDetails.Notes,
                ProjectedRounds = DashboardProfile.ProjectedRounds
            }, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The message is shown for any parsed reply. The status only decides
                        // whether the success flag and AfterUpdate follow.
                        var obj = JObject.Parse(xx.Content);
                        ErrorMessage = obj.SelectToken("Message").Value<JValue>().ToString();
                        var id = long.Parse(obj.SelectToken("Status").Value<JValue>().ToString());
                        POSApp.Common.AlertManager.ShowAlert(ErrorMessage, null, 2000);
                        var response = JsonConvert.DeserializeObject<CustomerGeneralTabResponseBody>(xx.Content);
                        // UpdatedCustomer receives the server's record for any parsed reply, not
                        // only on status 1.
                        UpdatedCustomer = new POSApp.Data.DataModels.CRM.CustomerProfile();
                        UpdatedCustomer = response.Record;
                        IsSaveEnable = true;
                        // The button is re-enabled for any parsed reply. Only status 1 raises
                        // AfterUpdate for the owner.
                        if (id == 1)
                        {
                            IsGeneralSaveSuccess = true;
                            if (AfterUpdate != null)
                            {
                                AfterUpdate(null, null);
                                IsSaveEnable = true;
                            }
                        }
                    }));
                }
            }));
        }

        /// <summary>
        /// The popup is kept in a field so ViewModel_AfterSave can close it. Opening a second one
        /// replaces the reference.
        /// </summary>
        private void OnEditAddress()
        {
            // The popup receives the profile's Address object and the customer ID.
            customerEditAddressPopup = new POSApp.DialogWindows.Customers.CustomerEditAddressPopup(CustomerProfileDetails.Address, CustomerProfileDetails.ID);
            customerEditAddressPopup.Owner = System.Windows.Application.Current.MainWindow;
            // Subscribing before ShowDialog matters. ShowDialog blocks until the popup closes, and
            // the popup raises AfterSave while it is still open.
            customerEditAddressPopup.viewModel.AfterSave += ViewModel_AfterSave;
            customerEditAddressPopup.ShowDialog();
        }

        /// <summary>
        /// The handler stays subscribed to the popup's view model. A popup kept alive and saved
        /// again would call this twice.
        /// </summary>
        private void ViewModel_AfterSave(object sender, System.EventArgs e)
        {
            // Closing the stored popup ends the ShowDialog call in OnEditAddress.
            customerEditAddressPopup.Close();

            // Temp* must hold the pre-reload values before LoadAfterEdit, which writes them back
            // over the server copy.
            TempFirstName = CustomerProfileDetails.FirstName;
            TempLastName = CustomerProfileDetails.LastName;
            TempMobileNo = CustomerProfileDetails.MobileNo;
            TempEmail = CustomerProfileDetails.Email;
            TempDateOfBirth = CustomerProfileDetails.DateOfBirth;
            if (CustomerProfileDetails.Gender != null) { TempGender = CustomerProfileDetails.Gender.Trim(); }
            else
            {
                // Without a Gender string, IsMale is turned into "M" or "F" so that LoadAfterEdit
                // still restores a value.
                TempGender = CustomerProfileDetails.IsMale ? "M" : "F";
            }

            LoadAfterEdit();
        }


        public ICommand BillingSaveCommand { get; set; }

        private bool isPurchaseHistorySelected;
        public bool IsPurchaseHistorySelected
        {
            get { return isPurchaseHistorySelected; }
            set
            {
                isPurchaseHistorySelected = value;
                // Only selecting the tab resets the filter. Deselecting it leaves the current
                // results in place.
                if (isPurchaseHistorySelected == true)
                {
                    SelectedFilterOption = "All";
                }
                RaisePropertyChanged("IsPurchaseHistorySelected");
            }
        }

        /// <summary>
        /// The discount tab reuses the purchase-history filter. Selecting it resets
        /// SelectedFilterOption to "All", which leaves search mode and reloads orders from page 1.
        /// </summary>
        private bool isDiscountSelected;
        public bool IsDiscountSelected
        {
            get { return isDiscountSelected; }
            set
            {
                isDiscountSelected = value;
                if (isDiscountSelected == true)
                {
                    SelectedFilterOption = "All";
                }
                RaisePropertyChanged("IsDiscountSelected");
            }
        }

        /// <summary>
        /// Null between a page-1 reset and the first reply. Each reply creates the collection if
        /// needed and then appends its page.
        /// </summary>
        private ObservableCollection<CustomerOrder> customerOrders;
        public ObservableCollection<CustomerOrder> CustomerOrders
        {
            get { return customerOrders; }
            set { customerOrders = value; RaisePropertyChanged("CustomerOrders"); }
        }

        /// <summary>
        /// These labels must match the case labels in LoadSelectedView and
        /// LoadSelectedViewPlayingHistory exactly. A label outside those cases selects nothing and
        /// sends no request.
        /// </summary>
        public ObservableCollection<string> FilterOptions
        {
            get; set;
        }
        public ObservableCollection<string> PlayingHistoryFilterOptions
        {
            get; set;
        }
        private string selectedFilterOption;
        public string SelectedFilterOption
        {
            get
            {
                return selectedFilterOption;
            }

            set
            {
                selectedFilterOption = value;
                // Assigning a non-null value always leaves search mode and reloads from page 1,
                // even if the value has not changed. Null clears the selection without a request.
                if (SelectedFilterOption != null)
                {
                    IsSearchModePurchaseHistory = false;
                    LoadSelectedView();
                }
                RaisePropertyChanged("SelectedFilterOption");
            }
        }

        private string selectedFilterOptionPlayingHistory;
        public string SelectedFilterOptionPlayingHistory
        {
            get
            {
                return selectedFilterOptionPlayingHistory;
            }
            set
            {
                selectedFilterOptionPlayingHistory = value;
                // Unlike the purchase filter, this does not touch a search-mode flag. A date
                // search is simply replaced by the reloaded preset.
                if (SelectedFilterOptionPlayingHistory != null)
                {
                    LoadSelectedViewPlayingHistory();
                }
                RaisePropertyChanged("SelectedFilterOptionPlayingHistory");
            }
        }

        /// <summary>
        /// Set to true by OnSearch, after which GetNextPage repeats the date search instead of the
        /// preset. Any non-null assignment to SelectedFilterOption clears it.
        /// </summary>
        private bool isSearchModePurchaseHistory;
        public bool IsSearchModePurchaseHistory
        {
            get
            {
                return isSearchModePurchaseHistory;
            }
            set { isSearchModePurchaseHistory = value; RaisePropertyChanged("IsSearchModePurchaseHistory"); }
        }

        /// <summary>
        /// Shared by both history tabs. Each filter change overwrites it and passes it straight on,
        /// so it only reflects the last filter set on either tab.
        /// </summary>
        public ViewOptions ViewOption { get; set; }
        public ICommand ExcelExportAll { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ExcelExportAllPlayingHistory { get; set; }
        /// <summary>
        /// These are static, so they are shared across all popup instances. The last export sets
        /// which kind is active.
        /// </summary>
        public static bool IsPurchaseHistoryExcel { get; set; }
        public static bool IsPlayingHistoryExcel { get; set; }

        #region membership management
        /// <summary>
        /// Stored by name through GetPropertyValue and SetPropertyValue. It gates ClassNextHandler
        /// and whether a non-member class can be assigned. RemovedClassHandler sets it when the
        /// last member class is removed.
        /// </summary>
        public bool IsClassTabSelected
        {
            get { return this.GetPropertyValue<bool>("IsClassTabSelected"); }
            set { this.SetPropertyValue(value, "IsClassTabSelected"); }
        }

        /// <summary>
        /// This is computed with no setter. Both IsClassSaveEnable and IsMemberTabEnable raise its
        /// change notification, so keep that in place when touching either.
        /// </summary>
        public bool IsMemberSaveEnable
        {
            get { return IsClassSaveEnable && IsMemberTabEnable; }
        }

        /// <summary>
        /// The four class collections split the GetCustomerClasses records by IsActive and
        /// IsMember. The assign and remove handlers move items between them and then replace the
        /// target collection with a sorted copy, so a bound view gets a new list after each move.
        /// </summary>
        public ObservableCollection<CustomerClassTypeModel> AssignedCustomerClasses
        {
            get { return this.GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>("AssignedCustomerClasses"); }
            set { this.SetPropertyValue(value, "AssignedCustomerClasses"); }
        }

        /// <summary>
        /// The Select* properties are plain auto-properties without change notification. The view
        /// writes the current selection into them and the handlers only read it.
        /// </summary>
        public CustomerClassTypeModel SelectAssignedClass { get; set; }

        public ObservableCollection<CustomerClassTypeModel> AvailableCustomerClasses
        {
            get { return this.GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>("AvailableCustomerClasses"); }
            set { this.SetPropertyValue(value, "AvailableCustomerClasses"); }
        }

        public CustomerClassTypeModel SelectRemovedClass { get; set; }

        public ObservableCollection<CustomerClassTypeModel> AssignedMemberClasses
        {
            get { return this.GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>("AssignedMemberClasses"); }
            set { this.SetPropertyValue(value, "AssignedMemberClasses"); }
        }

        public CustomerClassTypeModel SelectAssignedMemberClass { get; set; }

        public ObservableCollection<CustomerClassTypeModel> AvailableMemberClasses
        {
            get { return this.GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>("AvailableMemberClasses"); }
            set { this.SetPropertyValue(value, "AvailableMemberClasses"); }
        }

        public CustomerClassTypeModel SelectRemovedMemberClass { get; set; }

        /// <summary>
        /// Filled once by either argument-taking constructor from the club settings. It is null on
        /// an instance built with the parameterless constructor.
        /// </summary>
        public MembershipValidation MembershipValidationInfo { get; set; }

        /// <summary>
        /// Moves from the class tab to the member tab. Setting IsMemberTabSelected may start the
        /// membership fetch.
        /// </summary>
        private void ClassNextHandler()
        {
            if (IsClassTabSelected)
            {
                IsMemberTabSelected = true;
            }
        }

        private void AssignedClassHandler()
        {
            // The customer-class selection wins over the member-class selection when both are set.
            // Clear one before relying on the other.
            var selectedClass = this.SelectAssignedClass ?? this.SelectAssignedMemberClass;
            // With nothing selected on either side, the handler does nothing.
            if (selectedClass != null)
            {
                // IsActive is set before validation runs. A failed check returns with the item
                // already flagged active even though it stays in the available list.
                selectedClass.IsActive = true;
                if (selectedClass.IsMember)
                {
                    // Validation reads CustomerBackUp, the snapshot taken at profile load, not the
                    // live edited fields. Unsaved edits on the general tab do not satisfy these
                    // checks.
                    if (string.IsNullOrWhiteSpace(CustomerBackUp.FirstName))
                    {
                        HandleResponseMessage("First name is mandatory.");
                        return;
                    }
                    // The first name is always required. The other fields are required only when
                    // the matching club setting copied into MembershipValidationInfo is on.
                    if (MembershipValidationInfo.IsLastName && string.IsNullOrWhiteSpace(CustomerBackUp.LastName))
                    {
                        HandleResponseMessage("Last name is mandatory.");
                        return;
                    }
                    if (MembershipValidationInfo.IsEmailId && string.IsNullOrWhiteSpace(CustomerBackUp.Email))
                    {
                        HandleResponseMessage("Email id is mandatory.");
                        return;
                    }
                    if (MembershipValidationInfo.IsMobileNo && string.IsNullOrWhiteSpace(CustomerBackUp.MobileNo))
                    {
                        HandleResponseMessage("Mobile number is mandatory.");
                        return;
                    }
                    if (MembershipValidationInfo.IsAddress)
                    {
                        if (CustomerBackUp.Address == null || string.IsNullOrWhiteSpace(CustomerBackUp.Address.FullAddress))
                        {
                            HandleResponseMessage("Address is mandatory.");
                            return;
                        }
                    }

                    // This call fires only when a membership is already loaded, so it re-fetches
                    // and replaces it. When CourseMemberShip is null, switching to the member tab
                    // below triggers the first fetch instead.
                    if (this.CourseMemberShip != null)
                    {
                        GetMembershipProfile();
                    }
                    IsMemberTabEnable = true;
                    AssignedMemberClasses.Add(selectedClass);
                    AvailableMemberClasses.Remove(selectedClass);
                    // Replacing the collection after Add and Remove re-sorts it by name and raises
                    // a change for the whole list.
                    AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>(AssignedMemberClasses.OrderBy(c => c.ClassTypeName));
                    // Once a member class is assigned, member classes are dropped from the
                    // customer-side available list. RemovedClassHandler puts them back when the
                    // last one is removed.
                    AvailableCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(AvailableCustomerClasses.Where(c => !c.IsMember).OrderBy(c => c.ClassTypeName));
                    // Setting this to true runs the IsMemberTabSelected setter, which loads the
                    // membership if none is held and sets sub-account visibility.
                    IsMemberTabSelected = true;
                }
                else if(IsClassTabSelected)
                {
                    // A non-member class moves only while the class tab is selected. On any other
                    // tab it is flagged active but stays where it was.
                    AssignedCustomerClasses.Add(selectedClass);
                    AvailableCustomerClasses.Remove(selectedClass);
                    AssignedCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(AssignedCustomerClasses.OrderBy(c => c.ClassTypeName));
                };
            }
        }

        /// <summary>
        /// The customer-side removal selection wins over the member-side one, in the same way
        /// AssignedClassHandler picks its selection.
        /// </summary>
        private void RemovedClassHandler()
        {
            var selectedClass = this.SelectRemovedClass ?? this.SelectRemovedMemberClass;
            if (selectedClass != null)
            {
                if (selectedClass.IsMember)
                {

                    // Member classes are removed only from the member tab. Elsewhere the click on
                    // a member class does nothing.
                    if(this.IsMemberTabSelected)
                    {
                        // While the membership status is "A", the last member class cannot be
                        // removed. GetMembershipProfile forces "A" on every loaded membership, so
                        // this check always applies once one is loaded.
                        if (AssignedMemberClasses.Count == 1 && (this.CourseMemberShip).Status == "A")
                        {
                            HandleResponseMessage("It must include one member class assigned at least.");
                            return;
                        }

                        // IsActive is cleared so the class is saved as inactive.
                        // OnMemberSaveHandler sends every class, assigned and available alike.
                        selectedClass.IsActive = false;
                        AvailableMemberClasses.Add(selectedClass);
                        // With two assigned member classes, one removal leaves one and the
                        // membership stays. With one left and a status other than "A", the list
                        // empties and the block below runs.
                        AssignedMemberClasses.Remove(selectedClass);
                        AvailableMemberClasses = new ObservableCollection<CustomerClassTypeModel>(AvailableMemberClasses.OrderBy(c => c.ClassTypeName));

                        // Removing the last member class undoes membership mode. Member classes
                        // return to the customer-side list, the view moves to the class tab, and
                        // the membership is dropped. OnMemberSaveHandler then treats the empty
                        // assigned list as a delete.
                        if (AssignedMemberClasses.Count == 0)
                        {
                            AvailableCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(AvailableCustomerClasses.Union(AvailableMemberClasses).OrderBy(c => c.ClassTypeName));

                            IsClassTabSelected = true;
                            CourseMemberShip = null;
                            IsMemberTabEnable = false;
                        }
                    }



                }
                else
                {
                    // Non-member classes can be removed from any tab. They go back to the
                    // available customer list, sorted by name.
                    selectedClass.IsActive = false;
                    AvailableCustomerClasses.Add(selectedClass);
                    AssignedCustomerClasses.Remove(selectedClass);
                    AvailableCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(AvailableCustomerClasses.OrderBy(c => c.ClassTypeName));
                };
            }
        }

        public void LoadCustomerClasses()
        {

            // Classes are fetched by the selected course's ID, while the membership and photo
            // calls use SelectedCourse.Club.ClubId. Keep the two separate when changing either
            // one.
            var clubId = ApplicationData.Instance.SelectedCourse.ID;
            // This callback touches the class collections without going through the Dispatcher,
            // unlike the other handlers here. Any new UI work added in it has to be marshalled
            // explicitly.
            POSApp.Data.Repository.POSDataAccess.GetCustomerClasses(customerId, clubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Classes are read only from an OK reply with body status 1. Anything else
                    // leaves all four lists as they were.
                    var obj = JsonConvert.DeserializeObject<CustomerClassResponse>(xx.Content);
                    if (obj.Status == 1)
                    {
                        // set customer classes
                        AvailableMemberClasses = new ObservableCollection<CustomerClassTypeModel>(obj.Record.Where(m => !m.IsActive && m.IsMember).OrderBy(m => m.ClassTypeName));
                        AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>(obj.Record.Where(m => m.IsActive && m.IsMember).OrderBy(m => m.ClassTypeName));
                        // The customer and member lists are split only once at least one member
                        // class is active. Otherwise every class, member or not, lands in the
                        // customer lists and the member tab is disabled.
                        if (AssignedMemberClasses.Count > 0)
                        {
                            AvailableCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(obj.Record.Where(c => !c.IsActive && !c.IsMember).OrderBy(c => c.ClassTypeName));
                            AssignedCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(obj.Record.Where(c => c.IsActive && !c.IsMember).OrderBy(c => c.ClassTypeName));
                            // An active member class means a membership should exist, so it is
                            // fetched here as well as on tab visits.
                            GetMembershipProfile();
                            IsMemberTabEnable = true;

                        }
                        else
                        {
                            // With no active member class, member classes also show among the
                            // available customer classes. AssignedClassHandler reads IsMember on
                            // the picked item to route it to the membership path.
                            AvailableCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(obj.Record.Where(c => !c.IsActive).OrderBy(c => c.ClassTypeName));
                            AssignedCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(obj.Record.Where(c => c.IsActive).OrderBy(c => c.ClassTypeName));
                            IsMemberTabEnable = false;
                        }
                    }
                }
            });

        }

        /// <summary>
        /// Sets CourseMemberShip from the server. Status 1 is an existing membership with its
        /// group. Status 403 is a membership record without sub-account rights. Status 404 means no
        /// membership, so a new one is prefilled from the customer profile. Each of these three
        /// resets Status to "A" and SinceDate to today.
        /// </summary>
        public void GetMembershipProfile()
        {
            // The membership is looked up by customer ID and SelectedCourse.Club.ClubId.
            POSApp.Data.Repository.POSDataAccess.GetMembershipDetails((long)customerId, ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.CRM.Response>(xx.Content);

                        memberErrorMessage = response.Message;
                        // The branch is chosen by the Status field in the body, not by the HTTP
                        // status code.
                        switch (response.Status)
                        {
                            case 1:
                                CourseMemberShip = response.Record.CourseMemberShip;
                                // PopulateRecord dereferences CourseMemberShip, so it must run
                                // after the assignment above. It also returns early when there is
                                // no group.
                                PopulateRecord();
                                if (CourseMemberShip != null)
                                {
                                    // The sub-account section is shown only when this membership
                                    // is its group's primary.
                                    if (CourseMemberShip.MembershipGroup?.PrimaryMembershipId == CourseMemberShip.MembershipId)
                                    {
                                        IsSubAccountSectionVisible = Visibility.Visible;
                                    }
                                    else
                                    {
                                        IsSubAccountSectionVisible = Visibility.Collapsed;
                                    }
                                }
                                // A null membership in a status-1 reply throws here, because this
                                // line sits outside the null check above.
                                CourseMemberShip.Status = "A";
                                CourseMemberShip.SinceDate = DateTime.Today;
                                break;
                            case 403:
                                // 403 keeps the server's membership but hides the sub-account
                                // section and skips the group lookup that status 1 runs.
                                CourseMemberShip = response.Record.CourseMemberShip;
                                IsSubAccountSectionVisible = Visibility.Collapsed;
                                CourseMemberShip.Status = "A";
                                CourseMemberShip.SinceDate = DateTime.Today;
                                break;
                            case 404:
                                // The new membership copies the profile's names, contact details
                                // and address. ClubId falls back to the course ID: ClubId 12 is
                                // used as it is, a null ClubId with CourseId 7 gives 7, and both
                                // null give 0.
                                CourseMemberShip = new POSApp.Data.DataModels.CRM.CustomerCourseMemberShip
                                {
                                    FirstName = CustomerProfileDetails.FirstName,
                                    LastName = CustomerProfileDetails.LastName,
                                    Email = CustomerProfileDetails.Email,
                                    Mobile = CustomerProfileDetails.MobileNo,
                                    Address = CustomerProfileDetails.Address?.FullAddress,
                                    ClubId = CustomerProfileDetails.ClubId ?? CustomerProfileDetails.CourseId.GetValueOrDefault()
                                };
                                IsSubAccountSectionVisible = Visibility.Collapsed;
                                CourseMemberShip.Status = "A";
                                CourseMemberShip.SinceDate = DateTime.Today;
                                break;
                            default:
                                // Any other status leaves CourseMemberShip unchanged and only
                                // shows the server message.
                                System.Windows.MessageBox.Show(memberErrorMessage, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                                break;
                        }

                    }));
                }
            }));
        }



        private void OnAddSubMemberAccount()
        {
            // The first name is checked before a membership exists. Without a membership, the
            // inputs are cleared and ErrorMessage is shown, which holds whatever the last save or
            // membership call left in it.
            if (string.IsNullOrEmpty(FirstName))
            {
                System.Windows.MessageBox.Show("First Name is mandatory!", "Fennotra Synergy", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (CourseMemberShip != null)
            {
                IsBusy = true;

                // An empty or blank email is sent as null rather than "". A non-empty email must
                // pass format validation.
                var email = EmailId?.Trim();
                if (string.IsNullOrEmpty(email))
                {
                    email = null;
                }
                else if (!CommonFunctions.IsEmailValid(email))
                {
                    System.Windows.Forms.MessageBox.Show("Enter Valid Email");
                    IsBusy = false;
                    return;
                }

                // FirstName is trimmed and EmailId normalised above, but LastName is sent exactly
                // as entered. MembershipGroupId ties the new account to this membership's group.
                POSApp.Data.Repository.POSDataAccess.AddSubAccountDetails(new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    CustomerId = customerId,
                    FirstName = FirstName.Trim(),
                    LastName = LastName,
                    Email = email,
                    MembershipGroupId = CourseMemberShip.MembershipGroupId
                }, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            var obj = JObject.Parse(xx.Content);
                            var id = long.Parse(obj.SelectToken("Status").Value<JValue>().ToString());
                            POSApp.Common.AlertManager.ShowAlert(obj.SelectToken("Message").Value<JValue>().ToString(), null, 2000);
                            // The inputs are cleared on any OK reply, even when the server rejects
                            // the sub-account.
                            FirstName = string.Empty;
                            LastName = string.Empty;
                            EmailId = string.Empty;
                            if (id == 1)
                            {
                                IsSuccess = true;
                                // A successful add reloads the group list so that the new
                                // sub-account appears.
                                PopulateRecord();
                            }

                        }));
                    }
                }));
            }
            else
            {
                System.Windows.MessageBox.Show(ErrorMessage);
                FirstName = string.Empty;
                LastName = string.Empty;
                EmailId = string.Empty;
            }
        }

        /// <summary>
        /// Loads the group's member accounts filtered by the "SubAccount" role. A membership
        /// without a group issues no request, and IsBusy stays true in that case.
        /// </summary>
        public void PopulateRecord()
        {
            IsBusy = true;
            if (CourseMemberShip.MembershipGroupId != null)
            {
                // The group ID and the fixed role are the only filters sent.
                POSApp.Data.Repository.POSDataAccess.GetMembershipGroupDetail(CourseMemberShip.MembershipGroupId, membershipGroupRole, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            var response = JsonConvert.DeserializeObject<SubAccountMembershipsListingResponseBody>(xx.Content);
                            // MembershipList and CourseMemberShipList point to the same
                            // collection, so removing a sub-account from one removes it from both.
                            MembershipList = new ObservableCollection<CourseMemberShip>(response.Record.MembershipGroup.CourseMembers);
                            CourseMemberShipList = MembershipList;

                            var obj = JObject.Parse(xx.Content);
                            var id = long.Parse(obj.SelectToken("Status").Value<JValue>().ToString());
                            var message = obj.SelectToken("Message").Value<JValue>().ToString();
                        }));
                    }
                }));
            }
        }

        /// <summary>
        /// Saves every class (assigned and available) plus the membership in a single request. When
        /// no member class is assigned, IsDelete is sent so the server removes the membership.
        /// </summary>
        private void OnMemberSaveHandler()
        {
            // Validations
            var isDelete = AssignedMemberClasses.Count == 0;

            // The membership ID is required only when the membership is being kept, not when it is
            // being deleted.
            if (!isDelete && this.CourseMemberShip != null && string.IsNullOrWhiteSpace(this.CourseMemberShip.MembershipId))
            {
                AlertManager.ShowAlert("Membership Id is mandatory");
                return;
            }

            if(this.CourseMemberShip != null)
            {
                // Equal dates fail too: the expiry must be strictly after the since date. With a
                // null on either side the comparison is false and the check passes.
                if (this.CourseMemberShip.ExpiryDate <= this.CourseMemberShip.SinceDate)
                {
                    this.HandleResponseMessage("Member ExpirtyDate should be greater than Member SinceDate");
                    return;
                }
            }

            if (this.CourseMemberShip != null)
            {
                if (string.IsNullOrWhiteSpace(this.CourseMemberShip.FirstName))
                {
                    HandleResponseMessage("Membership first name is mandatory.");
                    return;
                }
                else if (MembershipValidationInfo.IsLastName && string.IsNullOrWhiteSpace(this.CourseMemberShip.LastName))
                {
                    HandleResponseMessage("Membership last name is mandatory.");
                    return;
                }
                else if (MembershipValidationInfo.IsEmailId && string.IsNullOrWhiteSpace(this.CourseMemberShip.Email))
                {
                    HandleResponseMessage("Membership email id is mandatory.");
                    return;
                }
                else if (!string.IsNullOrWhiteSpace(this.CourseMemberShip.Email) && !CommonFunctions.IsEmailValid(this.CourseMemberShip.Email))
                {
                    HandleResponseMessage("Membership email id is invalid.");
                    return;
                }
                else if (MembershipValidationInfo.IsMobileNo && string.IsNullOrWhiteSpace(this.CourseMemberShip.Mobile))
                {
                    HandleResponseMessage("Membership mobile number is mandatory.");
                    return;
                }
                else if (MembershipValidationInfo.IsAddress && string.IsNullOrWhiteSpace(this.CourseMemberShip.Address))
                {
                    HandleResponseMessage("Membership address is mandatory.");
                    return;
                }
            }

            // The save button stays disabled until the callback runs. A non-OK reply re-enables it
            // without any alert.
            IsClassSaveEnable = false;
            if (this.CourseMemberShip != null)
            {
                // The customer ID is written onto the membership object itself before the object
                // is sent.
                this.CourseMemberShip.CustomerId = customerId;
            }
            var modifiedBy = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id);

            // Union removes duplicates by reference, so a class present in two lists is sent once.
            // UpdateCustomerClassModifyBy is lazy, so stamping happens when the request body is
            // serialized.
            var updatedCustomerClasses = this.UpdateCustomerClassModifyBy(this.AssignedCustomerClasses.Union(this.AvailableCustomerClasses).Union(this.AssignedMemberClasses).Union(this.AvailableMemberClasses));

            // Zero, not null, is sent when the club does not tie employees to orders.
            long? modifiedEmpId = 0;
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.AssociateEmpToOrders))
            {
                // This uses Convert.ToInt32, so a user ID above Int32.MaxValue throws here even
                // though the target is long.
                modifiedEmpId = Convert.ToInt32(ApplicationData.Instance.CurrentUser.Id);
            }

            // One request carries the full class set, the delete flag, the membership object and
            // the employee ID.
            POSApp.Data.Repository.POSDataAccess.UpdateCustomerClasses(new
            {
                CustomerId = this.customerId,
                CustomerClasses = updatedCustomerClasses,
                IsDelete = isDelete,
                Membership = this.CourseMemberShip,
                ModifiedEmpId = modifiedEmpId

            },
            class_xx =>
            {
                // IsSuccess, IsClassSaveEnable and the alert are set from the request callback
                // thread. Only AfterUpdate is marshalled to the Dispatcher.
                if (class_xx.StatusCode == HttpStatusCode.OK)
                {
                    BaseResponseBody response = JsonConvert.DeserializeObject<ObjectResponseBody>(class_xx.Content);
                    if (response.Status == 1)
                    {
                        // After a delete, IsSuccess stays unset while AfterUpdate still fires, so
                        // listeners can tell a removal apart from a save.
                        if (!isDelete)
                        {
                            IsSuccess = true;
                        }
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (AfterUpdate != null)
                            {
                                AfterUpdate(null, null);
                            }
                        }));
                    }
                    // The server message is shown for every OK reply, whether the save succeeded
                    // or not.
                    AlertManager.ShowAlert(response.Message);
                }
                IsClassSaveEnable = true;
            }
            );
        }

        /// <summary>
        /// Stamps audit fields as items are enumerated. A class with CreatedBy 0 is treated as new
        /// and gets its creation fields. Every class gets ModifiedBy and ModifiedDate in UTC.
        /// Enumerating the result twice stamps twice.
        /// </summary>
        private IEnumerable<CustomerClassTypeModel> UpdateCustomerClassModifyBy(IEnumerable<CustomerClassTypeModel> customerClasses)
        {
            // The user ID is read once per enumeration, so every class in one pass gets the same
            // ModifiedBy. DateTime.UtcNow is read per item, so timestamps within one pass can
            // differ slightly.
            var userId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id);
            foreach (var cc in customerClasses)
            {
                // CreatedBy 0 marks a class that was never saved; only those receive creation
                // fields.
                if (cc.CreatedBy == 0)
                {
                    cc.CreatedBy = userId;
                    cc.CreatedDate = DateTime.UtcNow;
                }
                cc.ModifiedBy = userId;
                cc.ModifiedDate = DateTime.UtcNow;
                yield return cc;
            }
        }

        private void SaveMembership()
        {
            POSApp.Data.Repository.POSDataAccess.EditMembership(new
            {
                Id = CourseMemberShip.Id,
                ClubId = CourseMemberShip.ClubId,
                CustomerId = customerId,
                FirstName = CourseMemberShip.FirstName,
                LastName = CourseMemberShip.LastName,
                Email = courseMemberShip.Email,
                MembershipId = CourseMemberShip.MembershipId,
            }, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var obj = JObject.Parse(xx.Content);
                        ErrorMessage = obj.SelectToken("Message").Value<JValue>().ToString();
                        var id = long.Parse(obj.SelectToken("Status").Value<JValue>().ToString());
                        POSApp.Common.AlertManager.ShowAlert(ErrorMessage, null, 2000);
                        if (id == 1)
                        {
                            IsSuccess = true;
                            if (AfterUpdate != null)
                            {
                                AfterUpdate(null, null);
                            }
                        }
                    }));
                }
            }));


        }

        private void DeleteMembership()
        {
            POSApp.Data.Repository.DataAccess.DeleteMembership(new Membership
            {
                ID = CourseMemberShip.Id,
                UserId = POSApp.Data.Repository.DataAccess.GetLoggedInUser().Id
            }, (x =>
            {
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                    if (response.Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            CourseMemberShip = null;
                        }));
                    }
                    else
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Error: " + response.Message);
                    }
                }
            }));
        }

        /// <summary>
        /// Opens the same address popup as OnEditAddress but adds no AfterSave handler, so neither
        /// the profile nor the Temp* fields are refreshed afterwards.
        /// </summary>
        private void OnEditMemberAddress()
        {
            var customerEditAddressPopup = new CustomerEditAddressPopup(CustomerProfileDetails.Address, CustomerProfileDetails.ID);
            customerEditAddressPopup.Owner = System.Windows.Application.Current.MainWindow;
            customerEditAddressPopup.ShowDialog();
        }



        /// <summary>
        /// The Id and CustomerId sent to the server come from the command parameter, the same row
        /// that is removed locally.
        /// </summary>
        private void OnSubAccountDelete(object obj)
        {
            var membership = obj as POSApp.Data.DataModels.Settings.CourseMemberShip;
            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to delete Sub Account ?", "Fenvoria", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                IsBusy = true;
                // ModifiedBy comes from DataAccess.GetLoggedInUser, not from the ApplicationData
                // current user that the class save uses.
                POSApp.Data.Repository.DataAccess.DeleteSubAccountMembership(new
                {
                    Id = membership.ID,
                    CustomerId = membership.CustomerId,
                    ModifiedBy = POSApp.Data.Repository.DataAccess.GetLoggedInUser().Id
                }, async x =>
                {
                    // IsBusy is cleared first, from the callback, before the reply is judged.
                    IsBusy = false;
                    BaseResponseBody response = null;
                    // A 404 is reported as a failed delete. Any other status code has its body
                    // parsed, so a non-JSON error body throws.
                    if (x.StatusCode == HttpStatusCode.NotFound)
                    {
                        response = null;
                    }
                    else
                    {
                        response = JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                    }

                    if (response == null)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("Failed to Delete Membership. Try again later.");
                            IsBusy = false;
                        }));

                        return;
                    }

                    // Status 0 counts as success only when the message is exactly "success". Any
                    // other status is treated as success here.
                    if (response.Status == 0 && response.Message != "success")
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("Error: " + response.Message);
                            IsBusy = false;
                        }));
                        return;
                    }

                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // MembershipList is the same collection as CourseMemberShipList, so the
                        // row leaves both.
                        this.MembershipList.Remove(membership);
                        POSApp.Common.AlertManager.ShowAlert("User Deleted Successfully!", "Fenvoria", 2000);
                        IsBusy = false;
                    }));


                    // The body is parsed again after the row has been removed. IsSuccess and
                    // AfterUpdate are raised off the UI thread.
                    var result = JObject.Parse(x.Content);
                    var id = long.Parse(result.SelectToken("Status").Value<JValue>().ToString());
                    if (id == 1)
                    {
                        IsSuccess = true;
                        if (AfterUpdate != null)
                        {
                            AfterUpdate(null, null);
                        }
                    }


                });
            }
        }



        /// <summary>
        /// Loads recurring items on every visit to the billing tab. An empty CourseMembershipId
        /// asks for ID 0. A non-numeric one throws in Convert.ToInt64.
        /// </summary>
        public void GetMembershipRecurringBillingItems()
        {
            // For example, CourseMembershipId "42" requests the items for 42, while a null or
            // empty value requests 0.
            long courseMemId = 0;
            if (!string.IsNullOrEmpty(CustomerProfileDetails.CourseMembershipId))
            {
                courseMemId = Convert.ToInt64(CustomerProfileDetails.CourseMembershipId);
            }

            POSApp.Data.Repository.POSDataAccess.GetMembershipRecurringBillingItems(courseMemId, null,
            xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Each OK reply is deserialized whatever its body status; only a non-null
                    // Record changes the list.
                    var response = JsonConvert.DeserializeObject<RecurringBillingListResponseBody>(xx.Content);
                    // Bind the property
                    if (response.Record != null)
                    {
                        // The whole collection is replaced, so any rows still in edit mode are
                        // lost. A null Record leaves the old list in place.
                        RepeatBillingItems = new ObservableCollection<RecurringBillingResponse>(response.Record.RecurringBillingItems);
                    }

                }
            });
        }

        private void OnBillingSave()
        {

        }

        private void OnClearPurchaseHistorySearch()
        {
            // Assigning "All" reloads page 1 even when "All" is already selected.
            IsSearchModePurchaseHistory = false;
            SelectedFilterOption = "All";
        }
        #region  Purchase History 
        /// <summary>
        /// Both history tabs get the same five labels, each in its own collection.
        /// </summary>
        private void LoadFilterOptions()
        {
            FilterOptions = new ObservableCollection<string>();
            FilterOptions.Add("All");
            FilterOptions.Add("Day");
            FilterOptions.Add("Week");
            FilterOptions.Add("Month");
            FilterOptions.Add("Year");

            // Playing History
            PlayingHistoryFilterOptions = new ObservableCollection<string>();
            PlayingHistoryFilterOptions.Add("All");
            PlayingHistoryFilterOptions.Add("Day");
            PlayingHistoryFilterOptions.Add("Week");
            PlayingHistoryFilterOptions.Add("Month");
            PlayingHistoryFilterOptions.Add("Year");
        }
        /// <summary>
        /// Each label maps to a ViewOptions value, turns IsBusy on, resets to page 1 and loads. For
        /// example, "Week" becomes WeekView, whose range is today minus six days through today.
        /// </summary>
        private void LoadSelectedView()
        {
            switch (SelectedFilterOption)
            {
                case "All":
                    ViewOption = ViewOptions.All;
                    IsBusy = true;
                    CurrentPage = 1;
                    LoadPurchaseHistoryData(ViewOption);
                    break;
                case "Day":
                    ViewOption = ViewOptions.DayView;
                    IsBusy = true;
                    CurrentPage = 1;
                    LoadPurchaseHistoryData(ViewOption);
                    break;
                case "Week":
                    ViewOption = ViewOptions.WeekView;
                    IsBusy = true;
                    CurrentPage = 1;
                    LoadPurchaseHistoryData(ViewOption);
                    break;
                case "Month":
                    ViewOption = ViewOptions.MonthView;
                    IsBusy = true;
                    CurrentPage = 1;
                    LoadPurchaseHistoryData(ViewOption);
                    break;
                case "Year":
                    ViewOption = ViewOptions.YearView;
                    IsBusy = true;
                    CurrentPage = 1;
                    LoadPurchaseHistoryData(ViewOption);
                    break;
            }
        }

        /// <summary>
        /// Same mapping as LoadSelectedView. It resets the playing-history page and replaces that
        /// tab's rows instead of appending.
        /// </summary>
        private void LoadSelectedViewPlayingHistory()
        {
            switch (SelectedFilterOptionPlayingHistory)
            {
                case "All":
                    ViewOption = ViewOptions.All;
                    IsBusy = true;
                    CurrentPagePlayingHistory = 1;
                    PopulatePlayingHistory(ViewOption);
                    break;
                case "Day":
                    ViewOption = ViewOptions.DayView;
                    IsBusy = true;
                    CurrentPagePlayingHistory = 1;
                    PopulatePlayingHistory(ViewOption);
                    break;
                case "Week":
                    ViewOption = ViewOptions.WeekView;
                    IsBusy = true;
                    CurrentPagePlayingHistory = 1;
                    PopulatePlayingHistory(ViewOption);
                    break;
                case "Month":
                    ViewOption = ViewOptions.MonthView;
                    IsBusy = true;
                    CurrentPagePlayingHistory = 1;
                    PopulatePlayingHistory(ViewOption);
                    break;
                case "Year":
                    ViewOption = ViewOptions.YearView;
                    IsBusy = true;
                    CurrentPagePlayingHistory = 1;
                    PopulatePlayingHistory(ViewOption);
                    break;
            }
        }

        /// <summary>
        /// A filter reload starts at page 1 and clears the list. Later pages are appended to it.
        /// Page size is 50 and must match GetNextPage's paging.
        /// </summary>
        public void LoadPurchaseHistoryData(ViewOptions viewType)
        {
            if (CurrentPage == 1)
            {
                CustomerOrders = null;
                ShouldScrollToTop = true;
            }

            // "All" sends no date range. SetStartEndDates still sets today's dates so the export
            // has values.
            if (viewType.ToString() == "All")
            {
                SetStartEndDates(viewType);
                // Orders are filtered by SelectedCourse.ID, with page size 50 and no dates.
                POSApp.Data.Repository.POSDataAccess.FindCustomerOrders(new { ClubId = ApplicationData.Instance.SelectedCourse.ID, CustomerId = customerId, Page = CurrentPage,PageSize=50 }, (xx =>
                {
                    // IsBusy is set to true again when the reply arrives. Only an OK reply clears
                    // it, so a 401 or error leaves the busy indicator on.
                    IsBusy = true;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<CustomerOrderResponseBody>(xx.Content);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (CustomerOrders == null)
                            {
                                CustomerOrders = new ObservableCollection<CustomerOrder>();
                            }
                            // AddRange appends this page to the rows already shown.
                            CustomerOrders.AddRange(response.Record.ToList());
                            // The server's page number replaces the local one, so the next
                            // GetNextPage continues from the page actually served.
                            CurrentPage = response.Page;
                            TotalPages = response.TotalPages;
                            IsBusy = false;
                        }));
                    }
                }));
            }
            else
            {
                SetStartEndDates(viewType);
                // Every other preset, and ViewOptions.None during paging, sends fromDate and
                // toDate as yyyy-MM-dd strings.
                POSApp.Data.Repository.POSDataAccess.FindCustomerOrders(new { ClubId = ApplicationData.Instance.SelectedCourse.ID, FromDate = fromDate, ToDate = toDate, CustomerId = customerId, Page = CurrentPage,PageSize=50 }, (xx =>
                {
                    IsBusy = true;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<CustomerOrderResponseBody>(xx.Content);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (CustomerOrders == null)
                            {
                                CustomerOrders = new ObservableCollection<CustomerOrder>();
                            }
                            CustomerOrders.AddRange(response.Record.ToList());
                            CurrentPage = response.Page;
                            TotalPages = response.TotalPages;
                            IsBusy = false;
                        }));
                    }
                }));
            }
        }
        /// <summary>
        /// Same presets as SetStartEndDates, except "All" sets empty strings instead of today's
        /// date.
        /// </summary>
        private void SetStartEndDatesPlayingHistory(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.All:
                    StartDatePlayingHistory = null;
                    EndDatePlayingHistory = null;
                    fromDatePlayingHistory = "";
                    toDatePlayingHistory = "";
                    break;
                case ViewOptions.DayView:
                    StartDatePlayingHistory = DateTime.Now;
                    EndDatePlayingHistory = DateTime.Now;
                    fromDatePlayingHistory = DateTime.Now.ToString("yyyy-MM-dd");
                    toDatePlayingHistory = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.WeekView:
                    StartDatePlayingHistory = DateTime.Now.AddDays(-6);
                    EndDatePlayingHistory = DateTime.Now;
                    toDatePlayingHistory = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDatePlayingHistory = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.MonthView:
                    StartDatePlayingHistory = DateTime.Now.AddDays(-30);
                    EndDatePlayingHistory = DateTime.Now;
                    toDatePlayingHistory = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDatePlayingHistory = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.YearView:
                    StartDatePlayingHistory = DateTime.Now.AddDays(-364);
                    EndDatePlayingHistory = DateTime.Now;
                    toDatePlayingHistory = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDatePlayingHistory = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.None:
                    break;
                default:
                    StartDatePlayingHistory = DateTime.Now;
                    EndDatePlayingHistory = DateTime.Now;
                    fromDatePlayingHistory = DateTime.Now.ToString("yyyy-MM-dd");
                    toDatePlayingHistory = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
            }
        }
        /// <summary>
        /// Derives both the pickers and the yyyy-MM-dd strings from the preset. Week, month and
        /// year are inclusive spans of 7, 31 and 365 days, for example today minus 6 through today.
        /// "All" sets today on both strings but clears the pickers. None leaves everything as it
        /// was, so paging keeps the last range.
        /// </summary>
        private void SetStartEndDates(ViewOptions viewType)
        {
            switch (viewType)
            {
                case ViewOptions.All:
                    StartDate = null;
                    EndDate = null;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.DayView:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.WeekView:
                    StartDate = DateTime.Now.AddDays(-6);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.MonthView:
                    StartDate = DateTime.Now.AddDays(-30);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.YearView:
                    StartDate = DateTime.Now.AddDays(-364);
                    EndDate = DateTime.Now;
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    fromDate = DateTime.Now.AddDays(-364).ToString("yyyy-MM-dd");
                    break;
                case ViewOptions.None:
                    break;
                default:
                    StartDate = DateTime.Now;
                    EndDate = DateTime.Now;
                    fromDate = DateTime.Now.ToString("yyyy-MM-dd");
                    toDate = DateTime.Now.ToString("yyyy-MM-dd");
                    break;
            }
        }
        private void OnSearch()
        {
            // A null date on either side makes the comparison false, so the search runs with an
            // open end.
            if (StartDate > EndDate)
            {
                MessageBox.Show("Start date is greater than end date.", "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            else
            {
                IsSearchModePurchaseHistory = true;
                // A new search always starts at page 1, so the rows of the previous result are
                // cleared.
                CurrentPage = 1;
                SearchedResult_PurchaseHistory();
            }
        }

        /// <summary>
        /// The search sends the DateTime pickers directly, not the formatted strings used by the
        /// filter presets. It appends pages the same way LoadPurchaseHistoryData does.
        /// </summary>
        private void SearchedResult_PurchaseHistory()
        {
            IsBusy = true;
            if (CurrentPage == 1)
            {
                CustomerOrders = null;
                ShouldScrollToTop = true;
            }
            // FromDate and ToDate carry the picker values, which are null when a picker is
            // cleared.
            POSApp.Data.Repository.POSDataAccess.FindCustomerOrders(new { ClubId = ApplicationData.Instance.SelectedCourse.ID, FromDate = StartDate, ToDate = EndDate, CustomerId = customerId, Page = CurrentPage ,PageSize=50 }, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<CustomerOrderResponseBody>(xx.Content);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (CustomerOrders == null)
                        {
                            CustomerOrders = new ObservableCollection<CustomerOrder>();
                        }
                        CustomerOrders.AddRange(response.Record.ToList());
                        CurrentPage = response.Page;
                        TotalPages = response.TotalPages;
                        IsBusy = false;
                    }));
                }
            }));


        }

        /// <summary>
        /// The static flags tell the shared Excel writer which history is being exported. They are
        /// set before the write and shared by every instance.
        /// </summary>
        private void ExportExcelOfPurchaseHistory()
        {
            IsPurchaseHistoryExcel = true;
            IsPlayingHistoryExcel = false;
            if (CustomerOrders != null)
            {
                // Only the orders loaded so far are exported, one sheet row per loaded order.
                // User_Name joins first and last name with two spaces, so a missing last name
                // leaves trailing spaces. The picker dates are passed as text, empty when null.
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(CustomerOrders.Select(x => new
                {
                    Order_Number = x.ID == null ? (long?)null : x.ID,
                    Order_Date = x.OrderDate == null ? (string)null : x.OrderDate,
                    User_Name = (!string.IsNullOrEmpty(x.User.FirstName) ? x.User.FirstName : string.Empty) + "  " + (!string.IsNullOrEmpty(x.User.LastName) ? x.User.LastName : string.Empty),
                    Member_Id = x.MemberShipID,
                    Net_Total_Amount = x.Subtotal,
                    Tax_Total = x.TaxAmount,
                    Refund_Total = x.RefundTotal,
                    Total_Amount = x.GrandTotal,
                    Payment_Type = x.PaymentType,
                }).ToList()), "Purchase History", "PurchaseHistory", "PurchaseHistory", StartDate.ToString(), EndDate.ToString(), false, null);
            }
        }

        /// <summary>
        /// Advances the page, then either repeats the date search or reloads the current filter.
        /// For non-"All" filters, None keeps the dates set by the last preset.
        /// </summary>
        public void GetNextPage()
        {
            // The increment happens before the request, and the reply then sets the page the
            // server actually served.
            CurrentPage = CurrentPage + 1;
             // In search mode both branches repeat the date search. Outside it, "All" reloads
             // without dates and any other filter reloads with the stored preset range.
             if (SelectedFilterOption == "All")
            {
                if (IsSearchModePurchaseHistory)
                {
                    SearchedResult_PurchaseHistory();
                }
                else
                {
                    LoadPurchaseHistoryData(ViewOptions.All);
                }
            }
            else
            {
                if (IsSearchModePurchaseHistory)
                {
                    SearchedResult_PurchaseHistory();
                }
                else
                {
                    LoadPurchaseHistoryData(ViewOptions.None);
                }
            }
        }

        private void ExportIntoExcelAll()
        {
            // fromDate and toDate here are the purchase-history preset strings.
            var requestBody = new { ClubId = ApplicationData.Instance.SelectedCourse.ID, FromDate = fromDate, ToDate = toDate, CustomerId = customerId };
            PopulateCustomerOrders(requestBody);
        }

        /// <summary>
        /// Despite its name, this exports the loaded playing-history rows. The request body is
        /// ignored, so only the current page goes to Excel. With no list loaded nothing happens and
        /// IsBusy stays true.
        /// </summary>
        private void PopulateCustomerOrders(object requestBody)
        {
            IsBusy = true;
            if (TeeBookingGroupMemberList != null)
            {
                // Each row's TeeDate is converted to local time and formatted as day, short month
                // name, year and 12-hour time, and a null TeeDate becomes an empty string. Empty
                // front or back nine times are written as null.
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(TeeBookingGroupMemberList.Select(x => new
                {
                    Teetime_ID = x.TeeBookingId,
                    Date_And_Time = string.IsNullOrEmpty(x.TeeBooking.TeeDate.ToString()) ? "" : Convert.ToDateTime(x.TeeBooking.TeeDate).ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                    Golfers = x.TeeBooking.Holes,
                    Front_Nine = !string.IsNullOrEmpty(x.TeeBooking.TeeBookingFrontSlotsDate) ? x.TeeBooking.TeeBookingFrontSlotsDate : null,
                    Back_Nine = !string.IsNullOrEmpty(x.TeeBooking.TeeBookingBackSlotsDate) ? x.TeeBooking.TeeBookingBackSlotsDate : null,
                    Pricing_Plan_Id = x.TeePricingPlanId == null ? (int?)null : x.TeePricingPlanId,
                    Price = x.Price,
                    Unit_Price = x.UnitPrice,
                    Check_In_Status = x.CheckInStatus,
                    Payment_Status = x.PaymentStatus
                }).ToList()), "Playing History", "PlayingHistory", "PlayingHistory", StartDatePlayingHistory.ToString(), EndDatePlayingHistory.ToString(), false, null);
                IsBusy = false;
            }
        }

        /// <summary>
        /// The static flags switch the shared Excel writer to playing-history mode before the
        /// export runs.
        /// </summary>
        private void OnExcelExportAllPlayingHistory()
        {
            IsPurchaseHistoryExcel = false;
            IsPlayingHistoryExcel = true;
            if (SelectedFilterOptionPlayingHistory == "All")
            {
                var requestBody = new { ClubId = ApplicationData.Instance.SelectedCourse.ID, FromDate = "", ToDate = "", CustomerId = customerId };
                PopulateCustomerOrders(requestBody);
            }
            else
            {
                var requestBody = new { ClubId = ApplicationData.Instance.SelectedCourse.ID, FromDate = fromDatePlayingHistory, ToDate = toDatePlayingHistory, CustomerId = customerId };
                PopulateCustomerOrders(requestBody);
            }
        }

        private void OnSearchPlayingHistory()
        {
            // A null picker makes the comparison false, so the search runs with that end open.
            if (StartDatePlayingHistory > EndDatePlayingHistory)
            {
                MessageBox.Show("Start date is greater than end date.", "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            else
            {
                // Unlike OnSearch, the page is not reset to 1, so the search asks for the current
                // playing-history page.
                SearchResult_PlayingHistory();
            }
        }

        /// <summary>
        /// Assigning "All" reloads playing history from page 1 with no dates.
        /// </summary>
        private void OnClearSearch()
        {
            SelectedFilterOptionPlayingHistory = "All";
        }

        /// <summary>
        /// The date range is sent using the current culture's ToString of the pickers, not the
        /// yyyy-MM-dd format used by presets. The list is replaced, not appended.
        /// </summary>
        private void SearchResult_PlayingHistory()
        {
            IsBusy = true;
            if (CurrentPagePlayingHistory == 1)
            {
                ShouldScrollToTop = true;
            }


            // A null picker gives an empty string here.
            var fromDatePlayingHistory = StartDatePlayingHistory.ToString();
            var toDatePlayingHistory = EndDatePlayingHistory.ToString();
            // The page is copied before the request, so the call uses its value at this moment.
            var CurrentPagePlayingHistory1 = CurrentPagePlayingHistory;
            var pagesize = 50;

            IsBusy = true;
            POSApp.Data.Repository.POSDataAccess.GetPlayingHistoryDetails(customerId, CurrentPagePlayingHistory1, pagesize, fromDatePlayingHistory, toDatePlayingHistory, (xx =>
            {

                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<CustomerPlayingHistoryResponseBody>(xx.Content);
                        if (response != null)
                        {
                            // The front and back start times come from the first slot in each hole
                            // group, matched exactly against "front" and "back".
                            TeeBookingGroupMemberList = new ObservableCollection<TeeBookingGroupMember>(response.Record.TeeBookingGroupMembers);

                            // Rows without a TeeBooking or slot list keep their front and back
                            // times unset.
                            foreach (var member in TeeBookingGroupMemberList)
                            {
                                if (member.TeeBooking != null && member.TeeBooking.TeeBookingSlots != null)
                                {
                                    if (member.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "front").Any())
                                    {
                                        member.TeeBooking.TeeBookingFrontSlotsDate = (member.TeeBooking.TeeBookingSlots.Where(p => p.HoleGroup == "front").FirstOrDefault()).StartTime;

                                    }
                                    if (member.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "back").Any())
                                    {
                                        member.TeeBooking.TeeBookingBackSlotsDate = (member.TeeBooking.TeeBookingSlots.Where(p => p.HoleGroup == "back").FirstOrDefault()).StartTime;
                                    }
                                }
                            }

                        }
                        // A null response throws on this line, since it sits outside the null
                        // check.
                        CurrentPagePlayingHistory = response.Page;
                        TotalPagesPlayingHistory = response.TotalPages;
                        IsBusy = false;
                    }));
                }
            }));
        }

        /// <summary>
        /// Reloads one page, replacing the list rather than appending to it. The range comes from
        /// SetStartEndDatesPlayingHistory, and "All" sends null dates.
        /// </summary>
        private void PopulatePlayingHistory(ViewOptions viewType)
        {
            IsBusy = true;
            if (CurrentPagePlayingHistory == 1)
            {
                ShouldScrollToTop = true;
            }

            // A preset refreshes the date fields first. ViewOptions.None leaves the last range in
            // place for paging.
            SetStartEndDatesPlayingHistory(viewType);

            var fromDatePlayingHistory = this.fromDatePlayingHistory;
            var toDatePlayingHistory = this.toDatePlayingHistory;
            var currentPage = this.CurrentPagePlayingHistory;
            var pagesize = 50;
            // Only "All" sends null dates. Every other value, None included, sends the stored
            // strings.
            if (viewType.ToString() == "All")
            {
                POSApp.Data.Repository.POSDataAccess.GetPlayingHistoryDetails(customerId, currentPage, pagesize, null, null, (xx =>
                {

                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var response = JsonConvert.DeserializeObject<CustomerPlayingHistoryResponseBody>(xx.Content);
                            if (response != null)
                            {
                                TeeBookingGroupMemberList = new ObservableCollection<TeeBookingGroupMember>(response.Record.TeeBookingGroupMembers);

                                foreach (var member in TeeBookingGroupMemberList)
                                {
                                    if (member.TeeBooking != null && member.TeeBooking.TeeBookingSlots != null)
                                    {
                                        if (member.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "front").Any())
                                        {
                                            member.TeeBooking.TeeBookingFrontSlotsDate = (member.TeeBooking.TeeBookingSlots.Where(p => p.HoleGroup == "front").FirstOrDefault()).StartTime;

                                        }
                                        if (member.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "back").Any())
                                        {
                                            member.TeeBooking.TeeBookingBackSlotsDate = (member.TeeBooking.TeeBookingSlots.Where(p => p.HoleGroup == "back").FirstOrDefault()).StartTime;
                                        }
                                    }
                                }

                            }
                            CurrentPagePlayingHistory = response.Page;
                            TotalPagesPlayingHistory = response.TotalPages;
                            IsBusy = false;
                        }));
                    }
                }));
            }
            else
            {
                IsBusy = true;
                // This branch has no unauthorized handling. A non-OK reply leaves IsBusy true.
                POSApp.Data.Repository.POSDataAccess.GetPlayingHistoryDetails(customerId, currentPage, pagesize, fromDatePlayingHistory, toDatePlayingHistory, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var response = JsonConvert.DeserializeObject<CustomerPlayingHistoryResponseBody>(xx.Content);
                            if (response != null)
                            {
                                TeeBookingGroupMemberList = new ObservableCollection<TeeBookingGroupMember>(response.Record.TeeBookingGroupMembers);

                                foreach (var member in TeeBookingGroupMemberList)
                                {
                                    if (member.TeeBooking != null && member.TeeBooking.TeeBookingSlots != null)
                                    {
                                        if (member.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "front").Any())
                                        {
                                            member.TeeBooking.TeeBookingFrontSlotsDate = (member.TeeBooking.TeeBookingSlots.Where(p => p.HoleGroup == "front").FirstOrDefault()).StartTime;

                                        }
                                        if (member.TeeBooking.TeeBookingSlots.Where(x => x.HoleGroup == "back").Any())
                                        {
                                            member.TeeBooking.TeeBookingBackSlotsDate = (member.TeeBooking.TeeBookingSlots.Where(p => p.HoleGroup == "back").FirstOrDefault()).StartTime;
                                        }
                                    }
                                }

                            }
                            CurrentPagePlayingHistory = response.Page;
                            TotalPagesPlayingHistory = response.TotalPages;
                            IsBusy = false;
                        }));
                    }
                }));
            }
        }
        /// <summary>
        /// None keeps the last preset's date strings, so paging stays within the active range. An
        /// "All" filter whose strings are empty is sent as "" rather than null.
        /// </summary>
        public void GetNextPagePlayingHistory()
        {
            CurrentPagePlayingHistory = CurrentPagePlayingHistory + 1;
            PopulatePlayingHistory(ViewOptions.None);
        }
        #endregion

        #endregion


        /// <summary>
        /// Month, Year and Dates are fixed selection lists built by LoadDummy, not read from the
        /// server.
        /// </summary>
        private ObservableCollection<string> month;
        public ObservableCollection<string> Month
        {
            get { return month; }
            set { month = value; RaisePropertyChanged("Month"); }
        }

        private ObservableCollection<string> year;
        public ObservableCollection<string> Year
        {
            get { return year; }
            set { year = value; RaisePropertyChanged("Year"); }
        }

        private ObservableCollection<string> dates;
        public ObservableCollection<string> Dates
        {
            get { return dates; }
            set { dates = value; RaisePropertyChanged("Dates"); }
        }

        /// <summary>
        /// These four collections hold only the placeholder rows from LoadDummy.
        /// </summary>
        public ObservableCollection<POSApp.DialogWindows.Customers.CustomerProfilePopupModel> MemberCollection { get; set; }
        public ObservableCollection<POSApp.DialogWindows.Customers.CustomerProfilePopupModel> GroupCollection { get; set; }
        public ObservableCollection<POSApp.DialogWindows.Customers.CustomerProfilePopupModel> PurchaseHistory { get; set; }
        public ObservableCollection<POSApp.DialogWindows.Customers.CustomerProfilePopupModel> PlayingHistory { get; set; }

        /// <summary>
        /// Fills fixed placeholder collections for bindings. None of them come from the server.
        /// </summary>
        private void LoadDummy()
        {
            // Each loader builds its own collection, so the call order has no effect.
            LoadMonth();
            LoadYear();
            LoadDates();
            LoadMembers();
            LoadGroupList();
            LoadPurchaseHistory();
            LoadPlayingHistory();
        }

        /// <summary>
        /// Five identical placeholder rows.
        /// </summary>
        private void LoadPlayingHistory()
        {
            PlayingHistory = new ObservableCollection<POSApp.DialogWindows.Customers.CustomerProfilePopupModel>();
            PlayingHistory.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { MemberId = "#123456", MemberName = "Alex M", Amount = "1", Discount = "0" });
            PlayingHistory.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { MemberId = "#123456", MemberName = "Alex M", Amount = "1", Discount = "0" });
            PlayingHistory.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { MemberId = "#123456", MemberName = "Alex M", Amount = "1", Discount = "0" });
            PlayingHistory.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { MemberId = "#123456", MemberName = "Alex M", Amount = "1", Discount = "0" });
            PlayingHistory.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { MemberId = "#123456", MemberName = "Alex M", Amount = "1", Discount = "0" });
        }

        /// <summary>
        /// Six identical placeholder order rows.
        /// </summary>
        private void LoadPurchaseHistory()
        {
            PurchaseHistory = new ObservableCollection<POSApp.DialogWindows.Customers.CustomerProfilePopupModel>();
            PurchaseHistory.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { OrderId = "#4545", OrderDate = "11/28/2017", MemberName = "Alex M", MemberId = "#123456", Amount = "$200", Discount = "2%", PaymentType = "Credit Card" });
            PurchaseHistory.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { OrderId = "#4545", OrderDate = "11/28/2017", MemberName = "Alex M", MemberId = "#123456", Amount = "$200", Discount = "2%", PaymentType = "Credit Card" });
            PurchaseHistory.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { OrderId = "#4545", OrderDate = "11/28/2017", MemberName = "Alex M", MemberId = "#123456", Amount = "$200", Discount = "2%", PaymentType = "Credit Card" });
            PurchaseHistory.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { OrderId = "#4545", OrderDate = "11/28/2017", MemberName = "Alex M", MemberId = "#123456", Amount = "$200", Discount = "2%", PaymentType = "Credit Card" });
            PurchaseHistory.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { OrderId = "#4545", OrderDate = "11/28/2017", MemberName = "Alex M", MemberId = "#123456", Amount = "$200", Discount = "2%", PaymentType = "Credit Card" });
            PurchaseHistory.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { OrderId = "#4545", OrderDate = "11/28/2017", MemberName = "Alex M", MemberId = "#123456", Amount = "$200", Discount = "2%", PaymentType = "Credit Card" });
        }

        /// <summary>
        /// Twelve placeholder rows: the same four group labels repeated three times.
        /// </summary>
        private void LoadGroupList()
        {
            GroupCollection = new ObservableCollection<POSApp.DialogWindows.Customers.CustomerProfilePopupModel>();
            GroupCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { GroupName = "Group A", Description = "Lorem ipsum is dummy text", NoOfUsers = "10" });
            GroupCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { GroupName = "Group B", Description = "Lorem ipsum is dummy text", NoOfUsers = "10" });
            GroupCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { GroupName = "Group C", Description = "Lorem ipsum is dummy text", NoOfUsers = "10" });
            GroupCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { GroupName = "Group D", Description = "Lorem ipsum is dummy text", NoOfUsers = "10" });

            GroupCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { GroupName = "Group A", Description = "Lorem ipsum is dummy text", NoOfUsers = "10" });
            GroupCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { GroupName = "Group B", Description = "Lorem ipsum is dummy text", NoOfUsers = "10" });
            GroupCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { GroupName = "Group C", Description = "Lorem ipsum is dummy text", NoOfUsers = "10" });
            GroupCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { GroupName = "Group D", Description = "Lorem ipsum is dummy text", NoOfUsers = "10" });

            GroupCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { GroupName = "Group A", Description = "Lorem ipsum is dummy text", NoOfUsers = "10" });
            GroupCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { GroupName = "Group B", Description = "Lorem ipsum is dummy text", NoOfUsers = "10" });
            GroupCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { GroupName = "Group C", Description = "Lorem ipsum is dummy text", NoOfUsers = "10" });
            GroupCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { GroupName = "Group D", Description = "Lorem ipsum is dummy text", NoOfUsers = "10" });
        }

        public void LoadDates()
        {
            Dates = new ObservableCollection<string>();
            // Day numbers 1 to 31 are offered regardless of month.
            for (int i = 1; i <= 31; i++)
            {
                Dates.Add(i.ToString());
            }
        }

        public void LoadYear()
        {
            Year = new ObservableCollection<string>();
            // The year list is a fixed span from 2017 to 2040, 24 entries.
            for (int i = 2017; i <= 2040; i++)
            {
                Year.Add(i.ToString());
            }
        }

        /// <summary>
        /// Month numbers 1 to 12, stored as strings.
        /// </summary>
        public void LoadMonth()
        {
            Month = new ObservableCollection<string>();
            for (int i = 1; i <= 12; i++)
            {
                Month.Add(i.ToString());
            }
        }

        /// <summary>
        /// Three identical placeholder member rows.
        /// </summary>
        public void LoadMembers()
        {
            MemberCollection = new ObservableCollection<POSApp.DialogWindows.Customers.CustomerProfilePopupModel>();
            MemberCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { MemberName = "Alex Morgan", MemberNo = "#123456" });
            MemberCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { MemberName = "Alex Morgan", MemberNo = "#123456" });
            MemberCollection.Add(new POSApp.DialogWindows.Customers.CustomerProfilePopupModel() { MemberName = "Alex Morgan", MemberNo = "#123456" });
        }
    }
}

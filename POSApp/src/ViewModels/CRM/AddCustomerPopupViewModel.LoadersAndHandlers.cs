/*
 * Loads and saves a customer profile through server calls. The loaders and savers pass a callback
 * to POSDataAccess, check the HTTP status, parse the JSON and set bound properties inside
 * Application.Current.Dispatcher.BeginInvoke. LoadCustomerProfile opens an existing customer, then
 * enables the tabs and starts the class, tag, note, e-mail, wallet and membership loads.
 * GetMembershipProfile fills CourseMemberShip, which the ledger, purchase history, recurring
 * billing and member-save methods need before they do anything. Most save, edit and delete
 * handlers reload the affected list after an OK answer. Monitor values taken at load time let
 * ValidateMonitor tell whether a tab holds unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using Microsoft.Practices.Prism;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
using POSApp.DialogWindows.Members;
using POSApp.ViewModels.Settings;
using RestSharp;
using static POSApp.Data.DataModels.ChatData;
using static POSApp.Data.DataModels.MembershipRecurringBilling;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// The actions of the customer profile window: loading the profile and its tabs, saving the
    /// general and member tabs, and the handlers of the window's commands.
    /// </summary>
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Raised after the customer was saved, so lists showing it can reload.
        /// </summary>
        public event EventHandler AfterUpdate;

        /// <summary>
        /// Raised after an e-mail of the customer was added or removed.
        /// </summary>
        public event EventHandler AfterAddCustomerEmails;

        /// <summary>
        /// Actions offered on an invoice row.
        /// </summary>
        public enum StatusAction
        {
            /// <summary>
            /// The numeric values become ActionStatus.Id in PopulateCombox. Pay, Download, SendMail
            /// and ReGenerate make up ActionStatusList, and Ledger, Edit and Delete make up
            /// MinimumActionStatusList; Due goes into neither list there.
            /// </summary>
            Pay = 1,
            Due = 2,
            Download = 3,
            Ledger = 4,
            Delete = 5,
            Edit = 6,
            ReGenerate = 7,
            SendMail = 8,
        }

        /// <summary>
        /// Bound to the general tab. LoadCustomerProfile replaces it with a fresh AddCustomerModel
        /// on each load. SaveCustomerHandler reads the names, e-mail, mobile and date of birth from
        /// it, and when adding it also writes gender and flat address fields onto it.
        /// </summary>
        private AddCustomerModel m_Customer;
        /// <summary>
        /// Like the other properties here, the setter raises PropertyChanged every time, even when
        /// the new value equals the old one.
        /// </summary>
        public AddCustomerModel Customer
        {
            get { return m_Customer; }
            set { m_Customer = value; RaisePropertyChanged("Customer"); }
        }

        /// <summary>
        /// The structured address edited on the tab. After a successful profile load it is never
        /// null, because a profile without an address gets an empty Address. SaveCustomerHandler
        /// sends it whole on update and copies four of its fields onto Customer when adding.
        /// </summary>
        private Address m_Address;
        public Address Address
        {
            get { return m_Address; }
            set { m_Address = value; RaisePropertyChanged("Address"); }
        }

        private string m_ModalTitle;
        public string ModalTitle
        {
            get { return m_ModalTitle; }
            set { m_ModalTitle = value; RaisePropertyChanged("ModalTitle"); }
        }

        private bool m_IsGeneralTabSelected;
        public bool IsGeneralTabSelected
        {
            get { return m_IsGeneralTabSelected; }
            set { m_IsGeneralTabSelected = value; RaisePropertyChanged("IsGeneralTabSelected"); }
        }

        /// <summary>
        /// SaveCustomerHandler sets this to true after an answer with Status 1; none of the methods
        /// here set it back to false.
        /// </summary>
        private bool m_IsGeneralSaveSuccess;
        public bool IsGeneralSaveSuccess
        {
            get { return m_IsGeneralSaveSuccess; }
            set { m_IsGeneralSaveSuccess = value; RaisePropertyChanged("IsGeneralSaveSuccess"); }
        }

        /// <summary>
        /// Replaced as a whole by LoadCustomerNotes. A successful answer with no notes gives an
        /// empty collection rather than null.
        /// </summary>
        private ObservableCollection<CustomerNotesList> m_CustomerNotes;
        public ObservableCollection<CustomerNotesList> CustomerNotes
        {
            get { return m_CustomerNotes; }
            set { m_CustomerNotes = value; RaisePropertyChanged("CustomerNotes"); }
        }

        /// <summary>
        /// Replaced as a whole by LoadCustomerEmail. A successful answer without a Record gives an
        /// empty collection.
        /// </summary>
        private ObservableCollection<CustomerEmailList> m_CustomerEmails;
        public ObservableCollection<CustomerEmailList> CustomerEmails
        {
            get { return m_CustomerEmails; }
            set { m_CustomerEmails = value; RaisePropertyChanged("CustomerEmails"); }
        }

        /// <summary>
        /// Rebuilt from the server by LoadDiscountRule. AddCustomerDiscountRule appends blank
        /// unsaved rows to it, and DeleteCustomerDiscountRule removes such a row locally while it
        /// has no Id.
        /// </summary>
        private ObservableCollection<CustomerDiscountRule> m_CustomerDiscountRules;
        public ObservableCollection<CustomerDiscountRule> CustomerDiscountRules
        {
            get { return m_CustomerDiscountRules; }
            set { m_CustomerDiscountRules = value; RaisePropertyChanged("CustomerDiscountRules"); }
        }

        /// <summary>
        /// The customer picked in the search that adds a sub-member account.
        /// </summary>
        private POSApp.Data.DataModels.Customer customerDetails;

        #region Load

        /// <summary>
        /// Loads the customer's profile, then the tabs that depend on it.
        /// </summary>
        public void LoadCustomerProfile()
        {
            // IsBusy is set before the request, and every exit path of the callback clears it: the
            // unauthorized path, the non-OK path, and the dispatcher block on success.
            IsBusy = true;
            // The status checks and the deserialization run in the callback itself; only the
            // property updates below are marshalled through the dispatcher.
            POSDataAccess.GetCustomerProfileDetails(CustomerId, xx =>
            {
                // An expired session logs the user out. Any other non-OK status only clears IsBusy
                // and leaves the previously shown profile in place.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    IsBusy = false;
                    return;
                }
                var response = JsonConvert.DeserializeObject<CustomerProfileResponseBody>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    // An answer without Record or Customer stops here, after IsBusy is cleared,
                    // and keeps the current fields and tab flags.
                    if (response?.Record?.Customer == null)
                        return;
                    // CustomerProfileDetails keeps the raw profile. GetMembershipProfile later
                    // prefills a new membership from it, and the gender flags below are read from
                    // it.
                    CustomerProfileDetails = response.Record.Customer;
                    // The profile is copied field by field into a new model, so edits on the tab
                    // do not change CustomerProfileDetails. Address here is the one-line text from
                    // GetFullAddress, while the structured copy goes to the Address property.
                    Customer = new AddCustomerModel
                    {
                        ID = CustomerProfileDetails.ID,
                        FirstName = CustomerProfileDetails.FirstName,
                        LastName = CustomerProfileDetails.LastName,
                        Email = CustomerProfileDetails.Email,
                        MobileNo = CustomerProfileDetails.MobileNo,
                        Gender = CustomerProfileDetails.Gender,
                        DateOfBirth = CustomerProfileDetails.DateOfBirth,
                        ClubId = CustomerProfileDetails.ClubId,
                        CourseId = CustomerProfileDetails.CourseId,
                        MembershipId = CustomerProfileDetails.MembershipId,
                        CourseMembershipId = CustomerProfileDetails.CourseMembershipId,
                        Image = CustomerProfileDetails.Image,
                        Notes = CustomerProfileDetails.Notes,
                        Address = CustomerProfileDetails.Address?.GetFullAddress(),
                    };
                    // CustomerMonitor is a separate object holding the four fields that
                    // ValidateMonitor(0) compares, so later typing in Customer leaves it
                    // unchanged. Example: the profile loads first name Ann, the user types Anna,
                    // and ValidateMonitor(0) then returns false.
                    CustomerMonitor = new AddCustomerModel { FirstName = Customer.FirstName, LastName = Customer.LastName, Email = Customer.Email, MobileNo = Customer.MobileNo };
                    Address = CustomerProfileDetails.Address ?? new Address();
                    // Gender is trimmed before it is compared, so a padded "M " still selects
                    // male. Null, empty or any other code leaves both flags false and selects
                    // Other, which SaveCustomerHandler sends back as "O".
                    IsMale = CustomerProfileDetails.Gender?.Trim() == "M";
                    IsFemale = CustomerProfileDetails.Gender?.Trim() == "F";
                    IsOther = !IsMale && !IsFemale;
                    // TOEmail prefills the recipient that OnSendEmail sends to.
                    TOEmail = CustomerProfileDetails.Email;
                    // An existing customer opens every tab.
                    IsPlayingHistoryEnable = true;
                    IsPurchaseHistoryEnable = true;
                    IsDiscountEnable = true;
                    IsLoyaltyHistoryEnable = true;
                    IsCardsTabEnabled = true;
                    LoadCustomerWallets();
                    IsGiftCardEnableDisable = true;
                    IsCustomerfileEnableDisable = true;
                    IsCustomerAddressEnable = true;
                    IsCustomerNotesEnableDisable = true;
                    IsCustomerEmailsEnableDisable = true;
                    IsMessageTabEnable = true;
                    IsEnablePayment = true;
                    // These loads start together and each one sets only its own collections when
                    // its answer arrives, so the order in which they finish does not matter to the
                    // others.
                    LoadCustomerClasses();
                    LoadCustomerTags();
                    LoadCustomerNotes();
                    LoadCustomerEmail();
                    LoadMembershipFlagTypes();
                    // The membership is fetched only when the profile names one. A customer
                    // without a MembershipId keeps whatever CourseMemberShip already held, and the
                    // member-dependent loaders return early while it is null.
                    if (!string.IsNullOrEmpty(CustomerProfileDetails.MembershipId))
                    {
                        GetMembershipProfile();
                    }
                }));
            });
        }

        /// <summary>
        /// Loads the customer's course membership; a customer without one gets a new membership
        /// prefilled from the profile.
        /// </summary>
        public void GetMembershipProfile()
        {
            // The membership is looked up by CustomerId and the club of the selected course, not
            // by the profile's MembershipId.
            POSDataAccess.GetMembershipDetails(CustomerId, ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                // An expired session logs the user out. Other non-OK answers return silently;
                // IsBusy was already cleared by LoadCustomerProfile.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Unlike LoadCustomerProfile, the body is deserialized on the UI thread here.
                    // The body's Status field, not the HTTP code, picks the branch: 1 with a
                    // CourseMemberShip loads it, 404 means the customer has none, and any other
                    // value shows Message if there is one.
                    var response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.CRM.Response>(xx.Content);
                    // memberErrorMessage keeps the body's Message from every answer, including
                    // successful ones.
                    memberErrorMessage = response.Message;
                    if (response.Status == 1 && response.Record?.CourseMemberShip != null)
                    {
                        CourseMemberShip = response.Record.CourseMemberShip;
                        // The sub-account section shows only for the group's primary membership.
                        // When MembershipGroup is missing the left side is null, so the result is
                        // true only if MembershipId is null as well.
                        IsSubAccountSectionVisible = CourseMemberShip.MembershipGroup?.PrimaryMembershipId == CourseMemberShip.MembershipId;
                        // These three values are the load-time copies that ValidateMonitor(1)
                        // compares the edited membership against.
                        MembershipidMonitor = CourseMemberShip.MembershipId;
                        SinceDateMonitor = CourseMemberShip.SinceDate;
                        ExpiryDateMonitor = CourseMemberShip.ExpiryDate;
                        // The charge-account and directory flags are copied into separate
                        // properties. The tab edits those properties, and
                        // OnSaveChargeAccountSetting sends them back.
                        Haschargeaccount = CourseMemberShip.HasChargeAccount;
                        ChargeAccountLimit = CourseMemberShip.ChargeAccountLimit;
                        HideProfileInOnlineDirectory = CourseMemberShip.HideProfileInOnlineDirectory;
                        ExemptFromLateFee = CourseMemberShip.ExemptFromLateFee;
                        RequiresPhysicalInvoice = CourseMemberShip.RequiresPhysicalInvoice;
                        // The dependent loads come after CourseMemberShip is assigned, because
                        // GetMembershipRecurringBillingItems returns early while it is null and
                        // reads its Id.
                        PopulateRecordManagePayment(CourseMemberShip);
                        GetMembershipRecurringBillingItems();
                        MemberGroupSitterPopulateData();
                    }
                    else if (response.Status == 404)
                    {
                        // A blank membership prefilled from the profile lets the member tab create
                        // one. Its Id stays at the default, so OnMemberSaveHandler sees it as new
                        // and calls CreateNewMembership. ClubId falls back to CourseId when the
                        // profile has no ClubId. The monitors are not updated in this branch.
                        CourseMemberShip = new CustomerCourseMemberShip
                        {
                            FirstName = CustomerProfileDetails?.FirstName,
                            LastName = CustomerProfileDetails?.LastName,
                            Email = CustomerProfileDetails?.Email,
                            Mobile = CustomerProfileDetails?.MobileNo,
                            ClubId = CustomerProfileDetails?.ClubId ?? CustomerProfileDetails?.CourseId,
                            Status = "A",
                            SinceDate = DateTime.Today,
                        };
                        IsSubAccountSectionVisible = false;
                    }
                    else if (!string.IsNullOrEmpty(memberErrorMessage))
                    {
                        AlertManager.ShowAlert(memberErrorMessage);
                    }
                }));
            });
        }

        /// <summary>
        /// Loads the class types of the course, split into customer and member classes.
        /// </summary>
        public void LoadClasses()
        {
            // A non-OK answer or missing settings leaves the class lists as they were, and
            // isClassLoaded unchanged.
            POSDataAccess.GetClassTypeSettings(ApplicationData.Instance.SelectedCourse.ID, false, xx =>
            {
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<ClassTypeResponse>(xx.Content);
                if (response?.Record?.Settings == null)
                    return;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Each setting is mapped once, then split on IsMember: false goes to the
                    // customer list and true to the member lists. Example: three types flagged
                    // false, true and true give one available customer class and two member
                    // classes.
                    var classes = response.Record.Settings.Select(c => new CustomerClassTypeModel { ClassTypeId = c.ID, ClassTypeName = c.ClassTypeName, IsMember = c.IsMember }).ToList();
                    AvailableCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(classes.Where(c => !c.IsMember));
                    AllAvailableMemberClasses = new ObservableCollection<CustomerClassTypeModel>(classes.Where(c => c.IsMember));
                    // AvailableMemberClasses is a separate collection over the same rows. Moving
                    // rows in and out of the available list therefore leaves
                    // AllAvailableMemberClasses complete.
                    AvailableMemberClasses = new ObservableCollection<CustomerClassTypeModel>(AllAvailableMemberClasses);
                    // The flag is set only after all three lists exist.
                    isClassLoaded = true;
                }));
            });
        }

        /// <summary>
        /// Loads the classes assigned to the customer into the general and member lists.
        /// </summary>
        public void LoadCustomerClasses()
        {
            // A CustomerId of zero or below means the customer is not saved yet, so there are no
            // assigned classes to fetch.
            if (CustomerId <= 0)
                return;
            POSDataAccess.GetCustomerClasses(CustomerId, ApplicationData.Instance.SelectedCourse.ID, xx =>
            {
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                // The list is read by JSON path instead of through a response type. A missing
                // token gives null and the method stops, keeping the previous assignments.
                var records = JObject.Parse(xx.Content).SelectToken("Record.CustomerClassTypeModels")?.ToObject<List<CustomerClassTypeModel>>();
                if (records == null)
                    return;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Assigned classes are split on IsMember like the available ones. The Monitor
                    // collections are cleared and refilled in place, keeping the same collection
                    // objects, and they record the assignment as it was at load.
                    AssignedCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(records.Where(c => !c.IsMember));
                    AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>(records.Where(c => c.IsMember));
                    AssignedCustomerClassesMonitor.Clear();
                    AssignedCustomerClassesMonitor.AddRange(AssignedCustomerClasses);
                    AssignedMemberClassesMonitor.Clear();
                    AssignedMemberClassesMonitor.AddRange(AssignedMemberClasses);
                }));
            });
        }

        /// <summary>
        /// Loads the tags of the customer.
        /// </summary>
        public void LoadCustomerTags()
        {
            if (CustomerId <= 0)
                return;
            // Tags are fetched per club, while classes above are fetched per course ID.
            POSDataAccess.GetCustomerTags(CustomerId, ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<CustomerTagResponse>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The monitor is cleared even when the answer has no Record, so such an answer
                    // shows no tags. isTagLoaded is set in both cases.
                    AssignedCustomerTagsMonitor.Clear();
                    if (response?.Record != null)
                        AssignedCustomerTagsMonitor.AddRange(response.Record);
                    isTagLoaded = true;
                }));
            });
        }

        /// <summary>
        /// Runs for any CustomerId. A non-OK answer keeps the current list; an OK answer without a
        /// Record shows an empty one.
        /// </summary>
        public void LoadCustomerEmail()
        {
            POSDataAccess.GetCustomerEmailsList(CustomerId, xx =>
            {
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<CustomerEmailListResponseBody>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CustomerEmails = new ObservableCollection<CustomerEmailList>(response?.Record ?? new List<CustomerEmailList>());
                }));
            });
        }

        /// <summary>
        /// Notes sit one level deeper, under Record.CustomerNotes. A missing list becomes empty,
        /// and a non-OK answer keeps the current notes.
        /// </summary>
        private void LoadCustomerNotes()
        {
            POSDataAccess.GetCustomerNotesList(CustomerId, xx =>
            {
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<CustomerNotesResponseBody>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CustomerNotes = new ObservableCollection<CustomerNotesList>(response?.Record?.CustomerNotes ?? new List<CustomerNotesList>());
                }));
            });
        }

        /// <summary>
        /// The attachments come with the profile; they are shown from the profile's record.
        /// </summary>
        public void LoadAttachmentsCollection()
        {
            // Fetches the whole profile again and shows only its Record.Attachments array.
            LoadFromProfile<CustomerAttachment>("Record.Attachments", list => CustomerAttachmentList = new ObservableCollection<CustomerAttachment>(list));
        }

        /// <summary>
        /// The addresses come with the profile; they are shown from the profile's record.
        /// </summary>
        public void LoadCustomerAddressesCollection()
        {
            // Fetches the whole profile again and shows only its Record.Addresses array.
            LoadFromProfile<Address>("Record.Addresses", list => CustomerAddressesList = new ObservableCollection<Address>(list));
        }

        /// <summary>
        /// Each call is a full profile round trip, picking one array by JSON path. A non-OK answer
        /// returns without calling show, so the old list stays. A missing path calls show with an
        /// empty list, which clears the view.
        /// </summary>
        private void LoadFromProfile<T>(string path, Action<List<T>> show)
        {
            POSDataAccess.GetCustomerProfileDetails(CustomerId, xx =>
            {
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var items = JObject.Parse(xx.Content).SelectToken(path)?.ToObject<List<T>>();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    show(items ?? new List<T>());
                }));
            });
        }

        public void LoadPrefixes()
        {
            // Fixed choices; nothing is loaded from the server.
            PrefixList = new List<string> { "Mr.", "Mrs.", "Ms.", "Miss", "Dr." };
        }

        public void LoadSuffixes()
        {
            SuffixList = new List<string> { "Jr.", "Sr.", "II", "III", "IV" };
        }

        public void LoadLockerValues()
        {
            // The locker choices are the strings "1" through "500", in numeric order.
            LockerNumberList = Enumerable.Range(1, 500).Select(i => i.ToString()).ToList();
        }

        public void LoadBagRackValues()
        {
            // The same "1" to "500" range as the locker list, built as a separate list.
            BagRackNumberList = Enumerable.Range(1, 500).Select(i => i.ToString()).ToList();
        }

        /// <summary>
        /// The fields of the general tab that the club requires come from the app settings.
        /// </summary>
        public void LoadAppSettings()
        {
            // Nothing changes while Settings is null. Otherwise the general grid is shown, and
            // ledger visibility copies the app-wide LoyaltyLedgerAdjustments flag.
            var settings = ApplicationData.Instance.Settings;
            if (settings == null)
                return;
            GridStatusGeneralInfo = true;
            LoyaltyLedgerVisible = ApplicationData.Instance.LoyaltyLedgerAdjustments;
        }

        public void PopulateCombox()
        {
            // Months are two-digit strings "01" to "12". Years start at the current year and run
            // through the next fourteen, 15 entries in all.
            Month = new ObservableCollection<string>(Enumerable.Range(1, 12).Select(m => m.ToString("00")));
            Year = new ObservableCollection<string>(Enumerable.Range(DateTime.Today.Year, 15).Select(y => y.ToString()));
            // Each Id is the StatusAction value cast to int, so a handler that switches on the Id
            // can compare it with the enum.
            ActionStatusList = new List<ActionStatus>
            {
                new ActionStatus { Id = (int)StatusAction.Pay, Action = "Pay Now" },
                new ActionStatus { Id = (int)StatusAction.Download, Action = "Download" },
                new ActionStatus { Id = (int)StatusAction.SendMail, Action = "Send Mail" },
                new ActionStatus { Id = (int)StatusAction.ReGenerate, Action = "Regenerate" },
            };
            MinimumActionStatusList = new List<ActionStatus>
            {
                new ActionStatus { Id = (int)StatusAction.Ledger, Action = "Ledger" },
                new ActionStatus { Id = (int)StatusAction.Edit, Action = "Edit" },
                new ActionStatus { Id = (int)StatusAction.Delete, Action = "Delete" },
            };
            // Page-size choices for the paged grids.
            DisplayRecordList = new List<int> { 10, 25, 50, 100 };
        }

        public void LoadDiscountRule()
        {
            // Discount rules are fetched per course ID, and the Record token itself is read as the
            // list of rules.
            POSDataAccess.GetCustomereDiscountRuleList(CustomerId, ApplicationData.Instance.SelectedCourse.ID, xx =>
            {
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var records = JObject.Parse(xx.Content).SelectToken("Record")?.ToObject<List<CustomerDiscountRule>>();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The whole list is replaced, which also discards unsaved blank rows added by
                    // AddCustomerDiscountRule.
                    CustomerDiscountRules = new ObservableCollection<CustomerDiscountRule>(records ?? new List<CustomerDiscountRule>());
                }));
            });
        }

        public void LoadMinimumSpendRule()
        {
            POSDataAccess.GetCustomerMinimumSpendRuleList(CustomerId, ApplicationData.Instance.SelectedCourse.ID, xx =>
            {
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<CustomerMinimumSpendRuleResponse>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Every loaded rule starts read-only. Department is display text joining each
                    // department's DepartmentName, or its Name when that is null. Example:
                    // DepartmentName "Pro Shop", plus a department with only Name "Grill", gives
                    // "Pro Shop, Grill".
                    MinimumSpendRulesList = new ObservableCollection<CustomerMinimumSpendRule>(response?.Record ?? new List<CustomerMinimumSpendRule>());
                    foreach (var rule in MinimumSpendRulesList)
                    {
                        rule.IsReadOnlyModeRow = true;
                        rule.Department = rule.Departments == null ? null : string.Join(", ", rule.Departments.Select(d => d.DepartmentName ?? d.Name));
                    }
                }));
            });
        }

        public void GetMembershipRecurringBillingItems()
        {
            // Billing items belong to a membership, so nothing is fetched until
            // GetMembershipProfile has set one.
            if (CourseMemberShip == null)
                return;
            // The request uses CourseMemberShip.Id, the membership record's id, together with the
            // club of the selected course.
            POSDataAccess.GetMembershipRecurringBillingItems(CourseMemberShip.Id, ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<RecurringBillingListResponseBody>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A missing list becomes an empty collection, so the grid is cleared rather
                    // than left stale.
                    RepeatBillingItems = response?.Record?.RecurringBillingItems ?? new ObservableCollection<RecurringBillingResponse>();
                }));
            });
        }

        /// <summary>
        /// Loads the memberships of the customer's group into MembershipList.
        /// </summary>
        public void LoadAllMembersIdList()
        {
            // Without a group id there are no group members to list. The membership's group role
            // is sent along with the group id.
            if (CourseMemberShip?.MembershipGroupId == null)
                return;
            POSDataAccess.GetMembershipGroupDetail(CourseMemberShip.MembershipGroupId, CourseMemberShip.MembershipGroupRole, xx =>
            {
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<SubAccountMembershipsListingResponseBody>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A missing CourseMembers list shows an empty MembershipList.
                    MembershipList = new ObservableCollection<POSApp.Data.DataModels.Settings.CourseMemberShip>(response?.Record?.MembershipGroup?.CourseMembers ?? new List<POSApp.Data.DataModels.Settings.CourseMemberShip>());
                }));
            });
        }

        public void LoadManagePayment(Membership membership)
        {
            // User and SelectedMember both take the membership. SelectedMember is what the
            // auto-pay, advance billing and e-mail summary popups read first. The ledger reload
            // below still asks for CourseMemberShip.Id, not for the passed membership.
            User = membership;
            SelectedMember = membership;
            LedgerPopulateRecords();
        }

        #endregion

        #region Ledger and payment history

        private string DateParam(DateTime? date)
        {
            // A null date stays null so the filter is left out. Otherwise the date is written as
            // four-digit year, two-digit month and two-digit day joined by hyphens.
            return date == null ? null : date.Value.ToString("yyyy-MM-dd");
        }

        public void LedgerPopulateRecords()
        {
            if (CourseMemberShip == null)
                return;
            IsBusy = true;
            // The ledger of CourseMemberShip is requested for the club, filtered by the optional
            // LedgerStartDate and LedgerEndDate through DateParam.
            POSDataAccess.GetMembershipLedgerList(CourseMemberShip.Id, ApplicationData.Instance.SelectedCourse.Club.ClubId, "member", "GF_MembershipLedger", null, null, DateParam(LedgerStartDate), DateParam(LedgerEndDate), xx =>
            {
                // IsBusy is cleared first in the callback, so every outcome resets it, including
                // unauthorized and failed answers.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<MembershipLedgerResponseBody>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The ledger replaces the list as a whole, unlike the paged payment history
                    // below, which appends.
                    PaymentHistoryMembershipLedgerList = new ObservableCollection<MembershipLedger>(response?.Record?.MembershipLedgers ?? new List<MembershipLedger>());
                    RaisePropertyChanged("PaymentHistoryMembershipLedgerList");
                }));
            });
        }

        public void LedgerFilter()
        {
            LedgerPopulateRecords();
        }

        public void LedgerClearSearch()
        {
            // Both date filters are cleared before reloading, so the whole ledger comes back.
            LedgerStartDate = null;
            LedgerEndDate = null;
            LedgerPopulateRecords();
        }

        public void LedgerExcelExportAll()
        {
            // Exports the rows currently shown; a null list gives an empty sheet. CreatedAt is
            // written as day, short month name and year, and a null CreatedAt leaves Date empty.
            var rows = (PaymentHistoryMembershipLedgerList ?? new ObservableCollection<MembershipLedger>()).Select(x => new
            {
                Date = x.CreatedAt?.ToString("dd MMM yyyy"),
                x.Description,
                x.Amount,
                x.Balance,
            }).ToList();
            // The date range passed with the sheet uses the same DateParam text as the ledger
            // request.
            ExcelUtility.WriteDataTableToExcel(rows.ConvertToDataTable(), "Membership Ledger", "MembershipLedger", "MembershipLedger", DateParam(LedgerStartDate), DateParam(LedgerEndDate));
        }

        public void ShowAccural()
        {
            // The accrual view is the ledger list.
            LedgerPopulateRecords();
        }

        public void ShowCash()
        {
            // The cash view loads payment history at the current page and page size, without date
            // filters.
            PaymentHistoryPopulateRecords(ApplicationData.Instance.SelectedCourse.Club.ClubId, paymenthistoryurrentPage, PaymentHistoryPageSize);
        }

        public void PaymentHistoryPopulateRecords(long clubId, int currentPage, int pageSize, string fromDate = null, string toDate = null)
        {
            if (CourseMemberShip == null)
                return;
            IsBusy = true;
            // Page 1 starts a new list and asks the view to scroll to the top. Any other page
            // appends its rows to the list already shown.
            if (currentPage == 1)
            {
                PaymentHistoryShouldScrollToTop = true;
                PaymentHistoryMembershipLedgerList = new ObservableCollection<MembershipLedger>();
            }
            // Payments of CourseMemberShip in the given club are searched with
            // PaymentHistorySearchTerm, the page and size, and the optional date strings.
            POSDataAccess.GetMembershipListByClubId(PaymentHistorySearchTerm, CourseMemberShip.Id, clubId, "GF_MembershipPayment", currentPage, pageSize, fromDate, toDate, 1, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<MembershipLedgerResponseBody>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Rows are appended only when the answer has ledgers. TotalPages is set in
                    // every case, and becomes null when the body is empty.
                    if (response?.Record?.MembershipLedgers != null)
                    {
                        PaymentHistoryMembershipLedgerList.AddRange(response.Record.MembershipLedgers);
                    }
                    PaymentHistoryTotalPages = response?.TotalPages;
                    RaisePropertyChanged("PaymentHistoryMembershipLedgerList");
                }));
            });
        }

        public void OpenLedgerReceiptDetails(MembershipLedger ledger)
        {
            // A ledger row without an OrderID has no receipt, so nothing opens. Only the ID is
            // filled in the CustomerOrder passed on.
            if (ledger?.OrderID == null)
                return;
            OpenReceiptDetails(new CustomerOrder { ID = ledger.OrderID });
        }

        /// <summary>
        /// Exports the member's ledger as an account statement.
        /// </summary>
        public void OnAccountStatement()
        {
            // The account statement is the same Excel export as the ledger, covering the rows
            // currently loaded.
            LedgerExcelExportAll();
        }

        #endregion

        #region All purchase history

        public void LoadAllPurchaseHistoryData()
        {
            // The first load runs the search with whatever filters are currently set.
            SearchedResult_AllPurchaseHistory();
        }

        public void SearchedResult_AllPurchaseHistory()
        {
            if (CourseMemberShip == null)
                return;
            IsBusy = true;
            // Paging, group type, entity type, order id and date filters all come from bound
            // properties; only the orders of CourseMemberShip are searched.
            POSDataAccess.GetMembershipPurchaseHistory(SearchAllPurchaseHistoryOrderId, null, CourseMemberShip.Id, ApplicationData.Instance.SelectedCourse.Club.ClubId, AllPurchaseHistoryCourseMembershipGroupType, AllPurchaseHistoryEntityType, AllPurchaseHistoryPage, PurchaseHistoryPageSize, DateParam(PurchaseHistoryStartDate), DateParam(PurchaseHistoryEndDate), null, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var orders = JsonConvert.DeserializeObject<CustomerOrderResponseBody>(xx.Content)?.Record;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The orders replace the list, and a missing Record gives an empty list.
                    MemberOrders = new ObservableCollection<CustomerOrder>(orders ?? new List<CustomerOrder>());
                }));
            });
        }

        public void AllPurchaseHistoryClearSearch()
        {
            // All three filters are cleared, then the search runs again with the current page and
            // group settings.
            SearchAllPurchaseHistoryOrderId = null;
            PurchaseHistoryStartDate = null;
            PurchaseHistoryEndDate = null;
            SearchedResult_AllPurchaseHistory();
        }

        public void ExportExcelOfAllPurchaseHistory()
        {
            // Nothing is exported until a search has filled MemberOrders; an empty list still
            // writes an empty sheet.
            if (MemberOrders == null)
                return;
            ExcelUtility.WriteDataTableToExcel(MemberOrders.Select(x => new
            {
                Order_Number = x.ID,
                Date = x.OrderDate,
                x.Subtotal,
                x.TaxAmount,
                x.GrandTotal,
                x.PaymentType,
                x.PaymentStatus,
            }).ToList().ConvertToDataTable(), "Purchase History", "PurchaseHistory", "PurchaseHistory", DateParam(PurchaseHistoryStartDate), DateParam(PurchaseHistoryEndDate));
        }

        #endregion

        #region General and member tabs

        /// <summary>
        /// True when the tab's values equal the ones loaded (0 = general tab, 1 = member tab), so
        /// leaving it loses nothing.
        /// </summary>
        public bool ValidateMonitor(int tab)
        {
            // Tab 1 checks the membership; any other value is treated as the general tab. A tab
            // with nothing loaded counts as unchanged. Example: the same MembershipId and
            // SinceDate but an ExpiryDate moved by a month gives false.
            if (tab == 1)
            {
                if (CourseMemberShip == null)
                    return true;
                return CourseMemberShip.MembershipId == MembershipidMonitor
                    && CourseMemberShip.SinceDate == SinceDateMonitor
                    && CourseMemberShip.ExpiryDate == ExpiryDateMonitor;
            }
            if (Customer == null || CustomerMonitor == null)
                return true;
            // Only these four fields are compared, so changes to gender, date of birth or address
            // still report the general tab as unchanged.
            return Customer.FirstName == CustomerMonitor.FirstName
                && Customer.LastName == CustomerMonitor.LastName
                && Customer.Email == CustomerMonitor.Email
                && Customer.MobileNo == CustomerMonitor.MobileNo;
        }

        /// <summary>
        /// Saves the general tab of the customer.
        /// </summary>
        public void SaveCustomerHandler()
        {
            if (Customer == null)
                return;
            // Both names are required, and names made only of whitespace are rejected before any
            // request is sent.
            if (string.IsNullOrWhiteSpace(Customer.FirstName) || string.IsNullOrWhiteSpace(Customer.LastName))
            {
                AlertManager.ShowAlert("Please enter first and last name");
                return;
            }
            IsBusy = true;
            // The update body takes Gender from the radio flags rather than from Customer.Gender:
            // male gives "M", female "F", and neither "O".
            var body = new
            {
                Id = CustomerId,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Customer.FirstName,
                Customer.LastName,
                Customer.Email,
                Gender = IsMale ? "M" : IsFemale ? "F" : "O",
                Customer.MobileNo,
                Customer.DateOfBirth,
                Address,
            };
            // One callback serves both add and update. All of its checks run inside the
            // dispatcher, so IsBusy is cleared on the UI thread for every outcome.
            Action<IRestResponse> saved = xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode != HttpStatusCode.OK)
                    {
                        // Any non-OK status other than unauthorized shows a generic message; the
                        // window stays open.
                        HandleResponseMessage("Something went wrong");
                        return;
                    }
                    var result = JObject.Parse(xx.Content);
                    // The server's Message is shown whatever Status it carries.
                    AlertManager.ShowAlert((string)result["Message"]);
                    // Only Status 1 counts as success. Any other value leaves the window open and
                    // CustomerId unchanged.
                    if ((int?)result["Status"] == 1)
                    {
                        IsGeneralSaveSuccess = true;
                        // Adding answers with the new id as the record; updating with the profile.
                        var id = result["Record"] is JValue newId ? (long?)newId : (long?)result.SelectToken("Record.Id") ?? (long?)result.SelectToken("Record.ID");
                        // Only a new customer takes the returned id, so the next save goes through
                        // UpdateCustomer instead of adding again.
                        if (id != null && CustomerId == 0)
                            CustomerId = id.Value;
                        // Listeners are told before the window closes, so lists showing the
                        // customer can reload.
                        AfterUpdate?.Invoke(this, EventArgs.Empty);
                        // The flag is checked after updates as well as after adds.
                        if (CloseImmediatelyAfterCreation)
                            addCustomerPopUp?.Close();
                    }
                }));
            };
            // CustomerId 0 marks a customer that has not been saved yet.
            if (CustomerId == 0)
            {
                // A new customer is added as the other add-customer popups add one, with its classes.
                Customer.Gender = body.Gender;
                // The add body sends Customer itself, so the flat address fields are copied onto
                // it here, using only Line1 as Address; Customer.Gender was set from the body just
                // above.
                Customer.Address = Address?.Line1;
                Customer.City = Address?.City;
                Customer.State = Address?.State;
                Customer.Zipcode = Address?.Zipcode;
                // CustomerClass is the union of the assigned and available customer classes, with
                // null lists treated as empty. Union drops items that the default comparer finds
                // equal.
                POSDataAccess.TeeSheetAddCustomer(new { Customer, CustomerClass = (AssignedCustomerClasses ?? new ObservableCollection<CustomerClassTypeModel>()).Union(AvailableCustomerClasses ?? new ObservableCollection<CustomerClassTypeModel>()) }, saved);
            }
            else
                POSDataAccess.UpdateCustomer(body, saved);
        }

        /// <summary>
        /// Saves the member tab: the course membership of the customer.
        /// </summary>
        public void OnMemberSaveHandler()
        {
            // Without a membership object there is nothing to save. After a 404 from
            // GetMembershipProfile, a blank one exists, so saving creates it.
            if (CourseMemberShip == null)
                return;
            IsBusy = true;
            // isEdit is captured before the request, so the callback knows which reload to run
            // even if CourseMemberShip changes meanwhile.
            bool isEdit = CourseMemberShip.Id > 0;
            Action<IRestResponse> saved = xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    // An unauthorized answer also takes this path, since no separate logout check
                    // is made here.
                    if (xx.StatusCode != HttpStatusCode.OK)
                    {
                        HandleResponseMessage("Something went wrong");
                        return;
                    }
                    var result = JObject.Parse(xx.Content);
                    AlertManager.ShowAlert((string)result["Message"]);
                    if ((int?)result["Status"] == 1)
                    {
                        // An edited membership reloads with its sub-accounts, sitter and billing days.
                        if (isEdit)
                            GetEditMembershipProfile();
                        else
                            GetMembershipProfile();
                        // Raised after the reload has started, not after it finishes.
                        AfterUpdate?.Invoke(this, EventArgs.Empty);
                    }
                }));
            };
            // A membership the server already holds is edited; only a new one is created.
            if (isEdit)
                POSDataAccess.EditMembership(new { CourseMemberShip.Id, CourseMemberShip.ClubId, CustomerId, CourseMemberShip.FirstName, CourseMemberShip.LastName, CourseMemberShip.Email, CourseMemberShip.MembershipId, CourseMemberShip.SinceDate, CourseMemberShip.ExpiryDate, CourseMemberShip.Status }, saved);
            else
                POSDataAccess.CreateNewMembership(new { CustomerId, CourseMemberShip.MembershipId, CourseMemberShip.SinceDate, CourseMemberShip.ExpiryDate, CourseMemberShip.Status }, saved);
        }

        public void OnSaveChargeAccountSetting()
        {
            if (CourseMemberShip == null)
                return;
            // The six settings come from the tab's properties, not from CourseMemberShip. They
            // reach the server only through this call, and CourseMemberShip itself is not updated.
            POSDataAccess.UpdateMembershipChargeAccountSetting(new
            {
                CourseMemberShip.Id,
                HasChargeAccount = Haschargeaccount,
                ChargeAccountLimit,
                ExemptFromLateFee,
                HideProfileInOnlineDirectory,
                RequiresPhysicalInvoice,
            }, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Only an OK answer shows the server's message; other answers show nothing.
                    if (xx.StatusCode == HttpStatusCode.OK)
                        AlertManager.ShowAlert((string)JObject.Parse(xx.Content)["Message"]);
                }));
            });
        }

        public void OnlineProfileSaveSaveHandler()
        {
            // Sends the directory visibility choices of the customer.
            POSDataAccess.SaveCustomerDirectorySetting(new { CustomerId, ShowFirstName, ShowLastName, ShowEmail, ShowMobileNo, DisableDirectoryListing }, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        AlertManager.ShowAlert((string)JObject.Parse(xx.Content)["Message"]);
                }));
            });
        }

        public void SaveUSGA()
        {
            // Sends MemberId and MemberNumber from the bound fields with the customer id.
            POSDataAccess.SaveCustomerUSGAProfile(new { CustomerId, MemberId, MemberNumber }, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        AlertManager.ShowAlert((string)JObject.Parse(xx.Content)["Message"]);
                }));
            });
        }

        public void OnCheckboxAddCustomer(object obj)
        {
            // A bool argument sets the flag directly; anything else toggles it. Example: a null
            // argument while the flag is false makes it true.
            CloseImmediatelyAfterCreation = obj is bool b ? b : !CloseImmediatelyAfterCreation;
        }

        public void OnClose()
        {
            addCustomerPopUp?.Close();
        }

        /// <summary>
        /// Uploads a photo of the customer.
        /// </summary>
        public void OnAddImage()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Images|*.jpg;*.jpeg;*.png" };
            // A cancelled dialog, or a customer not yet saved (CustomerId zero or below), stops
            // before the file is read.
            if (dialog.ShowDialog() != true || CustomerId <= 0)
                return;
            // The whole image file is read into memory and uploaded. On OK the full profile
            // reloads, so the new Image shows.
            POSDataAccess.AddCustomerPhoto(ApplicationData.Instance.SelectedCourse.Club.ClubId, CustomerId, File.ReadAllBytes(dialog.FileName), xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        LoadCustomerProfile();
                }));
            });
        }

        #endregion

        #region Classes and tags

        public void EditClassType(CustomerClassTypeModel classType)
        {
            if (classType == null)
                return;
            // Switching the row out of read-only mode lets the grid edit it; nothing is sent until
            // the row is saved.
            classType.IsReadOnlyModeRow = false;
        }

        public void EditMemberClassType(CustomerClassTypeModel classType)
        {
            // Member classes use the same row editing as general classes.
            EditClassType(classType);
        }

        public void CancelHandler(CustomerClassTypeModel classType)
        {
            // Cancel only returns the row to read-only; edited values stay in the row until a
            // reload.
            if (classType != null)
                classType.IsReadOnlyModeRow = true;
        }

        public void SaveMemberClass(CustomerClassTypeModel classType)
        {
            if (classType == null)
                return;
            // The popup starts from today and the membership expiry when one is known. The request
            // below reads EffectiveDate, ExpiredDate and ShouldGenerateLedger from classType after
            // the popup closes, and nothing is sent unless the popup reports IsAssigned.
            var popup = new SetMemberClassPopup(classType, DateTime.Today, CourseMemberShip?.ExpiryDate) { Owner = addCustomerPopUp };
            popup.ShowDialog();
            if (!popup.IsAssigned)
                return;
            POSDataAccess.UpdateCustomerClasses(new { CustomerId, classType.ID, classType.ClassTypeId, classType.EffectiveDate, classType.ExpiredDate, classType.ShouldGenerateLedger }, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        AlertManager.ShowAlert((string)JObject.Parse(xx.Content)["Message"]);
                        // On OK the assigned lists and their monitors are rebuilt from the server.
                        LoadCustomerClasses();
                    }
                }));
            });
        }

        public void RemoveClassGeneral(object obj)
        {
            var classType = obj as CustomerClassTypeModel;
            if (classType == null)
                return;
            // The row moves back to the available list locally, and nothing is sent to the server
            // here. When the available list is null the row is simply dropped.
            AssignedCustomerClasses?.Remove(classType);
            AvailableCustomerClasses?.Add(classType);
        }

        public void RemoveClassMember(object obj)
        {
            var classType = obj as CustomerClassTypeModel;
            if (classType == null)
                return;
            // Same local move as the general classes, between the member lists.
            AssignedMemberClasses?.Remove(classType);
            AvailableMemberClasses?.Add(classType);
        }

        public void RemoveTagGeneral(object obj)
        {
            var tag = obj as CustomerTagAssociationModel;
            // The tag is removed from the monitor collection itself, which therefore no longer
            // matches what was loaded.
            if (tag != null)
                AssignedCustomerTagsMonitor?.Remove(tag);
        }

        #endregion

        #region Discount and minimum spend rules

        public void AddCustomerDiscountRule()
        {
            // The list is created on first use, so a new row can be added before any load has
            // finished.
            if (CustomerDiscountRules == null)
                CustomerDiscountRules = new ObservableCollection<CustomerDiscountRule>();
            CustomerDiscountRules.Add(new CustomerDiscountRule());
        }

        public void EditCustomerDiscountRule(CustomerDiscountRule rule)
        {
        }

        public void CancelCustomerDiscountRule(CustomerDiscountRule rule)
        {
            // Cancelling reloads every rule from the server. This discards unsaved edits and blank
            // rows in the whole list, not only in this row.
            LoadDiscountRule();
        }

        public void SaveCustomerDiscountRule(CustomerDiscountRule rule)
        {
            if (rule == null)
                return;
            // The rule is sent with the customer id, and on OK the list reloads.
            POSDataAccess.UpdateCustomereDiscountRules(new { CustomerId, Rule = rule }, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        AlertManager.ShowAlert((string)JObject.Parse(xx.Content)["Message"]);
                        LoadDiscountRule();
                    }
                }));
            });
        }

        public void DeleteCustomerDiscountRule(CustomerDiscountRule rule)
        {
            // The Id is read by serializing the rule to JSON, so it is whatever serializes as
            // "Id". A rule without one is an unsaved row and is only removed from the list.
            var id = rule == null ? null : (long?)JObject.FromObject(rule)["Id"];
            if (id == null)
            {
                CustomerDiscountRules?.Remove(rule);
                return;
            }
            POSDataAccess.DeleteCustomereDiscountRules(id.Value, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        LoadDiscountRule();
                }));
            });
        }

        public void Add()
        {
            if (MinimumSpendRulesList == null)
                MinimumSpendRulesList = new ObservableCollection<CustomerMinimumSpendRule>();
            // A new row starts editable, unlike the loaded rules, which start read-only.
            MinimumSpendRulesList.Add(new CustomerMinimumSpendRule { IsReadOnlyModeRow = false });
        }

        public void Edit(CustomerMinimumSpendRule rule)
        {
            // Opens the row for editing; Cancel reloads the whole list to undo it.
            if (rule != null)
                rule.IsReadOnlyModeRow = false;
        }

        public void Cancel(CustomerMinimumSpendRule rule)
        {
            LoadMinimumSpendRule();
        }

        public void Save(CustomerMinimumSpendRule rule)
        {
            if (rule == null)
                return;
            // GetSelectedDepartments is sent as the comma-separated id string that OnDeptCheckBox
            // builds. The answer goes to OnMinimumSpendRuleSaved.
            POSDataAccess.UpdateCustomerMinimumSpendRule(new { CustomerId, rule.Id, rule.ClassTypeID, rule.Title, rule.DepartmentId, rule.Amount, rule.SelectedFrequency, rule.FromDate, rule.ToDate, rule.GetSelectedDepartments }, OnMinimumSpendRuleSaved);
        }

        public void Delete(CustomerMinimumSpendRule rule)
        {
            // A null rule, or one without an Id, is only removed from the local list.
            if (rule?.Id == null)
            {
                MinimumSpendRulesList?.Remove(rule);
                return;
            }
            POSDataAccess.DeleteCustomerMinimumSpendRule(rule.Id.Value, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        LoadMinimumSpendRule();
                }));
            });
        }

        /// <summary>
        /// Adds or removes the department of a ticked box to the selected rule's departments.
        /// </summary>
        public void OnDeptCheckBox(object obj)
        {
            var department = obj as POSApp.Data.DataModels.EventManager.ManageDepartment;
            if (department == null || SelectedMinimumSpendRule == null)
                return;
            // The selected departments are kept as a comma-separated id string, and this toggles
            // one id in it; empty entries are dropped. Example: "3,7" with department 7 ticked
            // gives "3", and ticking 9 instead gives "3,7,9".
            var ids = (SelectedMinimumSpendRule.GetSelectedDepartments ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            // DepartmentId is used when present, with Id as the fallback.
            string id = (department.DepartmentId ?? department.Id).ToString();
            if (ids.Contains(id))
                ids.Remove(id);
            else
                ids.Add(id);
            SelectedMinimumSpendRule.GetSelectedDepartments = string.Join(",", ids);
        }

        /// <summary>
        /// Prints the member's minimum spend rules with their progress on a receipt.
        /// </summary>
        public void PrintMinimumsOnReceipt()
        {
            // An empty or unloaded list shows a message instead of writing anything.
            if (MinimumSpendRulesList == null || MinimumSpendRulesList.Count == 0)
            {
                AlertManager.ShowAlert("No minimum spend rules");
                return;
            }
            // The rules are written through ExcelUtility as a table of title, department text,
            // amount, frequency and dates.
            ExcelUtility.WriteDataTableToExcel(MinimumSpendRulesList.Select(r => new { r.Title, r.Department, r.Amount, r.SelectedFrequency, r.FromDate, r.ToDate }).ToList().ConvertToDataTable(), "Minimums", "Minimums", "Minimums");
        }

        #endregion

        #region Recurring billing

        public void SaveRepeatBillingItem(object obj)
        {
            var item = obj as RecurringBillingResponse;
            // A loaded membership is required, although the request sends only the item's own
            // serialized fields.
            if (item == null || CourseMemberShip == null)
                return;
            // The item goes out as a JObject of all its serialized properties, and on OK the
            // billing list reloads.
            POSDataAccess.AddMembershipRecurringBillingItem(JObject.FromObject(item), xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        GetMembershipRecurringBillingItems();
                }));
            });
        }

        public void EditRepeatBillingItem(object obj)
        {
            var item = obj as RecurringBillingResponse;
            if (item == null)
                return;
            // Same serialized form as adding; only the endpoint differs.
            POSDataAccess.EditMembershipRecurringBillingItem(JObject.FromObject(item), xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        GetMembershipRecurringBillingItems();
                }));
            });
        }

        public void DeleteRepeatBillingItem(object obj)
        {
            // The Id is read through JSON as in DeleteCustomerDiscountRule; an object without one
            // sends nothing.
            var id = obj == null ? null : (long?)JObject.FromObject(obj)["Id"];
            if (id == null)
                return;
            POSDataAccess.DeleteMembershipRecurringBillingItem(id, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        GetMembershipRecurringBillingItems();
                }));
            });
        }

        public void CancelRepeatBillingItem(object obj)
        {
            // Cancelling reloads the billing list, undoing local edits to any row.
            GetMembershipRecurringBillingItems();
        }

        /// <summary>
        /// Opens the advance billing schedule of a recurring billing item.
        /// </summary>
        public void EditAdvanceBillingItem(object obj)
        {
            var item = obj as RecurringBillingResponse;
            if (item == null)
                return;
            // SelectedMember is preferred, with MembershipDetail as the fallback. The billing list
            // reloads after the popup closes, whatever happened in it.
            var popup = new CustomerClassAdvanceBillingPopupView(item, SelectedMember ?? MembershipDetail) { Owner = addCustomerPopUp };
            popup.ShowDialog();
            GetMembershipRecurringBillingItems();
        }

        #endregion

        #region Addresses, attachments, notes and e-mails

        public void AddNewCustomerAddress()
        {
            // A new address is tied to this customer through EntityId and EntityType. The list
            // reloads after the dialog closes, whether it was saved or cancelled.
            var popup = new CustomerEditAddressPopup(new Address { EntityId = CustomerId, EntityType = "GF_Customer" }, CustomerId) { Owner = addCustomerPopUp };
            popup.ShowDialog();
            LoadCustomerAddressesCollection();
        }

        public void EditNewCustomerAddress(object obj)
        {
            var address = obj as Address;
            if (address == null)
                return;
            // The existing address object goes to the popup and the list reloads afterwards, so
            // any local changes are replaced by the server's copy.
            var popup = new CustomerEditAddressPopup(address, true) { Owner = addCustomerPopUp };
            popup.ShowDialog();
            LoadCustomerAddressesCollection();
        }

        public void DeleteCustomerAddress(object obj)
        {
            var address = obj as Address;
            if (address == null)
                return;
            // The list reloads only after an OK answer; a failed delete leaves it as it was.
            POSDataAccess.DeleteCustomerAddress(address.Id, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        LoadCustomerAddressesCollection();
                }));
            });
        }

        public void OnAddAttachment()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            // A cancelled dialog or an unsaved customer stops before the file is read.
            if (dialog.ShowDialog() != true || CustomerId <= 0)
                return;
            SelectedPath = dialog.FileName;
            // The file's bytes are sent with its extension and file name, tied to the customer
            // through "GF_Customer".
            POSDataAccess.AddCustomerAttachment(ApplicationData.Instance.SelectedCourse.Club.ClubId, CustomerId, "GF_Customer", File.ReadAllBytes(dialog.FileName), Path.GetExtension(dialog.FileName), Path.GetFileName(dialog.FileName), xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        LoadAttachmentsCollection();
                }));
            });
        }

        public void OnDeleteAttachment(object obj)
        {
            var attachment = obj as CustomerAttachment;
            if (attachment == null)
                return;
            POSDataAccess.DeleteAttachmentEvent(attachment.Id, ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        LoadAttachmentsCollection();
                }));
            });
        }

        public void OnDownloadAttachment(object obj)
        {
            var attachment = obj as CustomerAttachment;
            // A null attachment or an empty URL does nothing; otherwise the URL is opened through
            // the shell.
            if (!string.IsNullOrEmpty(attachment?.URL))
                System.Diagnostics.Process.Start(attachment.URL);
        }

        public void OnOpenCustomerNotesAdd()
        {
            // A new note is tied to the customer by id. The popup shares this EventAggregator, and
            // the notes reload after it closes.
            var popup = new CustomerNotesPopup(new CustomerNotesList { CustomerId = CustomerId }, false, EventAggregator) { Owner = addCustomerPopUp };
            popup.ShowDialog();
            LoadCustomerNotes();
        }

        public void OnEditCustomerNotes(CustomerNotesList note)
        {
            if (note == null)
                return;
            var popup = new CustomerNotesPopup(note, true, EventAggregator) { Owner = addCustomerPopUp };
            popup.ShowDialog();
            // The notes reload after the popup closes, whether or not it saved.
            LoadCustomerNotes();
        }

        public void OnRemoveCustomerNotes(CustomerNotesList note)
        {
            if (note == null)
                return;
            // The list reloads only after an OK answer.
            POSDataAccess.DeleteCustomerNotes(note.Id, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        LoadCustomerNotes();
                }));
            });
        }

        public void OnOpenCustomerEmailAdd()
        {
            var popup = new CustomerEmailPopup(new CustomerEmailList { CustomerId = CustomerId }, false, EventAggregator) { Owner = addCustomerPopUp };
            // Only the add popup raises AfterAddCustomerEmails, with Name as the sender and null
            // arguments. The edit popup below does not subscribe.
            popup.viewModel.After_Update += (s, e) => AfterAddCustomerEmails?.Invoke(Name, null);
            popup.ShowDialog();
            LoadCustomerEmail();
        }

        public void OnEditCustomerEmail(CustomerEmailList email)
        {
            if (email == null)
                return;
            var popup = new CustomerEmailPopup(email, true, EventAggregator) { Owner = addCustomerPopUp };
            popup.ShowDialog();
            LoadCustomerEmail();
        }

        #endregion

        #region Cards

        private AutoPaySettingsPopup OpenAutoPaySettings()
        {
            // The popup needs SelectedMember. Without one the user is asked to save the membership
            // first, and null is returned.
            var membership = SelectedMember;
            if (membership == null)
            {
                AlertManager.ShowAlert("Please save the membership first");
                return null;
            }
            var popup = new AutoPaySettingsPopup(membership) { Owner = addCustomerPopUp };
            popup.ShowDialog();
            // Wallets reload after the popup closes, whatever it did.
            LoadCustomerWallets();
            return popup;
        }

        /// <summary>
        /// Loads the saved cards and bank accounts of the customer.
        /// </summary>
        public void LoadCustomerWallets()
        {
            // A separate MembersDataAccess instance is used; it calls back with a typed response
            // instead of a raw status and content.
            new POSApp.DataAccessHelper.MembersDataAccess().GetCustomerWallet(new Dictionary<string, object> { { "customerId", CustomerId } }, CustomerWalletsLoaded);
        }

        private void CustomerWalletsLoaded(POSApp.Data.DataModels.Spreedly.CustomerCardDetailResponsebody response)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A missing list becomes an empty collection, so a failed load clears the cards
                // shown.
                CustomerWallets = response?.Record?.CustomerWallets ?? new ObservableCollection<POSApp.Data.DataModels.Spreedly.CustomerWalletDetails>();
            }));
        }

        public void OnAutoPaySettings()
        {
            OpenAutoPaySettings();
        }

        /// <summary>
        /// Adding a card, adding a bank account and both card authorisations open the same auto-pay
        /// popup as OnAutoPaySettings.
        /// </summary>
        public void OnAddCards()
        {
            OpenAutoPaySettings();
        }

        public void OnAddBank()
        {
            OpenAutoPaySettings();
        }

        public void OnAddCardAuthManual()
        {
            OpenAutoPaySettings();
        }

        public void OnAddCardAuthBolt()
        {
            OpenAutoPaySettings();
        }

        public void OnDefaultCard(object obj)
        {
            var wallet = obj as POSApp.Data.DataModels.Spreedly.CustomerWalletDetails;
            if (wallet == null || CustomerWallets == null)
                return;
            // The chosen wallet is marked default locally before the request, so the grid shows
            // the choice at once. The server's answer then replaces the whole list through
            // CustomerWalletsLoaded.
            foreach (var item in CustomerWallets)
                item.IsDefault = item == wallet;
            new POSApp.DataAccessHelper.MembersDataAccess().SetDefaultCustomerWallet(wallet, CustomerWalletsLoaded);
        }

        public void OnRemoveCard(object obj)
        {
            var wallet = obj as POSApp.Data.DataModels.Spreedly.CustomerWalletDetails;
            if (wallet == null)
                return;
            POSDataAccess.RemoveThisCardtoAutoPayData(wallet.Id, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The wallet is removed from all three lists. Removing it from a list that
                        // lacks it does nothing.
                        CustomerWallets?.Remove(wallet);
                        CustomerWalletsCard?.Remove(wallet);
                        CustomerWalletsAccount?.Remove(wallet);
                    }
                }));
            });
        }

        public void OnSavedCardSetCreditOrDebit(object obj)
        {
            var wallet = obj as POSApp.Data.DataModels.Spreedly.CustomerWalletDetails;
            if (wallet == null)
                return;
            // The popup publishes SavedWalletRefresh, which OnSavedWalletRefresh turns into the
            // server update.
            var popup = new AddEditCustomerWalletPopup(wallet, EventAggregator) { Owner = addCustomerPopUp };
            popup.ShowDialog();
        }

        /// <summary>
        /// SavedWalletRefresh from the wallet popup: its debit/credit choice is sent for that card
        /// of this customer's list, and the list reloads from the answer.
        /// </summary>
        public void OnSavedWalletRefresh(object obj)
        {
            var choice = obj as POSApp.Data.DataModels.Spreedly.CustomerWalletDetails;
            // The choice is matched to this customer's list by Id, so an event about a card not in
            // CustomerWallets is ignored.
            var wallet = choice == null ? null : CustomerWallets?.FirstOrDefault(w => w.Id == choice.Id);
            if (wallet == null)
                return;
            // The choice is copied onto the listed wallet before it is sent, and the answer then
            // reloads the list.
            wallet.CreditOrDebit = choice.CreditOrDebit;
            new POSApp.DataAccessHelper.MembersDataAccess().SetCreditOrDebitToCustomerWallet(wallet, CustomerWalletsLoaded);
        }

        #endregion

        #region Messages and invoices

        /// <summary>
        /// Starts the chat lookup of the customer: the conversation is read page by page.
        /// </summary>
        public void StartChatLookup()
        {
            // Resetting to page 1 makes the lookup start from the first page.
            PgNo = 1;
            OnGetChatList();
        }

        public void OnGetChatList()
        {
            // The page number and msgpagesize go with the request. The answer replaces ChatData
            // instead of adding to it, and a missing list clears it.
            POSDataAccess.CustomerMessageList(new { CustomerId, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Page = PgNo, PageSize = msgpagesize }, xx =>
            {
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var messages = JObject.Parse(xx.Content).SelectToken("Record.Messages")?.ToObject<List<MessagesList>>();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ChatData = new ObservableCollection<MessagesList>(messages ?? new List<MessagesList>());
                    MsgShouldScrollToBottom = true;
                    // Sending is enabled once a list has arrived, including an empty one.
                    IsSendBtnEnable = true;
                }));
            });
        }

        public void OnSendChat()
        {
            // Blank or whitespace-only text is not sent.
            if (string.IsNullOrWhiteSpace(ChatContent))
                return;
            // The button stays disabled until the answer arrives and is enabled again on any
            // outcome.
            IsSendBtnEnable = false;
            POSDataAccess.CustomerSendMessage(new { CustomerId, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Message = ChatContent }, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsSendBtnEnable = true;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The text box is cleared only after an OK answer, so a failed send keeps
                        // the typed text.
                        ChatContent = string.Empty;
                        OnGetChatList();
                    }
                }));
            });
        }

        public void OnSendEmail()
        {
            // All fields come from the bound e-mail form. Only an OK answer shows the server's
            // message.
            POSDataAccess.CustomerEmail(new { To = TOEmail, From = FROMEmail, CC = CCEmail, Subject, Body = AboutCourseEmail, Attachment }, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                        AlertManager.ShowAlert((string)JObject.Parse(xx.Content)["Message"]);
                }));
            });
        }

        /// <summary>
        /// Shows the e-mail summary (sent invoices) of the membership.
        /// </summary>
        public void ViewInvoiceEmailStatus()
        {
            // SelectedMember is preferred, with MembershipDetail as the fallback, matching
            // CanViewInvoiceEmailStatus.
            var popup = new EmailSummaryPopup(SelectedMember ?? MembershipDetail) { Owner = addCustomerPopUp };
            popup.ShowDialog();
        }

        public bool CanViewInvoiceEmailStatus()
        {
            // The command is available while either membership reference is set.
            return (SelectedMember ?? MembershipDetail) != null;
        }

        #endregion

        private void ProcessException(Exception ex)
        {
            HandleExceptionErrorMessage(true, ex);
        }
    }
}

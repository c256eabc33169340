/*
 * Backs a dialog that sells a membership class to a customer: the user picks or creates a
 * customer, chooses a member class and an optional sale strategy, sets the effective, expiry and
 * billed-till dates, then either pays now or saves for later. Property setters chain into each
 * other. Choosing a class or changing a date recomputes the default expiry, the billing-cycle end,
 * and the prorated amount, fee, tax and total. Customer, class and strategy data arrive through
 * server callbacks, and the class, strategy and save callbacks switch to the UI thread before
 * touching bound state. Pay now validates the form, checks a new membership ID with the server,
 * fills a MembershipClassSale and may publish it. Pay later posts the class list to the server
 * directly.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Customers;
using POSApp.Events;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Exported to MEF under its own type. NonShared gives every import a fresh instance, so
    /// per-sale state such as the selected class and the dates is not carried between dialogs.
    /// </summary>
    [Export(typeof(MembershipClassSaleViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MembershipClassSaleViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so it is shared by every instance. The FirstName and LastName setters set it to
        /// true.
        /// </summary>
        public static bool isDirty = false;
        /// <summary>
        /// Read only by After_Update, which does nothing while this is null.
        /// </summary>
        private EditAppointmentDialogViewModel editAppointmentDialogVm;
        /// <summary>
        /// The hosting dialog window. When it is set, a successful pay-now or pay-later sets its
        /// DialogResult to true and closes it.
        /// </summary>
        public Window CurrentWindow { get; set; }
        /// <summary>
        /// Single-letter status codes. Active is stamped on the class record built by
        /// PayLaterExecute.
        /// </summary>
        public class StatusType
        {
            public static string Active { get { return "A"; } }
            public static string Delete { get { return "D"; } }
        }
        /// <summary>
        /// Token from the UpdateCustomerEvent subscription made in OnImportsSatisfied.
        /// </summary>
        private SubscriptionToken UpdateCustomerSubscribeToken;
        private long? customerId;
        /// <summary>
        /// Assigning a non-null value immediately requests the customer's classes from the server.
        /// Every assignment with a value therefore costs one round trip, including re-assigning the
        /// same ID.
        /// </summary>
        public long? CustomerId { get { return customerId; } set { customerId = value; RaisePropertyChanged("CustomerId"); if (customerId.HasValue) { LoadAllCustomerClasses(); } } }
        private string customerName;
        public string CustomerName { get { return customerName; } set { customerName = value; RaisePropertyChanged("CustomerName"); } }
        private string _FirstName;
        /// <summary>
        /// Also marks the shared static isDirty flag.
        /// </summary>
        public string FirstName { get { return _FirstName; } set { _FirstName = value; RaisePropertyChanged("FirstName"); isDirty = true; } }
        private string _LastName;
        public string LastName { get { return _LastName; } set { _LastName = value; RaisePropertyChanged("LastName"); isDirty = true; } }
        private string address;
        public string Address { get { return address; } set { address = value; RaisePropertyChanged("Address"); } }
        private string mobileNo;
        public string MobileNo { get { return mobileNo; } set { mobileNo = value; RaisePropertyChanged("MobileNo"); } }
        private string email;
        public string Email { get { return email; } set { email = value; RaisePropertyChanged("Email"); } }
        private string _membershipId;
        /// <summary>
        /// Also raises HasMembershipId, because that computed property has no setter of its own to
        /// notify bindings.
        /// </summary>
        public string MembershipId { get { return _membershipId; } set { _membershipId = value; RaisePropertyChanged("MembershipId"); RaisePropertyChanged("HasMembershipId"); } }
        public bool HasMembershipId => !string.IsNullOrEmpty(MembershipId);
        private bool _isExistingMember;
        /// <summary>
        /// True when the chosen customer already has a membership ID. It decides whether
        /// PayNowExecute checks the ID with the server and whether PayLaterExecute insists on an
        /// ID.
        /// </summary>
        public bool IsExistingMember { get { return _isExistingMember; } set { _isExistingMember = value; RaisePropertyChanged("IsExistingMember"); } }
        /// <summary>
        /// A past date is rejected with a message and not stored. The comparison includes the time
        /// of day, so today at midnight passes, and null passes because a lifted comparison with
        /// null is false. After the value is stored, a default expiry is derived only while no
        /// expiry is set and the class is not a saved record (ID null or 0). Later date changes
        /// therefore keep an expiry that is already present.
        /// </summary>
        public DateTime? EffectiveDate { get { return GetPropertyValue<DateTime?>(); } set { 
                if(value < DateTime.Today) { MessageBox.Show("Effective Date cannot be in the past"); return; }
                SetPropertyValue(value); if (SelectedClass != null) {
                    if (ExpiredDate == null && (SelectedClass.ID == null || SelectedClass.ID == 0))
                    {
                        // The class's own expiry wins. Otherwise the strategy rule is applied from
                        // the effective date, falling back to the club date.
                        DateTime? expiredDate = SelectedClass.ExpiredDate?.Date ?? (GetExpirationDateBasedonExpirationStrategy(SelectedClass, EffectiveDate ?? CurrentClubDate.Date));
                        ExpiredDate = expiredDate ?? null;
                        if (ExpiredDate != null) { ExpirationDatenote = "Expiration date based on expiration strategy."; }
                    }
                }
                // Updating the BilledTillDate on Effective Date again
                if (_selectedClass?.ProrateOnSale == true)
                {
                    // For prorating classes the billed-till date is reset to the end of the
                    // calendar cycle containing the new effective date. That assignment goes
                    // through the BilledTillDate setter, which recomputes the prorated amounts.
                    // Example: Monthly with effective 10 Mar gives 31 Mar.
                    var freq = _selectedClass.Frequency ?? "Monthly";
                    BilledTillDate = GetCycleEndDate(freq, EffectiveDate?.Date ?? CurrentClubDate.Date);
                }
            } }
        /// <summary>
        /// Expiry of the class being sold. Null means open-ended, which the overlap check in
        /// ValidateBeforeSubmit reads as DateTime.MaxValue.
        /// </summary>
        public DateTime? ExpiredDate
        {
            get { return GetPropertyValue<DateTime?>(); }
            set
            {
                SetPropertyValue(value);
                
                // Recompute proration when the expiry date changes
                if (_selectedClass?.ProrateOnSale == true)
                {
                    ComputeProratedAmounts();
                    // The computed properties below have no setters, so their changes are
                    // announced by hand after the recompute.
                    RaisePropertyChanged(nameof(EffectiveAmount));
                    RaisePropertyChanged(nameof(EffectiveProcessFee));
                    RaisePropertyChanged(nameof(TaxAmountDisplay));
                    RaisePropertyChanged(nameof(GrandTotal));
                }
            }
        }
        /// <summary>
        /// End of the period already paid for. The SelectedClass setter gives it a value only for
        /// prorating classes and resets it to null for the others. GetProrateFactor uses it in
        /// place of the natural cycle end.
        /// </summary>
        public DateTime? BilledTillDate
        {
            get { return GetPropertyValue<DateTime?>(); }
            set
            {
                SetPropertyValue(value);
                
                // Recompute proration instantly when slider dragged or date picker changes
                if (_selectedClass?.ProrateOnSale == true)
                {
                    ComputeProratedAmounts();
                    RaisePropertyChanged(nameof(EffectiveAmount));
                    RaisePropertyChanged(nameof(EffectiveProcessFee));
                    RaisePropertyChanged(nameof(TaxAmountDisplay));
                    RaisePropertyChanged(nameof(GrandTotal));
                }
            }
        }
        /// <summary>
        /// Hint text shown once an expiry has been derived from the class's expiration strategy.
        /// </summary>
        public string ExpirationDatenote { get { return GetPropertyValue<string>(); } set { SetPropertyValue(value); } }
        private CustomerCourseMemberShip courseMemberShip;
        /// <summary>
        /// Membership record sent by PayLaterExecute. Its Id is filled from the search dialog when
        /// the customer already has a membership.
        /// </summary>
        public CustomerCourseMemberShip CourseMemberShip { get { return courseMemberShip; } set { courseMemberShip = value; RaisePropertyChanged("CourseMemberShip"); } }
        /// <summary>
        /// Club business date taken from the app settings. Until that callback runs it is
        /// default(DateTime). It is the fallback start date wherever EffectiveDate is null.
        /// </summary>
        public DateTime CurrentClubDate;
        private CustomerProfile customerProfileDetails;
        /// <summary>
        /// Latest profile published through UpdateCustomerEvent. refreshCustomers copies it into
        /// the form only when its ID equals CustomerId.
        /// </summary>
        public CustomerProfile CustomerProfileDetails { get { return customerProfileDetails; } set { customerProfileDetails = value; RaisePropertyChanged("CustomerProfileDetails"); } }
        /// <summary>
        /// Member classes the customer may buy, rebuilt by LoadAllCustomerClasses from the server's
        /// available list filtered to IsMember.
        /// </summary>
        public ObservableCollection<CustomerClassTypeModel> AvailableMemberClasses { get { return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); } set { SetPropertyValue(value); } }
        private CustomerClassTypeModel _selectedClass;
        public CustomerClassTypeModel SelectedClass
        {
            get { return _selectedClass; }
            set
            {
                _selectedClass = value;
                RaisePropertyChanged("SelectedClass");
                RaisePropertyChanged(nameof(TaxAmountDisplay));
                RaisePropertyChanged(nameof(GrandTotal));
                // A class not yet saved for this customer (ID null or 0) gets a default expiry:
                // the class's own expiry date if set, else one from its expiration strategy
                // starting at the effective or club date. A saved class keeps the current expiry.
                if (_selectedClass != null && (_selectedClass.ID == null || _selectedClass.ID == 0)) { ExpiredDate = _selectedClass.ExpiredDate?.Date ?? (GetExpirationDateBasedonExpirationStrategy(_selectedClass, EffectiveDate ?? CurrentClubDate.Date)); if (ExpiredDate != null) { ExpirationDatenote = "Expiration date based on expiration strategy."; } }
                // Resets the strategy list to its placeholder and, for a valid class type ID,
                // fetches that type's sale strategies.
                LoadClassTypeStrategies(_selectedClass?.ClassTypeId);
                // Recompute prorate preview when plan changes
                if (_selectedClass?.ProrateOnSale == true)
                {
                    // Prorating classes start out billed until the end of the current calendar
                    // cycle, and setting BilledTillDate already recomputes proration. The explicit
                    // call below covers non-prorating classes, where it clears the prorated
                    // values.
                    var freq = _selectedClass.Frequency ?? "Monthly";
                    BilledTillDate = GetCycleEndDate(freq, EffectiveDate?.Date ?? CurrentClubDate.Date);
                }
                else
                {
                    BilledTillDate = null;
                }
                
                ComputeProratedAmounts();
                RaisePropertyChanged(nameof(IsProrated));
                RaisePropertyChanged(nameof(IsPayNowEnabled));
                RaisePropertyChanged(nameof(EffectiveAmount));
                RaisePropertyChanged(nameof(EffectiveProcessFee));
            }
        }
        /// <summary>
        /// Tax on the effective (possibly prorated) amount only, summed per tax with each line
        /// rounded to cents away from zero. For example, 33.33 at 7.5% is 2.49975, which rounds to
        /// 2.50. A class without a tax group shows 0. The process fee is not taxed here, while
        /// CalculateMembershipClassSaleTax taxes it when the club setting allows.
        /// </summary>
        public decimal TaxAmountDisplay
        {
            get
            {
                return (_selectedClass?.TaxGroup?.Taxes ?? new List<TaxesModel>()).Sum(t =>
                    Math.Round((EffectiveAmount * (t.Percentage ?? 0) / 100), 2, MidpointRounding.AwayFromZero));
            }
        }
        /// <summary>
        /// Preview total. Example: amount 100.00, fee 5.00 and one 7.5% tax give 100 + 5 + 7.50 =
        /// 112.50.
        /// </summary>
        public decimal GrandTotal => EffectiveAmount + EffectiveProcessFee + TaxAmountDisplay;
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        private string _isAdd;
        /// <summary>
        /// String flag passed in by the caller. ContinuePayNow publishes the sale only when it
        /// equals "true".
        /// </summary>
        public string isAdd { get { return _isAdd; } set { _isAdd = value; RaisePropertyChanged("isAdd"); } }
        private long? _selectedClassId;
        /// <summary>
        /// Class type ID of the class from an existing sale. LoadAllCustomerClasses uses it to find
        /// and restore that class after the lists reload.
        /// </summary>
        public long? SelectedClassId { get { return _selectedClassId; } set { _selectedClassId = value; RaisePropertyChanged("SelectedClassId"); } }

        /// <summary>
        /// Empty until LoadClassTypeStrategies first runs. From then on its first entry is the ID 0
        /// placeholder.
        /// </summary>
        private List<ClassTypeClubSaleStrategy> _classTypeStrategies = new List<ClassTypeClubSaleStrategy>();
        public List<ClassTypeClubSaleStrategy> ClassTypeStrategies
        {
            get => _classTypeStrategies;
            private set
            {
                _classTypeStrategies = value;
                RaisePropertyChanged(nameof(ClassTypeStrategies));
                RaisePropertyChanged(nameof(IsStrategyEnabled));
            }
        }
        /// <summary>
        /// Because of the placeholder, the list holds more than one entry only after at least one
        /// real strategy arrives from the server.
        /// </summary>
        public bool IsStrategyEnabled => _classTypeStrategies != null && _classTypeStrategies.Count > 1;

        private ClassTypeClubSaleStrategy _selectedClassTypeStrategy;
        public ClassTypeClubSaleStrategy SelectedClassTypeStrategy
        {
            get => _selectedClassTypeStrategy;
            set
            {
                _selectedClassTypeStrategy = value;
                RaisePropertyChanged(nameof(SelectedClassTypeStrategy));
                // A real strategy (ID > 0) is written into the selected class object itself. It
                // replaces the class's Amount and ProcessFeeAmount when the strategy carries them.
                // A null strategy changes nothing on the class.
                if (_selectedClassTypeStrategy != null && _selectedClassTypeStrategy.ID > 0 && _selectedClass != null)
                {
                    _selectedClass.SaleStrategyId = _selectedClassTypeStrategy.ID;
                    if (_selectedClassTypeStrategy.DueAmount.HasValue)
                        _selectedClass.Amount = _selectedClassTypeStrategy.DueAmount;
                    if (_selectedClassTypeStrategy.ProcessFeeAmount.HasValue)
                        _selectedClass.ProcessFeeAmount = _selectedClassTypeStrategy.ProcessFeeAmount;
                }
                else if (_selectedClassTypeStrategy?.ID == 0 && _selectedClass != null)
                {
                    // Choosing the placeholder detaches the class from any strategy. Amount and
                    // ProcessFeeAmount keep whatever values a previous strategy copied in.
                    _selectedClass.SaleStrategyId = null;
                }

                // The amounts may have changed, so proration and every dependent total are
                // recomputed and announced again.
                ComputeProratedAmounts();
                RaisePropertyChanged(nameof(IsProrated));
                RaisePropertyChanged(nameof(EffectiveAmount));
                RaisePropertyChanged(nameof(EffectiveProcessFee));
                RaisePropertyChanged(nameof(TaxAmountDisplay));
                RaisePropertyChanged(nameof(GrandTotal));
            }
        }

        /// <summary>
        /// False when ComputeProratedAmounts found nothing to prorate and left ProratedAmount null,
        /// so a full-cycle sale shows the class's base amounts.
        /// </summary>
        public bool IsProrated => _selectedClass?.ProrateOnSale == true && ProratedAmount.HasValue;

        /// <summary>
        /// Constant, so this property never disables the pay-now button.
        /// </summary>
        public bool IsPayNowEnabled => true;

        private decimal? _proratedAmount;
        /// <summary>
        /// Null unless the selected class prorates and the prorated amount differs from its base.
        /// Set only by ComputeProratedAmounts.
        /// </summary>
        public decimal? ProratedAmount
        {
            get => _proratedAmount;
            private set
            {
                _proratedAmount = value;
                RaisePropertyChanged(nameof(ProratedAmount));
            }
        }

        private decimal? _proratedProcessFee;
        public decimal? ProratedProcessFee
        {
            get => _proratedProcessFee;
            private set
            {
                _proratedProcessFee = value;
                RaisePropertyChanged(nameof(ProratedProcessFee));
            }
        }

        /// <summary>
        /// Amount used for the preview, the tax and the total: the prorated figure when IsProrated,
        /// otherwise the class amount, and 0 with no class.
        /// </summary>
        public decimal EffectiveAmount => IsProrated ? (ProratedAmount ?? 0) : (_selectedClass?.Amount ?? 0);

        public decimal EffectiveProcessFee => IsProrated ? (ProratedProcessFee ?? 0) : (_selectedClass?.ProcessFeeAmount ?? 0);

        /// <summary>
        /// Saved member classes of the customer (ID not null). They are used for the overlap check
        /// and as the base list PayLaterExecute sends to the server.
        /// </summary>
        public ObservableCollection<CustomerClassTypeModel> AssignedMemberClasses { get { return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); } set { SetPropertyValue(value); } }
        public ICommand OpenSearchCustomerPopupCommand { get; set; }
        public ICommand ViewCustomerProfileCommand { get; set; }
        public ICommand OpenAddCustomerPopupCommand { get; set; }
        public ICommand PayDuesNowCommand { get; set; }
        public ICommand PayLaterCommand { get; set; }
        public IEventAggregator EventAggregator { get; private set; }
        /// <summary>
        /// Order matters here. EffectiveDate and ExpiredDate are assigned before SelectedClass so
        /// its setter derives defaults from the stored dates. BilledTillDate is assigned again
        /// afterwards because the SelectedClass setter resets it to the cycle end or null.
        /// </summary>
        public MembershipClassSaleViewModel(MembershipClassSale membership, IEventAggregator eventAggregator, string isadd = null)
        {
            this.isAdd = isadd;
            EventAggregator = eventAggregator;
            InitCommands();
            // Requests the club settings. Their callback sets CurrentClubDate and, when no
            // effective date is set yet, uses the club date as the default.
            LoadAppSettings();
            if (membership != null)
            {
                membershipClassSale = membership;
                MembershipId = membershipClassSale.MembershipId;
                EffectiveDate = membershipClassSale.EffectiveDate;
                ExpiredDate = membershipClassSale.ExpiredDate;
                BilledTillDate = membershipClassSale.BilledTillDate;
                SelectedClass = membershipClassSale.SelectedClass;
                // The saved strategy ID is put back on the class object so the strategy callback,
                // which reads it when the reply arrives, can preselect it.
                if (membershipClassSale.SaleStrategyId.HasValue && _selectedClass != null)
                {
                    _selectedClass.SaleStrategyId = membershipClassSale.SaleStrategyId;
                }
                if (membershipClassSale.BilledTillDate.HasValue)
                {
                    BilledTillDate = membershipClassSale.BilledTillDate;
                }
                // Remembered so LoadAllCustomerClasses can swap in the server's copy of this
                // class.
                SelectedClassId = membershipClassSale.SelectedClass?.ClassTypeId;
                FirstName = membershipClassSale.FirstName;
                LastName = membershipClassSale.LastName;
                CustomerId = membershipClassSale.CustomerId;
                string firstName = membershipClassSale.FirstName ?? "";
                string lastName = membershipClassSale.LastName ?? "";
                // Null name parts become empty and the join is trimmed, so a sale with only a last
                // name shows it without a leading space.
                CustomerName = (firstName + " " + lastName).Trim();
                Address = membershipClassSale.Address;
                MobileNo = membershipClassSale.MobileNo;
                Email = membershipClassSale.Email;
                if (membershipClassSale.CustomerId.HasValue)
                {
                    customerId = membershipClassSale.CustomerId;
                    RaisePropertyChanged("CustomerId");
                    LoadAllCustomerClasses();
                }
            }
            // Created after the sale fields are copied. A new instance therefore starts with an
            // empty membership record and an empty assigned list until the class-load callback
            // replaces the list.
            CourseMemberShip = new CustomerCourseMemberShip();
            AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>();
            if (EventAggregator != null)
            {
                // Subscribes to customer updates only when an event aggregator was given.
                OnImportsSatisfied();
            }
        }
        public void InitCommands()
        {
            // Binds each command to its handler. None of them has a can-execute condition.
            OpenSearchCustomerPopupCommand = new DelegateCommand(OpenSearchCustomerPopup);
            ViewCustomerProfileCommand = new DelegateCommand<object>(ViewCustomerProfile);
            OpenAddCustomerPopupCommand = new DelegateCommand(OpenAddCustomer);
            PayDuesNowCommand = new DelegateCommand(PayNowExecute);
            PayLaterCommand = new DelegateCommand(PayLaterExecute);
        }
        /// <summary>
        /// Opens the customer search modally. Once a customer is picked, it copies the details into
        /// the form, reuses the membership ID or generates a new one, and reloads the customer's
        /// classes.
        /// </summary>
        private void OpenSearchCustomerPopup()
        {
            AddSelectCustomerPopupView dialog = new AddSelectCustomerPopupView(null, null, this.EventAggregator);
            dialog.ShowDialog();
            if (dialog.Customer != null)
            {
                CustomerName = dialog.NewCustomer.FirstName + " " + dialog.NewCustomer.LastName;
                CustomerId = dialog.NewCustomer.CustomerId == null ? (long?)null : Convert.ToInt64(dialog.NewCustomer.CustomerId);
                FirstName = dialog.NewCustomer.FirstName;
                LastName = dialog.NewCustomer.LastName;
                MobileNo = dialog.NewCustomer.MobileNo;
                Email = dialog.NewCustomer.Email;
                Address = dialog.NewCustomer.Address;
                MembershipId = dialog.SelectedCourseMember?.CourseMemberShip?.MembershipId;
                // No membership ID means a new member, who gets a generated ID whose uniqueness
                // PayNowExecute checks with the server.
                IsExistingMember = !string.IsNullOrEmpty(MembershipId) ? true : false;
                if (!IsExistingMember)
                {
                    MembershipId = CreateRandomMembershipID();
                }
                else if (dialog.SelectedCourseMember?.CourseMemberShip != null)
                {
                    // Keeps the existing membership record's ID so PayLaterExecute sends it with
                    // the membership.
                    CourseMemberShip.Id = dialog.SelectedCourseMember.CourseMemberShip.Id;
                }
                // Overwrites the fields from the last published profile if it belongs to this
                // customer.
                refreshCustomers();
                LoadAllCustomerClasses();
            }
        }

        /// <summary>
        /// Applies CustomerProfileDetails to the form only when it matches the current CustomerId,
        /// so a profile update for another customer is ignored. A blank full name keeps the
        /// displayed name. The ID is reassigned through the setter, which loads the customer's
        /// classes again.
        /// </summary>
        public void refreshCustomers()
        {
            if (CustomerProfileDetails != null && CustomerId == CustomerProfileDetails.ID)
            {
                string firstName = CustomerProfileDetails.FirstName ?? "";
                string lastName = CustomerProfileDetails.LastName ?? "";
                string fullName = (firstName + " " + lastName).Trim();
                if (!string.IsNullOrWhiteSpace(fullName))
                {
                    CustomerName = fullName;
                }
                CustomerId = (int?)Convert.ToInt32(CustomerProfileDetails.ID);
                FirstName = CustomerProfileDetails.FirstName;
                LastName = CustomerProfileDetails.LastName;
                MobileNo = CustomerProfileDetails.MobileNo;
                Email = CustomerProfileDetails.Email;
                Address = CustomerProfileDetails.Address.GetFullAddress();
            }
        }
        /// <summary>
        /// Opens the customer editor modally over the main window, with its AfterUpdate event
        /// routed to After_Update. The form fields are refreshed only when the dialog closed with a
        /// false result after a successful general save.
        /// </summary>
        private void OpenCustomerProfilePopup(int customerId)
        {
            AddCustomerPopUp dialog = new AddCustomerPopUp(customerId, EventAggregator)
            {
                Owner = Application.Current.MainWindow
            };
            dialog.viewModel.AfterUpdate += After_Update;
            if (dialog.ShowDialog() == false && dialog.viewModel.IsGeneralSaveSuccess)
            {
                CustomerData customerData = new CustomerData();
                CustomerName = dialog.viewModel.Customer.FirstName + " " + dialog.viewModel.Customer.LastName;
                CustomerId = (int?)dialog.viewModel.CustomerId;
                FirstName = dialog.viewModel.Customer.FirstName;
                LastName = dialog.viewModel.Customer.LastName;
                MobileNo = dialog.viewModel.Customer.MobileNo;
                Email = dialog.viewModel.Customer.Email;
                Address = dialog.viewModel.Address.GetFullAddress().ToString();
            }
        }
        private void ViewCustomerProfile(object obj)
        {
            // Without a customer ID the sale is anonymous and no editor is opened.
            if (!CustomerId.HasValue)
            {
                System.Windows.Forms.MessageBox.Show("Anonymous customer.");
                return;
            }
            this.OpenCustomerProfilePopup(Convert.ToInt32(CustomerId.Value));
        }
        /// <summary>
        /// Refreshes from any published profile first, then opens the customer editor in add mode
        /// on the General tab.
        /// </summary>
        private void OpenAddCustomer()
        {
            refreshCustomers();
            try
            {
                AddCustomerPopUp dialog = new AddCustomerPopUp(EventAggregator, false)
                {

                };
                dialog.viewModel.ModalTitle = "ADD CUSTOMER";
                dialog.viewModel.IsGeneralTabSelected = true;
                // Only a dialog that closed with a false result and produced a positive customer
                // ID counts as a created customer. Cancelling leaves the form unchanged.
                if (dialog.ShowDialog() ==false && dialog.viewModel.CustomerId > 0)
                {
                    CustomerName = dialog.viewModel.Customer.FirstName + " " + dialog.viewModel.Customer.LastName;
                    CustomerId = (long?)dialog.viewModel.CustomerId;
                    FirstName = dialog.viewModel.Customer.FirstName;
                    LastName = dialog.viewModel.Customer.LastName;
                    MobileNo = dialog.viewModel.Customer.MobileNo;
                    Email = dialog.viewModel.Customer.Email;
                    Address = dialog.viewModel.Address.GetFullAddress().ToString();
                    MembershipId = dialog.viewModel.Customer.MembershipId;
                    IsExistingMember = !string.IsNullOrEmpty(MembershipId) ? true : false;
                    // Same rule as the search path: a customer without a membership ID gets a
                    // generated one.
                    if (!IsExistingMember)
                    {
                        MembershipId = CreateRandomMembershipID();
                    }
                    if (CustomerId.HasValue)
                    {
                        this.LoadAllCustomerClasses();
                    }
                }
            }
            catch (Exception err)
            {
                // Shows the error through the shared handler instead of letting it escape the
                // command.
                this.HandleExceptionErrorMessage(true, err);
            }
        }
        /// <summary>
        /// The checks run in order and stop at the first failure, each showing its own message.
        /// They cover the customer, the class, an effective date that is present and not before
        /// today, an expiry not before yesterday, an expiry not before the effective date, a
        /// billed-till date within the effective and expiry dates, and no overlap with an assigned
        /// class of the same type.
        /// </summary>
        private bool ValidateBeforeSubmit()
        {
            if (CustomerId == null || CustomerId == 0)
            {
                System.Windows.MessageBox.Show("Please select a customer");
                return false;
            }
            
            else if (SelectedClass == null)
            {
                System.Windows.MessageBox.Show("Please select class");
                return false;
            }
            else if (EffectiveDate == null)
            {
                System.Windows.MessageBox.Show("Please enter effective date");
                return false;
            }
            else if (EffectiveDate?.Date < DateTime.Today)
            {
                System.Windows.MessageBox.Show("Effective date should be greater than or equal to today.");
                return false;
            }
            if (ExpiredDate != null)
            {
                // Expiry may be yesterday, one day more lenient than the effective-date check.
                if (ExpiredDate?.Date < DateTime.Today.AddDays(-1))
                {
                    System.Windows.MessageBox.Show("Expiry date should be greater than or equal to yesterday.");
                    return false;
                }
            }
            if (ExpiredDate != null)
            {
                if (EffectiveDate?.Date > ExpiredDate?.Date)
                {
                    System.Windows.MessageBox.Show("Expiry date cannot be prior to effective date.");
                    return false;
                }
            }
            // These compare full date-times, unlike the date-only expiry checks above.
            if (BilledTillDate != null)
            {
                if (BilledTillDate < EffectiveDate)
                {
                    System.Windows.MessageBox.Show("Billed till date cannot be less than effective date");
                    return false;
                }
            }
            if (BilledTillDate != null)
            {
                if (ExpiredDate != null && BilledTillDate > ExpiredDate)
                {
                    System.Windows.MessageBox.Show("Billed Until Date cannot be greater than Expiration Date");
                    return false;
                }
            }
            // Only assigned classes of the same class type that are open-ended or not expired
            // before the club date are compared. Two ranges overlap when the new start is on or
            // before the existing end and the new end is on or after the existing start, with a
            // null end read as DateTime.MaxValue. Example: against an existing 1 Jan to 30 Jun, a
            // new start of 1 Jun is rejected and 1 Jul passes. An existing class without an
            // effective date never conflicts, because a comparison with null is false.
            if (AssignedMemberClasses != null)
            {
                foreach (CustomerClassTypeModel item in AssignedMemberClasses.ToList().Where(f => f.ClassTypeId == SelectedClass.ClassTypeId && (f.ExpiredDate == null || (f.ExpiredDate.Value >= CurrentClubDate))))
                {
                    var existingExpiredDate = (item.ExpiredDate ?? DateTime.MaxValue);
                    var newExpiredDate = ExpiredDate ?? DateTime.MaxValue;
                    // EffectiveDate.Value is safe here because the null case returned earlier.
                    if (EffectiveDate.Value.Date <= existingExpiredDate)
                    {
                        if (newExpiredDate >= item.EffectiveDate)
                        {
                            System.Windows.MessageBox.Show("Membership already has the active class, Please set the effective date after the existing class expiry - " + item.ClassTypeName);
                            return false;
                        }
                    }
                }
            }            
            return true;
        }
        /// <summary>
        /// Builds "M" followed by a random number from 1 to 999,999,999 without padding, so the
        /// length varies. Uniqueness is not checked here; PayNowExecute asks the server for new
        /// members.
        /// </summary>
        private string CreateRandomMembershipID()
        {
            int _min = (int)Math.Pow(10, 9);
            var _random = new Random().Next(1, _min);
            return "M" + _random.ToString();
        }
        /// <summary>
        /// Validates first. For a new member, the generated ID is checked with the server, and the
        /// sale continues only if the reply has Status 1 and reports availability. An existing
        /// member continues at once. An unauthorized reply logs out.
        /// </summary>
        private void PayNowExecute()
        {
            try
            {
                if (!ValidateBeforeSubmit())
                {
                    return;
                }

                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                if (!IsExistingMember)
                {   // Ensure we are checking Memership Uniqueness only in case of new Membership ID
                    POSDataAccess.CheckMembershipIdAvailableForCustomer(clubId, MembershipId, CustomerId.GetValueOrDefault(), x =>
                    {
                        if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // The reply is handled on the UI thread because ContinuePayNow updates
                            // bound state and may close the window.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                var resp = JsonConvert.DeserializeObject<CreditVoucherAvailabilityResponse>(x.Content);
                                if (resp.Status == 1 && resp.Record.Availabilty)
                                {
                                    ContinuePayNow(clubId);
                                }
                                else
                                {
                                    MessageBox.Show(resp.Message);
                                }
                            });
                        }
                        else { MessageBox.Show("Something went wrong"); }
                    });
                }
                else { ContinuePayNow(clubId); }
            }
            catch (Exception ex) { this.HandleExceptionErrorMessage(true, ex); }
        }

        /// <summary>
        /// Tax for the saved sale, using the sale's own tax group or else the class's, with each
        /// tax rounded to cents away from zero per line. The process fee is taxed only when the
        /// club setting EnableTaxableMembershipProcessingFee converts to true. Example with one 5%
        /// tax, amount 100.00 and fee 10.00: the tax is 5.00, plus 0.50 when the fee is taxable,
        /// giving 5.50.
        /// </summary>
        private decimal CalculateMembershipClassSaleTax(MembershipClassSale sale)
        {
            var taxGroup = sale.TaxGroup ?? sale.SelectedClass?.TaxGroup;
            var taxes = taxGroup?.Taxes;
            if (taxes == null || taxes.Count == 0)
                return 0;
            var enableProcessFeeTax = Convert.ToBoolean(ApplicationData.Instance.Settings.EnableTaxableMembershipProcessingFee);
            decimal amountTax = taxes.Sum(t => Math.Round(
                sale.Amount.GetValueOrDefault() * (t.Percentage.GetValueOrDefault() / 100),
                2, MidpointRounding.AwayFromZero));
            decimal processFeeTax = enableProcessFeeTax
                ? taxes.Sum(t => Math.Round(
                    sale.ProcessFeeAmount.GetValueOrDefault() * (t.Percentage.GetValueOrDefault() / 100),
                    2, MidpointRounding.AwayFromZero))
                : 0;
            return amountTax + processFeeTax;
        }

        /// <summary>
        /// Copies the form into the sale passed to the constructor, or into a new one, so editing
        /// an existing sale updates that same object. When isAdd is "true" the sale is published
        /// through MembershipClassSaleEvent. When a window is attached, it is then closed with a
        /// true result.
        /// </summary>
        private void ContinuePayNow(long? clubId)
        {
            try
            {
                if (membershipClassSale == null)
                {
                    membershipClassSale = new MembershipClassSale();
                }
                membershipClassSale.CustomerId = customerId;
                membershipClassSale.ClubId = clubId;
                membershipClassSale.FirstName = FirstName;
                membershipClassSale.LastName = LastName;
                membershipClassSale.MobileNo = mobileNo;
                membershipClassSale.Email = Email;
                membershipClassSale.Address = Address;
                membershipClassSale.MembershipId = MembershipId;
                membershipClassSale.EffectiveDate = EffectiveDate;
                membershipClassSale.ExpiredDate = ExpiredDate;
                membershipClassSale.BilledTillDate = BilledTillDate;
                membershipClassSale.SelectedClass = SelectedClass;
                membershipClassSale.ClassTypeName = SelectedClass?.ClassTypeName;
                membershipClassSale.ClassTypeId = SelectedClass?.ClassTypeId;
                // A real selected strategy wins. Otherwise the strategy ID stored on the class is
                // used, which may come from a saved sale.
                membershipClassSale.SaleStrategyId = (_selectedClassTypeStrategy?.ID > 0) ? _selectedClassTypeStrategy.ID : SelectedClass?.SaleStrategyId;
                // Prorated figures are saved only when IsProrated, matching the EffectiveAmount
                // and EffectiveProcessFee that go into the total.
                membershipClassSale.Amount = IsProrated ? ProratedAmount : SelectedClass?.Amount;
                membershipClassSale.ProcessFeeAmount = IsProrated ? ProratedProcessFee : SelectedClass?.ProcessFeeAmount;
                membershipClassSale.TaxRate = SelectedClass?.TaxRate;
                membershipClassSale.TaxGroupID = SelectedClass?.TaxGroup?.Id;
                membershipClassSale.TaxGroup = SelectedClass?.TaxGroup;
                // Total adds the same tax that TaxAmount stores on the next line, so it includes
                // process-fee tax when the club setting allows it.
                membershipClassSale.Total = EffectiveAmount + EffectiveProcessFee + CalculateMembershipClassSaleTax(membershipClassSale);
                membershipClassSale.TaxAmount = CalculateMembershipClassSaleTax(membershipClassSale);
                if (isAdd == "true")
                {
                    EventAggregator.GetEvent<MembershipClassSaleEvent>().Publish(membershipClassSale);
                }
                if (CurrentWindow != null)
                {
                    CurrentWindow.DialogResult = true;
                    CurrentWindow.Close();
                }
            }
            catch (Exception err)
            {
                this.HandleExceptionErrorMessage(true, err);
            }
        }
        /// <summary>
        /// Saves the class straight to the server without taking payment. After validation it fills
        /// the membership record, builds a new active class record with ID null and no amounts, and
        /// posts the customer's current assigned classes plus this one. IsBusy is raised for the
        /// request and cleared in the callback or on an exception.
        /// </summary>
        private void PayLaterExecute()
        {
            try
            {
                bool shouldUpdateExistingExpireDatesOnUpdate = false;
                if (CourseMemberShip == null)
                {
                    System.Windows.MessageBox.Show("Membership data not available");
                    return;
                }
                if (!ValidateBeforeSubmit())
                {
                    return;
                }
                CourseMemberShip.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                CourseMemberShip.MembershipId = MembershipId;
                // Only existing members must have an ID here. New members already got a generated
                // one when the customer was chosen.
                if (IsExistingMember && string.IsNullOrWhiteSpace(CourseMemberShip.MembershipId))
                {
                    System.Windows.MessageBox.Show("Membership Id is mandatory");
                    return;
                }
          
                CourseMemberShip.CustomerId = CustomerId;
                CourseMemberShip.Email = Email;
                CourseMemberShip.FirstName = FirstName;
                CourseMemberShip.LastName = LastName;

                // ShouldGenerateLedger is set on the new record. Amount and ProcessFeeAmount stay
                // null, so no prorated figure is sent with it.
                var newAssignedClass = new CustomerClassTypeModel
                {
                    ID = null,
                    ClassTypeId = SelectedClass.ClassTypeId,
                    ClassTypeName = SelectedClass.ClassTypeName,
                    Frequency = SelectedClass.Frequency,
                    IsActive = true,
                    IsMember = SelectedClass.IsMember,
                    AccountType = SelectedClass.AccountType,
                    Status = StatusType.Active,
                    ShouldGenerateLedger = true,
                    EffectiveDate = EffectiveDate,
                    ExpiredDate = ExpiredDate,
                    BilledTillDate = BilledTillDate,
                    SaleStrategyId = (_selectedClassTypeStrategy?.ID > 0) ? _selectedClassTypeStrategy.ID : SelectedClass?.SaleStrategyId,
                    Amount = null,
                    ProcessFeeAmount = null,
                    TaxRate = SelectedClass?.TaxRate
                };
                if (AssignedMemberClasses == null)
                    AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>();
                // The new class goes into a copy first, so the bound list changes only after the
                // server confirms the save.
                var assignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>(AssignedMemberClasses);
                assignedMemberClasses.Add(newAssignedClass);

                // Request body. shouldUpdateExistingExpireDatesOnUpdate is always false here.
                var obj = new
                {
                    ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    CustomerId = CustomerId,
                    shouldUpdateExistingExpireDatesOnUpdate = shouldUpdateExistingExpireDatesOnUpdate,
                    CourseMemberShip = CourseMemberShip,
                    TerminalId = ApplicationData.Instance.TerminalId,
                    CustomerClassTypeModels = assignedMemberClasses,
                    UpdatedUserId = ApplicationData.Instance.CurrentUser.Id
                };
                IsBusy = true;
                // The reply is handled on the UI thread. The assigned list is updated and the
                // window closed only for HTTP 200 with Status 1; otherwise the server's message or
                // a generic one is shown.
                POSDataAccess.UpdateCustomerClasses(obj, async (res) =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        IsBusy = false;
                        if (res.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var data = JsonConvert.DeserializeObject<ObjectResponseBody>(res.Content);
                            if (data.Status == 1)
                            {
                                AssignedMemberClasses.Add(newAssignedClass);
                                AlertManager.ShowAlert("Membership saved successfully");
                                if (CurrentWindow != null)
                                {
                                    CurrentWindow.DialogResult = true;
                                    CurrentWindow.Close();
                                }
                            }
                            else { System.Windows.MessageBox.Show(data.Message); }
                        }
                        else { System.Windows.MessageBox.Show("Something went wrong"); }
                    });
                });
            }
            catch (Exception err)
            {
                IsBusy = false;
                System.Windows.MessageBox.Show(err.Message);
            }
        }
        private MembershipClassSale membershipClassSale;
        /// <summary>
        /// Handler for the customer editor's AfterUpdate. When an appointment dialog view model
        /// with a selected player is present, it asks that view model to fetch the player's price
        /// again.
        /// </summary>
        private void After_Update(object sender, EventArgs args)
        {
            if (editAppointmentDialogVm != null)
            {
                if (editAppointmentDialogVm.SelectedPlayer != null)
                    editAppointmentDialogVm.GetCustomerPrice(editAppointmentDialogVm.SelectedPlayer, false, false);
            }
        }
        /// <summary>
        /// Derives an expiry from the class's expiration strategy, matched case-insensitively. On
        /// Specific Date yields the last second of that date, or null when the effective date is
        /// later. Expire After Days adds years, then months, then days to the effective date and
        /// returns the last second of the day before the result. For example, 1 Mar plus 1 month is
        /// 1 Apr, giving 31 Mar 23:59:59. Any other strategy, a result not after the effective
        /// date, or an exception gives null.
        /// </summary>
        public DateTime? GetExpirationDateBasedonExpirationStrategy(CustomerClassTypeModel classTypeClub, DateTime effectiveDate)
        {
            DateTime? expiredDate = null;
            DateTime? calculatedExpireDate = effectiveDate;
            try
            {
                if (string.Equals(classTypeClub.ExpirationStrategy, "On Specific Date", StringComparison.OrdinalIgnoreCase))
                {
                    if (classTypeClub.ExpiresOnSpecificDate != null)
                    {
                        expiredDate = classTypeClub.ExpiresOnSpecificDate.Value.Date.AddDays(1).AddSeconds(-1);
                    }
                    // With no specific date set, expiredDate is null and this comparison is false,
                    // so null is returned.
                    if (effectiveDate > expiredDate)
                    {
                        expiredDate = null;
                    }
                }
                else if (string.Equals(classTypeClub.ExpirationStrategy, "Expire After Days", StringComparison.OrdinalIgnoreCase))
                {
                    if (classTypeClub.ExpiresAfterActivationDateYears != null)
                    {
                        // Each part is applied only when configured, in the order years, months,
                        // days.
                        calculatedExpireDate = calculatedExpireDate?.AddYears(classTypeClub.ExpiresAfterActivationDateYears ?? 0);
                    }
                    if (classTypeClub.ExpiresAfterActivationDateMonth != null)
                    {
                        calculatedExpireDate = calculatedExpireDate?.AddMonths(classTypeClub.ExpiresAfterActivationDateMonth ?? 0);
                    }
                    if (classTypeClub.ExpiresAfterActivationDateDays != null)
                    {
                        calculatedExpireDate = calculatedExpireDate?.AddDays(classTypeClub.ExpiresAfterActivationDateDays ?? 0);
                    }
                    // A rule that adds nothing leaves the date equal to the effective date and
                    // yields no expiry.
                    if (calculatedExpireDate?.Date > effectiveDate)
                    {
                        expiredDate = calculatedExpireDate?.Date.AddSeconds(-1);
                    }
                }

            }
            catch (Exception)
            { }
            return expiredDate;
        }
        /// <summary>
        /// Stores the club date and uses it as the default for an empty effective date. That
        /// assignment runs the EffectiveDate setter, which may derive the expiry and billed-till
        /// date for a class that is already selected.
        /// </summary>
        private void LoadInfo(AppSettingsInfo setting)
        {
            this.CurrentClubDate = setting.CurrentClubDate;
            if (EffectiveDate == null)
            {
                EffectiveDate = CurrentClubDate.Date;
            }
        }
        /// <summary>
        /// Fetches the club's app settings. An unauthorized reply logs out, a 200 with a record
        /// feeds LoadInfo, and any other status shows the unprocessable-response message.
        /// </summary>
        private void LoadAppSettings()
        {
            DataAccess.GetAppSettings(ApplicationData.Instance.SelectedCourse.Club.ClubId, x =>
            {
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = x.FetchResponse<AppSettingsResponse>("Get App Settings");
                    if (response != null && response.Record != null)
                    {
                        LoadInfo(response.Record);
                    }
                }
                else
                    this.HandleUnprocessableResponseErrorMessage(true);
            });
        }
        /// <summary>
        /// Requires CustomerId to have a value, since CustomerId.Value is read first. Replaces both
        /// class lists from the server with member classes only, sorted by class name; assigned
        /// ones must also have a record ID. When an edited sale's class is still selected, the
        /// server's copy of that class is restored along with the saved strategy, billed-till date
        /// and expiry.
        /// </summary>
        public void LoadAllCustomerClasses()
        {
            long selectedCourseID = ApplicationData.Instance.SelectedCourse.ID;
            POSDataAccess.GetCustomerClasses3(CustomerId.Value, selectedCourseID, "", false, xx =>
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var classTypeMdl = JsonConvert.DeserializeObject<CustomerClassTypeResponse>(xx.Content);
                        if (classTypeMdl.Status == 1)
                        {
                            // Captured before the lists are replaced so that a class the user
                            // picked in the meantime is not overridden.
                            var previousClassId = _selectedClass?.ClassTypeId ?? SelectedClassId;

                            AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>(classTypeMdl.Record.CustomerClassTypeModels.Where(x => x.IsMember == true && x.ID != null).OrderBy(x => x.ClassTypeName));
                            AvailableMemberClasses = new ObservableCollection<CustomerClassTypeModel>(classTypeMdl.Record.AvailalbeClassTypeModels.Where(m => m.IsMember == true).OrderBy(m => m.ClassTypeName));

                            if (SelectedClassId.HasValue)
                            {
                                // Searched in the available list first, then in the assigned list.
                                var matchedClass = AvailableMemberClasses.FirstOrDefault(x => x.ClassTypeId == SelectedClassId) ?? AssignedMemberClasses.FirstOrDefault(x => x.ClassTypeId == SelectedClassId);
                                if (matchedClass != null)
                                {
                                    if (previousClassId == SelectedClassId)
                                    {
                                        // Written to the backing field so the SelectedClass
                                        // setter's resets of expiry and billed-till date do not
                                        // run. The change is announced by hand below.
                                        _selectedClass = matchedClass;
                                        // in case edit membership, need to use the Saved classs data
                                        if (this.membershipClassSale?.SaleStrategyId != null)
                                        {
                                            _selectedClass.SaleStrategyId = this.membershipClassSale.SaleStrategyId;
                                        }
                                        // Restore previously saved Billed Till Date from membership object
                                        if (this.membershipClassSale?.BilledTillDate != null)
                                        {
                                            // Goes through the setter so the prorated amounts
                                            // follow the restored date.
                                            BilledTillDate= this.membershipClassSale.BilledTillDate;
                                        }
                                        RaisePropertyChanged(nameof(SelectedClass));
                                        // Reloads the strategies, preselecting the saved strategy
                                        // ID when there is one.
                                        this.LoadClassTypeStrategies(_selectedClass.ClassTypeId, this.membershipClassSale?.SaleStrategyId);


                                        // if we already have a valid ExpiredDate from membership object, dont overwrite it
                                        if (this.membershipClassSale?.ExpiredDate != null)
                                        {
                                            this.ExpiredDate = this.membershipClassSale.ExpiredDate;
                                        }
                                        else if (matchedClass.ExpiredDate != null)
                                        {
                                            this.ExpiredDate = matchedClass.ExpiredDate;
                                        }
                                        else
                                        {
                                            // Last resort is the strategy rule, starting from the
                                            // saved sale's effective date, then the form's, then
                                            // the club date.
                                            DateTime? expiredDate = this.GetExpirationDateBasedonExpirationStrategy(
                                                matchedClass,
                                                this.membershipClassSale?.EffectiveDate ?? this.EffectiveDate ?? this.CurrentClubDate.Date);

                                            if (expiredDate != null)
                                            {
                                                this.ExpiredDate = expiredDate;
                                                this.ExpirationDatenote = "Expiration date based on expiration strategy.";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                });
            });
        }
        /// <summary>
        /// Publishes a list holding only the placeholder at once, so an old list does not show
        /// while the request is pending. The placeholder is selected through the backing field
        /// because the setter would clear the class's SaleStrategyId and lose the ID to preselect.
        /// For a valid class type the strategies are requested. The callback appends them after the
        /// placeholder and preselects preSelectStrategyId, else the class's SaleStrategyId, copying
        /// that strategy's amounts into the class.
        /// </summary>
        private void LoadClassTypeStrategies(long? classTypeId, long? preSelectStrategyId = null)
        {
            List<ClassTypeClubSaleStrategy> strategyList = new List<ClassTypeClubSaleStrategy> {
                new ClassTypeClubSaleStrategy { ID = 0, Title = "-- Select Strategy --" }
            };
            ClassTypeStrategies = strategyList;
            _selectedClassTypeStrategy = strategyList[0];
            RaisePropertyChanged(nameof(SelectedClassTypeStrategy));
            RaisePropertyChanged(nameof(IsStrategyEnabled));

            // Null or non-positive class type IDs keep just the placeholder.
            if (classTypeId == null || classTypeId <= 0) return;
            try
            {
                // The try covers issuing the request. Errors inside the dispatched callback are
                // not caught here.
                POSDataAccess.GetClassTypeClubSaleStrategy(classTypeId, ApplicationData.Instance.SelectedCourse.Club.ClubId, async xx =>
                {
                    if (xx.StatusCode != System.Net.HttpStatusCode.OK) return;
                    var response = JsonConvert.DeserializeObject<ClassTypeClubSaleStrategyListResponse>(xx.Content);
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (response?.Record == null) return;
                        // Discards a reply when a later call has already replaced the list, for
                        // example after the user switched class before this response arrived.
                        if (!ReferenceEquals(_classTypeStrategies, strategyList)) return;

                        List<ClassTypeClubSaleStrategy> newStrategies = new List<ClassTypeClubSaleStrategy> { strategyList[0] };
                        foreach (var s in response.Record)
                        {
                            newStrategies.Add(s);
                        }

                        ClassTypeStrategies = newStrategies;
                        RaisePropertyChanged(nameof(IsStrategyEnabled));

                        // Determine which strategy to pre-select
                        long? matchedId = preSelectStrategyId ?? _selectedClass?.SaleStrategyId;
                        if (matchedId.HasValue && matchedId > 0 && _classTypeStrategies != null)
                        {
                            // An ID that is not in the list leaves the placeholder selected and
                            // the class amounts unchanged.
                            var matched = _classTypeStrategies.FirstOrDefault(s => s.ID == matchedId.Value);
                            if (matched != null)
                            {
                                _selectedClassTypeStrategy = matched;
                                RaisePropertyChanged(nameof(SelectedClassTypeStrategy));
                                if (matched.DueAmount.HasValue && _selectedClass != null)
                                {
                                    _selectedClass.Amount = matched.DueAmount;
                                }
                                if (matched.ProcessFeeAmount.HasValue && _selectedClass != null)
                                {
                                    _selectedClass.ProcessFeeAmount = matched.ProcessFeeAmount;
                                }
                                ComputeProratedAmounts();
                                RaisePropertyChanged(nameof(IsProrated));
                                RaisePropertyChanged(nameof(EffectiveAmount));
                                RaisePropertyChanged(nameof(EffectiveProcessFee));
                                RaisePropertyChanged(nameof(TaxAmountDisplay));
                                RaisePropertyChanged(nameof(GrandTotal));
                            }
                        }
                    }));
                });
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Returns the last day of the calendar period that contains startDate, not startDate plus
        /// one period. Quarterly from 15 May gives 30 Jun and Annually gives 31 Dec. Monthly, or
        /// any unrecognised frequency, gives the month's last day, so 10 Feb 2024 gives 29 Feb
        /// 2024. The result has no time part.
        /// </summary>
        private DateTime GetCycleEndDate(string frequency, DateTime startDate)
        {
            switch (frequency)
            {
                case "Quarterly":
                    if (startDate.Month <= 3) return new DateTime(startDate.Year, 3, 31);
                    if (startDate.Month <= 6) return new DateTime(startDate.Year, 6, 30);
                    if (startDate.Month <= 9) return new DateTime(startDate.Year, 9, 30);
                    return new DateTime(startDate.Year, 12, 31);
                case "Annually":
                    return new DateTime(startDate.Year, 12, 31);
                case "Monthly":
                default:
                    int daysInMonth = DateTime.DaysInMonth(startDate.Year, startDate.Month);
                    
                    return new DateTime(startDate.Year, startDate.Month, daysInMonth);
            }
        }

        /// <summary>
        /// Length in days of the same calendar period that GetCycleEndDate ends. Quarters are 90 or
        /// 91 (leap year), 91, 92 and 92 days, a year is 365 or 366, and a month is its own length.
        /// It is the denominator of each cycle's share in GetProrateFactor.
        /// </summary>
        private int GetCycleTotalDays(string frequency, DateTime startDate)
        {
            switch (frequency)
            {
                case "Quarterly":
                    if (startDate.Month <= 3) return DateTime.IsLeapYear(startDate.Year) ? 91 : 90;
                    if (startDate.Month <= 6) return 91;
                    if (startDate.Month <= 9) return 92;
                    return 92;
                case "Annually":
                    return DateTime.IsLeapYear(startDate.Year) ? 366 : 365;
                case "Monthly":
                default:
                    return DateTime.DaysInMonth(startDate.Year, startDate.Month);
            }
        }

        /// <summary>
        /// Counts how many billing cycles the sale covers, as a fraction. The span runs from
        /// startDate to the billed-till date when one is given, else to the natural cycle end, and
        /// is cut back to the expiry date when that is earlier. The loop walks calendar cycles and
        /// adds each cycle's charged days divided by its length. Only a billed-till date inside a
        /// cycle limits that cycle's charged days to what remains. Example: Monthly from 16 Jun
        /// with no other dates gives 15 days of a 30-day June, a factor of 0.5.
        /// </summary>
        private decimal GetProrateFactor(string frequency, DateTime startDate, DateTime? expiredDate, DateTime? userDefineBillTill)
        {
            var cycleEnd = GetCycleEndDate(frequency, startDate);

            if (userDefineBillTill.HasValue)
            {
                cycleEnd = userDefineBillTill.Value;
            }

            if (expiredDate.HasValue && expiredDate.Value.Date < cycleEnd)
            {
                cycleEnd = expiredDate.Value.Date;
            }

            // Inclusive day count; for example, 16 Jun to 15 Aug is 15 + 31 + 15 = 61 days. A span
            // ending before startDate gives zero or less, so the loop is skipped and the factor is
            // 0.
            decimal remainingDays = (decimal)(cycleEnd.Date - startDate.Date).TotalDays + 1;
            decimal factor = 0m;

            while (remainingDays > 0)
            {
                int currentCycleTotalDays = GetCycleTotalDays(frequency, startDate);
                var currentCycleEnd = GetCycleEndDate(frequency, startDate);
                
                decimal daysInThisCycle = (decimal)(currentCycleEnd.Date - startDate.Date).TotalDays + 1;
                decimal chargeableDays = daysInThisCycle;
                
                // Worked case for 16 Jun to a billed-till date of 15 Aug. June adds 15/30 = 0.5.
                // July adds 31/31 = 1 and leaves 15 days. August, where 15 Aug falls before 31
                // Aug, adds 15/31, about 0.4839, for a factor near 1.9839. The remaining count
                // then drops below zero and the loop ends.
                if (userDefineBillTill.HasValue && userDefineBillTill.Value < currentCycleEnd.Date)
                {
                    chargeableDays = remainingDays;
                }

                factor += chargeableDays / currentCycleTotalDays;
                remainingDays -= daysInThisCycle;
                
                // The next cycle starts the day after this one ends, so every later pass begins on
                // a cycle boundary.
                startDate = currentCycleEnd.AddDays(1);
            }

            return factor;
        }

        /// <summary>
        /// Sets ProratedAmount and ProratedProcessFee to the class's base amount and fee times the
        /// prorate factor, each rounded to cents away from zero. Non-prorating or missing classes
        /// clear both. A factor of zero or less returns early and keeps the values from the
        /// previous run. Example: amount 60.00, fee 6.00 and factor 0.5 give 30.00 and 3.00.
        /// </summary>
        private void ComputeProratedAmounts()
        {
            if (_selectedClass?.ProrateOnSale != true)
            {
                ProratedAmount = null;
                ProratedProcessFee = null;
                return;
            }

            // No frequency is treated as Monthly, matching GetCycleEndDate's default.
            var frequency = _selectedClass.Frequency ?? "Monthly";
            var startDate = EffectiveDate?.Date ?? CurrentClubDate.Date;

            decimal factor = GetProrateFactor(frequency, startDate, ExpiredDate, BilledTillDate);

            if (factor <= 0)
            {
                return;
            }

            decimal baseRate = _selectedClass.Amount ?? 0;
            decimal proRatedRate = Math.Round(baseRate * factor, 2, MidpointRounding.AwayFromZero);

            decimal processFee = _selectedClass.ProcessFeeAmount ?? 0;
            decimal proRatedProcessFee = Math.Round(processFee * factor, 2, MidpointRounding.AwayFromZero);

            // Clear only if BOTH match exactly their respective base values (no prorate)
            if (proRatedRate == (_selectedClass.Amount ?? 0) && proRatedProcessFee == (_selectedClass.ProcessFeeAmount ?? 0))
            {
                // A full cycle, such as Monthly from 1 Jun to 30 Jun with factor 1, reproduces the
                // base values. Both are then cleared and IsProrated turns false.
                ProratedAmount = null;
                ProratedProcessFee = null;
            }
            else
            {
                ProratedAmount = proRatedRate;
                ProratedProcessFee = proRatedProcessFee;
            }
        }

        /// <summary>
        /// Keeps the latest profile published on UpdateCustomerEvent. Nothing is copied into the
        /// form until refreshCustomers runs. The subscription token is kept in
        /// UpdateCustomerSubscribeToken.
        /// </summary>
        public void OnImportsSatisfied()
        {
            UpdateCustomerSubscribeToken = EventAggregator.GetEvent<UpdateCustomerEvent>().Subscribe((CustomerProfile customerProfile) =>
            {
                CustomerProfileDetails = customerProfile;
            });
        }
    }
}

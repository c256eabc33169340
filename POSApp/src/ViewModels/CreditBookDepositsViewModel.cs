/*
 * Backs a form for creating or editing a credit book deposit or gift voucher and attaching a
 * customer to it. The constructor builds the selection lists, maps the injected voucher's saved
 * number type and club voucher type onto list items, and starts an asynchronous customer lookup
 * that fills the customer fields when the server answers. Customer search, add and profile popups
 * copy the chosen customer into the same fields, and SetTotal then writes those fields back into
 * the voucher. ViewLoaded fetches the club's credit book holding accounts, and callbacks that
 * touch bound collections switch to the UI dispatcher first.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using MvvmValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Customers;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each import, so every open form gets its own
    /// voucher state.
    /// </summary>
    [Export(typeof(CreditBookDepositsViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class CreditBookDepositsViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Commands

        public ICommand OpenSearchCustomerPopupCommand { get; set; }
        public ICommand ViewCustomerProfileCommand { get; set; }
        public ICommand OpenAddCustomerPopupCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        #endregion Commands

        #region Properties
        /// <summary>
        /// Static, so it is shared by every instance; the FirstName and LastName setters set it to
        /// true and nothing here resets it.
        /// </summary>
        public static bool isDirty = false;
        private bool isGift;

        public bool IsGift
        {
            get { return isGift; }
            set { isGift = value; RaisePropertyChanged("IsGift"); }
        }
        private bool isRefund;

        public bool IsRefund
        {
            get { return isRefund; }
            set { isRefund = value; RaisePropertyChanged("IsRefund"); }
        }
        private bool isCreditBook;

        /// <summary>
        /// Set in the constructor: true when the voucher type is empty or
        /// "CreditBookHoldingAccount", false for any other type such as "Gift".
        /// </summary>
        public bool IsCreditBook
        {
            get { return isCreditBook; }
            set { isCreditBook = value; RaisePropertyChanged("IsCreditBook"); }
        }
        private EditAppointmentDialogViewModel editAppointmentDialogVm;
        #region Customers

        /// <summary>
        /// Filled by the profile lookup and by each customer popup; SetTotal copies it into the
        /// voucher as is, including null.
        /// </summary>
        private long? customerId;

        public long? CustomerId
        {
            get { return customerId; }
            set { customerId = value; RaisePropertyChanged("CustomerId"); }
        }
        SubscriptionToken UpdateCustomerSubscribeToken;
        private string customerName;

        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value; RaisePropertyChanged("CustomerName"); }
        }

        /// <summary>
        /// The setter also marks isDirty; SetTotal only overwrites the voucher's first name when
        /// this is non-null.
        /// </summary>
        private string _FirstName;

        public string FirstName
        {
            get { return _FirstName; }
            set { _FirstName = value; RaisePropertyChanged("FirstName"); isDirty = true; }
        }
        private string _LastName;

        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; RaisePropertyChanged("LastName"); isDirty = true; }
        }
        private string address;

        public string Address
        {
            get { return address; }
            set { address = value; RaisePropertyChanged("Address"); }
        }
        private string mobileNo;

        public string MobileNo
        {
            get { return mobileNo; }
            set { mobileNo = value; RaisePropertyChanged("MobileNo"); }
        }
        private string email;

        public string Email
        {
            get { return email; }
            set { email = value; RaisePropertyChanged("Email"); }
        }
        /// <summary>
        /// Set only by the asynchronous lookup in GetCustomerDataFromCustomerId; refreshCustomers
        /// reapplies it when CustomerId still matches its ID.
        /// </summary>
        private CustomerProfile customerProfileDetails;

        public CustomerProfile CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set { customerProfileDetails = value; RaisePropertyChanged("CustomerProfileDetails"); }
        }

        #endregion Customers
        private bool _IsBusy;

        public bool IsBusy
        {
            get { return _IsBusy; }
            set { _IsBusy = value; RaisePropertyChanged("IsBusy"); }
        }
        /// <summary>
        /// Replaced as a whole by LoadCreditBookHoldingAccounts on the UI dispatcher rather than
        /// edited in place.
        /// </summary>
        private ObservableCollection<Voucher> _vouchers;

        public ObservableCollection<Voucher> VouchersList
        {
            get { return _vouchers; }
            set { _vouchers = value; RaisePropertyChanged("VouchersList"); }
        }
        /// <summary>
        /// Holds the two choices "Auto" and "Specified", built in InitCommands; VoucherNumberType
        /// always points at one of them once construction ends.
        /// </summary>
        private ObservableCollection<VoucherNumberTypeValues> specifyVoucherType;

        public ObservableCollection<VoucherNumberTypeValues> SpecifyVoucherType
        {
            get { return specifyVoucherType; }
            set
            {
                specifyVoucherType = value; RaisePropertyChanged("SpecifyVoucherType");
            }
        }
        private bool isVoucherNumber;

        public bool IsVoucherNumber
        {
            get { return isVoucherNumber; }
            set
            {
                isVoucherNumber = value; RaisePropertyChanged("IsVoucherNumber");
            }
        }

        private string voucherNoType;

        public string VoucherNoType
        {
            get { return voucherNoType; }
            set
            {
                voucherNoType = value; RaisePropertyChanged("VoucherNoType");
            }
        }
        /// <summary>
        /// The value must not be null because the setter reads its SelectedVoucherNumberType. Any
        /// change clears VoucherNumber; "Auto" hides manual entry, and any other text, e.g.
        /// "Specified", sets IsVoucherNumber to true with an empty number.
        /// </summary>
        public VoucherNumberTypeValues VoucherNumberType
        {
            get { return voucherNumberType; }
            set
            {
                voucherNumberType = value;
                RaisePropertyChanged("VoucherNumberType");
                VoucherNoType = VoucherNumberType.SelectedVoucherNumberType;
                if (VoucherNumberType.SelectedVoucherNumberType == "Auto")
                {
                    VoucherNumber = string.Empty;
                    IsVoucherNumber = false;
                }
                else
                {
                    VoucherNumber = string.Empty;
                    IsVoucherNumber = true;
                }
            }
        }
        private string voucherNumber;

        public string VoucherNumber
        {
            get { return voucherNumber; }
            set
            {
                voucherNumber = value; RaisePropertyChanged("VoucherNumber");
            }
        }
        private ObservableCollection<GF_Customer> customerList;
        private ObservableCollection<ClubVoucherTypeValues> clubVoucherTypeList;
        private VoucherNumberTypeValues voucherNumberType;

        public ObservableCollection<GF_Customer> CustomerList
        {
            get { return customerList; }
            set
            {
                customerList = value; RaisePropertyChanged("CustomerList");
            }
        }
        /// <summary>
        /// Filled only for "Gift" vouchers, so for credit book vouchers it stays empty and
        /// SelectedVoucherType matching finds nothing.
        /// </summary>
        public ObservableCollection<ClubVoucherTypeValues> ClubVoucherTypeList
        {
            get { return clubVoucherTypeList; }
            set
            {
                clubVoucherTypeList = value; RaisePropertyChanged("ClubVoucherTypeList");
            }
        }
        private ClubVoucherTypeValues selectedVoucherType;

        public ClubVoucherTypeValues SelectedVoucherType
        {
            get { return selectedVoucherType; }
            set
            {
                selectedVoucherType = value; RaisePropertyChanged("SelectedVoucherType");
            }
        }
        private ObservableCollection<EventActivity> eventActivities;

        public ObservableCollection<EventActivity> EventActivities
        {
            get { return eventActivities; }
            set { eventActivities = value; RaisePropertyChanged("EventActivities"); }
        }

        #endregion Properties

        #region Member Variables


        private Voucher voucher;
        private Voucher selectedVoucher;
        #endregion Member Variables

        #region Constructor

        /// <summary>
        /// The injected voucher the form edits; the constructor adjusts its dates and tax, and
        /// SetTotal writes the form's state back into it.
        /// </summary>
        public Voucher Voucher
        {
            get { return voucher; }
            set { voucher = value; }
        }

        public Voucher SelectedVoucher
        {
            get { return selectedVoucher; }
            set { selectedVoucher = value; }
        }
        public IEventAggregator EventAggregator { get; private set; }

        [ImportingConstructor]
        public CreditBookDepositsViewModel(Voucher voucher, IEventAggregator EventAggregator)
        {
            // Gives the VoucherNumberType setter a non-null value before InitCommands has built
            // the list; InitCommands then replaces it with the "Auto" entry.
            VoucherNumberType = new VoucherNumberTypeValues();
            SelectedVoucherType = new ClubVoucherTypeValues();
            Voucher = voucher;
            // Must run before the matching below, which reads SpecifyVoucherType and
            // ClubVoucherTypeList that InitCommands creates.
            InitCommands();
            // A voucher with neither date set is treated as new: it starts now and has no end
            // date.
            if (Voucher.ValidityEndDate == null && Voucher.ValidityStartDate == null)
            {
                Voucher.ValidityEndDate = null;
                Voucher.ValidityStartDate = DateTime.Now;
            }
            else
            {
                Voucher.ValidityEndDate = voucher.ValidityEndDate;
                Voucher.ValidityStartDate = voucher.ValidityStartDate;
            }
            // Tax is reset to zero for every voucher opened here, new or existing.
            Voucher.Tax = Convert.ToDecimal(0.0);
            // Restores the saved number type by matching its text, e.g. "Specified" selects the
            // second entry; without a saved type the first entry, "Auto", is used.
            if (Voucher != null && Voucher.VoucherNumberType != null)
                VoucherNumberType = SpecifyVoucherType.Where(x => x.SelectedVoucherNumberType == Voucher.VoucherNumberType).FirstOrDefault();
            else
                VoucherNumberType = SpecifyVoucherType.FirstOrDefault();
            // Matches by Id so the selection is an item of the bound list rather than the
            // voucher's own instance; without a match the result is null.
            if (Voucher != null && Voucher.SelectedClubVoucherType != null)
                SelectedVoucherType = ClubVoucherTypeList.Where(x => x.Id == Voucher.SelectedClubVoucherType.Id).FirstOrDefault();
            if (string.IsNullOrEmpty(Voucher.VoucherType) || Voucher.VoucherType == "CreditBookHoldingAccount") IsCreditBook = true;
            else
                IsCreditBook = false;
            // Only starts the lookup; the customer fields are filled later, when the server
            // response arrives.
            GetCustomerDataFromCustomerId();
            this.EventAggregator = EventAggregator;
            // Nothing calls OnImportsSatisfied for an instance built this way, so the constructor
            // calls it when an aggregator is supplied.
            if (EventAggregator != null)
                OnImportsSatisfied();
            // These two lists are created last, after the customer lookup has been started.
            CustomerList = new ObservableCollection<GF_Customer>();
            EventActivities = new ObservableCollection<EventActivity>();
        }

        /// <summary>
        /// Runs only when the voucher's CustomerId is above zero; a null id compares as false and
        /// is skipped. Unauthorized triggers logout, other non-OK statuses are ignored, and an OK
        /// body is used only when its Status is 1.
        /// </summary>
        public void GetCustomerDataFromCustomerId()
        {
            try
            {
                if (voucher.CustomerId > 0)
                {
                    POSDataAccess.GetCustomerProfileDetailsFromCustomerId(voucher.CustomerId, (xx) =>
                  {
                      if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                      {
                          LogoutonUnAuthorizedAccess();
                      }
                      else
                      {
                          if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                          {
                              JObject respJson = JObject.Parse(xx.Content);
                              // Throws if the body has no Status token or its value is not a whole
                              // number.
                              long Status = long.Parse(respJson.SelectToken("Status").Value<JValue>().ToString());
                              if (Status == 1)
                              {
                                  CustomerProfileResponseBody Response = JsonConvert.DeserializeObject<CustomerProfileResponseBody>(xx.Content);
                                  CustomerProfileDetails = Response.Record.Customer;
                                  CustomerName = CustomerProfileDetails.FirstName + " " + CustomerProfileDetails.LastName;
                                  // The null-conditional leaves Address null when the profile has
                                  // no address.
                                  Address = CustomerProfileDetails.Address?.GetFullAddress().ToString();
                                  MobileNo = CustomerProfileDetails.MobileNo;
                                  Email = CustomerProfileDetails.Email;
                                  CustomerId = CustomerProfileDetails.ID;
                              }
                          }


                      }
                  });
                }

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        #endregion Constructor

        #region Methods
        /// <summary>
        /// Besides creating the commands, builds both selection lists and selects "Auto", so it
        /// must precede any code that reads them.
        /// </summary>
        private void InitCommands()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            ClubVoucherTypeList = new ObservableCollection<ClubVoucherTypeValues>();
            // Club voucher types are offered only for "Gift" vouchers, and only once the
            // application data holds them.
            if (voucher.VoucherType == "Gift" && ApplicationData.Instance.ClubVoucherTypes != null)
            {
                foreach (ClubVoucherType clubVoucher in ApplicationData.Instance.ClubVoucherTypes)
                {
                    ClubVoucherTypeList.Add(new ClubVoucherTypeValues() { Id = clubVoucher.Id, Name = clubVoucher.Name });
                }
            }
            SpecifyVoucherType = new ObservableCollection<VoucherNumberTypeValues>();
            SpecifyVoucherType.Add(new VoucherNumberTypeValues() { SelectedVoucherNumberType = "Auto" });
            SpecifyVoucherType.Add(new VoucherNumberTypeValues() { SelectedVoucherNumberType = "Specified" });
            VoucherNumberType = SpecifyVoucherType.FirstOrDefault();

            OpenSearchCustomerPopupCommand = new DelegateCommand(OpenSearchCustomerPopup);
            ViewCustomerProfileCommand = new DelegateCommand<object>(ViewCustomerProfile);
            OpenAddCustomerPopupCommand = new DelegateCommand(OpenAddCustomer);
        }

        /// <summary>
        /// Bound to the view's loaded event through ViewLoadedCommand, so the holding accounts are
        /// fetched each time the view loads.
        /// </summary>
        private void ViewLoaded()
        {
            LoadCreditBookHoldingAccounts();
        }

        #region Commands
        /// <summary>
        /// ShowDialog blocks until the popup closes; the fields are copied only when it returns a
        /// customer, and refreshCustomers then lets a matching loaded profile take over.
        /// </summary>
        private void OpenSearchCustomerPopup()
        {
            AddSelectCustomerPopupView searchCustomerPopup = new AddSelectCustomerPopupView(null, null, EventAggregator);
            searchCustomerPopup.ShowDialog();
            if (searchCustomerPopup.Customer != null)
            {
                CustomerName = searchCustomerPopup.NewCustomer.FirstName + " " + searchCustomerPopup.NewCustomer.LastName;
                // Keeps a missing customer id as null instead of converting it to zero.
                CustomerId = searchCustomerPopup.NewCustomer.CustomerId == null ? (long?)null : (long)searchCustomerPopup.NewCustomer.CustomerId;
                FirstName = searchCustomerPopup.NewCustomer.FirstName;
                LastName = searchCustomerPopup.NewCustomer.LastName;
                MobileNo = searchCustomerPopup.NewCustomer.MobileNo;
                Email = searchCustomerPopup.NewCustomer.Email;
                Address = searchCustomerPopup.NewCustomer.Address;
                refreshCustomers();
            }
        }

        /// <summary>
        /// Reapplies the loaded profile only when CustomerId equals its ID. Example: the lookup
        /// loaded customer 42 and the popup picked 42, so the fields are reset from the profile; if
        /// 7 was picked, nothing changes.
        /// </summary>
        public void refreshCustomers()
        {

            if (CustomerProfileDetails != null)
            {
                if (CustomerId == CustomerProfileDetails.ID)
                {

                    CustomerName = CustomerProfileDetails.FirstName + " " + CustomerProfileDetails.LastName;
                    CustomerId = Convert.ToInt32(CustomerProfileDetails.ID);
                    FirstName = CustomerProfileDetails.FirstName;
                    LastName = CustomerProfileDetails.LastName;
                    MobileNo = CustomerProfileDetails.MobileNo;
                    Email = CustomerProfileDetails.Email;
                    Address = CustomerProfileDetails.Address?.GetFullAddress();
                }
            }



        }


        /// <summary>
        /// With no customer attached, a message is shown and no profile popup opens.
        /// </summary>
        private void ViewCustomerProfile(object obj)
        {
            if (CustomerId == null)
            {
                System.Windows.Forms.MessageBox.Show("Anonymous customer.");
                return;
            }
            OpenCustomerProfilePopup(Convert.ToInt32(CustomerId.Value));
        }
        /// <summary>
        /// The popup is owned by the main window and reports edits through AfterUpdate. The fields
        /// are refreshed only when it closes with a false result after a successful general save.
        /// </summary>
        private void OpenCustomerProfilePopup(int customerId)
        {
            AddCustomerPopUp customerPopUp = new AddCustomerPopUp(customerId, EventAggregator);
            customerPopUp.Owner = System.Windows.Application.Current.MainWindow;
            customerPopUp.viewModel.AfterUpdate += After_Update;
            var resultCustomer = customerPopUp.ShowDialog();
            if (resultCustomer == false)
            {
                if (customerPopUp.viewModel.IsGeneralSaveSuccess)
                {
                    CustomerName = customerPopUp.viewModel.Customer.FirstName + " " + customerPopUp.viewModel.Customer.LastName;
                    CustomerId = (int)customerPopUp.viewModel.CustomerId;
                    FirstName = customerPopUp.viewModel.Customer.FirstName;
                    LastName = customerPopUp.viewModel.Customer.LastName;
                    MobileNo = customerPopUp.viewModel.Customer.MobileNo;
                    Email = customerPopUp.viewModel.Customer.Email;
                    Address = customerPopUp.viewModel.Address.GetFullAddress().ToString();
                }
            }
        }
        /// <summary>
        /// Recomputes the selected player's price after a profile update, but only when an
        /// appointment dialog and a selected player are present.
        /// </summary>
        private void After_Update(object sender, EventArgs args)
        {
            if (editAppointmentDialogVm != null && editAppointmentDialogVm.SelectedPlayer != null)
            {
                editAppointmentDialogVm.GetCustomerPrice(editAppointmentDialogVm.SelectedPlayer, false, false);
            }
        }
        /// <summary>
        /// Ignores null or non-positive ids. Only an OK response is handled, on the UI dispatcher,
        /// and a body with Status 1 stores the course membership on the matching player's customer
        /// item.
        /// </summary>
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            if (customerId != null)
            {
                if (customerId > 0)
                {
                    POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId),
ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
                  {

                      if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                      {
                          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                          {
                              JObject respJson = JObject.Parse(xx.Content.ToString());
                              string Message = respJson.SelectToken("Message").Value<JValue>().ToString();
                              long Status = long.Parse(respJson.SelectToken("Status").Value<JValue>().ToString());
                              if (Status == 1)
                              {
                                  var Response = JsonConvert.DeserializeObject<Response>(xx.Content);
                                  CustomerCourseMemberShip CourseMemberShip = Response.Record.CourseMemberShip;
                                  if (CourseMemberShip != null)
                                  {
                                      if (editAppointmentDialogVm != null && editAppointmentDialogVm.PlayerList != null)
                                      {
                                          // The player and then the customer item are found by the
                                          // same customer id; if either is missing, nothing is
                                          // stored.
                                          var playerDetail = editAppointmentDialogVm.PlayerList.Where(x => x.CustomerId == customerId).FirstOrDefault();
                                          if (playerDetail != null)
                                          {
                                              var customerData = playerDetail.CustomerItems.Where(x => x.CustomerId == playerDetail.CustomerId).FirstOrDefault();
                                              if (customerData != null)
                                              {
                                                  customerData.CourseMemberShip = CourseMemberShip;

                                              }
                                          }
                                      }
                                  }
                              }
                          }));
                      }
                  });
                }
            }
        }
        /// <summary>
        /// Copies the form's state into the voucher. Only holding accounts carry a total: an amount
        /// of 50 on a "Gift" voucher gives a total of 0.
        /// </summary>
        internal void SetTotal()
        {
            Voucher.Total = Voucher.VoucherType == "CreditBookHoldingAccount" ? Voucher.VoucherAmount : 0m;
            Voucher.VoucherNumberType = VoucherNumberType.SelectedVoucherNumberType;
            // Keeps the voucher's number only in "Specified" mode; in "Auto" mode it is set to
            // null.
            voucher.VoucherNumber = (VoucherNumberType.SelectedVoucherNumberType == "Specified") ? Voucher.VoucherNumber : null;
            // A null name keeps the voucher's existing value, while an empty string overwrites it.
            voucher.FirstName = FirstName == null ? voucher.FirstName : FirstName;
            voucher.LastName = LastName == null ? voucher.LastName : LastName;
            voucher.CustomerId = CustomerId;
            // Resolved by ClubVoucherTypeId; the result is null when the list is empty or no item
            // matches.
            voucher.SelectedClubVoucherType = ClubVoucherTypeList?.Where(x => x.Id == voucher.ClubVoucherTypeId).FirstOrDefault();
        }
        /// <summary>
        /// Reapplies any loaded profile first, then opens an empty add-customer popup. The new
        /// customer is copied only when the popup closes with a false result and has assigned an id
        /// above zero.
        /// </summary>
        private void OpenAddCustomer()
        {
            refreshCustomers();
            try
            {
                AddCustomerPopUp openPopUp = new AddCustomerPopUp(EventAggregator, false);
                openPopUp.viewModel.ModalTitle = "ADD CUSTOMER";
                openPopUp.viewModel.IsGeneralTabSelected = true;
                var resultCustomer = openPopUp.ShowDialog();
                if (resultCustomer == false && openPopUp.viewModel.CustomerId > 0)
                {
                    CustomerName = openPopUp.viewModel.Customer.FirstName + " " + openPopUp.viewModel.Customer.LastName;
                    CustomerId = (int)openPopUp.viewModel.CustomerId;
                    FirstName = openPopUp.viewModel.Customer.FirstName;
                    LastName = openPopUp.viewModel.Customer.LastName;
                    MobileNo = openPopUp.viewModel.Customer.MobileNo;
                    Email = openPopUp.viewModel.Customer.Email;
                    Address = openPopUp.viewModel.Address.GetFullAddress().ToString();
                }
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        #endregion

        public void OnImportsSatisfied()
        {

        }

        /// <summary>
        /// Requests the first page of up to 100 "CreditBookHoldingAccount" vouchers for the
        /// selected club. Unauthorized logs out and other failures show a message box.
        /// </summary>
        private void LoadCreditBookHoldingAccounts()
        {
            POSDataAccess.GetSearchCreditVoucherListData(
                new
                {
                    clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    voucherType = "CreditBookHoldingAccount",
                    pageIndex = 1,
                    pageSize = 100,

                },
                (xx) =>
                {

                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // Deserialized on the callback's thread; only the collection update is
                            // marshalled to the UI dispatcher.
                            var response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsBusy = false;
                                // A fresh collection is assigned, so bindings are notified through
                                // VouchersList's PropertyChanged instead of a collection reset.
                                VouchersList = new ObservableCollection<Voucher>();
                                VouchersList.AddRange(response.Record.ToList());
                            }));
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                    }

                }
                );
        }

        #endregion Methods
    }
}

/*
 * Drives the dialog that issues a credit book, gift or refund voucher to a customer and hands it
 * to order processing for payment. The constructor seeds the voucher's dates, number mode and club
 * voucher type from the injected voucher, then loads the customer's profile. Assigning a positive
 * CustomerId, whether from that load, the search popup or the add-customer popup, starts a lookup
 * of the customer's existing credit books and may offer to apply the distribution to one of them.
 * The add command validates the window's controls, copies the form into the voucher and closes the
 * window. It then either deposits into an existing credit book or creates a new voucher through
 * OrderViewModel, with server replies handled in callbacks whose UI work is posted to the
 * application dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Customers;
using POSApp.Views;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Printing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using Microsoft.Practices.Prism;
using Customer = POSApp.Data.DataModels.Customer;

namespace POSApp.ViewModels
{
    /// <summary>
    /// MEF export with NonShared creation, so every import or resolve gets its own instance bound
    /// to its own window and voucher.
    /// </summary>
    [Export(typeof(CreditBookDistributionViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CreditBookDistributionViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region public members

        public ICommand OpenSearchCustomerPopupCommand { get; set; }
        public ICommand ViewCustomerProfileCommand { get; set; }
        public ICommand OpenAddCustomerPopupCommand { get; set; }
        /// <summary>
        /// Bound to the window's confirm action and runs AddCreditBookDistributionVoucher with the
        /// command parameter, which that method ignores.
        /// </summary>
        public ICommand AddCreditBookDistributionVoucherCommand { get; set; }  //add credit book voucher   
        #endregion

        #region public fields
        /// <summary>
        /// Wraps the same object as the voucher field, so code below mixes Voucher and voucher
        /// freely; both refer to the injected voucher that is later sent to payment.
        /// </summary>
        public Voucher Voucher {
            get { return voucher; }
            set
            {
                voucher = value;
            }
        }

        /// <summary>
        /// Held so the add command can read the amount text, the date pickers and the card swipe
        /// handler directly from the window's controls.
        /// </summary>
        private POSApp.DialogWindows.CreditBookDistributionWindow creditBookDistributionView;       

        /// <summary>
        /// Static, so a name edit in any instance sets one flag shared by all instances of this
        /// view model.
        /// </summary>
        public static bool isDirty;
        EditAppointmentDialogViewModel editAppointmentDialogVm;
        private SubscriptionToken UpdateCustomerSubscribeToken;
        public bool IsGift
        {
            get { return isGift; }
            set
            {
                isGift = value;
                RaisePropertyChanged("IsGift");
            }
        }
        public bool IsRefund
        {
            get { return isRefund; }
            set
            {
                isRefund = value;
                RaisePropertyChanged("IsRefund");
            }
        }
        public bool IsCreditBook
        {
            get { return isCreditBook; }
            set
            {
                isCreditBook = value;
                RaisePropertyChanged("IsCreditBook");
            }
        }
        #endregion

        #region private fields
        private Voucher voucher;

        #endregion

        #region private memebers
        private bool isGift;
        private bool isRefund;
        private bool isCreditBook;
      
        private long? customerId;
        /// <summary>
        /// Setting a positive id starts CBDistributionForExistingVoucher before the change
        /// notification is raised, so every place that assigns a customer can trigger the existing
        /// credit book prompt; null, zero or negative ids only update the value.
        /// </summary>
        public long? CustomerId
        {
            get { return customerId; }
            set
            {
                customerId = value;
                if (customerId != null &&(long)customerId>0)
                    CBDistributionForExistingVoucher();
                RaisePropertyChanged("CustomerId");
            }
        }

        private string customerName;
        public string CustomerName
        {
            get { return customerName; }
            set
            {
                customerName = value;
                RaisePropertyChanged("CustomerName");
            }
        }

        string _FirstName;
        public string FirstName
        {
            get { return _FirstName; }
            set
            {
                _FirstName = value;
                RaisePropertyChanged("FirstName");
                                
                // Only first and last name edits mark the shared dirty flag; the other contact
                // fields leave it unchanged.
                isDirty = true;
            }
        }

        string _LastName;
        public string LastName
        {
            get { return _LastName; }
            set
            {
                _LastName = value;
                RaisePropertyChanged("LastName");
               
                isDirty = true;
            }
        }

        private string address;
        public string Address
        {
            get { return address; }
            set
            {
                address = value;
                RaisePropertyChanged("Address");
            }
        }

        private string mobileNo;
        public string MobileNo
        {
            get { return mobileNo; }
            set
            {
                mobileNo = value;
                RaisePropertyChanged("MobileNo");
            }
        }
        private string email;
        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                RaisePropertyChanged("Email");
            }
        }

        private POSApp.Data.DataModels.CRM.CustomerProfile customerProfileDetails;
        public POSApp.Data.DataModels.CRM.CustomerProfile CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set
            {
                customerProfileDetails = value;
                this.RaisePropertyChanged("CustomerProfileDetails");
            }
        }

        private ObservableCollection<POSApp.Data.DataModels.VoucherNumberTypeValues> specifyVoucherType;
        public ObservableCollection<POSApp.Data.DataModels.VoucherNumberTypeValues> SpecifyVoucherType
        {
            get
            {
                return specifyVoucherType;
            }
            set
            {
                specifyVoucherType = value;
                RaisePropertyChanged("SpecifyVoucherType");
            }
        }

        private bool isVoucherNumber;
        public bool IsVoucherNumber
        {
            get { return isVoucherNumber; }
            set
            {
                isVoucherNumber = value;
                RaisePropertyChanged("IsVoucherNumber");
            }
        }

        private string voucherNoType;
        public string VoucherNoType
        {
            get { return voucherNoType; }
            set
            {
                voucherNoType = value;
                RaisePropertyChanged("VoucherNoType");
            }
        }

        private POSApp.Data.DataModels.VoucherNumberTypeValues voucherNumberType;
        /// <summary>
        /// Choosing "Auto" disables manual entry of the voucher number and any other choice, in
        /// practice "Specified", enables it; both cases clear the typed number, so switching modes
        /// never carries a stale number over.
        /// </summary>
        public POSApp.Data.DataModels.VoucherNumberTypeValues VoucherNumberType
        {
            get { return voucherNumberType; }
            set
            {
                voucherNumberType = value;
                RaisePropertyChanged("VoucherNumberType");
                // Dereferences the new value, so the assigned value must not be null.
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
                voucherNumber = value;
                RaisePropertyChanged("VoucherNumber");
            }
        }

        private ObservableCollection<GF_Customer> customerList;
        public ObservableCollection<GF_Customer> CustomerList
        {
            get
            {
                return customerList;
            }
            set
            {
                customerList = value;
                RaisePropertyChanged("CustomerList");
            }
        }

        private ObservableCollection<POSApp.Data.DataModels.ClubVoucherTypeValues> clubVoucherTypeList;
        public ObservableCollection<POSApp.Data.DataModels.ClubVoucherTypeValues> ClubVoucherTypeList
        {
            get
            {
                return clubVoucherTypeList;
            }
            set
            {
                clubVoucherTypeList = value;
                RaisePropertyChanged("ClubVoucherTypeList");
            }
        }

        private ClubVoucherTypeValues selectedVoucherType;
        /// <summary>
        /// Gets or sets the selected voucher type.
        /// </summary>
        /// <value>The selected voucher type.</value>
        public ClubVoucherTypeValues SelectedVoucherType
        {
            get
            {
                return selectedVoucherType;
            }
            set
            {
                selectedVoucherType = value;
                RaisePropertyChanged("SelectedVoucherType");
            }
        }

        /// <summary>
        /// Created empty by the constructor; nothing in this class fills it.
        /// </summary>
        private ObservableCollection<EventActivity> eventActivities;
        public ObservableCollection<EventActivity> EventActivities
        {
            get
            {
                return eventActivities;
            }
            set
            {
                eventActivities = value;
                this.RaisePropertyChanged("EventActivities");
            }
        }

        private ObservableCollection<Voucher> _vouchersList;
        public ObservableCollection<Voucher> VouchersList
        {
            get { return _vouchersList; }
            set
            {
                _vouchersList = value;
                RaisePropertyChanged("VouchersList");
            }
        }    

        /// <summary>
        /// Together with ExistingVoucherId, records the credit book the user picked in the
        /// existing-voucher prompt; the add command deposits into it only while the voucher number
        /// still matches this text.
        /// </summary>
        private string existingvoucherNumber;
        public string ExistingVoucherNumber
        {
            get { return existingvoucherNumber; }
            set
            {
                existingvoucherNumber = value;
                RaisePropertyChanged("ExistingVoucherNumber");
            }
        }

        private long existingvoucherId;

        public long ExistingVoucherId
        {
            get { return existingvoucherId; }
            set
            {
                existingvoucherId = value;
                RaisePropertyChanged("ExistingVoucherId");
            }
        }
    


        #endregion

        #region public property
        public IEventAggregator EventAggregator { get; private set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CreditBookDistributionViewModel" /> class.
        /// </summary>
        [ImportingConstructor]
        public CreditBookDistributionViewModel(CreditBookDistributionWindow creditBookview, Voucher voucher, IEventAggregator EventAggregator)
        {
            // The window must be stored before the commands can run, since the add command reads
            // its controls.
            this.creditBookDistributionView = creditBookview;
            // A placeholder whose number type is null, so the setter takes the non-Auto branch
            // until InitCommands replaces it with the "Auto" entry.
            VoucherNumberType = new VoucherNumberTypeValues();
            SelectedVoucherType = new ClubVoucherTypeValues();

            this.Voucher = voucher;
            // Must run before the lookups below, because it creates SpecifyVoucherType and
            // ClubVoucherTypeList that those lookups search.
            this.InitCommands();

            // A voucher with neither date gets today's date and time as its start and no end; a
            // voucher that already has either date keeps both as they are.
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

            // The voucher always starts with zero tax.
            Voucher.Tax = Convert.ToDecimal(0);

            // Restores the number mode the voucher was saved with, matched by its exact text,
            // otherwise falls back to the first entry, "Auto".
            if (Voucher != null && Voucher.VoucherNumberType != null)
            {
                VoucherNumberType = SpecifyVoucherType.Where(x => x.SelectedVoucherNumberType == Voucher.VoucherNumberType).FirstOrDefault();
            }
            else
            {
                VoucherNumberType = SpecifyVoucherType.FirstOrDefault();
            }

            // ClubVoucherTypeList is only filled for Gift vouchers, so for other types this lookup
            // finds nothing and SelectedVoucherType becomes null.
            if (Voucher != null && Voucher.SelectedClubVoucherType != null)
            {
                SelectedVoucherType = ClubVoucherTypeList.Where(x => x.Id == Voucher.SelectedClubVoucherType.Id).FirstOrDefault();
            }


            // An empty or missing voucher type is treated as a credit book.
            if (String.IsNullOrEmpty(Voucher.VoucherType) || Voucher.VoucherType == "CreditBook")
            {
                IsCreditBook = true;
            }
            else
            {
                IsCreditBook = false;
            }

            // Starts the profile request before the event aggregator is stored, so anything that
            // runs synchronously inside it sees a null EventAggregator.
            GetCustomerDataFromCustomerId();

            this.EventAggregator = EventAggregator;
            if (null != EventAggregator)
            {
                // Called by hand because this instance is created through the constructor rather
                // than by MEF property imports; a null aggregator skips it.
                OnImportsSatisfied();
            }
            CustomerList = new ObservableCollection<GF_Customer>();
            EventActivities = new ObservableCollection<EventActivity>();
        }

        /// <summary>
        /// Gets the customer data from customer identifier.
        /// </summary>
        public void GetCustomerDataFromCustomerId()
        {
            try
            {
                // A null, zero or negative id on the voucher skips the request, leaving the
                // customer fields empty.
                if (voucher.CustomerId > 0)
                {
                    POSDataAccess.GetCustomerProfileDetailsFromCustomerId(voucher.CustomerId, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        else if (xx.StatusCode == HttpStatusCode.OK && (long.Parse(((JValue)JObject.Parse(xx.Content).SelectToken("Status")).ToString())) == 1)
                        {
                            CustomerProfileResponseBody response = JsonConvert.DeserializeObject<CustomerProfileResponseBody>(xx.Content);
                            this.CustomerProfileDetails = response.Record.Customer;
                            this.CustomerName = this.CustomerProfileDetails.FirstName + " " + this.CustomerProfileDetails.LastName;
                            // A profile without an address leaves Address null rather than
                            // throwing.
                            this.Address = this.CustomerProfileDetails.Address?.GetFullAddress().ToString();
                            this.MobileNo = this.CustomerProfileDetails.MobileNo;
                            this.Email = this.CustomerProfileDetails.Email;
                            // Assigned after the name fields because this setter starts the
                            // existing credit book lookup, whose prompt shows CustomerName.
                            this.CustomerId = CustomerProfileDetails.ID;
                        }
                    });

                }
            }
            catch (Exception ex)
            {
                // Reports failures raised while issuing the request or parsing its reply through
                // the base class handler.
                this.HandleExceptionErrorMessage(true, ex);
            }
        }


        /// <summary>
        /// Initializes the commands.
        /// </summary>
        private void InitCommands()
        {
            // Rebuilt on every call; for any voucher type other than "Gift", or when the
            // application has no club voucher types loaded, it stays empty.
            ClubVoucherTypeList = new ObservableCollection<ClubVoucherTypeValues>();
            if (voucher.VoucherType == "Gift")
            {
                if (ApplicationData.Instance.ClubVoucherTypes != null)
                {
                    foreach (ClubVoucherType voucherTypes in ApplicationData.Instance.ClubVoucherTypes)
                    {
                        ClubVoucherTypeList.Add(new ClubVoucherTypeValues()
                        {
                            Id = voucherTypes.Id,
                            Name = voucherTypes.Name
                        });
                    }
                }
            }
            SpecifyVoucherType = new ObservableCollection<POSApp.Data.DataModels.VoucherNumberTypeValues>();
            // Get VoucherNumberTypePopulated
            SpecifyVoucherType.Add(new POSApp.Data.DataModels.VoucherNumberTypeValues { SelectedVoucherNumberType = "Auto" }); //--> Don't change the spelling of Auto, since the same spellings is used on DB.
            SpecifyVoucherType.Add(new POSApp.Data.DataModels.VoucherNumberTypeValues { SelectedVoucherNumberType = "Specified" });  //--> Don't change the spelling of Specified, since the same spellings is used on DB.
            // Runs the number type setter, so the dialog opens in Auto mode with manual number
            // entry disabled and the number cleared.
            VoucherNumberType = SpecifyVoucherType.FirstOrDefault();
            this.OpenSearchCustomerPopupCommand = new DelegateCommand(this.OpenSearchCustomerPopup);
            ViewCustomerProfileCommand = new DelegateCommand<object>(ViewCustomerProfile);
            OpenAddCustomerPopupCommand = new DelegateCommand(OpenAddCustomer);
            AddCreditBookDistributionVoucherCommand = new DelegateCommand<object>(this.AddCreditBookDistributionVoucher);
        }

        private void OpenSearchCustomerPopup()
        {
            var customerPopup = new AddSelectCustomerPopupView(null, null, this.EventAggregator);
            customerPopup.ShowDialog();
            // Cancelling the popup leaves every customer field as it was.
            if (customerPopup.Customer != null) //--> If customer is selected.
            {                
                CustomerName = customerPopup.NewCustomer.FirstName + " " + customerPopup.NewCustomer.LastName;
                FirstName = customerPopup.NewCustomer.FirstName;
                LastName = customerPopup.NewCustomer.LastName;
                MobileNo = customerPopup.NewCustomer.MobileNo;
                Email = customerPopup.NewCustomer.Email;
                Address = customerPopup.NewCustomer.Address;
                // Assigning a positive id here starts the existing credit book lookup for the
                // chosen customer.
                CustomerId = customerPopup.NewCustomer.CustomerId == null ? (long?)null : (long)customerPopup.NewCustomer.CustomerId;
                // Only changes anything when the loaded profile belongs to the same customer id
                // just chosen.
                refreshCustomers();
            }
        }

        /// <summary>
        ///  Checks whether the customer already has credit book vouchers and offers to apply the distribution to one of them.
        /// </summary>
        public void CBDistributionForExistingVoucher()
        {

            // Captured before the request so the selection popup receives the search text used for
            // the query.
            var SearchString1 = CustomerId.ToString();
            // Fetches the first page of at most 50 of this customer's credit book vouchers in the
            // selected course's club, using the customer id as the search text.
            POSDataAccess.GetCreditVoucherListByCustomer(new { query = CustomerId.ToString(), clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, pageIndex = 1, voucherType = "CreditBook", pageSize = 50 }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var _response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    // The prompt, popup and property changes are posted to the UI dispatcher
                    // because the reply arrives in a callback.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        if (_response.Record != null && _response.Record.Count > 0)
                        {
                            MessageBoxResult result = MessageBox.Show(CustomerName + " already has some credit book vouchers.\n Would you like to apply this Credit Book Distribution to an existing Credit Book?"
                     , "Club Caddie", MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.No);
                            // The default answer is No, so dismissing the prompt resets the form
                            // to a new auto-numbered voucher.
                            if (result == MessageBoxResult.Yes)
                            {
                                VouchersList = new ObservableCollection<Voucher>();
                                VouchersList.Clear();
                                VouchersList.AddRange(_response.Record.ToList());

                                var popup = new SelectCreditBookVoucher(SearchString1, _response);
                                popup.Owner = Application.Current.MainWindow;
                                popup.ShowDialog();

                                if (popup.SelectedVoucher != null)
                                {
                                    // Compared with the current date and time, so an end date of
                                    // today at midnight already counts as expired here; the form
                                    // keeps whatever existing-voucher selection it had before.
                                    if (popup.SelectedVoucher.ValidityEndDate != null && popup.SelectedVoucher.ValidityEndDate < DateTime.Now)
                                    {
                                        MessageBox.Show("Voucher Expired", "Club Caddie", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }

                                    // Switching to Specified clears the view model's VoucherNumber
                                    // through its setter, so the picked number is written to the
                                    // voucher itself afterwards.
                                    VoucherNumberType = SpecifyVoucherType.Where(x => x.SelectedVoucherNumberType == "Specified").FirstOrDefault();
                                    Voucher.VoucherNumber = popup.SelectedVoucher.VoucherNumber;
                                    // These two values let the add command recognise that the
                                    // voucher number still points to the chosen credit book and
                                    // deposit into it.
                                    ExistingVoucherNumber = popup.SelectedVoucher.VoucherNumber;
                                    ExistingVoucherId = popup.SelectedVoucher.Id;
                                }
                            }
                            else
                            {
                                // Declining resets to Auto and forgets any earlier selection, so
                                // the add command creates a new voucher.
                                VoucherNumberType = SpecifyVoucherType.FirstOrDefault();

                                Voucher.VoucherNumber = string.Empty;
                                ExistingVoucherNumber = string.Empty;
                                ExistingVoucherId = 0;
                            }
                        }
                        else
                        {
                            // A customer with no credit book vouchers gets the same reset as
                            // declining the prompt.
                            VoucherNumberType = SpecifyVoucherType.FirstOrDefault();

                            Voucher.VoucherNumber = string.Empty;
                            ExistingVoucherNumber = string.Empty;
                            ExistingVoucherId = 0;
                        }
                    }));
                }
                else
                {
                    // Any status other than 200 or 401 ends with this generic message and no
                    // change to the form.
                    MessageBox.Show("Something went wrong");
                }
            });

        }


        /// <summary>
        /// Copies the loaded profile back into the form only when CustomerId still equals the
        /// profile's id; otherwise it does nothing.
        /// </summary>
        public void refreshCustomers()
        {
            if (CustomerProfileDetails != null)
            {
                if (CustomerId == CustomerProfileDetails.ID)
                    {
                        CustomerName = CustomerProfileDetails.FirstName + " " + CustomerProfileDetails.LastName;
                        // Reassigns the same positive id, which runs the setter again and repeats
                        // the existing credit book lookup and prompt.
                        CustomerId = Convert.ToInt32(CustomerProfileDetails.ID);
                        FirstName = CustomerProfileDetails.FirstName;
                        LastName = CustomerProfileDetails.LastName;
                        MobileNo = CustomerProfileDetails.MobileNo;
                        Email = CustomerProfileDetails.Email;
                        // A profile without an address sets Address to null.
                        Address = CustomerProfileDetails.Address?.GetFullAddress();
                    }
            }
        }

        private void ViewCustomerProfile(Object obj)
        {
            // A null id means no customer is attached, so only a notice is shown.
            if (!CustomerId.HasValue)
            {
                System.Windows.Forms.MessageBox.Show("Anonymous customer.");
                return;
            }
            OpenCustomerProfilePopup(Convert.ToInt32(CustomerId.Value));
        }

        private void OpenCustomerProfilePopup(int customerId)
        {
        }

        private void After_Update(object sender, EventArgs args)
        {
            // Does nothing unless an appointment dialog view model with a selected player is
            // attached.
            if (editAppointmentDialogVm != null && editAppointmentDialogVm.SelectedPlayer != null)
            {
                this.editAppointmentDialogVm.GetCustomerPrice(editAppointmentDialogVm.SelectedPlayer, false, false);
            }
        }

        /// <summary>
        /// Fetches the customer's course membership and, on a JSON status of 1, stores it on the
        /// matching customer item of the matching player in the attached appointment dialog.
        /// </summary>
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            // Null, zero and negative ids skip the request.
            if (customerId != null && customerId > 0)
            {
                POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId), ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            JObject jcontent = JObject.Parse(xx.Content);
                            string message = ((JValue)jcontent.SelectToken("Message")).ToString();
                            if (long.Parse(((JValue)jcontent.SelectToken("Status")).ToString()) == 1)
                            {
                                Response response = JsonConvert.DeserializeObject<Response>(xx.Content);
                                CustomerCourseMemberShip CourseMemberShip = response.Record.CourseMemberShip;

                                if (CourseMemberShip != null)
                                {
                                    // With no appointment dialog view model or player list, the
                                    // chain yields null and the membership is not stored anywhere.
                                    var player = this.editAppointmentDialogVm?.PlayerList?.Where(x => x.CustomerId == customerId).FirstOrDefault();

                                    if (player != null)
                                    {
                                        var customer = player.CustomerItems.Where(x => x.CustomerId == player.CustomerId).FirstOrDefault();
                                        if (customer != null)
                                        {
                                            customer.CourseMemberShip = CourseMemberShip;
                                        }
                                    }

                                }

                            }
                        }));
                    }
                });
            }
        }


        internal void SetTotal()
        {
        }
        /// <summary>
        /// Handles the Click event of the AddNewCustomer (CreateEditCustomerPopUp) control for adding a new customer to the list.
        /// </summary>
        private void OpenAddCustomer()
        {
            // Re-syncs the form from the loaded profile before the popup opens.
            refreshCustomers();
            try
            {
                AddCustomerPopUp addCustomerPopUp = new AddCustomerPopUp(this.EventAggregator);
                addCustomerPopUp.viewModel.ModalTitle = "ADD CUSTOMER";
                addCustomerPopUp.viewModel.IsGeneralTabSelected = true;
                // The new customer is taken over when the popup closes without a true result and
                // its view model reports a saved customer id above zero.
                if (addCustomerPopUp.ShowDialog() == false && addCustomerPopUp.viewModel.CustomerId > 0)
                {
                    CustomerName = addCustomerPopUp.viewModel.Customer.FirstName + " " + addCustomerPopUp.viewModel.Customer.LastName;
                    FirstName = addCustomerPopUp.viewModel.Customer.FirstName;
                    LastName = addCustomerPopUp.viewModel.Customer.LastName;
                    MobileNo = addCustomerPopUp.viewModel.Customer.MobileNo;
                    Email = addCustomerPopUp.viewModel.Customer.Email;
                    // Assumes the popup's address is present; a null address throws and is
                    // reported by the catch below.
                    Address = (addCustomerPopUp.viewModel.Address).GetFullAddress().ToString();
                    // Assigning the new id runs the existing credit book lookup, which normally
                    // finds none for a new customer and resets the form to Auto.
                    CustomerId = (int)addCustomerPopUp.viewModel.CustomerId;
                }
            }
            catch (Exception ex)
            {
                this.HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Add Credit Book Distribution Voucher
        /// </summary>
        public void AddCreditBookDistributionVoucher(Object obj)
        {
            // A lone decimal point is rejected here; an empty box is rejected by the check further
            // down.
            if (creditBookDistributionView.VoucherAmount.Text == ".")
            {
                MessageBox.Show("Please enter valid amount", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // A cleared end date leaves the voucher's earlier ValidityEndDate untouched.
            if (this.creditBookDistributionView.ToDate.SelectedDate != null)
            {
                Voucher.ValidityEndDate = this.creditBookDistributionView.ToDate.SelectedDate;
            }
            // Null for non-Gift vouchers, since their club voucher type list is empty, so the type
            // id is left as it was.
            if (SelectedVoucherType != null)
            {
               
               Voucher.ClubVoucherTypeId = SelectedVoucherType.Id;
            }
            if (this.creditBookDistributionView.VoucherAmount.Text != "")
            {
                // Accepts a start date before the end date, or no end date at all. With a start
                // but no end date the lifted comparison is false but the null check passes; with
                // an end date but no start date the comparison is false, so the warning below is
                // shown.
                if ((this.creditBookDistributionView.FromDate.SelectedDate < this.creditBookDistributionView.ToDate.SelectedDate) || this.creditBookDistributionView.ToDate.SelectedDate == null)
                {
                    // Stops the window's card swipe reader, if one was opened, before the window
                    // is closed.
                    if(this.creditBookDistributionView.mTSCRAHandler != null)
                    {
                        this.creditBookDistributionView.mTSCRAHandler.CloseCardSwipe();
                    }
                    // Only credit books carry their amount as the total: a CreditBook voucher of
                    // 50 gets a Total of 50, a Gift voucher of 50 gets 0.
                    Voucher.Total = Voucher.VoucherType == "CreditBook" ? Voucher.VoucherAmount : 0;
                    Voucher.VoucherNumberType = VoucherNumberType.SelectedVoucherNumberType;

                    // In Auto mode the number is cleared to null so it is assigned elsewhere,
                    // which also makes the lookup below skip to a new voucher.
                    voucher.VoucherNumber = VoucherNumberType.SelectedVoucherNumberType == "Specified" ? Voucher.VoucherNumber : null;
                    // A null form value keeps the name already on the voucher; an empty string
                    // still overwrites it.
                    voucher.FirstName = FirstName == null ? voucher.FirstName : FirstName;
                    voucher.LastName = LastName == null ? voucher.LastName : LastName;
                    voucher.CustomerId = CustomerId;
                    // Null when no club voucher type matches, which is always the case for
                    // non-Gift vouchers.
                    voucher.SelectedClubVoucherType = ClubVoucherTypeList?.Where(x => x.Id == voucher.ClubVoucherTypeId)?.FirstOrDefault();
                    // The window is closed before validation against the server, so later warnings
                    // end the action without returning to the form.
                    this.creditBookDistributionView.Close();

                    Customer customer = new Customer();

                    // Without a customer id, an anonymous customer with zero ids, empty contact
                    // fields and gender "M" is sent with the voucher.
                    if (voucher.CustomerId != null)
                    {
                        customer.CustomerId = CustomerId.GetValueOrDefault();
                        customer.GolferId = 0;
                        customer.FirstName = FirstName;
                        customer.LastName = LastName;
                        customer.MobileNo = MobileNo;
                        customer.Email = Email;
                    }
                    else
                    {
                        customer.CustomerId = 0;
                        customer.Email = "";
                        customer.FirstName = "";
                        customer.LastName = "";
                        customer.MobileNo = "";
                        customer.GolferId = 0;
                        customer.Gender = "M";
                    }

                    OrderViewModel orderViewModel = new OrderViewModel();
                    // First route: the number still equals, ignoring case, the credit book picked
                    // in the prompt. For example ExistingVoucherNumber "CB100" and voucher number
                    // "cb100" deposit the amount into ExistingVoucherId without asking the server
                    // again.
                    if (!string.IsNullOrEmpty(ExistingVoucherNumber) && !string.IsNullOrWhiteSpace(ExistingVoucherNumber))
                    {
                        if (ExistingVoucherNumber.ToLower() ==Voucher.VoucherNumber?.ToLower() && ExistingVoucherId>0)
                        {

                            // A deposit carries the same amount as both the deposit and the
                            // payment, and is sent without a customer or voucher.
                            VoucherDeposit vouchDeposit = new VoucherDeposit();
                            vouchDeposit.CreditVoucherId = ExistingVoucherId;
                            vouchDeposit.DepositAmount = Voucher.VoucherAmount;
                            vouchDeposit.PaymentAmount = Voucher.VoucherAmount;
                            orderViewModel.CreditBookDistributionQuickPayment(this, null, null, vouchDeposit, EventAggregator);

                            return;
                        }
                    }
                    
                    // Second route: a specified number is checked against the club's vouchers
                    // before anything is created.
                    if (!string.IsNullOrEmpty(Voucher.VoucherNumber) && !string.IsNullOrWhiteSpace(Voucher.VoucherNumber))
                    {
                        // Searches the first 10 vouchers matching the number in the selected
                        // course's club.
                        POSDataAccess.GetCreditVoucherListData(new { query = Voucher.VoucherNumber, clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, pageIndex = 1, pageSize =10 }, (xx) =>
                        {
                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                                return;
                            }
                            else if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                var _response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {

                                    if (_response.Status == 1 && _response.Record != null && _response.Record.Count > 0)
                                    {

                                        // Only exact, case-insensitive number matches on credit
                                        // book vouchers count; partial matches returned by the
                                        // search are ignored.
                                        var cbValidation = _response.Record.Where(x => x.VoucherNumber.ToLower() == Voucher.VoucherNumber.ToLower() && x.VoucherType == "CreditBook").ToList();

                                        // Exactly one credit book with this number means the
                                        // amount is deposited into it.
                                        if (cbValidation != null && cbValidation.Count == 1)
                                        {
                                            Voucher cbVoucher = cbValidation.FirstOrDefault();

                                            // Compared with today's date only, so a voucher whose
                                            // end date is today is still accepted here.
                                            if (cbVoucher.ValidityEndDate != null && cbVoucher.ValidityEndDate < DateTime.Now.Date)
                                            {
                                                MessageBox.Show("Voucher expired.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                                                return;
                                            }

                                            VoucherDeposit vouchDeposit = new VoucherDeposit();
                                            vouchDeposit.CreditVoucherId = cbVoucher.Id;
                                            vouchDeposit.DepositAmount = Voucher.VoucherAmount;
                                            vouchDeposit.PaymentAmount = Voucher.VoucherAmount;
                                            orderViewModel.CreditBookDistributionQuickPayment(this, null, null, vouchDeposit, EventAggregator);
                                        }
                                        else if (cbValidation != null && cbValidation.Count > 1)
                                        {
                                            MessageBox.Show("Multiple " + Voucher.VoucherNumber + " Voucher Exist", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                                            return;
                                        }

                                        // No credit book has this number; a new voucher is created
                                        // unless the number is already used by a voucher of
                                        // another type.
                                        if (cbValidation != null && cbValidation.Count == 0)
                                        {
                                            var validation = _response.Record.Where(x => x.VoucherNumber.ToLower() == Voucher.VoucherNumber.ToLower() && x.VoucherType != "CreditBook").ToList();

                                            if (validation != null && validation.Count > 0)
                                            {
                                                MessageBox.Show(" Voucher already Exist", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                                                return;
                                            }

                                            orderViewModel.CreditBookDistributionQuickPayment(this, customer, voucher, null, EventAggregator);
                                        }
                                    }
                                    else if (_response.Status == 0)
                                    {
                                        MessageBox.Show(_response.Message, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }
                                    else
                                    {
                                        // A new voucher with the specified number is also created
                                        // when the lookup comes back with no records and a status
                                        // other than 0.
                                        orderViewModel.CreditBookDistributionQuickPayment(this, customer, voucher, null, EventAggregator);
                                    }
                                }));
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong");
                            }
                        });
                        // The payment, if any, happens inside the callback above, so the method
                        // must not fall through to create another voucher.
                        return;
                    }

                    // Third route: Auto mode, or an empty specified number, goes straight to
                    // payment for a new voucher.
                    orderViewModel.CreditBookDistributionQuickPayment(this, customer, voucher, null, EventAggregator);
                    
                }
                else
                {
                    // Reached when both dates are set and the start is not earlier than the end,
                    // or when only the end date is set.
                    MessageBox.Show("Expiration end date should be greater than start date.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                MessageBox.Show("Please Enter Voucher Amount", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

        }


        public void OnImportsSatisfied()
        {

        }
    }
}

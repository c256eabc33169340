/*
 * Backs the punch card edit window: it loads a punch card into bindable fields, lets the user
 * pick, search for or create a customer for it, and sends the edited card to the server. The
 * constructor must receive the card before InitCommands runs, because choosing the number type
 * writes to PunchCardData. After that it restores the card number, prices each rate that has a
 * course food item through the order view model, requests the linked customer's profile and
 * subscribes to customer updates. The customer popups copy the chosen customer into the view
 * model's fields, and the search and add popups also copy it into PunchCardData. OnEditPunchCard
 * posts the card and closes the edit view only when the server reports status 1.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Customers;
using POSApp.Models;
using RestSharp.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using static log4net.Appender.FileAppender;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Non-shared, so every import of this view model yields a new instance bound to its own card
    /// and views.
    /// </summary>
    [Export(typeof(PunchCardEditViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PunchCardEditViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }


        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand OpenSearchCustomerPopupCommand { get; set; }

        public ICommand ViewCustomerProfileCommand { get; set; }

        public ICommand OpenAddCustomerPopupCommand { get; set; }

        public ICommand ClosedPunchCardWindowCommand { get; set; }
        public ICommand EditPunchCardCommand { get; set; }

        #region Private Members
        /// <summary>
        /// The view closed by a successful save in OnEditPunchCard, after its Result is set to Ok.
        /// </summary>
        private PunchCardEditView editPunchCardView;
        /// <summary>
        /// The view closed by OnViewClosed, which first marks IsPunchCardResult false.
        /// </summary>
        private PunchCardEditView PunchCardWindowView;
        /// <summary>
        /// Static, so one flag is shared by every instance; only the FirstName and LastName setters
        /// set it, and nothing here clears it.
        /// </summary>
        public static bool isDirty;
        /// <summary>
        /// Token from the UpdateCustomerEvent subscription made in OnImportsSatisfied.
        /// </summary>
        private SubscriptionToken UpdateCustomerSubscribeToken;
        #endregion Private Members
        #region Public Properties

        private PunchCard _punchCard;

        /// <summary>
        /// Raises no change notification, so bindings see a new card only when they read the
        /// property again.
        /// </summary>
        public PunchCard PunchCardData
        {
            get { return _punchCard; }
            set
            {
                _punchCard = value;
            }
        }

        /// <summary>
        /// Nullable; ViewCustomerProfile treats null as an anonymous customer.
        /// </summary>
        private long? customerId;
        public long? CustomerId
        {
            get { return customerId; }
            set
            {
                customerId = value;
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
        private string _FirstName;

        public string FirstName
        {
            get { return _FirstName; }
            set
            {
                _FirstName = value;
                RaisePropertyChanged("FirstName");
                isDirty = true;
            }
        }
        private string _LastName;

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

        /// <summary>
        /// Holds the profile last loaded from the server or pushed by UpdateCustomerEvent;
        /// refreshCustomers reuses it only when its ID matches CustomerId.
        /// </summary>
        private CustomerProfile customerProfileDetails;

        public CustomerProfile CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set { customerProfileDetails = value; RaisePropertyChanged("CustomerProfileDetails"); }
        }


        /// <summary>
        /// True when the number type is Specified, so the user may enter a card number.
        /// </summary>
        private bool isPunchcardNumber;
        public bool IsPunchcardNumber
        {
            get { return isPunchcardNumber; }
            set { isPunchcardNumber = value; RaisePropertyChanged("IsPunchcardNumber"); }
        }

        private ObservableCollection<VoucherNumberTypeValues> specifyPunchcardNumberType;
        public ObservableCollection<VoucherNumberTypeValues> SpecifyPunchcardNumberType
        {
            get { return specifyPunchcardNumberType; }
            set { specifyPunchcardNumberType = value; RaisePropertyChanged("SpecifyPunchcardNumberType"); }
        }

        private VoucherNumberTypeValues punchcardNumberType;
        public VoucherNumberTypeValues PunchcardNumberType
        {
            get { return punchcardNumberType; }
            set
            {
                punchcardNumberType = value;
                RaisePropertyChanged("PunchcardNumberType");
                // Selecting Auto also clears the number on PunchCardData, so PunchCardData must be
                // set before this setter first runs; any other choice keeps the number.
                if (this.PunchcardNumberType.SelectedVoucherNumberType == "Auto")
                {
                    PunchCardData.PunchcardNumber = string.Empty;
                    IsPunchcardNumber = false;
                }
                else
                {
                    IsPunchcardNumber = true;
                }
            }
        }
        /// <summary>
        /// Holds the card number taken in the constructor, so it outlives the Auto selection made
        /// by InitCommands.
        /// </summary>
        public string punchcardNumber;
        public string PunchcardNumber
        {
            get { return punchcardNumber; }
            set { punchcardNumber = value; RaisePropertyChanged("PunchcardNumber"); }
        }

        /// <summary>
        /// Set from the server's record after a successful edit; until then it stays null.
        /// </summary>
        private PunchCard updatedPunchCardObject;

        public PunchCard UpdatedPunchCardObject
        {
            get { return updatedPunchCardObject; }
            set
            {
                updatedPunchCardObject = value;
                RaisePropertyChanged("UpdatedPunchCardObject");
            }
        }

        #endregion Public Properties
        /// <summary>
        /// Both view parameters have the same type: the first is closed by the close command, the
        /// second by a successful save.
        /// </summary>
        [ImportingConstructor]
        public PunchCardEditViewModel(PunchCardEditView punchCardWindow, POSApp.Data.DataModels.PunchCard punchCard, IEventAggregator eventAggregator, PunchCardEditView editPunchCardView)
        {
            this.editPunchCardView = editPunchCardView;
            this.PunchCardWindowView = punchCardWindow;
            this.PunchCardData = punchCard;
            this.EventAggregator = eventAggregator;
            // Captured before InitCommands, because InitCommands selects Auto and that clears
            // PunchCardData.PunchcardNumber.
            PunchcardNumber = punchCard.PunchcardNumber;
            InitCommands();
            if ((punchCard != null) && (punchCard.PunchcardNumberType != null))
            {
                // Reselects the option whose name equals the stored type; for Specified this
                // leaves IsPunchcardNumber true and the saved number is written back below, while
                // for Auto the number stays cleared.
                PunchcardNumberType = SpecifyPunchcardNumberType.Where(x => x.SelectedVoucherNumberType == punchCard.PunchcardNumberType).FirstOrDefault();
                if (IsPunchcardNumber)
                {
                    punchCard.PunchcardNumber = PunchcardNumber;
                }
            }
            else
            {

                // With no stored type, Auto is chosen, which clears the number, and the captured
                // number is then written back to the card.
                PunchcardNumberType = SpecifyPunchcardNumberType.FirstOrDefault();
                punchCard.PunchcardNumber = PunchcardNumber;
            }

            if (punchCard.PunchCardRates != null)
            {
                // Rates without a usage strategy are priced first, then those with one; both loops
                // apply the same rule.
                foreach (PunchCardRate punchCardRateData in punchCard.PunchCardRates.Where(x => x.PunchCardRateUsageStrategyId == null))
                {
                    ///food rate
                    if (punchCardRateData.CourseFoodItemId != null && (punchCardRateData.CourseFoodItemId > 0))
                    {
                        // A rate with a positive CourseFoodItemId gets an inventory entry priced
                        // at its Rate, and a missing Quantity counts as 1; for example, Rate 12.5
                        // with no quantity gives one item at 12.5. Rates without a food item get
                        // no inventory.
                        PriceInfo priceInfoDto = new PriceInfo { Price = Convert.ToDouble(punchCardRateData.Rate) };
                        punchCardRateData.TeeTimeInventory = ApplicationData.Instance.OrderViewModel.AddTeeTimeInventory2(Convert.ToInt64(punchCardRateData.CourseFoodItemId), punchCardRateData.Quantity.GetValueOrDefault(1), priceInfoDto, Convert.ToDouble(punchCardRateData.Rate), false);
                    }
                    else
                    {
                        punchCardRateData.TeeTimeInventory = null;
                    }
                }

                // Applies the same pricing as above to rates tied to a usage strategy.
                foreach (PunchCardRate punchCardRateData in punchCard.PunchCardRates.Where(x => x.PunchCardRateUsageStrategyId != null))
                {
                    ///food rate
                    if (punchCardRateData.CourseFoodItemId != null && (punchCardRateData.CourseFoodItemId > 0))
                    {
                        PriceInfo priceInfoDto = new PriceInfo { Price = Convert.ToDouble(punchCardRateData.Rate) };
                        punchCardRateData.TeeTimeInventory = ApplicationData.Instance.OrderViewModel.AddTeeTimeInventory2(Convert.ToInt64(punchCardRateData.CourseFoodItemId), punchCardRateData.Quantity.GetValueOrDefault(1), priceInfoDto, Convert.ToDouble(punchCardRateData.Rate), false);
                    }
                    else
                    {
                        punchCardRateData.TeeTimeInventory = null;
                    }
                }
            }
            // Starts the profile request; the customer fields fill in later, when the response
            // arrives.
            GetCustomerDataFromCustomerId();
            // The subscription needs the aggregator, so it is made here only when one was passed
            // in.
            if (EventAggregator != null)
            {
                this.OnImportsSatisfied();
            }
        }

        /// <summary>
        /// Fetches the card's customer profile and copies the name, address, mobile, email and ID
        /// into the bindable fields.
        /// </summary>
        public void GetCustomerDataFromCustomerId()
        {
            try
            {
                // A null or non-positive CustomerId sends no request and leaves the fields empty.
                if (PunchCardData.CustomerId > 0)
                {
                    POSDataAccess.GetCustomerProfileDetailsFromCustomerId(PunchCardData.CustomerId, (xx) =>
                    {
                        // A 401 logs the user out; any other status besides 200, or a body Status
                        // other than 1, changes nothing.
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // Reads the body's Status token before full deserialization; only 1
                            // means the record is usable.
                            var status = long.Parse((((Newtonsoft.Json.Linq.JValue)((JToken)((JObject)JObject.Parse(xx.Content))).SelectToken("Status"))).Value.ToString());
                            if (status == 1)
                            {
                                CustomerProfileResponseBody customerProfileResponseBody = JsonConvert.DeserializeObject<CustomerProfileResponseBody>(xx.Content);
                                this.CustomerProfileDetails = customerProfileResponseBody.Record.Customer;

                                this.CustomerName = CustomerProfileDetails.FirstName + " " + CustomerProfileDetails.LastName;
                                // The null-conditional leaves Address null when the profile has no
                                // address.
                                this.Address = CustomerProfileDetails.Address?.GetFullAddress().ToString();
                                this.MobileNo = CustomerProfileDetails.MobileNo;
                                this.Email = CustomerProfileDetails.Email;
                                this.CustomerId = CustomerProfileDetails.ID;
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Catches failures raised while starting the request and reports them through the
                // base class.
                HandleExceptionErrorMessage(true, ex);

            }
        }
        #region Initializiers

        /// <summary>
        /// Builds the two number-type options, selects the first one (Auto), then wires every
        /// command to its handler.
        /// </summary>
        private void InitCommands()
        {

            SpecifyPunchcardNumberType = new ObservableCollection<VoucherNumberTypeValues>
            {
                new VoucherNumberTypeValues { SelectedVoucherNumberType = "Auto"},
                new VoucherNumberTypeValues { SelectedVoucherNumberType = "Specified"},
            };
            PunchcardNumberType = SpecifyPunchcardNumberType.FirstOrDefault();

            OpenSearchCustomerPopupCommand = new DelegateCommand(OpenSearchCustomerPopup);
            ViewCustomerProfileCommand = new DelegateCommand<object>(ViewCustomerProfile);
            OpenAddCustomerPopupCommand = new DelegateCommand(OpenAddCustomer);
            ClosedPunchCardWindowCommand = new DelegateCommand(OnViewClosed);
            EditPunchCardCommand = new DelegateCommand<object>(OnEditPunchCard);
        }
        #endregion Initializiers

        /// <summary>
        /// Closes the window with no result, so the caller can tell a cancel from a save.
        /// </summary>
        public void OnViewClosed()
        {
            PunchCardWindowView.IsPunchCardResult = false;
            PunchCardWindowView.Close();
        }

        private void OpenSearchCustomerPopup()
        {
            AddSelectCustomerPopupView subMenuView = new AddSelectCustomerPopupView(null, null, EventAggregator);
            subMenuView.ShowDialog();
            // Nothing changes when the popup returns no customer.
            if (subMenuView.Customer != null)
            {
                this.CustomerName = subMenuView.NewCustomer.FirstName + " " + subMenuView.NewCustomer.LastName;
                this.CustomerId = subMenuView.NewCustomer.CustomerId;
                this.FirstName = subMenuView.NewCustomer.FirstName;
                this.LastName = subMenuView.NewCustomer.LastName;
                this.MobileNo = subMenuView.NewCustomer.MobileNo;
                this.Email = subMenuView.NewCustomer.Email;
                this.Address = subMenuView.NewCustomer.Address;
                // The chosen customer's ID and names are written to the card so that
                // OnEditPunchCard sends them.
                this.PunchCardData.CustomerId = this.CustomerId;
                this.PunchCardData.FirstName = this.FirstName;
                this.PunchCardData.LastName = this.LastName;
                // If the loaded profile has the same ID, its details replace the popup's values;
                // otherwise the popup's values stay.
                refreshCustomers();

            }
        }
        /// <summary>
        /// Re-applies CustomerProfileDetails to the bindable fields, but only when it describes the
        /// current CustomerId; for example, a profile with ID 42 is applied while CustomerId is 42
        /// and ignored while it is 7. Setting FirstName and LastName here also sets isDirty.
        /// </summary>
        public void refreshCustomers()
        {
            if (CustomerProfileDetails != null && CustomerId == CustomerProfileDetails.ID)
            {
                this.CustomerName = CustomerProfileDetails?.FirstName + " " + CustomerProfileDetails?.LastName;
                this.CustomerId = Convert.ToInt32(CustomerProfileDetails?.ID);
                this.FirstName = CustomerProfileDetails?.FirstName;
                this.LastName = CustomerProfileDetails?.LastName;
                this.MobileNo = CustomerProfileDetails?.MobileNo;
                this.Email = CustomerProfileDetails?.Email;
                this.Address = CustomerProfileDetails?.Address?.GetFullAddress().ToString();
            }
        }
        /// <summary>
        /// A null CustomerId shows a notice instead of opening a profile.
        /// </summary>
        private void ViewCustomerProfile(object obj)
        {
            if (CustomerId is null)
            {
                System.Windows.Forms.MessageBox.Show("Anonymous customer.");
            }
            else
            {
                // The ID is narrowed to int for the popup; Convert.ToInt32 throws
                // OverflowException above int.MaxValue.
                OpenCustomerProfilePopup(Convert.ToInt32(this.CustomerId));
            }
        }

        /// <summary>
        /// Opens the profile modally over the main window; after a successful save it copies the
        /// edited customer into the view model's fields, but not into PunchCardData.
        /// </summary>
        private void OpenCustomerProfilePopup(int customerId)
        {
            AddCustomerPopUp customerProfilePopUp = new AddCustomerPopUp(customerId, EventAggregator);
            customerProfilePopUp.Owner = Application.Current.MainWindow;
            customerProfilePopUp.viewModel.AfterUpdate += After_Update;

            var result = customerProfilePopUp.ShowDialog();
            // A false result covers any close without DialogResult true, so IsGeneralSaveSuccess
            // decides whether the fields are updated.
            if (result == false)
            {
                if (customerProfilePopUp.viewModel.IsGeneralSaveSuccess == true)
                {
                    this.CustomerName = customerProfilePopUp.viewModel.Customer.FirstName + " " + customerProfilePopUp.viewModel.Customer.LastName;
                    this.CustomerId = (int)customerProfilePopUp.viewModel.CustomerId;
                    this.FirstName = customerProfilePopUp.viewModel.Customer.FirstName;
                    this.LastName = customerProfilePopUp.viewModel.Customer.LastName;
                    this.MobileNo = customerProfilePopUp.viewModel.Customer.MobileNo;
                    this.Email = customerProfilePopUp.viewModel.Customer.Email;
                    this.Address = customerProfilePopUp.viewModel.Address.GetFullAddress().ToString();
                }
            }
        }

        private void After_Update(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// Requests the customer's membership at the selected club; an ID that is null or not
        /// positive sends no request.
        /// </summary>
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            CustomerCourseMemberShip CourseMemberShip;
            if (customerId != null && customerId > 0)
            {
                POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId), ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Parsing runs on the UI dispatcher; only a body Status of 1 is
                        // deserialized, and its membership goes into the local variable.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {

                            var data = JObject.Parse(xx.Content);
                            string message = (((Newtonsoft.Json.Linq.JValue)((JToken)data).SelectToken("Message"))).Value.ToString();
                            var status = long.Parse((((Newtonsoft.Json.Linq.JValue)((JToken)data).SelectToken("Status"))).Value.ToString());
                            if (status == 1)
                            {
                                var response = JsonConvert.DeserializeObject<Data.DataModels.CRM.Response>(xx.Content);
                                CourseMemberShip = response.Record.CourseMemberShip;
                            }
                        }));
                    }
                });
            }
        }
        /// <summary>
        /// Opens the add-customer popup on its general tab and, when a customer was created, copies
        /// it into the fields and the card.
        /// </summary>
        private void OpenAddCustomer()
        {
            // Runs before the popup, so a matching loaded profile is applied to the fields first.
            refreshCustomers();
            bool StartedWithDeparture = false;
            try
            {

                // False is passed as the departure flag.
                AddCustomerPopUp customerProfilePopUp = new AddCustomerPopUp(this.EventAggregator, StartedWithDeparture);
                customerProfilePopUp.viewModel.ModalTitle = "ADD CUSTOMER";
                customerProfilePopUp.viewModel.IsGeneralTabSelected = true;
                var result = customerProfilePopUp.ShowDialog();
                // A new customer counts as created when the popup's CustomerId is positive. The
                // id and the first and last name are written to the card here.
                if (result == false)
                {
                    if (customerProfilePopUp.viewModel.CustomerId > 0)
                    {
                        this.CustomerName = customerProfilePopUp.viewModel.Customer.FirstName + " " + customerProfilePopUp.viewModel.Customer.LastName;
                        this.CustomerId = (int)customerProfilePopUp.viewModel.CustomerId;
                        this.FirstName = customerProfilePopUp.viewModel.Customer.FirstName;
                        this.LastName = customerProfilePopUp.viewModel.Customer.LastName;
                        this.MobileNo = customerProfilePopUp.viewModel.Customer.MobileNo;
                        this.Email = customerProfilePopUp.viewModel.Customer.Email;
                        this.Address = customerProfilePopUp.viewModel.Address.GetFullAddress().ToString();
                        this.PunchCardData.CustomerId = this.CustomerId;
                        this.PunchCardData.FirstName = this.FirstName;
                        this.PunchCardData.LastName = this.LastName;

                    }
                }

            } catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        /// <summary>
        /// Each UpdateCustomerEvent replaces CustomerProfileDetails, which refreshCustomers later
        /// applies if its ID matches.
        /// </summary>
        public void OnImportsSatisfied()
        {
            this.UpdateCustomerSubscribeToken = this.EventAggregator.GetEvent<Events.UpdateCustomerEvent>().Subscribe((customerProfile) =>
            {
                CustomerProfileDetails = customerProfile;
            });
        }

        #region EditPunchCard
        /// <summary>
        /// Validates the expiry date, posts the card to the server and, on success, stores the
        /// returned card, marks the edit view Ok and closes it.
        /// </summary>
        public void OnEditPunchCard(object obj)
        {
            // Only a date before today is refused: yesterday is rejected with a warning, while
            // today or no date at all passes.
            if (PunchCardData.ExpirationDate != null && PunchCardData.ExpirationDate < DateTime.Today)
            {
                System.Windows.MessageBox.Show("Expiration date should be greater than or equal to todays date.", "Warning", System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The anonymous object carries the card fields and the selected club's ClubId; both
            // punchcardNumber and PunchcardNumber are sent, since their names differ in case.
            POSDataAccess.EditPunchCard(new { PunchCardData.Id, ApplicationData.Instance.SelectedCourse.Club.ClubId, PunchCardData.OrderId, PunchCardData.punchcardNumber, PunchCardData.FirstName, PunchCardData.LastName, PunchCardData.ExpirationDate, PunchCardData.Amount, PunchCardData.PunchcardNumberType, PunchCardData.CustomerId, PunchCardData.UpdatedAt, PunchCardData.PunchCardTypeId, PunchCardData.Description, PunchCardData.Title, PunchCardData.PunchcardNumber, PunchCardData.Total }, x =>
            {
                // A 401 logs the user out, a completed 200 is handled below, and any other outcome
                // shows a generic message.
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (x.ResponseStatus == RestSharp.ResponseStatus.Completed && x.StatusCode == HttpStatusCode.OK)
                {
                    // The body is deserialized on the callback's thread, and only the UI work is
                    // sent to the dispatcher.
                    var record = JsonConvert.DeserializeObject<PunchcardDetails>(x.Content);
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Status 1 means the card was saved; any other status shows the server's
                        // Message and keeps the window open.
                        if (record.Status == 1)
                        {
                            this.UpdatedPunchCardObject = record.Record;
                            editPunchCardView.Result = PunchCardEdit.Ok;
                            editPunchCardView.Close();
                            // The alert is queued as a separate dispatcher item, so it runs after
                            // the close has been done.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert("PunchCard Updated Sucessfully", null, 2000);
                            }));
                        }
                        else
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBox.Show(record.Message);
                            }));
                        }
                    }));
                }
                else
                {
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("Something went wrong");
                        }));
                    }
                }

            });
        }

        #endregion
    }
}

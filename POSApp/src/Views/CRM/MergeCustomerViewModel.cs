/*
 * Drives the merge-customers window. The primary customer, the one the others are merged into, is
 * picked through a select-customer dialog into the ...1, FirstName and LastName properties.
 * Secondary customers are picked the same way and kept in CustomersLst. OnImportsSatisfied opens
 * an UpdateCustomerEvent subscription that stores the latest profile, and refreshCustomers copies
 * that profile over the primary fields when its ID equals CustomerId1. OnMergeFunction asks for
 * confirmation, sends the primary ID and the secondary IDs to POSDataAccess.MergeCustomers, and
 * raises CloseAfterSuccess when the reply message is Success.
 */
namespace POSApp.Views.CRM
{
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.ServiceLocation;
    using POSApp.Common;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.CRM;
    using Response = POSApp.Models.Response;
    using Customer = POSApp.Data.DataModels.Customer;
    using POSApp.Data.Repository;
    using POSApp.DialogWindows;
    using POSApp.Events;
    using POSApp.Models;
    using POSApp.ViewModels;
    using POSApp.Views;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using Newtonsoft.Json;
    using System.Reflection;
    using System.Windows.Forms;
    using POSApp.Data.DataModels.Sales;
    using System.Net;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Newtonsoft.Json.Linq;
    using System.Web.UI.WebControls;
    using Exception = System.Exception;



    /// <summary>
    /// Exported for MEF; when an instance is built with new instead, its imports stay empty until
    /// they are assigned by hand.
    /// </summary>
    [Export(typeof(MergeCustomerViewModel))]
    public class MergeCustomerViewModel : ViewModelBase, IPartImportsSatisfiedNotification

    {

        /// <summary>
        /// Holds the token returned by the UpdateCustomerEvent subscription made in
        /// OnImportsSatisfied.
        /// </summary>
        Microsoft.Practices.Prism.Events.SubscriptionToken UpdateCustomerSubscribeToken;
        /// <summary>
        /// Static, so one flag is shared by every instance of this view model; assigning FirstName
        /// or LastName sets it, including when a dialog pick or refreshCustomers fills them.
        /// </summary>
        public static bool isDirty = false;
        /// <summary>
        /// Invoked only after a merge whose response message is exactly "Success"; the popup window
        /// handles it by closing itself.
        /// </summary>
        public event Action CloseAfterSuccess;




        #region Import

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Used by OnImportsSatisfied and passed to each select-customer dialog, so it must be set
        /// before OnImportsSatisfied runs or GetEvent is called on null.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// MEF calls this after filling the imports, and the popup calls it directly after
        /// assigning EventAggregator by hand; each call adds another subscription.
        /// </summary>
        public void OnImportsSatisfied()
        {
            UpdateCustomerSubscribeToken = EventAggregator.GetEvent<UpdateCustomerEvent>().Subscribe(customerProfile =>
            {
                // Only stores the profile; the primary fields change later, when refreshCustomers
                // runs and the IDs match.
                CustomerProfileDetails = customerProfile;
            });
        }


        #endregion Methods
        #region properties
        /// <summary>
        /// The fields ending in 1 describe the primary customer; of these, only CustomerId1 is sent
        /// to the server, as custId.
        /// </summary>
        private string customerName1;

        public string CustomerName1
        {
            get { return customerName1; }
            set { customerName1 = value; RaisePropertyChanged("CustomerName1"); }
        }

        private string address1;

        public string Address1
        {
            get { return address1; }
            set { address1 = value; RaisePropertyChanged("Address1"); }
        }

        private string mobileNo1;

        public string MobileNo1
        {
            get { return mobileNo1; }
            set { mobileNo1 = value; RaisePropertyChanged("MobileNo1"); }
        }

        private string email1;

        public string Email1
        {
            get { return email1; }
            set { email1 = value; RaisePropertyChanged("Email1"); }
        }

        private long? customerId1;

        public long? CustomerId1
        {
            get { return customerId1; }
            set { customerId1 = value; RaisePropertyChanged("CustomerId1"); }
        }

        private string _FirstName;

        public string FirstName
        {
            get { return _FirstName; }
            // Marks the shared isDirty flag on every assignment, even when the value is unchanged.
            set { _FirstName = value; RaisePropertyChanged("FirstName"); isDirty = true; }
        }


        private string _LastName;

        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; RaisePropertyChanged("LastName"); isDirty = true; }
        }


        /// <summary>
        /// Set to 1 whenever the primary customer is picked or refreshed from the profile.
        /// </summary>
        private int? sequence1;

        public int? Sequence1
        {
            get { return sequence1; }
            set { sequence1 = value; RaisePropertyChanged("Sequence1"); }
        }

        private string customerName2;

        public string CustomerName2
        {
            get { return customerName2; }
            set { customerName2 = value; RaisePropertyChanged("CustomerName2"); }
        }

        private long? customerId2;

        public long? CustomerId2
        {
            get { return customerId2; }
            set { customerId2 = value; RaisePropertyChanged("CustomerId2"); }
        }

        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// Latest profile published through UpdateCustomerEvent; while it is null, refreshCustomers
        /// does nothing.
        /// </summary>
        private CustomerProfile customerProfileDetails;

        public CustomerProfile CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set
            {
                customerProfileDetails = value; RaisePropertyChanged("CustomerProfileDetails");
            }
        }


        /// <summary>
        /// Secondary customers; each entry's CustomerId goes into selectedCustIds when merging.
        /// </summary>
        private ObservableCollection<Customer> customersLst;

        public ObservableCollection<Customer> CustomersLst
        {
            get { return customersLst; }
            set
            {
                customersLst = value; RaisePropertyChanged("CustomersLst");
            }
        }

        #endregion
        #region Commands

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand OpenSearchFirstCustomerPopupCommand { get; set; }
        public ICommand OpenSearchSecondCustomerPopupCommand { get; set; }
        public ICommand MergeFunctionCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        #endregion

        #region constructor
        public MergeCustomerViewModel()
        {
            InitCommand();
            // Created in the constructor so that Count, Add and Remove in the commands never meet
            // a null list.
            CustomersLst = new ObservableCollection<Customer>();
            
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            OpenSearchFirstCustomerPopupCommand = new DelegateCommand(OpenFirstSearchCustomerPopup);
            OpenSearchSecondCustomerPopupCommand = new DelegateCommand(OpenSecondSearchCustomerPopup);
            MergeFunctionCommand = new DelegateCommand(OnMergeFunction);
            // Generic command whose parameter is the Customer row to drop from CustomersLst.
            DeleteCommand = new DelegateCommand<Customer>(OnDeleteCustomer);
        }
        #endregion

        private void ViewLoaded()
        {
           
        }
        /// <summary>
        /// A null parameter is ignored; Remove matches by Customer equality and leaves the list
        /// unchanged when nothing matches.
        /// </summary>
        private void OnDeleteCustomer(Customer customer)
        {
            if (customer != null)
            {
                CustomersLst.Remove(customer);
                refreshCustomers();

            }
        }
        /// <summary>
        /// ShowDialog blocks until the dialog closes; a non-null Customer on the dialog counts as a
        /// pick, and the primary fields are then copied from its NewCustomer.
        /// </summary>
        private void OpenFirstSearchCustomerPopup()
        {
            POSApp.DialogWindows.AddSelectCustomerPopupView selectCustomerDialog = new POSApp.DialogWindows.AddSelectCustomerPopupView(null, null, EventAggregator, false, null, false);
            selectCustomerDialog.ShowDialog();

            if (selectCustomerDialog.Customer != null)
            {
                CustomerName1 = selectCustomerDialog.NewCustomer.FirstName + " " + selectCustomerDialog.NewCustomer.LastName;
                // A null ID stays null; otherwise the value goes through Convert.ToInt32 and is
                // widened to long?, so an ID of 1050 becomes 1050L, and values outside the Int32
                // range throw OverflowException.
                CustomerId1 = (selectCustomerDialog.NewCustomer.CustomerId == null) ? null : (long?)(Convert.ToInt32(selectCustomerDialog.NewCustomer.CustomerId));
                FirstName = selectCustomerDialog.NewCustomer.FirstName;
                LastName = selectCustomerDialog.NewCustomer.LastName;
                MobileNo1 = selectCustomerDialog.NewCustomer.MobileNo;
                Email1 = selectCustomerDialog.NewCustomer.Email;
                Address1 = selectCustomerDialog.NewCustomer.Address;
                Sequence1 = 1;
                // Lets a stored profile for the same customer overwrite the values just copied
                // from the dialog.
                refreshCustomers();

            }
        }
        /// <summary>
        /// Refreshes the primary fields from CustomerProfileDetails only when its ID equals
        /// CustomerId1; for example, CustomerId1 42 and profile ID 42 replace name, phone, email
        /// and address, while profile ID 43 leaves everything as it was. A null CustomerId1 does
        /// not match a profile whose ID is set.
        /// </summary>
        public void refreshCustomers()
        {
            if (CustomerProfileDetails != null)
            {
                if (CustomerId1 == CustomerProfileDetails.ID)
                {

                    CustomerName1 = CustomerProfileDetails.FirstName + " " + CustomerProfileDetails.LastName;
                    CustomerId1 = Convert.ToInt32(CustomerProfileDetails.ID);
                    FirstName = CustomerProfileDetails.FirstName;
                    LastName = CustomerProfileDetails.LastName;
                    MobileNo1 = CustomerProfileDetails.MobileNo;
                    Email1 = CustomerProfileDetails.Email;
                    // The profile keeps the address as an object, so it is flattened to one string
                    // through GetFullAddress.
                    Address1 = CustomerProfileDetails.Address.GetFullAddress();
                    Sequence1 = 1;
                }
            }
        }
        public void OpenSecondSearchCustomerPopup()
        {

            POSApp.DialogWindows.AddSelectCustomerPopupView selectCustomerDialog = new POSApp.DialogWindows.AddSelectCustomerPopupView(null, null, EventAggregator, false, null, false);
            selectCustomerDialog.ShowDialog();

            if (selectCustomerDialog.Customer != null)
            {

                // Duplicates are found by CustomerId; picking customer 7 a second time shows the
                // message and returns, leaving the list unchanged.
                if (CustomersLst.FirstOrDefault(c => c.CustomerId == selectCustomerDialog.Customer.CustomerId) != null)
                {
                    System.Windows.MessageBox.Show("Customer is already selected", "Information", MessageBoxButton.OK, MessageBoxImage.Information);

                    return;

                }
                else
                {
                    // Stores the dialog's Customer object itself, not the NewCustomer used for the
                    // primary fields.
                    CustomersLst.Add(selectCustomerDialog.Customer);
                    refreshCustomers();

                }
                
            }
        }



        public void GetCustomerIdCollection()
        {
        }
        /// <summary>
        /// Shows a message and sends nothing when no secondary customer is listed; otherwise it
        /// confirms with the user and posts the merge request.
        /// </summary>
        public void OnMergeFunction()
        {
            if (CustomersLst.Count == 0)
            {
                System.Windows.MessageBox.Show("No Secondary Customers selected.");
            }
            if (CustomersLst.Count != 0)
            {
                // Set before the confirmation box, so the No branch below has to clear it again.
                IsBusy = true;
                // Payload for the merge call; with primary 42 and secondaries 7 and 9 it carries
                // custId 42 and selectedCustIds 7, 9. The Select is deferred, so the IDs are read
                // when the payload is enumerated.
                var data = new
                {
                    custId = CustomerId1,
                    selectedCustIds = CustomersLst.Select(s => s.CustomerId)
                };
                var messageBoxResult = System.Windows.MessageBox.Show("Merging can not be undone. \n Are you sure you want to check-in ?", "Confirm Merge Customer", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No);
                if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
                {

                    POSDataAccess.MergeCustomers(data, (xx) =>
                    {
                        // Cleared first, whatever status the response carries.
                        IsBusy = false;
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // A 401 response goes to the logout handler, and no message is shown.
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // Queues the reply handling on the WPF dispatcher, so the alert and
                            // the window close run on the UI thread.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsBusy = false;

                                // The response body is JSON read into Response, and its Message is
                                // shown to the user whatever it says.
                                var response = JsonConvert.DeserializeObject<Response>(xx.Content);
                                AlertManager.ShowAlert(response.Message);

                                // Ordinal, case-sensitive comparison; any other message leaves the
                                // window open.
                                if (response.Message == "Success")
                                {
                                    CloseAfterSuccess.Invoke();
                                }

                            }));
                        }
                        else
                        {
                            // Covers every status other than 401 and 200.
                            System.Windows.MessageBox.Show("Something went wrong");
                        }

                    }
                    );
                }
                else
                {
                    // No, the default button, cancels the merge and clears the busy state set
                    // above.
                    IsBusy = false;
                }
            }
            
        }
    }

    
}

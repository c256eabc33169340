/*
 * A dialog that collects a membership id for an order and reports it with an Ok or Cancel result
 * after closing. On construction it may prefill the text box from the order's customer, then
 * starts a background profile lookup when the search text is numeric; that lookup can replace the
 * text with the returned member's id, and it hides the refreshLogo spinner when done. The user can
 * instead open a customer picker (Search) or look up the typed text through POSDataAccess (Use),
 * and either path can fill the member grid with a single row. Ok accepts only non-blank text and
 * stores it trimmed; every other way of closing leaves Result as Cancel.
 */
using log4net;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Clipboard = System.Windows.Clipboard;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Controls.Primitives;
using POSApp.Common;
using System.Windows.Threading;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for MembershipIdWindow.xaml
    /// </summary>
    [Export]
    public partial class MembershipIdWindow : Window
    {
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// The constructor assigns this from its argument, so it holds a value even when the window
        /// is created directly; InitiateSearch passes it on to the customer picker.
        /// </summary>
        [Import]
        public IEventAggregator eventAggregator { get; set; }

        private MembershipIdDialogResult result;

        /// <summary>
        /// Gets or sets the status, whether the window is closed by OK or Cancel button
        /// </summary>
        public MembershipIdDialogResult Result
        {
            get { return result; }
            // Only the constructor and ButtonOk_Click assign this, so callers should read it after
            // the window has closed.
            private set
            {
                result = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Each property setter below calls this with its own name, so listeners get one
        /// notification per assignment.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            // Take a copy to prevent thread issues
            var clone = this.PropertyChanged;
            if (clone != null)
            {
                clone(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        private string membershipId;

        /// <summary>
        /// Gets the membership id entered by the user in the text box.
        /// </summary>
        public string MembershipId
        {
            get { return membershipId; }
            // Set only in ButtonOk_Click, to the trimmed text box value; it stays null when the
            // dialog is cancelled.
            private set
            {
                membershipId = value;
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null; the setter raises a change notification for
        /// APIUserTokenValue.
        /// </summary>
        private string aPIUserTokenValue = "";

        public string APIUserTokenValue
        {
            get { return aPIUserTokenValue; }
            set
            {
                aPIUserTokenValue = value;
                this.RaisePropertyChanged("APIUserTokenValue");
            }
        }
        private Data.DataModels.CRM.CustomerProfile _CustomerProfileDetails;
        /// <summary>
        /// Filled by GetMemberDetails from a successful profile lookup; its
        /// CourseMemberShip.CourseId is compared with the club id there.
        /// </summary>
        public Data.DataModels.CRM.CustomerProfile CustomerProfileDetails { get { return _CustomerProfileDetails; } set { _CustomerProfileDetails = value; RaisePropertyChanged(nameof(CustomerProfileDetails)); } }
        private ObservableCollection<CourseCustomer> listRecord;



        public ObservableCollection<CourseCustomer> ListRecord { get { return listRecord; } set { listRecord = value; RaisePropertyChanged(nameof(ListRecord)); } }

        private Data.DataModels.POSOrder pOSOrder;

        /// <summary>
        /// Holds the order passed to the constructor; its payments and customer decide whether the
        /// text box is prefilled.
        /// </summary>
        public Data.DataModels.POSOrder POSOrder { set { pOSOrder = value; RaisePropertyChanged(nameof(POSOrder)); } get { return pOSOrder; } }
        private int? _RegisterTabNumber;

        public int? RegisterTabNumber { set { _RegisterTabNumber = value; RaisePropertyChanged(nameof(RegisterTabNumber)); } get { return _RegisterTabNumber; } }

        public MembershipIdWindow(string searchText,IEventAggregator EventAggregator, int? aRegisterTabNumber, POSOrder aPOSOrder)
        {
            this.eventAggregator = EventAggregator;
            // InitializeComponent has to run before TextBoxMembershipId and refreshLogo are used
            // below.
            InitializeComponent();
            POSOrder = aPOSOrder;
            RegisterTabNumber = aRegisterTabNumber;
            // Prefill only when the order has no payment of type "membership_id" with status
            // "success" and its customer has a membership id; a missing customer also skips the
            // prefill.
            if(!aPOSOrder.PaymentList.Any(x=>x.PaymentType == "membership_id" && x.PaymentStatus == "success") && aPOSOrder.Customer?.MembershipId != null)
            {
                TextBoxMembershipId.Text = aPOSOrder.Customer.MembershipId;
            }
            // GetMemeber is async void, so the constructor carries on at its first await, and the
            // lookup's result can later overwrite the prefilled text.
            GetMemeber(searchText);
            // Default outcome; only ButtonOk_Click changes it to Ok, so closing by any other means
            // reports Cancel.
            Result = MembershipIdDialogResult.Cancel;
        }
        /// <summary>
        /// Blank or whitespace-only text shows a message and keeps the window open. Otherwise the
        /// id is stored trimmed, e.g. "  1024 " becomes "1024", Result becomes Ok and the window
        /// closes.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            string txtName = TextBoxMembershipId.Text;
            if (string.IsNullOrWhiteSpace(txtName))
            {
                MessageBox.Show("Enter valid membership Id");
                return;
            }

            this.MembershipId = txtName.Trim();
            Result = MembershipIdDialogResult.Ok;
            this.Close();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes without touching Result, so the caller sees Cancel.
            Close();
        }

        /// <summary>
        /// Blank or whitespace search text skips the lookup and hides the spinner. Otherwise the
        /// text must parse as a whole number in Int32 range, e.g. "1024"; letters or a larger
        /// number skip the lookup and hide the spinner.
        /// </summary>
        public async void GetMemeber(string searchText)
        {
            if (string.IsNullOrWhiteSpace(searchText))
            {
                this.refreshLogo.Visibility = Visibility.Collapsed;
                return;
            }


            int membershipid;
            if (!int.TryParse(searchText, out membershipid))
            {
                this.refreshLogo.Visibility = Visibility.Collapsed;
                return;
            }

            // The parsed int is widened to long here, and GetMemberDetails hides the spinner
            // itself.
            await GetMemberDetails(membershipid);
        }

        /// <summary>
        /// Queries the customer profile endpoint by id and club while the spinner is shown. A null
        /// response or one with no Record just hides the spinner. Status 0 shows the server message
        /// as a 2-second alert. Status 1 stores the customer and copies its membership id into the
        /// text box only when the membership's CourseId equals the club id.
        /// </summary>
        public async Task GetMemberDetails(long searchText)
        {
            // Read once so the same club id is sent as clubId and later compared with the
            // profile's CourseId.
            var clubid = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            this.refreshLogo.Visibility =  Visibility.Visible;
            var client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.GetCustomerProfileData, Method.GET);
            request.AddParameter("id", searchText);
            request.AddParameter("clubId", clubid);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cts = new CancellationTokenSource();
            // Awaited from the UI thread, so the control updates after it resume on the dispatcher
            // thread.
            var result = await client.ExecuteTaskAsync(request, cts.Token);
            // An empty body deserializes to null, which takes the else branch below and only hides
            // the spinner.
            var response = JsonConvert.DeserializeObject<CustomerProfileResponseBody>(result.Content);

            if (response?.Record != null)
            {
                try
                {
                    if (response.Status == 0)
                    {
                        AlertManager.ShowAlert(response.Message, null, 2000);
                        this.refreshLogo.Visibility =  Visibility.Collapsed;
                        return;
                    }
                    else if (response.Status == 1)
                    {
                        CustomerProfileDetails = new Data.DataModels.CRM.CustomerProfile();
                        // This may be null; the null-conditional checks below then leave the text
                        // box unchanged.
                        CustomerProfileDetails = response.Record.Customer;
                        if(CustomerProfileDetails?.CourseMemberShip?.CourseId == clubid)
                        {
                            // A profile with no membership id writes null, which clears the text
                            // box.
                            TextBoxMembershipId.Text = CustomerProfileDetails?.MembershipId != null ? CustomerProfileDetails.MembershipId : null;
                        }
                        this.refreshLogo.Visibility =  Visibility.Collapsed;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while handling the response hides the spinner and shows the
                    // full exception text.
                    this.refreshLogo.Visibility =  Visibility.Collapsed;
                    MessageBox.Show(ex.ToString());
                }
            }
            else
            {
                this.refreshLogo.Visibility =  Visibility.Collapsed;
                return;
            }
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            InitiateSearch(TextBoxMembershipId.Text);
        }

        /// <summary>
        /// Opens the customer picker modally with the given text as its search string and reads the
        /// selection after it closes. Nothing changes if no customer was picked; otherwise the text
        /// box gets the selected member's membership id.
        /// </summary>
        private void InitiateSearch(string aSearchString)
        {
            var siteLevelPopup = new AddSelectCustomerPopupView(null, null, this.eventAggregator, true, aSearchString, false);
            siteLevelPopup.ShowDialog();
            if (siteLevelPopup.Customer != null)
            {
                //  Update the membershipId and customer details
                TextBoxMembershipId.Text = siteLevelPopup.SelectedCourseMember?.CourseMemberShip?.MembershipId;
                
                // A non-empty id means SelectedCourseMember and its CourseMemberShip were both
                // non-null, so the grid gets a one-row list built from that member. An empty id
                // shows an alert titled with the AppDisplayName setting instead.
                if (!String.IsNullOrEmpty(TextBoxMembershipId.Text))
                {
                    var list = new CourseCustomerList
                    {
                        CustomerId = siteLevelPopup.SelectedCourseMember?.CustomerId,
                        FirstName = siteLevelPopup.SelectedCourseMember?.FirstName,
                        LastName = siteLevelPopup.SelectedCourseMember?.LastName,
                        Email = siteLevelPopup.SelectedCourseMember?.Email,
                        MobileNo = siteLevelPopup.SelectedCourseMember?.MobileNo,
                        CourseMembership = new CourseMembership()
                        {
                            MemberShipId = siteLevelPopup.SelectedCourseMember?.CourseMemberShip.MembershipId
                        }
                    };
                    var records = new List<CourseCustomerList>();
                    records.Add(list);
                    MemberNamedataGrid.ItemsSource = records.ToList();
                    return;
                }

                AlertManager.ShowAlert("Please select Member.",
                                       System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"],
                                       2000);
            }
        }

        private void Search_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Return on a button moves keyboard focus to the next control in tab order.
            var source = sender as System.Windows.Controls.Button;

            if (source != null)
            {
                if (e.Key == Key.Return)
                {
                    source.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        private void TextBoxMembershipId_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox)
            {
                // Return in the membership id box moves focus to ButtonOk rather than confirming
                // directly.
                if (e.Key == Key.Return)
                {
                    ButtonOk.Focus();
                }
            }
        }

        private void Use_Click(object sender, RoutedEventArgs e)
        {
            // Blank text shows a message and skips the lookup.
            if (string.IsNullOrWhiteSpace(TextBoxMembershipId.Text))
            {
                MessageBox.Show("Please Enter Valid MembershipId");
                return;
            }
            SearchMember();
        }

        //Logic to validate membership id and update name field when membership id is entered by scanner. 
        public void SearchMember()
        {
            // Searches for the typed text for the selected course, passing fixed paging and sort
            // arguments, and handles the reply in a callback. Unauthorized replies are dropped
            // with no message, OK replies are parsed and applied, and any other status shows
            // "Something went wrong".
            POSDataAccess.SearchCustomer3(TextBoxMembershipId.Text, (long)ApplicationData.Instance.SelectedCourse.ID, "ID", 1,
                               25, "Descending",
                               true, (xx) =>
                               {
                                   if (xx.StatusCode == HttpStatusCode.Unauthorized)
                                   {
                                       return;
                                   }
                                   else if (xx.StatusCode == HttpStatusCode.OK)
                                   {
                                       var result = JsonConvert.DeserializeObject<CourseCustomerListResponseBody>(xx.Content);
                                       // Grid and text box updates are queued on the application
                                       // dispatcher with BeginInvoke instead of running in the
                                       // callback itself.
                                       Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                       {
                                           // Zero records shows an alert only. Exactly one makes
                                           // that record the grid's only row and replaces the
                                           // typed text with its MemberShipId. More than one shows
                                           // an alert and then opens the picker with the current
                                           // text through InitiateSearch.
                                           if (result.Record.Count() == 0)
                                           {
                                               AlertManager.ShowAlert("Member Not found", null, 2000);
                                           }

                                           if (result.Record.Count() == 1)
                                           {
                                               var data = result.Record.FirstOrDefault();
                                               List<CourseCustomerList> list = new List<CourseCustomerList>();
                                               list.Add(data);
                                               
                                               MemberNamedataGrid.ItemsSource = list.ToList();
                                               TextBoxMembershipId.Text = data?.CourseMembership?.MemberShipId.ToString();
                                           }
                                           else if (result.Record.Count() > 1 )
                                           {
                                               AlertManager.ShowAlert("Multiple members match criteria. Please select one.",
                                                    null,
                                                    2000);
                                               InitiateSearch(TextBoxMembershipId.Text);
                                           }
                                           return;
                                       }));
                                   }
                                   else
                                   {
                                       MessageBox.Show("Something went wrong");
                                       return;
                                   }
                               });
        }
    }
}

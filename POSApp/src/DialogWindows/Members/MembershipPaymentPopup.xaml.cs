/*
 * Records a payment against a membership after a member is found and their balance shown. A member
 * can come from the payment passed to the first constructor (OnEditGetMember), from an exact
 * lookup of the typed id (Use, then SearchMember), or from the customer picker (Search, then
 * InitiateSearch). Each path shows the member as a one-row grid, and the search paths then fetch
 * the balance through GetMemberBalanceDetails into MemberBalance. selectedCustomerId carries the
 * customer from SearchMember to the balance lookup, which resets it to 0 afterwards. Submitting
 * validates the amount, calls the view model's OnMembershipPayment, sets Result to Ok and closes;
 * closing sets Cancel.
 */
using MTLIB;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using POSApp.ViewModels.Members;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using POSApp.Data.DataModels.Member;

namespace POSApp.DialogWindows.Members
{
    public partial class MembershipPaymentPopup : Window
    {
        /// <summary>
        /// Also the DataContext; it supplies ClosingBalance and performs the payment.
        /// </summary>
        public MembershipPaymentPopupViewModel vm;
        [Import]
        public IEventAggregator eventAggregator { get; set; }
        public CreditVoucherPopup Result { get; private set; }
        MembershipPayment prm;
        /// <summary>
        /// Starts at 0. It is set only by a single match in SearchMember and reset to 0 after a
        /// balance loads.
        /// </summary>
        private long? selectedCustomerId = 0;
        public long? SelectedCustomerId { get { return selectedCustomerId; } private set { selectedCustomerId = value; } }
        public MembershipPaymentPopup(MembershipPayment MembershipPayments)
        {
            InitializeComponent();
            vm = new MembershipPaymentPopupViewModel(MembershipPayments);
            this.DataContext = vm;
            // Only this constructor preloads the member. The lookup is asynchronous, so the grid
            // fills when the response arrives.
            if (MembershipPayments != null)
            {
                OnEditGetMember(MembershipPayments.MembershipId);
            }
        }
        /// <summary>
        /// The aggregator is kept for the customer picker. No member is preloaded here, even when a
        /// payment is passed.
        /// </summary>
        public MembershipPaymentPopup(MembershipPayment MembershipPayments, IEventAggregator EventAggregator)
        {
            eventAggregator = EventAggregator;
            InitializeComponent();
            vm = new MembershipPaymentPopupViewModel(MembershipPayments);
            this.DataContext = vm;
        }


        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Cancel lets the caller tell a plain close from a completed payment.
            Result = CreditVoucherPopup.Cancel;
            this.Close();
        }
        /// <summary>
        /// The amount is bounded by the closing balance only when one is known: 0 &lt; amount &lt;=
        /// ClosingBalance, e.g. balance 50 accepts 50 and rejects 50.01. With no balance, any
        /// non-empty amount is submitted. Text like "." that the input filter allows is rejected
        /// as not positive when a balance is known.
        /// </summary>
        public void AddMembershipPaymentBtn_Click(object sender, RoutedEventArgs e)
        {
            if (MembershipAmount.Text != "")
            {
                if (vm.ClosingBalance != null)
                {
                    decimal amount;
                    if (!decimal.TryParse(MembershipAmount.Text.Trim(), out amount) || amount <= 0)
                    {
                        MessageBox.Show("Amount should not zero or negative");
                        return;
                    }
                    // TryParse already succeeded on the same trimmed text, so this reparse yields
                    // the same amount.
                    if (Convert.ToDecimal(MembershipAmount.Text.Trim()) > vm.ClosingBalance)
                    {
                        MessageBox.Show("Amount should not exceed the invoice amount of $" + vm.ClosingBalance);
                        return;
                    }

                    vm.OnMembershipPayment();
                    Result = CreditVoucherPopup.Ok;
                    this.Close();
                }
                else
                {
                    vm.OnMembershipPayment();
                    Result = CreditVoucherPopup.Ok;
                    this.Close();
                }
            }
            else
            {
                MessageBox.Show("Please Enter Membership Amount", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// The regex tests the text as it would be after inserting at the caret, so "12.5" and ".5"
        /// pass. Typing a second dot into "1.2" gives "1.2.", which is rejected. A lone "." also
        /// passes.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        public void SearchMember()
        {
            // Looks up the typed id under the selected course's ID and handles the response in the
            // callback.
            POSDataAccess.SearchCustomer3(MembershipId.Text, ApplicationData.Instance.SelectedCourse.ID, "ID", 1, 25, "Descending", true, new Action<IRestResponse>(xx =>
            {
                // An unauthorized response is dropped silently; other non-OK codes show a generic
                // message.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<CourseCustomerListResponseBody>(xx.Content);
                    // Updates to the controls are posted to the application dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                    {
                        // After the zero-match alert, control still reaches the balance request
                        // below with the current selectedCustomerId.
                        if (result.Record.Count() == 0)
                        {
                            AlertManager.ShowAlert("Member Not found");
                        }
                        if (result.Record.Count() == 1)
                        {
                            var singleMemberData = result.Record.FirstOrDefault();
                            MembershipId.Text = singleMemberData?.CourseMembership?.MemberShipId.ToString();
                            var Data = new List<CourseCustomerList>();
                            Data.Add(singleMemberData);
                            MemberNamedataGrid.ItemsSource = Data.ToList();
                            // Stored for the balance request below; it is 0 when the record has no
                            // customer id.
                            selectedCustomerId = singleMemberData?.CustomerId ?? 0;
                        }
                        else if (result.Record.Count() > 1)
                        {
                            // The picker opens seeded with the typed text and loads the balance
                            // itself for the customer chosen there.
                            AlertManager.ShowAlert("Multiple members match criteria. Please select one.");
                            InitiateSearch(MembershipId.Text);
                        }
                        // Runs for every match count, using whatever selectedCustomerId the
                        // branches above left. The shown code only ever assigns it non-null
                        // values.
                        await GetMemberBalanceDetails(selectedCustomerId.Value);
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            }));
        }

        /// <summary>
        /// ShowDialog blocks until the picker closes. Because the method is async void, its caller
        /// resumes at the first await while the balance request is still running.
        /// </summary>
        async void InitiateSearch(string aSearchString)
        {
            var AddSelectCustomerPopupView = new AddSelectCustomerPopupView(null, null, eventAggregator, true, aSearchString, false);
            AddSelectCustomerPopupView.ShowDialog();
            // A cancelled picker leaves the grid, the id box and the balance unchanged.
            if (AddSelectCustomerPopupView.Customer != null)
            {
                // A one-row grid source is built from the picker's selection. The membership id is
                // read with a null check on CourseMemberShip, like the line that sets the
                // text box.
                var Record = new CourseCustomerList()
                {
                    CustomerId = (long?)AddSelectCustomerPopupView.SelectedCourseMember?.CustomerId,
                    FirstName = AddSelectCustomerPopupView.SelectedCourseMember?.FirstName,
                    LastName = AddSelectCustomerPopupView.SelectedCourseMember?.LastName,
                    Email = AddSelectCustomerPopupView.SelectedCourseMember?.Email,
                    MobileNo = AddSelectCustomerPopupView.SelectedCourseMember?.MobileNo,
                    CourseMembership = new CourseMembership()
                    {
                        MemberShipId = AddSelectCustomerPopupView.SelectedCourseMember?.CourseMemberShip?.MembershipId
                    }
                };
                var Data = new List<CourseCustomerList>();
                Data.Add(Record);
                MemberNamedataGrid.ItemsSource = Data.ToList();
                MembershipId.Text = AddSelectCustomerPopupView.SelectedCourseMember?.CourseMemberShip?.MembershipId;
                // The picker's customer id is passed directly, and selectedCustomerId is not
                // updated on this path.
                await GetMemberBalanceDetails(AddSelectCustomerPopupView.Customer.CustomerId);
            }
        }

        /// <summary>
        /// Looks up by membership id under the club's ClubId, not the course ID used by
        /// SearchMember.
        /// </summary>
        public void OnEditGetMember(string membershipIdText)
        {
            POSDataAccess.GetMembershipDetailByMemberShipId(membershipIdText, ApplicationData.Instance.SelectedCourse.Club.ClubId, new Action<IRestResponse>(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<Response>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Status values other than 0 and 1 change nothing.
                        if (result.Status == 0)
                        {
                            AlertManager.ShowAlert("Member Not found");
                        }
                        if (result.Status == 1)
                        {
                            // Maps the membership's fields, such as Mobile to MobileNo, into the
                            // grid's row type. Unlike the search paths, this path does not request
                            // the balance.
                            var singleMemberData = result.Record.CourseMemberShip;
                            var Record = new CourseCustomerList()
                            {
                                CustomerId = singleMemberData.CustomerId,
                                FirstName = singleMemberData.FirstName,
                                LastName = singleMemberData.LastName,
                                Email = singleMemberData.Email,
                                MobileNo = singleMemberData.Mobile,
                                CourseMembership = new CourseMembership()
                                {
                                    MemberShipId = singleMemberData.MembershipId
                                }
                            };
                            var Data = new List<CourseCustomerList>();
                            Data.Add(Record);
                            MembershipId.Text = singleMemberData.MembershipId.ToString();
                            MemberNamedataGrid.ItemsSource = Data.ToList();
                        }
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            }));
        }

        /// <summary>
        /// Sends a GET to GetCustomerProfileData with id and clubId parameters and the same three
        /// configured headers used elsewhere.
        /// </summary>
        public async Task GetMemberBalanceDetails(long? customerId)
        {
            var courseClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            var rclient = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerProfileData, Method.GET);
            request.AddParameter("id", customerId);
            request.AddParameter("clubId", courseClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue.ToString());
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue.ToString());
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue.ToString());
            request.AddHeader("Content-Type", "application/json");
            // The token source is never cancelled here, so the request is awaited until it
            // completes.
            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            var response = await rclient.ExecuteTaskAsync(request, cancellationTokenSource.Token);
            // This deserialization is outside the try below, so a parse failure propagates to the
            // caller.
            var result = JsonConvert.DeserializeObject<CustomerProfileResponseBody>(response.Content);
            // A null Record shows nothing, including any Status 0 message.
            if (result?.Record != null)
            {
                try
                {
                    if (result.Status == 0)
                    {
                        AlertManager.ShowAlert(result.Message);
                        return;
                    }
                    if (result.Status == 1)
                    {
                        // A null Customer or CourseMemberShip throws here and is shown in a
                        // message box by the catch.
                        MemberBalance.Text = result.Record.Customer.CourseMemberShip.CurrentBalance.ToString();
                        // Reset so the next search does not reuse this customer's id.
                        selectedCustomerId = 0;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }

            }
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            // Opens the picker seeded with the typed text, whatever its length.
            InitiateSearch(MembershipId.Text);
        }

        private void Use_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only ids are rejected before any lookup is sent.
            if (!string.IsNullOrWhiteSpace(MembershipId.Text))
            {
                SearchMember();
            }
            else
            {
                MessageBox.Show("Please Enter Valid MembershipId");
            }
        }
    }
}

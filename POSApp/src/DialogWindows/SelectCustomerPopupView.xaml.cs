/*
 * A WPF dialog lets the user pick or create a customer for a POS order, browsing a paged,
 * searchable customer list in a Telerik grid. The constructor clones the incoming customer through
 * JSON and loads the club's active employees. It then calls Search, which requests one page at a
 * time through POSDataAccess.SearchCustomer3 and appends each page to ListRecord, the grid's
 * ItemsSource. Scrolling to the exact bottom fetches the next page, and the search box, Clear and
 * Refresh handlers reset the paging state before searching again. Selecting, double-clicking or
 * adding a row rebuilds Customer and NewCustomer. crossClickedToClose tells Window_Closing whether
 * to put the original customer back.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Common;
using POSApp.Config;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.DialogWindows.Customers;
using Customer = POSApp.Data.DataModels.Customer;

namespace POSApp.DialogWindows
{

    [Export]

    public partial class AddSelectCustomerPopupView : Window, INotifyPropertyChanged, IPartImportsSatisfiedNotification
    {
        #region[Export]

        /// <summary>
        /// The constructor assigns EventAggregator itself and then calls OnImportsSatisfied, so the
        /// profile-update subscription exists even when these imports are never filled by
        /// composition.
        /// </summary>
        [Import]

        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion

        /// <summary>
        /// Keeps the caller's own Customer reference. Window_Closing copies it back into Customer
        /// whenever crossClickedToClose is still true, so dismissing the dialog leaves the starting
        /// customer in place.
        /// </summary>
        private Customer orignalCustomer;
        /// <summary>
        /// Starts as true in the constructor. Confirming paths set it to false: Select, closing the
        /// profile dialog after a double-click, and adding a customer in reservation mode.
        /// CloseBtn_Click sets it back to true before closing.
        /// </summary>
        public bool crossClickedToClose;
        #region[property]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every property setter calls this with its own name as a literal, so a mistyped string
        /// silently stops that binding from refreshing.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            // take a copy to prevent thread issues
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// LoadEmployees assigns this the same collection instance as CourseUserList, so after a
        /// load both properties expose one list rather than two copies.
        /// </summary>
        private ObservableCollection<CourseUser> tempcourseUserList;
        public ObservableCollection<CourseUser> TempCourseUserList
        {
            get
            {
                return tempcourseUserList;
            }
            set
            {
                tempcourseUserList = value;
                RaisePropertyChanged("TempCourseUserList");
            }
        }

        /// <summary>
        /// Created empty in the constructor. LoadSelectedEmployee appends to it, and nothing in
        /// this class removes entries.
        /// </summary>
        private ObservableCollection<OrderCourseUser> selectedEmployeeList;

        public ObservableCollection<OrderCourseUser> SelectedEmployeeList
        {
            get { return selectedEmployeeList; }
            set
            {
                selectedEmployeeList = value;
                RaisePropertyChanged("SelectedEmployeeList");
            }
        }

        /// <summary>
        /// Holds the customer being chosen and is exposed read-only to callers. It is set from the
        /// constructor's JSON copy, row selection, double-click, Add and Clear, and Window_Closing
        /// restores it.
        /// </summary>
        private Customer customer;
        public Customer Customer
        {
            get { return customer; }
            private set { customer = value; }
        }

        /// <summary>
        /// Set on the dispatcher after construction from the order's first OrderCourseUsers entry.
        /// LoadEmployees uses it to preselect SelectedUserForTip.
        /// </summary>
        private long? adminId;
        public long? AdminId
        {
            get
            {
                return adminId;
            }
            set
            {
                adminId = value;
                RaisePropertyChanged("AdminId");
            }


        }

        private ObservableCollection<CourseUser> courseUserList;
        public ObservableCollection<CourseUser> CourseUserList
        {
            get
            {
                return courseUserList;
            }
            set
            {
                courseUserList = value;
                RaisePropertyChanged("CourseUserList");
            }
        }
        /// <summary>
        /// Chosen from CourseUserList by matching ID against AdminId. LoadSelectedEmployee turns it
        /// into an OrderCourseUser entry.
        /// </summary>
        private CourseUser selectedUserForTip;
        public CourseUser SelectedUserForTip
        {
            get
            {
                return selectedUserForTip;
            }
            set
            {
                selectedUserForTip = value;
                RaisePropertyChanged("SelectedUserForTip");
            }

        } 
        /// <summary>
        /// Cleared when a search page arrives on the dispatcher; nothing in this class sets it to
        /// true.
        /// </summary>
        private bool isBusy;
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        /// <summary>
        /// Filled by the UpdateCustomerWihMemberEvent subscription. RefreashCustomer requires it to
        /// be non-null, because it reads its ID. The double-click handler nulls it first so it can
        /// tell afterwards whether an update arrived.
        /// </summary>
        private CourseCustomerList customerProfileDetails;
        public CourseCustomerList CustomerProfileDetails
        {
            get
            {
                return customerProfileDetails;

            }
            set
            {
                customerProfileDetails = value;
                RaisePropertyChanged("CustomerProfileDetails");
            }
        }
        #region Collection
        /// <summary>
        /// Accumulates every page fetched by Search and stays the grid's ItemsSource instance.
        /// Clear, search and refresh paths empty it before fetching page 1 again.
        /// </summary>
        private ObservableCollection<CourseCustomerList> listRecord;
        public ObservableCollection<CourseCustomerList> ListRecord
        {
            get
            {
                return listRecord;

            }
            set
            {
                listRecord = value;
                RaisePropertyChanged("ListRecord");
            }
        } 
        /// <summary>
        /// Created empty in the constructor. RefreashCustomer replaces a matching row here only
        /// when the search text is exactly three characters long.
        /// </summary>
        private ObservableCollection<CourseCustomerList> listSearch;
        public ObservableCollection<CourseCustomerList> ListSearch
        {
            get
            {
                return listSearch;

            }
            set
            {
                listSearch = value;
                RaisePropertyChanged("ListSearch");
            }
        }
        /// <summary>
        /// Created empty in the constructor. RefreashCustomer replaces a matching row here when the
        /// search text is four or more characters long.
        /// </summary>
        private ObservableCollection<CourseCustomerList> listFilter;
        public ObservableCollection<CourseCustomerList> ListFilter
        {
            get
            {
                return listFilter;

            }
            set
            {
                listFilter = value;
                RaisePropertyChanged("ListFilter");
            }
        } 

        private ObservableCollection<OrderCourseUser> orderCourseUsers;

        public ObservableCollection<OrderCourseUser> OrderCourseUsers
        {
            get { return orderCourseUsers; }
            set
            {
                orderCourseUsers = value;
                RaisePropertyChanged("OrderCourseUsers");
            }
        }


        /// <summary>
        /// Appends one OrderCourseUser with Id 0, copying the ID, name and colour of
        /// SelectedUserForTip, then returns the same collection. With no user selected it returns
        /// the list unchanged. Repeated calls append the same user again.
        /// </summary>
        ObservableCollection<OrderCourseUser> LoadSelectedEmployee()
        {

            if (SelectedUserForTip != null)
            {
                SelectedEmployeeList.Add(new OrderCourseUser { Id = 0, AdminUserId = SelectedUserForTip.ID, UserName = SelectedUserForTip.UserName, EmployeeColor = SelectedUserForTip.EmployeeColor});
            }
            
                return SelectedEmployeeList;
            
        }
        #endregion
        string selectEmp;
        public string SelectEmp
        {
            get
            {
                return selectEmp;
            }
            set
            {
                selectEmp = value;
                RaisePropertyChanged("SelectEmp");
            }
        }
        /// <summary>
        /// Passed through to every SearchCustomer3 call, so it filters every page fetched, not just
        /// the first.
        /// </summary>
        bool showOnlyMembers;
        public bool ShowOnlyMembers
        {
            get
            {
                return showOnlyMembers;
            }
            set
            {
                showOnlyMembers = value;
                RaisePropertyChanged("ShowOnlyMembers");
            }
        }

        /// <summary>
        /// When true, Select will not close until a customer with a nonzero CustomerId is set, and
        /// a newly added customer closes the dialog at once. Every check uses == true, so null
        /// behaves like false.
        /// </summary>
        public bool? IsOpenedForManadatoryCustomerSelectionWhileReservingTables;
        string gender;
        /// <summary>
        /// These hold the ids and address of the last selected or double-clicked row. Clear and
        /// ClearSearchAndShowAllListingOnCurrentPage reset the ids to 0.
        /// </summary>
        int CustomerId = 0;
        int GolflerId = 0;
        string Address = "";
        private bool isInSearchMode;
        private bool isSorting;
        private double nonSearchModeVerticalOffset;
        private CustomerData newcustomer;
        public CustomerData NewCustomer
        {
            get { return newcustomer; }
            private set { newcustomer = value; }
        }

        /// <summary>
        /// Filled only by row selection. Unlike NewCustomer, it also carries the row's course
        /// membership.
        /// </summary>
        private CustomerData selectedCourseMember;
        public CustomerData SelectedCourseMember
        {
            get { return selectedCourseMember; }
            private set { selectedCourseMember = value; }
        }
        #endregion

        /// <summary>
        /// The order of steps matters. EventAggregator must be set before OnImportsSatisfied
        /// subscribes, and InitializeComponent must run before txtSearchBox is touched. The three
        /// list collections must exist before GetNextPage, because Search appends to ListRecord. A
        /// non-blank searchText becomes searchTextBoxVar, so the first page is already filtered by
        /// it.
        /// </summary>
        public AddSelectCustomerPopupView(Customer selectedCustomer, POSOrder order, IEventAggregator EventAggregator, bool showOnlyMembers=false, string searchText=null, bool isOpenedForManadatoryCustomerSelectionWhileReservingTables=false)
        {
            this.EventAggregator = EventAggregator;
            OnImportsSatisfied();
            this.orignalCustomer = selectedCustomer;
            InitializeComponent();
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                this.txtSearchBox.Text = searchText;
                this.searchTextBoxVar = searchText;
            }
            ShowOnlyMembers = showOnlyMembers;
            TempCourseUserList = new ObservableCollection<CourseUser>();
            this.crossClickedToClose = true;
            this.IsOpenedForManadatoryCustomerSelectionWhileReservingTables = isOpenedForManadatoryCustomerSelectionWhileReservingTables;
            SelectedEmployeeList = new ObservableCollection<OrderCourseUser>();
            this.orignalCustomer = selectedCustomer;
            LoadEmployees();
            if (selectedCustomer != null)
            {
                // Serializing and deserializing with Json.NET produces a separate Customer object,
                // so changes made through Customer do not touch the caller's instance kept in
                // orignalCustomer.
                string Serialized = JsonConvert.SerializeObject(selectedCustomer);
                Customer b = JsonConvert.DeserializeObject<Customer>(Serialized);
                Customer = b;
                // Queued with BeginInvoke, so this runs only after the constructor returns. It
                // reads just the first OrderCourseUsers entry, and order must be non-null whenever
                // selectedCustomer is.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (order.OrderCourseUsers.Count() > 0)
                    {
                        AdminId = order.OrderCourseUsers[0].AdminUserId;
                    }
                }));
            }
            ListRecord = new ObservableCollection<CourseCustomerList>();
            ListFilter = new ObservableCollection<CourseCustomerList>();
            ListSearch = new ObservableCollection<CourseCustomerList>();
            this.GetNextPage();
        }
        #region[public method]
        /// <summary>
        /// The header is upper-cased before comparing, so a generated column titled
        /// "CourseMembership" or "courseMembership" is hidden too.
        /// </summary>
        private void Radgridview_AutoGeneratingColumn(object sender, GridViewAutoGeneratingColumnEventArgs e)
        {
            if (e.Column.Header.ToString().ToUpper() == "COURSEMEMBERSHIP")
            {
                e.Column.IsVisible = false;
            }
        }
        /// <summary>
        /// Fetches the club's users by club id and handles the reply in a callback. NotFound, or
        /// any status other than OK, leaves the response null and raises an alert. A reply whose
        /// Status is 0 shows its Message. Otherwise the UI-thread part builds CourseUserList from
        /// users with Status "A" sorted by FullName, and tags every returned user with the club
        /// name.
        /// </summary>
        public void LoadEmployees()
        {
            var id = ApplicationData.Instance.SelectedCourse.ID;
            var club = DataAccess.GetClub();
            long clubid = club.ClubId;
            refreshLogo.Visibility = Visibility.Collapsed;
            DataAccess.GetCourseUsers(clubid, async x =>
            {
                CourseUsersResponse courseUsersResponse = null;
                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    courseUsersResponse = null;
                }
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    courseUsersResponse = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }
                if (courseUsersResponse == null)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Failed to Save Course Details. Try again later.");
                    }));
                }
                else if (courseUsersResponse.Status == 0)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Error: " + courseUsersResponse.Message);
                    }));
                }
                else
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       string CourseName = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                       CourseUserList =
                       new ObservableCollection<CourseUser>(courseUsersResponse.Record.Where(a => a.Status == "A")
                       .OrderBy(y => y.FullName));
                       TempCourseUserList = CourseUserList;
                       // Convert.ToInt32 on a null AdminId yields 0. So with no admin recorded,
                       // this picks a user whose ID is 0 if one exists, and otherwise leaves the
                       // selection null.
                       SelectedUserForTip = CourseUserList
                                           .Where(p => p.ID == Convert.ToInt32(AdminId))
                                           .FirstOrDefault();
                       foreach (var user in courseUsersResponse.Record)
                       {
                           user.CourseName = CourseName;
                       }
                   }));
                }
            });
        }


        /// <summary>
        /// Stores the checked button's Tag text as the gender. A sender that is not a RadioButton
        /// is ignored.
        /// </summary>
        private void GenderRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb == null)
            {
                return;
            }
            gender = rb.Tag.ToString();
        }

        /// <summary>
        /// Copies Customer into NewCustomer, converting CustomerId with Convert.ToInt32, and marks
        /// the close as a confirmed choice. In reservation mode, a missing customer or CustomerId 0
        /// shows an alert and returns before Close, so the dialog stays open.
        /// </summary>
        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            if (customer != null)
            {
                NewCustomer = new CustomerData
                {
                    CustomerId = Convert.ToInt32(Customer.CustomerId),
                    FirstName = Customer.FirstName,
                    LastName = Customer.LastName,
                    MobileNo = Customer.MobileNo,
                    Gender = Customer.Gender,
                    Email = Customer.Email,
                    Address = Customer.Address
                };
            }
            if (SelectedCourseMember != null)
            {
                SelectedCourseMember = SelectedCourseMember;
            }
            this.crossClickedToClose = false;


            if (IsOpenedForManadatoryCustomerSelectionWhileReservingTables == true)
            {
                while (customer == null || customer.CustomerId == 0)
                {
                    AlertManager.ShowAlert("Please Select Customer", null, 2000);
                    return;
                }

            }

            Close();
        }
        /// <summary>
        /// Runs on key release. Once the box is empty, for example after backspacing the last
        /// character, the unfiltered listing is reloaded from page 1.
        /// </summary>
        private void txtSearchBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (string.IsNullOrEmpty(txtSearchBox.Text))
            {
                ClearSearchAndShowAllListingOnCurrentPage();
            }
        }
        /// <summary>
        /// Search increments currentPage itself, so calling this after a reset to 0 fetches page 1,
        /// and after page 2 it fetches page 3.
        /// </summary>
        public void GetNextPage()
        {
            Search();
        }

        /// <summary>
        /// Posts the request model to Customers/CourseCutomers. It then replaces ListRecord with
        /// that single page, rather than appending as Search does, and rebinds the grid. The page
        /// labels are updated from the body's Page and TotalPages.
        /// </summary>
        private async void getCustomersRequest(CourseCustomerRequestModel courseCustomerRequestModel)
        {



            var Response = await ClientPostRequest("Customers/CourseCutomers", courseCustomerRequestModel);
            Response.EnsureSuccessStatusCode();
            if (Response.IsSuccessStatusCode)
            {
                CourseCustomerListResponseBody result = Response.Content.ReadAsAsync<CourseCustomerListResponseBody>().Result;
                ListRecord = new ObservableCollection<CourseCustomerList>(result.Record);
                radgridview.ItemsSource = ListRecord;
                currentPage = result.Page;
                totalPage = result.TotalPages;
                lblCurrentPage.Content = "|  Current Page:" + currentPage;
                lblTotalPage.Content = "Total Page:" + totalPage;

            }

        }
        /// <summary>
        /// Builds a new HttpClient for each call, with the REST endpoint as base address, the API
        /// key, user token and POS version headers, and a JSON Accept header. It then posts the
        /// model as JSON.
        /// </summary>
        static async System.Threading.Tasks.Task<HttpResponseMessage> ClientPostRequest(string RequestURI, CourseCustomerRequestModel Obj)
        {
            HttpClient Client = new HttpClient
            {
                BaseAddress = new Uri(RestConfig.EndPoint)
            };
            Client.DefaultRequestHeaders.Accept.Clear();
            Client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            Client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            Client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return await Client.PostAsJsonAsync(RequestURI, Obj);
        }
        /// <summary>
        /// Uses the same headers as ClientPostRequest but blocks on GetAsync(...).Result and
        /// returns the response synchronously.
        /// </summary>
        static System.Net.Http.HttpResponseMessage ClientGetRequest(string RequestURI)
        {
            HttpClient Client = new HttpClient
            {
                BaseAddress = new Uri(RestConfig.EndPoint)
            };
            Client.DefaultRequestHeaders.Accept.Clear();
            Client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            Client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            Client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return Client.GetAsync(RequestURI).Result;
        }
        #endregion


        #region[Event]

        /// <summary>
        /// Finds the grid's first ScrollViewer and calls ScrollToBottom. It then targets
        /// VerticalOffset minus one ViewportHeight as read afterwards: an offset of 900 with a
        /// viewport of 300 gives 600. Finally it clears upArrow's IsChecked.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            ScrollViewer s = GetVisualChild<ScrollViewer>(radgridview);
            s.ScrollToBottom();
            double offset = s.VerticalOffset - s.ViewportHeight;
            s.ScrollToVerticalOffset(offset);
            upArrow.IsChecked = false;
        }

        /// <summary>
        /// Mirrors btnPrevious_Click but adds one ViewportHeight to the offset: 900 with a viewport
        /// of 300 targets 1200. It clears downArrow's IsChecked.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            ScrollViewer s = GetVisualChild<ScrollViewer>(radgridview);
            s.ScrollToBottom();
            double offset = s.VerticalOffset + s.ViewportHeight;
            s.ScrollToVerticalOffset(offset);
            downArrow.IsChecked = false;
        }
        public void GetPreviousPage()
        {
      
        }



        /// <summary>
        /// Drops the selection and the search text and resets paging, then reloads page 1 through
        /// GetNextPage. pageSize becomes 15 here, not the initial 50, so every later request uses
        /// 15 rows per page. sorting is not reset, so the current sort is kept.
        /// </summary>
        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            CustomerId = 0; GolflerId = 0;
            this.txtSearchBox.Text = string.Empty;
            this.searchTextBoxVar = string.Empty;
            this.radgridview.SelectedCells.Clear();
            this.radgridview.SelectedItem = null;
            this.Customer = null;
            this.NewCustomer = new CustomerData
            {
                CustomerId = null,
                FirstName = string.Empty,
                LastName = string.Empty,
                MobileNo = string.Empty,
                Gender = string.Empty,
                Email = string.Empty,
                Address = string.Empty
            };
            currentPage = 0;
            totalPage = 0;
            pageSize = 15;
            this.ListRecord.Clear();

            GetNextPage();
        }



        /// <summary>
        /// Marking the close as cancelled makes Window_Closing restore orignalCustomer.
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.crossClickedToClose = true;
            Close();
        }

        /// <summary>
        /// Builds three objects from the selected row: Customer, NewCustomer and a separate
        /// CustomerData that also receives the course membership. Null email, mobile, gender and
        /// address become empty strings, but null names stay null. Any exception from the casts is
        /// swallowed, and fields assigned before the failure keep their new values.
        /// </summary>
        private void radgridview_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (radgridview.SelectedItems.Count > 0)
            {
                try
                {
                    CourseCustomerList customerProfile = (CourseCustomerList)radgridview.SelectedItem;
                    CustomerId = (int)customerProfile.CustomerId;
                    GolflerId = (int)customerProfile.GolferId;
                    Address = customerProfile.Address == null ? "" : customerProfile.Address;
                   
                    Customer = new Customer()
                    {
                        GolferId = (int)customerProfile.GolferId,
                        CustomerId = (int)customerProfile.CustomerId,
                        Email = customerProfile.Email == null ? "" : customerProfile.Email,
                        FirstName = customerProfile.FirstName?.ToString(),
                        LastName = customerProfile.LastName?.ToString(),
                        MobileNo = customerProfile.MobileNo == null ? "" : customerProfile.MobileNo,
                        Gender = customerProfile.Gender == null ? "" : customerProfile.Gender,
                        Address = customerProfile.Address == null ? "" : customerProfile.Address,
                    };
                    NewCustomer = new CustomerData
                    {
                        CustomerId = Convert.ToInt32(Customer.CustomerId),
                        FirstName = Customer.FirstName,
                        LastName = Customer.LastName,
                        MobileNo = Customer.MobileNo,
                        Gender = Customer.Gender,
                        Email = Customer.Email,
                        Address = Customer.Address,
                    };
                    CustomerData customerData = new CustomerData
                    {
                        CustomerId = Convert.ToInt32(Customer.CustomerId),
                        FirstName = Customer.FirstName,
                        LastName = Customer.LastName,
                        MobileNo = Customer.MobileNo,
                        Gender = Customer.Gender,
                        Email = Customer.Email,
                        Address = Customer.Address,
                    };
                    // Membership Balance is converted with Convert.ToDecimal. A row without
                    // CourseMembership leaves CourseMemberShip null.
                    customerData.CourseMemberShip = customerProfile.CourseMembership == null ? null : new CustomerCourseMemberShip
                    {
                        Id = customerProfile.CourseMembership.ID,
                        CourseId = customerProfile.CourseMembership.CourseId,
                        FirstName = customerProfile.CourseMembership.FirstName,
                        LastName = customerProfile.CourseMembership.LastName,
                        Email = customerProfile.CourseMembership.Email,
                        MembershipId = customerProfile.CourseMembership.MemberShipId,
                        CreatedDate = customerProfile.CourseMembership.CreatedDate,
                        MembershipGroupId = customerProfile.CourseMembership.MembershipGroupId,
                        MembershipGroupRole = customerProfile.CourseMembership.MembershipGroupRole,
                        CurrentBalance = Convert.ToDecimal(customerProfile.CourseMembership.Balance)
                    };
                    SelectedCourseMember = customerData;
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Each call subscribes again and overwrites UpdateCustomerEvent with the newest token. The
        /// constructor and btnAddCustomer_Click both call it. Every published profile simply
        /// replaces CustomerProfileDetails.
        /// </summary>
        public void OnImportsSatisfied()
        {
        
            if (EventAggregator != null)
                UpdateCustomerEvent = EventAggregator.GetEvent<UpdateCustomerWihMemberEvent>().Subscribe(customerProfile =>
                {
                    CustomerProfileDetails = customerProfile;
                });
        }
        private SubscriptionToken UpdateCustomerEvent;
        /// <summary>
        /// Replaces the row whose CustomerId equals CustomerProfileDetails.ID with the updated
        /// profile and selects it. It checks ListSearch for three-character search text and
        /// ListFilter for four or more, then always checks ListRecord. Because ListRecord is
        /// handled last, a match there decides the final grid selection.
        /// </summary>
        public void RefreashCustomer()
        {
            int selectedIndex = 0;
            if (txtSearchBox.Text.Length == 3 && txtSearchBox.Text != "")
            {
                CourseCustomerList customer = ListSearch.Where(x => x.CustomerId == CustomerProfileDetails.ID).FirstOrDefault();
                if (customer != null)
                {
                    selectedIndex = ListSearch.IndexOf(customer);
                    ListSearch[selectedIndex] = CustomerProfileDetails;
                    radgridview.SelectedItem = ListSearch[selectedIndex];
                }
            }
            else if (txtSearchBox.Text.Length >= 4)
            {
                CourseCustomerList customer = ListFilter.Where(x => x.CustomerId == CustomerProfileDetails.ID).FirstOrDefault();
                if (customer != null)
                {
                    selectedIndex = ListFilter.IndexOf(customer);
                    ListFilter[selectedIndex] = CustomerProfileDetails;
                    radgridview.SelectedItem = ListFilter[selectedIndex];
                }
            }
            CourseCustomerList customer1 = ListRecord.Where(x => x.CustomerId == CustomerProfileDetails.ID).FirstOrDefault();
            if (customer1 != null)
            {
                selectedIndex = ListRecord.IndexOf(customer1);
                ListRecord[selectedIndex] = CustomerProfileDetails;
                radgridview.SelectedItem = ListRecord[selectedIndex];
            }
        }
        /// <summary>
        /// Opens the profile dialog for the row. After it closes, Customer is rebuilt from
        /// CustomerProfileDetails, which the UpdateCustomerWihMemberEvent subscription fills. If no
        /// event arrived, the text fields come from the selected row.
        /// </summary>
        private void radgridview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Nothing happens unless a row is selected. Any exception inside is swallowed, leaving
            // whatever fields were already assigned.
            if (radgridview.SelectedItems.Count > 0)
            {
                try
                {
                    var item = radgridview.SelectedItem;
                    CourseCustomerList customerProfile = (CourseCustomerList)item;
                    CustomerId = (int)customerProfile.CustomerId;
                    GolflerId = (int)customerProfile.GolferId;
                    Address = customerProfile.Address == null ? "" : customerProfile.Address;
                    string Serialized = JsonConvert.SerializeObject(item);
                    var profiledetails = (CourseCustomerList)item;
                    AddCustomerPopUp inputCustomer = new AddCustomerPopUp(CustomerId, this.EventAggregator);
                    inputCustomer.viewModel.ModalTitle = "CUSTOMER PROFILE";
                    // ShowDialog blocks until the profile window closes, so clearing this first
                    // means any non-null value read afterwards was published while that window was
                    // open.
                    CustomerProfileDetails = null;
                    inputCustomer.ShowDialog();
                    // Treats closing the profile window as a confirmed choice, so a later close of
                    // this dialog keeps the rebuilt customer.
                    crossClickedToClose = false;
                    CourseCustomerList details = CustomerProfileDetails ?? customerProfile;
                    Customer = new Customer()
                    {
                        GolferId = GolflerId,
                        CustomerId = CustomerId,
                        Email = details.Email,
                        FirstName = details.FirstName,
                        LastName = details.LastName,
                        MobileNo = details.MobileNo,
                        Gender = details.Gender,
                        Address = details.Address
                    };
                    NewCustomer = new CustomerData
                    {
                        CustomerId = Convert.ToInt32(Customer.CustomerId),
                        FirstName = Customer.FirstName,
                        LastName = Customer.LastName,
                        MobileNo = Customer.MobileNo,
                        Gender = Customer.Gender,
                        Email = Customer.Email,
                        Address = Customer.Address,
                    };
                }
                catch (Exception ex)
                {

                }
            }
        }
   
        public void GetUpdatedCustomerDetails()
        {
        }
        /// <summary>
        /// Only a cancelled close, with crossClickedToClose still true, swaps Customer back to the
        /// instance the caller passed in. A confirmed close leaves the chosen customer.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.crossClickedToClose)
            {
                this.Customer = this.orignalCustomer;
            }
        }

        /// <summary>
        /// Reloads the full listing, then unchecks the Refresh toggle so it can be pressed again.
        /// </summary>
        private void Refersh_Checked(object sender, RoutedEventArgs e)
        {
            ClearSearchAndShowAllListingOnCurrentPage();
            this.Refersh.IsChecked = false;
        }

        #endregion

        /// <summary>
        /// Clears the search text, sort, order, selected ids and page counter, then calls Search.
        /// Because sorting is empty, Search reapplies ID Descending, and it fetches page 1.
        /// pageSize is left as it was.
        /// </summary>
        private void ClearSearchAndShowAllListingOnCurrentPage()
        {
            isInSearchMode = true;

            if (!isInSearchMode)
                return;

            this.ListRecord.Clear();
            this.isInSearchMode = false;
            this.txtSearchBox.Text = string.Empty;
            this.searchTextBoxVar = "";
            this.order = "";
            this.sorting = "";
            this.CustomerId = 0;
            this.GolflerId = 0;
            this.currentPage = 0;
            Search();
        }

        #region[new method]
        /// <summary>
        /// The search text actually sent to the server. It changes only on Enter, the search
        /// button, the constructor or a reset, not while the user types.
        /// </summary>
        private string searchTextBoxVar = "";

        /// <summary>
        /// Increments currentPage before sending, so 0 becomes 1 for a fresh search, and page 2
        /// becomes 3 when scrolling. An Unauthorized reply calls LogoutonUnAuthorizedAccess and
        /// stops. An OK reply is deserialized in the callback and then appended on the dispatcher,
        /// and the server's Page and TotalPages overwrite the local counters. Any other status
        /// shows a message box.
        /// </summary>
        public void Search()
        {
            refreshLogo.Visibility = Visibility.Visible;
            ColumnSortDescriptor columnSortDescriptor = new ColumnSortDescriptor();
            this.isInSearchMode = true;

            // An empty sorting means a fresh listing, so the default is ID Descending. A matching
            // descriptor is added to the grid's ID column.
            if (this.sorting == "")
            {
                this.sorting = "ID"; this.order = "Descending";
                columnSortDescriptor.Column = radgridview.Columns[sorting];
                columnSortDescriptor.SortDirection = ListSortDirection.Descending;
                radgridview.SortDescriptors.Add(columnSortDescriptor);
            }
            this.currentPage = this.currentPage + 1;
            POSDataAccess.SearchCustomer3(searchTextBoxVar, ApplicationData.Instance.SelectedCourse.ID, this.sorting, this.currentPage, this.pageSize, this.order, ShowOnlyMembers, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<CourseCustomerListResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.IsBusy = false;
                        ObservableCollection<CourseCustomerList> a = new ObservableCollection<CourseCustomerList>(result.Record);
                        // ItemsSource is assigned only while ListRecord is empty; later pages
                        // reach the grid through the same collection's change notifications.
                        if (!this.ListRecord.Any())
                        {
                            radgridview.ItemsSource = this.ListRecord;
                        }
                        this.ListRecord.AddRange(a);
                        this.currentPage = result.Page;
                        this.totalPage = result.TotalPages;
                        lblCurrentPage.Content = "|  Page:" + currentPage;
                        lblTotalPage.Content = "Total Pages:" + totalPage;
                        refreshLogo.Visibility = Visibility.Collapsed;

                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }

            });
        }

        #endregion

        #region newService call
        /// <summary>
        /// Enter with non-blank text starts a new search. It clears the page labels, stores the
        /// text, scrolls the grid to the top, empties ListRecord and resets the sort, so Search
        /// fetches page 1 under ID Descending.
        /// </summary>
        private void txtSearchBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && txtSearchBox.Text.Trim().Length > 0)
            {
                this.lblCurrentPage.Content = "";
                this.lblTotalPage.Content = "";
                this.searchTextBoxVar = txtSearchBox.Text;
                this.currentPage = 0;
                var s = GetVisualChild<ScrollViewer>(radgridview);
                s.ScrollToVerticalOffset(nonSearchModeVerticalOffset);
                s.ScrollToTop();
                this.ListRecord.Clear();
                this.currentPage = 0;
                this.sorting = "";
                this.Search();

            }
        }

        /// <summary>
        /// Same reset-and-search as pressing Enter in the box. Blank or whitespace-only text
        /// reloads the unfiltered listing instead.
        /// </summary>
        private void btnSearchCustomer_Click(object sender, RoutedEventArgs e)
        {
            if (txtSearchBox.Text.Trim().Length > 0)
            {
                this.lblCurrentPage.Content = "";
                this.lblTotalPage.Content = "";
                this.searchTextBoxVar = this.txtSearchBox.Text;
                this.currentPage = 0;
                var s = GetVisualChild<ScrollViewer>(radgridview);
                s.ScrollToVerticalOffset(nonSearchModeVerticalOffset);
                s.ScrollToTop();
                this.ListRecord.Clear();
                this.sorting = "";
                this.Search();
            }
            else
            {
                this.ListRecord.Clear();
                ClearSearchAndShowAllListingOnCurrentPage();
            }
        }
        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of the requested
        /// type, or the default (null) if none exists. For grid, then Border, then ScrollViewer, it
        /// checks the Border, recurses into it and returns the ScrollViewer.
        /// </summary>
        private static childItem GetVisualChild<childItem>(DependencyObject parent) where childItem : Visual
        {
            childItem child = default(childItem);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as childItem;
                if (child == null)
                {
                    child = GetVisualChild<childItem>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
        /// <summary>
        /// currentPage is the last page requested or loaded, with 0 meaning none yet. totalPage is
        /// the count the server last reported.
        /// </summary>
        int currentPage, totalPage;
        private string sorting = "";
        private string order = "";
        /// <summary>
        /// Starts at 50 rows per page; ButtonClear_Click lowers it to 15 for the rest of the
        /// dialog's life.
        /// </summary>
        private int pageSize = 50;

        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            ClearSearchAndShowAllListingOnCurrentPage();
        }

        /// <summary>
        /// A dialog result of false together with a positive CustomerId is taken as a newly created
        /// customer. Customer is built from the popup's view model, but GolferId comes from the
        /// last selected row and Address is not copied. The listing then reloads from page 1, and
        /// in reservation mode the dialog closes keeping the new customer.
        /// </summary>
        private void btnAddCustomer_Click(object sender, RoutedEventArgs e)
        {
            AddCustomerPopUp newCustomer = new AddCustomerPopUp(this.EventAggregator, this.IsOpenedForManadatoryCustomerSelectionWhileReservingTables == true);
            newCustomer.viewModel.ModalTitle = "CUSTOMER PROFILE";
            newCustomer.viewModel.IsGeneralTabSelected = true;
            var dialogResult = newCustomer.ShowDialog();
            if (dialogResult == false && newCustomer.viewModel.CustomerId > 0)
            {

                Customer = new Customer()
                {
                    GolferId = GolflerId,
                    CustomerId = (int)newCustomer.viewModel.CustomerId,
                    Email = newCustomer.viewModel.Customer.Email,
                    FirstName = newCustomer.viewModel.Customer.FirstName,
                    LastName = newCustomer.viewModel.Customer.LastName,
                    MobileNo = newCustomer.viewModel.Customer.MobileNo,
                    Gender = newCustomer.viewModel.Customer.Gender,
                };
                OnImportsSatisfied();

                ClearSearchAndShowAllListingOnCurrentPage();

                if (this.IsOpenedForManadatoryCustomerSelectionWhileReservingTables == true)
                {
                    this.crossClickedToClose = false;
                    this.Close();
                }



            }
        }

        /// <summary>
        /// Loads the next page only when the offset equals ExtentHeight minus ViewportHeight
        /// exactly, and pages remain. For example, with extent 2000 and viewport 500, reaching
        /// offset 1500 while on page 1 of 4 calls Search for page 2.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer s = GetVisualChild<ScrollViewer>(radgridview);
            double offset = s.VerticalOffset;
            double maxscroll = s.ExtentHeight - s.ViewportHeight;
            if (offset == maxscroll && currentPage < totalPage)
            {
                Search();
            }
        }
        #endregion

        /// <summary>
        /// Search calls this when the server replies 401 Unauthorized, before returning without
        /// touching the list.
        /// </summary>
        private void LogoutonUnAuthorizedAccess()
        {
        }
    }
}

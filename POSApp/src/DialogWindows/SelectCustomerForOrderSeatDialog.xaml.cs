/*
 * Shows a paged, server-sorted customer grid in a modal window so the user can pick a customer for
 * an order seat or create a new one, and hands the outcome back through Customer, TabName and
 * IsDonePressed. The constructor subscribes to the customer-update event, keeps the caller's
 * customer, starts the asynchronous course-user load and requests the first page. Search adds one
 * to currentPage, asks POSDataAccess.SearchCustomer2 for that page with the current search text,
 * sort column and order, and on the dispatcher appends the rows to ListRecord and updates the
 * paging labels and arrows. Scrolling to the bottom, searching, sorting and clearing all reset or
 * advance the paging fields and then call Search again. Closing while crossClickedToClose is still
 * true puts the original customer back into Customer.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
using POSApp.Common;
using POSApp.Events;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Customer = POSApp.Data.DataModels.Customer;

namespace POSApp.DialogWindows
{
    [Export]
    public partial class SelectCustomerForOrderSeatDialog : Window,INotifyPropertyChanged
    {
        /// <summary>
        /// Starts true in the constructor. Select, a successful add-customer and the profile
        /// double-click set it to false, and Window_Closing reads it to decide whether to restore
        /// orignalCustomer.
        /// </summary>
        private bool crossClickedToClose;
        
        /// <summary>
        /// Holds the token returned by Subscribe in OnImportsSatisfied for the whole life of the
        /// dialog.
        /// </summary>
        SubscriptionToken UpdateCustomerEvent { get; set; }
        

        /// <summary>
        /// Set from the Tag of whichever gender radio button was checked last, and copied into the
        /// new Customer on Select; it stays null if no button was checked.
        /// </summary>
        private string gender;
        /// <summary>
        /// Backing list for the grid. Search appends each fetched page here, and a new search, a
        /// sort or a clear empties it first, so it holds pages 1..currentPage of one query.
        /// </summary>
        private ObservableCollection<CourseCustomerList> listRecord;

        /// <summary>
        /// RefreshCustomer patches this list when the search text is exactly three characters long,
        /// and ButtonSelect's TabName rule checks its count.
        /// </summary>
        private ObservableCollection<CourseCustomerList> listSearch;

        /// <summary>
        /// RefreshCustomer patches this list when the search text is four or more characters long,
        /// and ButtonSelect uses its emptiness to choose the TabName source.
        /// </summary>
        private ObservableCollection<CourseCustomerList> listFilter;
        /// <summary>
        /// Search adds one to this before each request and then overwrites it with the page number
        /// the server reports, so after a response it equals the last page loaded.
        /// </summary>
        private int currentPage;
        /// <summary>
        /// Total page count from the last response. Scr_ScrollChanged fetches more rows only while
        /// currentPage is below it.
        /// </summary>
        private int totalPage;

        private int Totalpage;
        private int CurrentPage;

        /// <summary>
        /// Search sets this to true. ClearSearchAndShowAllListingOnCurrentPage does nothing while
        /// it is false, so a reset only takes effect after at least one Search has run.
        /// </summary>
        private bool isInSearchMode;

        private bool isSorting = false;
        private bool isBusy;
        /// <summary>
        /// Number of rows requested per page; ButtonClear puts it back to 50.
        /// </summary>
        private int pageSize = 50;
        /// <summary>
        /// The query text actually sent to the server. It is copied from the box only on Enter or
        /// the search button, so typing alone does not change what later pages fetch.
        /// </summary>
        private string searchTextBoxVar = "";
        /// <summary>
        /// Server-side sort field name. An empty value makes Search fall back to "ID" with
        /// "Descending".
        /// </summary>
        private string sorting = "";
        /// <summary>
        /// Sort direction sent to the server, taken from SortingState.ToString(), so it is
        /// "Ascending", "Descending" or "None".
        /// </summary>
        private string order = "";
        /// <summary>
        /// Used as the scroll target just before ScrollToTop when a new search starts.
        /// </summary>
        private double nonSearchModeVerticalOffset;
        /// <summary>
        /// Filled from the selected grid row or from the customer passed in, becomes CustomerId of
        /// the Customer built on Select, and is set to 0 by the clear actions.
        /// </summary>
        private long CustomerId;
        /// <summary>
        /// Handled exactly like CustomerId, but taken from and written to GolferId.
        /// </summary>
        private long FenvoriaId;
        /// <summary>
        /// Copied from the selected row; the search reset sets it to 0.
        /// </summary>
        private decimal? TotalLoyaltyAmount = null;
        /// <summary>
        /// The exact reference the caller passed in, which Window_Closing puts back into Customer
        /// when the dialog is dismissed without a choice.
        /// </summary>
        private Customer orignalCustomer;

        /// <summary>
        /// The order of the steps matters. EventAggregator must be assigned before
        /// OnImportsSatisfied dereferences it, and InitializeComponent must run before
        /// PopulateField and Search touch named controls. When selectedCustomer is non-null, order
        /// must also be non-null, because the queued dispatcher action reads
        /// order.OrderCourseUsers.
        /// </summary>
        public SelectCustomerForOrderSeatDialog(Customer selectedCustomer, POSOrder order, IEventAggregator EventAggregator)
        {
            this.EventAggregator = EventAggregator;
            OnImportsSatisfied();
            // Keeps the caller's reference rather than the copy made below, so a dismissed dialog
            // hands back exactly what came in.
            orignalCustomer = selectedCustomer;
            InitializeComponent();
            radgridview.AutoGeneratingColumn += Radgridview_AutoGeneratingColumn;
            TempCourseUserList = new ObservableCollection<CourseUser>();
            crossClickedToClose = true;
            IsDonePressed = false;
            SelectedEmployeeList = new ObservableCollection<OrderCourseUser>();
            orignalCustomer = selectedCustomer;
            // Returns before the data arrives; CourseUserList and SelectedUserForTip are filled
            // later in a dispatcher callback.
            LoadEmployees();
            if (selectedCustomer != null)
            {
                // Serializing and deserializing makes a separate Customer object, so edits made
                // through this.Customer do not reach the caller's instance.
                Customer dbCustomer = JsonConvert.DeserializeObject<Customer>(JsonConvert.SerializeObject(selectedCustomer));
                this.Customer = dbCustomer;
                // Queued on the dispatcher, so it runs after the constructor returns. Only the
                // first OrderCourseUser's AdminUserId is used; a null or empty list leaves AdminId
                // null.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (order.OrderCourseUsers != null && order.OrderCourseUsers.Count() != 0)
                    {
                        AdminId = order.OrderCourseUsers[0].AdminUserId;
                    }
                }));
                this.PopulateField(this.Customer);
            }
            // Created before GetNextPage because Search's success callback appends to ListRecord
            // and reads its Count.
            ListRecord = new ObservableCollection<CourseCustomerList>();
            ListFilter = new ObservableCollection<CourseCustomerList>();
            ListSearch = new ObservableCollection<CourseCustomerList>();
            this.GetNextPage();
        }

        /// <summary>
        /// Compares the header in upper case, so "CourseMembership", "coursemembership" and similar
        /// headers are all hidden when columns are generated.
        /// </summary>
        private void Radgridview_AutoGeneratingColumn(object sender, GridViewAutoGeneratingColumnEventArgs e)
        {
            if (e.Column.Header.ToString().ToUpper() == "COURSEMEMBERSHIP")
            {
                e.Column.IsVisible = false;
            }
        }

        /// <summary>
        /// Fetches the course users for the current club. A NotFound or any other non-OK status
        /// leaves result null and shows an alert. A body whose Status equals the Error enum value
        /// shows the server message. Otherwise CourseUserList is replaced on the UI thread and the
        /// user matching AdminId is preselected for the tip.
        /// </summary>
        public void LoadEmployees()
        {
            int course_id = ApplicationData.Instance.SelectedCourse.ID;
            Data.Repository.DataAccess.GetCourseUsers(DataAccess.GetClub().ClubId, (x) =>
            {
                CourseUsersResponse result = null;
                if (x.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    result = null;
                }
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    result = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);

                }
                if (result == null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                    {
                        RadWindow.Alert("Failed to Save Course Details. Try again later.");
                    }));
                }
                else if (result.Status == (int)Enums.HttpStatusCode.Error)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                    {
                        RadWindow.Alert("Error: " + result.Message);
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                    {
                        string clubName = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                        CourseUserList = new ObservableCollection<CourseUser>(result.Record);
                        // A null AdminId converts to 0, so normally nothing matches and
                        // FirstOrDefault yields null. A value above int.MaxValue makes
                        // Convert.ToInt32 throw OverflowException.
                        SelectedUserForTip = CourseUserList.Where(p => p.ID == Convert.ToInt32(AdminId)).FirstOrDefault();
                        // Stamps the selected course's club name onto every record returned by the
                        // server.
                        foreach (var item in result.Record)
                        {
                            item.CourseName = clubName;
                        }
                    }));
                }
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies bindings about a property change; it does nothing when no handler is attached.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        private ObservableCollection<CourseUser> courseUserList;
        /// <summary>
        /// Gets or sets the course list.
        /// </summary>
        /// <value>The course list.</value>
        public ObservableCollection<CourseUser> CourseUserList
        {
            get { return courseUserList; }
            set
            {
                courseUserList = value;
                this.RaisePropertyChanged(nameof(this.CourseUserList));
            }
        }
        private ObservableCollection<CourseUser> tempcourseUserList;

        public ObservableCollection<CourseUser> TempCourseUserList
        {
            get { return tempcourseUserList; }
            set
            {
                tempcourseUserList = value;
                this.RaisePropertyChanged(nameof(this.TempCourseUserList));
            }
        }
        private CourseUser selectedUserForTip;

        public CourseUser SelectedUserForTip
        {
            get { return selectedUserForTip; }
            set
            {
                selectedUserForTip = value;
                this.RaisePropertyChanged(nameof(this.SelectedUserForTip));
            }
        }
        private ObservableCollection<OrderCourseUser> selectedEmployeeList;

        public ObservableCollection<OrderCourseUser> SelectedEmployeeList
        {
            get { return selectedEmployeeList; }
            set
            {
                selectedEmployeeList = value;
                this.RaisePropertyChanged(nameof(this.SelectedEmployeeList));
            }
        }
        private CourseCustomerList customerProfileDetails;

        /// <summary>
        /// Gets or sets the customer profile details.
        /// </summary>
        /// <value>The customer profile details.</value>
        public CourseCustomerList CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set
            {
                customerProfileDetails = value;
                this.RaisePropertyChanged(nameof(this.CustomerProfileDetails));
            }
        }
        public Customer Customer { get; private set; }

        /// <summary>
        /// Gets or sets the customer list.
        /// </summary>
        /// <value>The customer list.</value>
        public ObservableCollection<CourseCustomerList> ListRecord
        {
            get { return listRecord; }
            set
            {
                this.listRecord = value;
                this.RaisePropertyChanged(nameof(this.ListRecord));
            }
        }

        public ObservableCollection<CourseCustomerList> ListSearch
        {
            get { return listSearch; }
            set
            {
                this.listSearch = value;
                this.RaisePropertyChanged(nameof(this.ListSearch));
            }
        }

        public ObservableCollection<CourseCustomerList> ListFilter
        {
            get { return listFilter; }
            set
            {
                this.listFilter = value;
                this.RaisePropertyChanged(nameof(this.ListFilter));
            }
        }
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                this.isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        private long? adminId;

        /// <summary>
        /// Gets or sets the Admin id.
        /// </summary>
        /// <value>The Admin id.</value>
        public long? AdminId
        {
            get { return adminId; }
            set
            {
                adminId = value;
                this.RaisePropertyChanged(nameof(this.AdminId));
            }
        }
        private string tabName;

        /// <summary>
        /// Gets or sets the tab name.
        /// </summary>
        /// <value>The tab name.</value>
        public string TabName
        {
            get { return tabName; }
            set
            {
                tabName = value;
                this.RaisePropertyChanged(nameof(this.TabName));
            }
        }
        private string tableNumber;

        /// <summary>
        /// Gets or sets the table number.
        /// </summary>
        /// <value>The table number.</value>
        public string TableNumber
        {
            get { return tableNumber; }
            set
            {
                tableNumber = value;
                this.RaisePropertyChanged(nameof(this.TableNumber));
            }
        }

        private string selectEmp;

        public string SelectEmp
        {
            get { return selectEmp; }
            set
            {
                selectEmp = value;
                this.RaisePropertyChanged(nameof(this.SelectEmp));
            }
        }
        private string custNew;

        public string CustNew
        {
            get { return custNew; }
            set
            {
                custNew = value;
                this.RaisePropertyChanged(nameof(this.CustNew));
            }
        }
        private ObservableCollection<OrderCourseUser> orderCourseUsers;

        public ObservableCollection<OrderCourseUser> OrderCourseUsers
        {
            get { return orderCourseUsers; }
            set
            {
                orderCourseUsers = value;
                this.RaisePropertyChanged(nameof(this.OrderCourseUsers));
            }
        }
        public bool IsDonePressed;

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Each call appends one more entry for the current tip user, so calling it twice adds that
        /// user twice. It returns the same SelectedEmployeeList instance. A null SelectedUserForTip
        /// leaves the list unchanged.
        /// </summary>
        private ObservableCollection<OrderCourseUser> LoadSelectedEmployee()
        {
            if (SelectedUserForTip != null)
            {
                SelectedEmployeeList.Add(new OrderCourseUser()
                {
                    Id = 0,
                    AdminUserId = SelectedUserForTip.ID,
                    UserName = SelectedUserForTip.UserName,
                    EmployeeColor = SelectedUserForTip.EmployeeColor
                });
            }
            return SelectedEmployeeList;
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Clearing the box, for example by deleting the last character, resets the grid to the
        /// unfiltered listing without waiting for Enter.
        /// </summary>
        private void txtSearchBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtSearchBox.Text))
            {
                this.ClearSearchAndShowAllListingOnCurrentPage();
            }
        }

        /// <summary>
        /// Ignores senders that are not RadioButtons. The button's Tag must be non-null, or
        /// ToString throws.
        /// </summary>
        private void GenderRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb == null)
            {
                return;
            }

            gender = rb.Tag.ToString();
        }

        /// <summary>
        /// Builds a new HttpClient for each call, sets the configured endpoint, the three
        /// configured headers and a JSON Accept header, then blocks on .Result until the GET
        /// response arrives. Relative URIs resolve against BaseAddress.
        /// </summary>
        private static HttpResponseMessage ClientGetRequest(string RequestURI)
        {
            HttpClient client = new HttpClient
            {
                BaseAddress = new Uri(Config.RestConfig.EndPoint)
            };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            client.DefaultRequestHeaders.Add(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client.GetAsync(RequestURI).Result;
        }
        /// <summary>
        /// Uses the same client setup as ClientGetRequest but sends Obj as a JSON body via
        /// PostAsJsonAsync and returns the awaitable response instead of blocking.
        /// </summary>
        private static async Task<HttpResponseMessage> ClientPostRequest(string RequestURI, CourseCustomerRequestModel Obj)
        {
            HttpClient client = new HttpClient
            {
                BaseAddress = new Uri(Config.RestConfig.EndPoint)
            };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Add(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return await client.PostAsJsonAsync(RequestURI, Obj);
        }

        /// <summary>
        /// When CustNew is null, it builds a fresh Customer from the selected ids, the typed names
        /// and the chosen gender; otherwise it only takes the tab name. It then marks the dialog
        /// done and closes without restoring the original customer.
        /// </summary>
        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            if (CustNew == null)
            {
                this.Customer = new Customer
                {
                    GolferId = FenvoriaId,
                    CustomerId = CustomerId,
                    FirstName = this.TextBoxFirstName.Text,
                    LastName = this.TextBoxLastName.Text,
                    Gender = gender,
                };

                // Because the second part of the OR already requires ListFilter to be empty, the
                // search text wins only when ListFilter is empty, the tab-name box is blank and
                // the search box is not. For example, with an empty ListFilter, a blank tab box
                // and search "Smith", TabName is "Smith"; typing "T5" in the tab box gives "T5".
                this.TabName = (((ListFilter.Count <= 0 || (ListSearch.Count > 0 && ListFilter.Count <= 0)) && string.IsNullOrEmpty(this.textTabName.Text)) && !string.IsNullOrEmpty(this.txtSearchBox.Text)) ? this.txtSearchBox.Text : textTabName.Text;
            }
            else
            {
                this.TabName = textTabName.Text;
            }

            // Both flags are set before Close so that Window_Closing sees crossClickedToClose as
            // false and keeps the Customer built above.
            this.IsDonePressed = true;
            this.crossClickedToClose = false;
            this.Close();
        }




        /// <summary>
        /// Requests ScrollToBottom, then scrolls to one viewport height above the VerticalOffset
        /// read at that moment, and unchecks the up toggle so it can be pressed again.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            var s = GetVisualChild<ScrollViewer>(radgridview);
            s.ScrollToBottom();

            double newPoint = s.VerticalOffset - s.ViewportHeight;
            s.ScrollToVerticalOffset(newPoint);
            upArrow.IsChecked = false;
        }

        /// <summary>
        /// Mirrors btnPrevious_Click: it moves one viewport height down from the offset read after
        /// ScrollToBottom and unchecks the down toggle.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            var s = GetVisualChild<ScrollViewer>(radgridview);
            s.ScrollToBottom();

            double newPoint = s.VerticalOffset + s.ViewportHeight;
            s.ScrollToVerticalOffset(newPoint);
            downArrow.IsChecked = false;
        }

        /// <summary>
        /// Because Search adds one to currentPage before requesting, each call fetches the page
        /// after the last one loaded.
        /// </summary>
        public void GetNextPage()
        {
            Search();
        }

        /// <summary>
        /// Fetches more rows only when the offset is exactly at the bottom and more pages remain.
        /// For example, with an extent of 1500 and a viewport of 500, reaching offset 1000 while on
        /// page 1 of 3 loads page 2, which is appended to the grid.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var s = GetVisualChild<ScrollViewer>(this.radgridview);
            var scrollBarValue = s.VerticalOffset;
            var Height1 = s.ExtentHeight - s.ViewportHeight;

            if (scrollBarValue == Height1 && currentPage < totalPage)
            {
                Search();
            }

        }
        /// <summary>
        /// Depth-first search that fully explores each child's subtree before moving to the next
        /// sibling. It returns the first descendant of type T, or null when there is none.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);
            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;

                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
        /// <summary>
        /// Overload taking RoutedEventArgs, which reads the first of SelectedItems. The row's
        /// CustomerId must have a value, because .Value throws on null.
        /// </summary>
        private void radgridview_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (this.radgridview.SelectedItems.Count > 0)
            {
                CourseCustomerList result = (CourseCustomerList)this.radgridview.SelectedItems[0];
                CustomerId = result.CustomerId.Value;
                FenvoriaId = result.GolferId;
            this.TextBoxFirstName.Text = result.FirstName;
                this.TextBoxLastName.Text = result.LastName;
                TotalLoyaltyAmount = result.TotalLoyaltyAmount;
            }




        }

        /// <summary>
        /// Resets the selection, the ids, the typed names, the search text and the paging, then
        /// reloads page 1 with no query. sorting and order are not touched here, so the current
        /// sort is kept for the reload.
        /// </summary>
        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            CustomerId = 0;
            FenvoriaId = 0;
            this.txtSearchBox.Text = string.Empty;
            this.TextBoxFirstName.Text = string.Empty;
            this.TextBoxLastName.Text = string.Empty;

            searchTextBoxVar = "";
            this.radgridview.SelectedCells.Clear();
            this.radgridview.SelectedItem = null;

            this.ListRecord.Clear();
            // Setting currentPage to 0 means Search's increment requests page 1.
            currentPage = 0;
            totalPage = 0;
            pageSize = 50;
            this.GetNextPage();
        }


        /// <summary>
        /// Copies the selected row into the id fields and the name boxes. Deselecting leaves
        /// SelectedItem null, and the previously copied values are kept.
        /// </summary>
        private void radgridview_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            CourseCustomerList result = (CourseCustomerList)this.radgridview.SelectedItem;
            if (result != null)
            {
                CustomerId = result.CustomerId.Value;
                FenvoriaId = result.GolferId;
                this.TextBoxFirstName.Text = result.FirstName;
                this.TextBoxLastName.Text = result.LastName;
                TotalLoyaltyAmount = result.TotalLoyaltyAmount;
            }
        }
        /// <summary>
        /// The constructor calls this directly. Each UpdateCustomerWihMemberEvent payload becomes
        /// CustomerProfileDetails and is patched into the loaded lists through RefreshCustomer.
        /// </summary>
        public void OnImportsSatisfied()
        {
            UpdateCustomerEvent = EventAggregator.GetEvent<UpdateCustomerWihMemberEvent>().Subscribe(customerProfile =>
            {
                this.CustomerProfileDetails = customerProfile;
                RefreshCustomer();
            });
        }

        /// <summary>
        /// Replaces the row whose CustomerId equals the updated profile's ID, in place by index,
        /// and selects the replacement. Search text of exactly 3 characters checks ListSearch, and
        /// 4 or more checks ListFilter. ListRecord is always checked last, so its selection wins.
        /// For example, "Ann" updates ListSearch and ListRecord, while an empty box updates only
        /// ListRecord.
        /// </summary>
        public void RefreshCustomer()
        {
            int index = 0;

            if (this.txtSearchBox.Text.Length == 3 && this.txtSearchBox.Text != "")
            {
                CourseCustomerList modifiedCustomer = ListSearch.Where(x => x.CustomerId == this.CustomerProfileDetails.ID).FirstOrDefault();
                if (modifiedCustomer != null)
                {
                    index = ListSearch.IndexOf(modifiedCustomer);
                    // Assigning by index swaps the object in the collection, so the grid shows the
                    // updated profile in the same position.
                    this.ListSearch[index] = this.CustomerProfileDetails;
                    this.radgridview.SelectedItem = this.ListSearch[index];
                }
            }
            else
            if (this.txtSearchBox.Text.Length >= 4)
            {
                CourseCustomerList modifiedCustomer = ListFilter.Where(x => x.CustomerId == this.CustomerProfileDetails.ID).FirstOrDefault();
                if (modifiedCustomer != null)
                {
                    index = ListFilter.IndexOf(modifiedCustomer);
                    this.ListFilter[index] = this.CustomerProfileDetails;
                    this.radgridview.SelectedItem = this.ListFilter[index];
                }
            }
            CourseCustomerList modifiedCustomers = ListRecord.Where(x => x.CustomerId == this.CustomerProfileDetails.ID).FirstOrDefault();
            if (modifiedCustomers != null)
            {
                index = ListRecord.IndexOf(modifiedCustomers);
                this.ListRecord[index] = this.CustomerProfileDetails;
                this.radgridview.SelectedItem = this.ListRecord[index];
            }
        }

        /// <summary>
        /// Opens the profile popup modally for the selected customer. Any exception in this block,
        /// including the int cast of a null CustomerId, is caught by the empty handler, and the
        /// dialog stays as it was.
        /// </summary>
        private void radgridview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.radgridview.SelectedItems.Count > 0)
            {
                try
                {
                    object item = this.radgridview.SelectedItem;
                    var courseCustomerList = (CourseCustomerList)item;
                    this.CustomerId = (int)courseCustomerList.CustomerId;
                    this.FenvoriaId = (int)courseCustomerList.GolferId;
                    var result = JsonConvert.SerializeObject(item);



                  
                    var respose = (CourseCustomerList)(item);
                    AddCustomerPopUp Customer = new AddCustomerPopUp(CustomerId, this.EventAggregator);
                    Customer.viewModel.ModalTitle = "CUSTOMER PROFILE";
                    Customer.ShowDialog();

                    // After the profile popup has been shown, a later close with the cross no
                    // longer restores the original customer.
                    crossClickedToClose = false;

                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Blocks on a GET to Customers/Details for the current CustomerId. EnsureSuccessStatusCode
        /// throws on any non-success status, so the check below only ever sees success. The body is
        /// read as a JContainer and converted to CustomerProfileResponseBody through a JSON round
        /// trip.
        /// </summary>
        public void GetUpdatedCustomerDetails()
        {
            var client = ClientGetRequest($"Customers/Details?id={this.CustomerId.ToString()}");
            client.EnsureSuccessStatusCode();
            if (client.IsSuccessStatusCode)
            {
                var result = client.Content.ReadAsAsync<JContainer>().Result;
                var response = JsonConvert.DeserializeObject<CustomerProfileResponseBody>(JsonConvert.SerializeObject(result));
            }
        }
        /// <summary>
        /// Opens the popup in create mode. When it returns false with a positive CustomerId, the
        /// newly created customer becomes Customer and the dialog closes, keeping that customer
        /// instead of restoring the original.
        /// </summary>
        private void btnAddCustomer_Click(object sender, RoutedEventArgs e)
        {

            AddCustomerPopUp customerPopUp = new AddCustomerPopUp(this.EventAggregator, false);
            customerPopUp.viewModel.ModalTitle = "CUSTOMER PROFILE";
            customerPopUp.viewModel.IsGeneralTabSelected = true;
            var res = customerPopUp.ShowDialog();
            if (res == false && customerPopUp.viewModel.CustomerId > 0)
            {
                this.Customer = new Customer
                {
                    GolferId = this.FenvoriaId,
                    CustomerId = (int)customerPopUp.viewModel.CustomerId,
                    Email = customerPopUp.viewModel.Customer.Email,
                    FirstName = customerPopUp.viewModel.Customer.FirstName,
                    LastName = customerPopUp.viewModel.Customer.LastName,
                    MobileNo = customerPopUp.viewModel.Customer.MobileNo,
                    Gender = customerPopUp.viewModel.Customer.Gender,
                };

                // Writes the backing field directly, so no PropertyChanged is raised for CustNew;
                // the value is "First Last" built from the popup's names.
                custNew = customerPopUp.viewModel.Customer.FirstName + " " + customerPopUp.viewModel.Customer.LastName;
                this.crossClickedToClose = false;
                this.Close();
            }

        }

        /// <summary>
        /// Enter with non-blank text starts a fresh query. It copies the text into
        /// searchTextBoxVar, resets paging to 0, scrolls to the top and empties the rows, and
        /// clears sorting so Search applies the default "ID" with "Descending". Whitespace-only
        /// text is ignored.
        /// </summary>
        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && this.txtSearchBox.Text.Trim().Length > 0)
            {
                this.lblCurrentPage.Content = "";
                this.lblTotalPage.Content = "";
                this.searchTextBoxVar = this.txtSearchBox.Text;
                currentPage = 0;
                var s = GetVisualChild<ScrollViewer>(this.radgridview);
                s.ScrollToVerticalOffset(this.nonSearchModeVerticalOffset);
                s.ScrollToTop();
                this.ListRecord.Clear();

                currentPage = 0;
                this.sorting = "";

                Search();
            }
        }


        /// <summary>
        /// The toggle is unchecked again right away, so it behaves like a button and the next click
        /// raises Checked again.
        /// </summary>
        private void Refersh_Checked(object sender, RoutedEventArgs e)
        {
            this.ClearSearchAndShowAllListingOnCurrentPage();
            this.Refersh.IsChecked = false;
        }
        /// <summary>
        /// Non-blank text starts the same fresh query as Enter in the box. Blank text empties the
        /// rows and runs the reset instead.
        /// </summary>
        private void btnSearchCustomer_Click(object sender, RoutedEventArgs e)
        {

            if (this.txtSearchBox.Text.Trim().Length > 0)
            {

                this.lblCurrentPage.Content = "";
                this.lblTotalPage.Content = "";
                this.searchTextBoxVar = this.txtSearchBox.Text;
                currentPage = 0;
                var s = GetVisualChild<ScrollViewer>(this.radgridview);
                s.ScrollToVerticalOffset(this.nonSearchModeVerticalOffset);
                s.ScrollToTop();
                this.ListRecord.Clear();

                this.sorting = "";

                Search();
            }
            else
            {
                this.ListRecord.Clear();
                this.ClearSearchAndShowAllListingOnCurrentPage();
            }
        }
        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            this.ClearSearchAndShowAllListingOnCurrentPage();
        }

        /// <summary>
        /// Maps the clicked column header to a server field name; headers with no mapping are sent
        /// as they are. A click on an unsorted column requests Ascending, and a click on a column
        /// sorted either way requests None. The grid's own sort is cancelled and page 1 is
        /// refetched from the server in the new order.
        /// </summary>
        private void Radgridview_Sorting(object sender, GridViewSortingEventArgs e)
        {
            ColumnSortDescriptor sortDescriptor = new ColumnSortDescriptor();
            this.radgridview.SortDescriptors.Clear();
            this.sorting = e.Column.Header.ToString();
            if (this.sorting == "CustomerID")
            {
                this.sorting = "ID";
            }
            else if (this.sorting == "First Name")
            {
                this.sorting = "FirstName";
            }
            else if (this.sorting == "Last Name")
            {
                this.sorting = "LastName";
            }
            else if (this.sorting == "Email ID")
            {
                this.sorting = "Email";
            }
            else if (this.sorting == "Contact No")
            {
                this.sorting = "MobileNo";
            }
            else if (this.sorting == "MemberShip")
            {
                this.sorting = "MemberShipId";
            }

            try
            {
                if (e.OldSortingState == SortingState.Descending)
                {
                    e.NewSortingState = SortingState.None;
                    this.order = e.NewSortingState.ToString();

                }
                else if (e.OldSortingState == SortingState.None)
                {
                    e.NewSortingState = SortingState.Ascending;

                    this.order = e.NewSortingState.ToString();
                }
                else
                {
                    e.NewSortingState = SortingState.None;
                    this.order = e.NewSortingState.ToString();
                }
                this.ListRecord.Clear();
                // Cancelling stops the grid from sorting locally, because the server returns rows
                // already in the requested order.
                e.Cancel = true;
            }
            catch (Exception ex)
            {

            }
            // Starting again from 0 makes Search load page 1 in the new order.
            currentPage = 0;


            Search();
        }
        /// <summary>
        /// Closing with crossClickedToClose still true, for example via CloseBtn, discards any
        /// selection and puts the caller's original reference back.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!this.crossClickedToClose)
            {
                return;
            }

            this.Customer = this.orignalCustomer;
        }
        /// <summary>
        /// Needs the named controls created by InitializeComponent, and selectedCustomer must be
        /// non-null.
        /// </summary>
        private void PopulateField(Customer selectedCustomer)
        {
            CustomerId = selectedCustomer.CustomerId;
            FenvoriaId = selectedCustomer.GolferId;
            this.TextBoxFirstName.Text = selectedCustomer.FirstName;
            this.TextBoxLastName.Text = selectedCustomer.LastName;
        }

        /// <summary>
        /// Shows the refresh indicator and, when no sort is set, applies "ID" with "Descending"
        /// both to the grid and to the request. It then asks for page currentPage + 1. An
        /// Unauthorized response returns silently and other non-OK statuses show a message box; in
        /// both cases the indicator stays visible, because only the success path hides it.
        /// </summary>
        public void Search()
        {
            refreshLogo.Visibility = Visibility.Visible;
            #region Search
            ColumnSortDescriptor sortDescriptor = new ColumnSortDescriptor();
            this.isInSearchMode = true;
            if (this.sorting == "")
            {
                this.sorting = "ID";
                this.order = "Descending";
                sortDescriptor.Column = radgridview.Columns["ID"];
                sortDescriptor.SortDirection = ListSortDirection.Descending;
                this.radgridview.SortDescriptors.Add(sortDescriptor);
            }
            // Adding one before the request turns the reset value 0 into page 1, and page n into n
            // + 1 for scroll paging.
            currentPage++;
            POSDataAccess.SearchCustomer2(searchTextBoxVar, Convert.ToInt64(ApplicationData.Instance.SelectedCourse.ID), sorting, this.currentPage, this.pageSize,  order, (xx) =>
            {

                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<CourseCustomerListResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.IsBusy = false;

                        var customers = new ObservableCollection<CourseCustomerList>(result.Record);


                        // The grid is pointed at ListRecord only when the first page arrives into
                        // an empty list; later pages are appended to the collection the grid
                        // already shows.
                        if (ListRecord.Count == 0)
                        {
                            this.radgridview.ItemsSource = ListRecord;
                        }
                        ListRecord.AddRange(customers);

                        // The server's page number replaces the local counter, so the next
                        // increment follows the server's numbering.
                        currentPage = result.Page;
                        totalPage = result.TotalPages;

                        // upArrow is checked only while on page 1.
                        if (currentPage > 1)
                        {
                            upArrow.IsChecked = false;
                        }
                        else
                        {
                            upArrow.IsChecked = true;
                        }

                        // downArrow is checked once the last page is loaded, for example on page 3
                        // of 3.
                        if (currentPage < totalPage)
                        {


                            downArrow.IsChecked = false;
                        }
                        else
                        {
                            downArrow.IsChecked = true;

                        }

                        this.lblCurrentPage.Content = "|  Page:" + currentPage.ToString();
                        this.lblTotalPage.Content = "Total Pages:" + totalPage.ToString();
                        refreshLogo.Visibility = Visibility.Collapsed;


                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
            #endregion
        }

        /// <summary>
        /// Does nothing unless a Search has run. Otherwise it clears the query, the sort, the
        /// selection, the names and the loyalty amount, sets the page back to 0 and reloads page 1
        /// with the default "ID" with "Descending" sort.
        /// </summary>
        private void ClearSearchAndShowAllListingOnCurrentPage()
        {
            if (!this.isInSearchMode)
            {
                return;
            }

            this.ListRecord.Clear();

            this.isInSearchMode = false;
            this.txtSearchBox.Text = string.Empty;
            this.searchTextBoxVar = "";
            this.order = "";
            this.sorting = "";

            CustomerId = 0;
            FenvoriaId = 0;
            this.TextBoxFirstName.Text = string.Empty;
            this.TextBoxLastName.Text = string.Empty;
            TotalLoyaltyAmount = 0;
            currentPage = 0;
            this.Search();
        }
    }
}

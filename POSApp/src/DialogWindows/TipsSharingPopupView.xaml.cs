/*
 * Displays three paged grids for one admin user: tip sharing records, a tip ledger filtered by
 * date, and cash tips, plus a box that turns a percentage of total tips into an amount. The
 * constructor subscribes to TipSharingEvent, builds the view model and fires the first-page load
 * for each grid, and each load posts JSON through a fresh HttpClient and replaces that grid's
 * rows. Scrolling a grid to its bottom calls Search, Search1 or Search2, which request the
 * following page through POSDataAccess and append the rows on the UI dispatcher. Each grid keeps
 * its own current and total page counters, which the first-page loaders, the scroll loaders and
 * the event handler all read and reset.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.ViewModels.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for TipsSharingPopupView.xaml
    /// </summary>
    public partial class TipsSharingPopupView : Window, INotifyPropertyChanged, IPartImportsSatisfiedNotification
    {
        #region "Event Handlers"
        /// <summary>
        /// Also assigned by the constructor, which needs it set before calling OnImportsSatisfied.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Holds the token returned when OnImportsSatisfied subscribes to TipSharingEvent.
        /// </summary>
        private SubscriptionToken UpdateTipSharingDataSubscribeToken;
        #endregion

        #region "Constructor"

        [ImportingConstructor]
        public TipsSharingPopupView(CourseUser courseUser, [Import] IEventAggregator EventAggregator)
        {
            this.EventAggregator = EventAggregator;
            // Runs the subscription by hand, so EventAggregator must be assigned on the line above
            // or GetEvent would be called on null.
            OnImportsSatisfied();
            // Named elements such as radgridview and the page labels exist only after this call,
            // and the loads below write to them.
            InitializeComponent();
            // The viewModel property reads its value back from DataContext by a cast, so every
            // later viewModel call depends on this assignment.
            DataContext = new TipsSharingPopupViewModel(courseUser, this.EventAggregator);
            // Starts with an empty collection so Search can check its Count and append to it even
            // before the first reply arrives.
            viewModel.TipsSharingData = new ObservableCollection<TipSharing>();
            // None of the three loads is awaited; each async request method returns at its first
            // await, so the requests run side by side and the grids fill in whatever order the
            // replies come back.
            GetNextPage();
            GetNextPage1();
            GetNextPage2();
        }
        #endregion

        #region "Local Variables"
        /// <summary>
        /// Last tip sharing page loaded, with 0 meaning none yet, so the next request asks for page
        /// currentPage + 1, that is page 1.
        /// </summary>
        int currentPage = 0;
        int totalPage = 0;

        /// <summary>
        /// Same meaning as currentPage and totalPage, but for the tip ledger grid.
        /// </summary>
        int currentPageLedger = 0;
        int totalPageLedger = 0;
        /// <summary>
        /// Same meaning again, for the cash tip grid.
        /// </summary>
        int currentPageCashTip = 0;
        int totalPageCashTip = 0;
        /// <summary>
        /// Rows behind radgridview2; getCashTipDataRequest replaces this collection and Search2
        /// appends to it.
        /// </summary>
        ObservableCollection<dynamic> cashTipData = new ObservableCollection<dynamic>();
        /// <summary>
        /// Number of rows asked for in every request, for all three grids.
        /// </summary>
        int pageSize = 100;
        string searchTextBoxVar = "";
        /// <summary>
        /// Empty until the first of Search, Search1 or Search2 runs, which sets it to "ID" and adds
        /// a descending ID sort to radgridview; later calls find it set and skip that block.
        /// </summary>
        string sorting = "";
        string order = "";
        bool isInSearchMode;
        bool isSorting;
        #endregion

        #region "Command and Properties"

        /// <summary>
        /// Has no backing field: the setter writes DataContext and the getter casts it back,
        /// returning null if DataContext holds any other type.
        /// </summary>
        [Import]
        public TipsSharingPopupViewModel viewModel
        {
            set
            {
                this.DataContext = value;
            }
            get
            {
                return this.DataContext as TipsSharingPopupViewModel;
            }
        }
        /// <summary>
        /// Raised automaticlaly when something PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise PropertyChanged event
        /// </summary>
        /// <param name="propertyName">PropertyName, like "User"</param>
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region "Proeprties
        bool isBusy = false;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value does not change.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        ObservableCollection<TipSharing> listRecord;

        /// <summary>
        /// Replacing the whole collection raises ListRecord; adding to the existing collection does
        /// not go through this setter.
        /// </summary>
        public ObservableCollection<TipSharing> ListRecord
        {
            get { return listRecord; }
            set
            {
                listRecord = value;
                RaisePropertyChanged("ListRecord");
            }
        }
        #endregion
        #region "Event Handler Methods"
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Clearing the "0" before the user types means the first digit replaces the zero instead
        /// of being added after it.
        /// </summary>
        private void TipAmountTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (TipAmountTextBox.Text == "0")
            {
                TipAmountTextBox.Text = "";
                viewModel.Amount = null;
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Accepts "", ".5", "12", "12." and "12.50"; with "12" in the box and the caret at the
            // end, typing "." tests "12.", which passes, and typing a second "." tests "12..",
            // which fails, so the key is dropped.
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            // The typed text is inserted at the caret to test the value the box would hold;
            // setting Handled stops the input from reaching the box.
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
        #endregion

        #region Scroling
        /// <summary>
        /// Jumps to the bottom and then steps back by one viewport; with an extent of 1000 and a
        /// viewport of 200 the bottom offset is 800 and the new offset is 600.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(radgridview);
            scr.ScrollToBottom();
            double a = (scr.VerticalOffset) - (scr.ViewportHeight);
            scr.ScrollToVerticalOffset(a);
            // Unchecking the arrow clears the state Search sets on it from the page counters.
            upArrow.IsChecked = false;
        }

        /// <summary>
        /// Jumps to the bottom and then asks for an offset one viewport further down.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(radgridview);
            scr.ScrollToBottom();
            double a = (scr.VerticalOffset) + (scr.ViewportHeight);
            scr.ScrollToVerticalOffset(a);
            downArrow.IsChecked = false;
        }

        /// <summary>
        /// Loads another page only when the offset is exactly at the bottom and pages remain; with
        /// currentPage 2 and totalPage 5, Search asks for page 3.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(radgridview);

            double off = scr.VerticalOffset;

            // When every row fits, the extent is smaller than the viewport, max is negative and
            // the offset of 0 never equals it, so scrolling asks for no further page.
            double max = scr.ExtentHeight - scr.ViewportHeight;
            if (off == max)
            {
                if (currentPage < totalPage)
                {
                    Search();
                }

            }
        }
        #endregion
        #region "Binding Grid"
        /// <summary>
        /// Always asks for the page after currentPage; since the constructor and the event handler
        /// leave it at 0, this fetches page 1, and its reply replaces the grid's rows rather than
        /// adding to them.
        /// </summary>
        public void GetNextPage()
        {
            TipSharingRequestModel tipSharingRequestModel = new TipSharingRequestModel();

            tipSharingRequestModel.fromAdminUserId = viewModel.AdminUser1.ID;
            tipSharingRequestModel.pageSize = pageSize;
            tipSharingRequestModel.page = currentPage + 1;
            getTipsSharingRequest(tipSharingRequestModel);
        }

        /// <summary>
        /// async void, so no caller sees an exception; a failed request or a non-success status is
        /// caught here and reported.
        /// </summary>
        private async void getTipsSharingRequest(TipSharingRequestModel tipSharingRequestModel)
        {
            HttpResponseMessage response;
            try
            {
                // Posts to this path relative to RestConfig.EndPoint, with the request model sent
                // as the JSON body.
                response = await ClientPostRequest("TipsSharing/GetTipSharingData", tipSharingRequestModel);
                // A non-success status becomes an HttpRequestException here and goes to the catch,
                // so the IsSuccessStatusCode test below is true whenever it is reached.
                response.EnsureSuccessStatusCode();
            }
            catch (HttpRequestException)
            {
                MessageBox.Show("Something went wrong");
                return;
            }
            if (response.IsSuccessStatusCode)
            {
                // Result waits for the body to be read before going on.
                TipsSharingResponseBody4 tipsSharingList = response.Content.ReadAsAsync<TipsSharingResponseBody4>().Result;

                // This becomes the collection that Search later appends to.
                viewModel.TipsSharingData = new ObservableCollection<TipSharing>(tipsSharingList.record);

                radgridview.ItemsSource = viewModel.TipsSharingData;
                // The page numbers come from the server's reply, not from the request, and they
                // decide whether scrolling loads more.
                currentPage = tipsSharingList.Page;
                totalPage = tipsSharingList.TotalPages;
                lblCurrentPage.Content = "|  Current Page:" + currentPage.ToString();
                lblTotalPage.Content = "Total Page:" + totalPage.ToString();
            }
        }

        /// <summary>
        /// Builds a new HttpClient for each call, adds the API key, user token and version headers
        /// from RestConfig, asks for JSON and posts the body as JSON; ClientPostRequest1 and
        /// ClientPostRequest2 do the same for their own body types.
        /// </summary>
        private static async Task<HttpResponseMessage> ClientPostRequest(string RequestURI, TipSharingRequestModel Obj)
        {
            HttpClient client = new HttpClient
            {
                BaseAddress = new Uri(RestConfig.EndPoint)
            };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            return await client.PostAsJsonAsync(RequestURI, Obj);
        }
        /// <summary>
        /// Loads the page after currentPage for the tip sharing grid and appends it instead of
        /// replacing the rows.
        /// </summary>
        public void Search()
        {
            // refreshLogo is hidden again at the end of the success branch in the callback.
            refreshLogo.Visibility = Visibility.Visible;
            ColumnSortDescriptor columnSortDescriptor = new ColumnSortDescriptor();
            isInSearchMode = true;
            if (sorting == "")
            {
                sorting = "ID";
                order = "Descending";

                columnSortDescriptor.Column = radgridview.Columns["ID"];
                columnSortDescriptor.SortDirection = System.ComponentModel.ListSortDirection.Descending;

                radgridview.SortDescriptors.Add(columnSortDescriptor);
            }
            TipSharingRequestModel tipSharingRequestModel = new TipSharingRequestModel();
            // The counter moves forward before the request, so after GetNextPage has loaded page 1
            // this asks for page 2; the reply then sets the counter to the page the server
            // reports.
            currentPage++;
            tipSharingRequestModel.fromAdminUserId = viewModel.AdminUser1.ID;
            tipSharingRequestModel.page = currentPage;
            tipSharingRequestModel.pageSize = pageSize;
            // The callback receives the response with its status code and raw JSON content.
            POSDataAccess.SearchTipSharing(tipSharingRequestModel, (xx) =>
            {
                // An unauthorized reply hands control to the logout path and shows no message.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }


                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The body is deserialized before the UI work is queued; grid, labels and
                    // collection changes are queued on the application dispatcher.
                    var tipSharingList = JsonConvert.DeserializeObject<TipsSharingResponseBody4>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        IsBusy = false;
                        ObservableCollection<TipSharing> tipSharingObl = new ObservableCollection<TipSharing>(tipSharingList.record);
                        // If no rows are held yet, the grid is bound to the view model's
                        // collection before the new rows go in.
                        if (viewModel.TipsSharingData.Count == 0)
                        {
                            radgridview.ItemsSource = viewModel.TipsSharingData;
                        }
                        // AddRange keeps earlier pages in the collection, so the grid grows with
                        // each scroll load.
                        viewModel.TipsSharingData.AddRange(tipSharingObl);
                        currentPage = tipSharingList.Page;
                        totalPage = tipSharingList.TotalPages;

                        // upArrow is checked only on page 1 and downArrow only on the last page;
                        // on page 3 of 3 up is unchecked and down is checked.
                        if (currentPage > 1)
                        {
                            upArrow.IsChecked = false;
                        }
                        else
                        {
                            upArrow.IsChecked = true;
                        }

                        if (currentPage < totalPage)
                        {
                            downArrow.IsChecked = false;
                        }
                        else
                        {
                            downArrow.IsChecked = true;
                        }

                        lblCurrentPage.Content = "|  Page:" + currentPage.ToString();
                        lblTotalPage.Content = "Total Pages:" + totalPage.ToString();
                        refreshLogo.Visibility = Visibility.Hidden;
                    }));
                }
                else
                {
                    // Every status other than 401 and 200 gives this message.
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        #endregion
        #region Scroling(Tip Ledger)
        /// <summary>
        /// Same scrolling steps as btnPrevious_Click, applied to the ledger grid radgridview1 and
        /// upArrow1.
        /// </summary>
        private void btnPrevious1_Click(object sender, RoutedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(radgridview1);
            scr.ScrollToBottom();
            double a = (scr.VerticalOffset) - (scr.ViewportHeight);
            scr.ScrollToVerticalOffset(a);
            upArrow1.IsChecked = false;
        }

        /// <summary>
        /// Same scrolling steps as btnNext_Click, applied to radgridview1 and downArrow1.
        /// </summary>
        private void btnNext1_Click(object sender, RoutedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(radgridview1);
            scr.ScrollToBottom();
            double a = (scr.VerticalOffset) + (scr.ViewportHeight);
            scr.ScrollToVerticalOffset(a);
            downArrow1.IsChecked = false;
        }

        /// <summary>
        /// Same rule as Scr_ScrollChanged, using the ledger counters and Search1.
        /// </summary>
        private void Scr1_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(radgridview1);

            double off = scr.VerticalOffset;

            double max = scr.ExtentHeight - scr.ViewportHeight;
            if (off == max)
            {
                if (currentPageLedger < totalPageLedger)
                {
                    Search1();
                }

            }
        }
        #endregion
        #region "Binding Grid (Tip Ledger)"
        /// <summary>
        /// Reloads the ledger from its first page for the picked range; the end day is included.
        /// </summary>
        private void btnSearchCustomer_Click(object sender, RoutedEventArgs e)
        {
            // Dates go to the API as yyyy-MM-dd text; adding one day to the end date makes the
            // range run up to the start of the next day, so choosing one day for both From and To
            // still covers that whole day.
            viewModel.APIStartDate = DatePicker.From.ToString("yyyy-MM-dd");
            viewModel.APIEndDate = DatePicker.To.AddDays(1).ToString("yyyy-MM-dd");
            // Setting the counter to 0 makes GetNextPage1 ask for page 1 and replace the ledger
            // rows.
            currentPageLedger = 0;
            GetNextPage1();
        }

        /// <summary>
        /// Reloads the ledger from its first page for today, the range it opens with.
        /// </summary>
        private void btnClearSearchCustomer_Click(object sender, RoutedEventArgs e)
        {
            viewModel.APIStartDate = DateTime.Today.ToString("yyyy-MM-dd");
            viewModel.APIEndDate = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            currentPageLedger = 0;
            GetNextPage1();
        }

        /// <summary>
        /// Asks for the ledger page after currentPageLedger for the selected club, with the admin
        /// user as the only user, no search text and the date range held in the view model.
        /// </summary>
        public void GetNextPage1()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            long[] userIds = { viewModel.AdminUser1.ID };

            TipLedgerRequestBody tipLedgerRequestBody = new TipLedgerRequestBody();
            tipLedgerRequestBody.MultipleUsers = userIds;
            tipLedgerRequestBody.SearchText = "";
            tipLedgerRequestBody.ClubId = clubId;
            tipLedgerRequestBody.Paging = true;
            tipLedgerRequestBody.PageToLoad = currentPageLedger + 1;
            tipLedgerRequestBody.PageSize = pageSize;
            tipLedgerRequestBody.Order = "";
            tipLedgerRequestBody.APIStartDate = viewModel.APIStartDate;
            tipLedgerRequestBody.APIEndDate = viewModel.APIEndDate;
            getTipLedgerRequest(tipLedgerRequestBody);
        }

        private async void getTipLedgerRequest(TipLedgerRequestBody tipLedgerRequestBody)
        {
            HttpResponseMessage response;
            try
            {
                // Posts to this path relative to RestConfig.EndPoint through the ledger variant of
                // the client helper.
                response = await ClientPostRequest1("Report/GetTipLedgerDetails", tipLedgerRequestBody);
                response.EnsureSuccessStatusCode();
            }
            catch (HttpRequestException)
            {
                MessageBox.Show("Something went wrong");
                return;
            }
            if (response.IsSuccessStatusCode)
            {
                TipLedgerReportResponseBody tipLedgerHistory = response.Content.ReadAsAsync<TipLedgerReportResponseBody>().Result;

                // A new collection each time, which Search1 later appends to.
                viewModel.DataSource = new ObservableCollection<dynamic>(tipLedgerHistory.Record);

                // The grid's source is cleared first and then set to the new collection.
                radgridview1.ItemsSource = null;
                radgridview1.ItemsSource = viewModel.DataSource;
                // The server's page numbers replace the local counters and decide whether
                // scrolling loads more ledger rows.
                currentPageLedger = tipLedgerHistory.Page;
                totalPageLedger = tipLedgerHistory.TotalPages;
                lblCurrentPage1.Content = "|  Current Page:" + currentPageLedger.ToString();
                lblTotalPage1.Content = "Total Page:" + totalPageLedger.ToString();
            }
        }

        private static async Task<HttpResponseMessage> ClientPostRequest1(string RequestURI, TipLedgerRequestBody Obj)
        {
            HttpClient client = new HttpClient
            {
                BaseAddress = new Uri(RestConfig.EndPoint)
            };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            return await client.PostAsJsonAsync(RequestURI, Obj);
        }
        /// <summary>
        /// Loads the ledger page after currentPageLedger and appends it to viewModel.DataSource.
        /// </summary>
        public void Search1()
        {
            refreshLogo.Visibility = Visibility.Visible;
            ColumnSortDescriptor columnSortDescriptor = new ColumnSortDescriptor();
            isInSearchMode = true;
            // Shares the sorting field with Search and Search2, so this block runs only if none of
            // them has run before.
            if (sorting == "")
            {
                sorting = "ID";
                order = "Descending";

                columnSortDescriptor.Column = radgridview.Columns["ID"];
                columnSortDescriptor.SortDirection = System.ComponentModel.ListSortDirection.Descending;

                radgridview.SortDescriptors.Add(columnSortDescriptor);
            }
            TipLedgerRequestBody agedBalanceReportRequestBody = new TipLedgerRequestBody();
            // Moves the ledger counter forward before building the request, so PageToLoad is the
            // next page.
            currentPageLedger++;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            long[] userIds = { viewModel.AdminUser1.ID };
            agedBalanceReportRequestBody.MultipleUsers = userIds;
            agedBalanceReportRequestBody.SearchText = "";
            agedBalanceReportRequestBody.ClubId = clubId;
            agedBalanceReportRequestBody.Paging = true;
            agedBalanceReportRequestBody.PageToLoad = currentPageLedger;
            agedBalanceReportRequestBody.PageSize = pageSize;
            agedBalanceReportRequestBody.Order = "";
            agedBalanceReportRequestBody.APIStartDate = viewModel.APIStartDate;
            agedBalanceReportRequestBody.APIEndDate = viewModel.APIEndDate;
            POSDataAccess.GetTipLedgerDetails(agedBalanceReportRequestBody, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }


                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var tipLedgerHistory = JsonConvert.DeserializeObject<TipLedgerReportResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        IsBusy = false;
                        ObservableCollection<dynamic> TipLedgerList = new ObservableCollection<dynamic>(tipLedgerHistory.Record);
                        if (viewModel.TipsSharingData.Count == 0)
                        {
                            radgridview.ItemsSource = viewModel.TipsSharingData;
                        }
                        // Appends to the collection getTipLedgerRequest created, so earlier ledger
                        // pages stay in the grid.
                        viewModel.DataSource.AddRange(TipLedgerList);
                        currentPageLedger = tipLedgerHistory.Page;
                        totalPageLedger = tipLedgerHistory.TotalPages;

                        // Same arrow rule as Search: upArrow1 checked only on page 1, downArrow1
                        // checked only on the last page.
                        if (currentPageLedger > 1)
                        {
                            upArrow1.IsChecked = false;
                        }
                        else
                        {
                            upArrow1.IsChecked = true;
                        }

                        if (currentPageLedger < totalPageLedger)
                        {
                            downArrow1.IsChecked = false;
                        }
                        else
                        {
                            downArrow1.IsChecked = true;
                        }

                        lblCurrentPage1.Content = "|  Page:" + currentPageLedger.ToString();
                        lblTotalPage1.Content = "Total Pages:" + totalPageLedger.ToString();
                        refreshLogo.Visibility = Visibility.Hidden;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        #endregion

        #region Scroling(Cash tip) 
        /// <summary>
        /// Same scrolling steps as btnPrevious_Click, applied to the cash tip grid radgridview2 and
        /// upArrow2.
        /// </summary>
        private void btnPrevious2_Click(object sender, RoutedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(radgridview2);
            scr.ScrollToBottom();
            double a = (scr.VerticalOffset) - (scr.ViewportHeight);
            scr.ScrollToVerticalOffset(a);
            upArrow2.IsChecked = false;
        }


        /// <summary>
        /// Writes Amount as Percent / 100 times TotalTips; "15" with TotalTips 200 gives 0.15 ×
        /// 200, shown as "30.00".
        /// </summary>
        private void Percent_TextChanged(object sender, TextChangedEventArgs e)
        {
            Decimal parsedPercentage;
            // Empty or unparsable text such as "abc" takes the else branch, which works out to 0
            // and shows "0".
            if (Percent.Text != "" && Decimal.TryParse(Percent.Text, out parsedPercentage))
            {
                Amount.Text = ((Convert.ToDecimal(Percent.Text) / 100) * viewModel.TotalTips).ToString();
            }
            else
            {
                Amount.Text = ((Convert.ToDecimal(0) / 100) * viewModel.TotalTips).ToString();
            }
        }

        /// <summary>
        /// Submit only closes the window here.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void NumberValidationTextBox2(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            string text = textBox.Text.Insert(textBox.SelectionStart, e.Text);
            // Allows at most one dot and two decimal places: "12.3" passes, while typing another
            // digit to make "12.345" fails and the key is dropped.
            Regex regex = new Regex(@"^\d*\.?\d{0,2}$");
            e.Handled = !regex.IsMatch(text);
        }

        /// <summary>
        /// Same scrolling steps as btnNext_Click, applied to radgridview2 and downArrow2.
        /// </summary>
        private void btnNext2_Click(object sender, RoutedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(radgridview2);
            scr.ScrollToBottom();
            double a = (scr.VerticalOffset) + (scr.ViewportHeight);
            scr.ScrollToVerticalOffset(a);
            downArrow2.IsChecked = false;
        }

        /// <summary>
        /// Same rule as Scr_ScrollChanged, using the cash tip counters and Search2.
        /// </summary>
        private void Scr2_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(radgridview2);

            double off = scr.VerticalOffset;

            double max = scr.ExtentHeight - scr.ViewportHeight;
            if (off == max)
            {
                if (currentPageCashTip < totalPageCashTip)
                {
                    Search2();
                }

            }
        }
        #endregion
        #region "Binding Grid (Cash tip)"
        /// <summary>
        /// Asks for the cash tip page after currentPageCashTip for the selected club and this admin
        /// user, within the view model's date range; unlike the ledger request it sends no search
        /// text or order.
        /// </summary>
        public void GetNextPage2()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            long adminUserId = viewModel.AdminUser1.ID;
            CashTipRequestBody cashTipRequestBody = new CashTipRequestBody();
            cashTipRequestBody.AdminUserId = adminUserId;
            cashTipRequestBody.ClubId = clubId;
            cashTipRequestBody.Paging = true;
            cashTipRequestBody.PageToLoad = currentPageCashTip + 1;
            cashTipRequestBody.PageSize = pageSize;
            cashTipRequestBody.APIStartDate = viewModel.APIStartDate;
            cashTipRequestBody.APIEndDate = viewModel.APIEndDate;
            getCashTipDataRequest(cashTipRequestBody);
        }

        private async void getCashTipDataRequest(CashTipRequestBody cashTipRequestBody)
        {
            HttpResponseMessage response;
            try
            {
                // Posts to this path relative to RestConfig.EndPoint through the cash tip variant
                // of the client helper.
                response = await ClientPostRequest2("TipsSharing/GetCashTip", cashTipRequestBody);
                response.EnsureSuccessStatusCode();
            }
            catch (HttpRequestException)
            {
                MessageBox.Show("Something went wrong");
                return;
            }
            if (response.IsSuccessStatusCode)
            {
                CashTipsResponseBody cashTipHistory = response.Content.ReadAsAsync<CashTipsResponseBody>().Result;

                // The cash tip rows are kept apart from viewModel.DataSource, which the ledger grid
                // uses.
                cashTipData = new ObservableCollection<dynamic>(cashTipHistory.record);

                // The grid's source is cleared first and then set to the new collection held in
                // cashTipData.
                radgridview2.ItemsSource = null;
                radgridview2.ItemsSource = cashTipData;
                // The server's page numbers replace the local counters and decide whether
                // scrolling loads more cash tip rows.
                currentPageCashTip = cashTipHistory.Page;
                totalPageCashTip = cashTipHistory.TotalPages;
                lblCurrentPage2.Content = "|  Current Page:" + currentPageCashTip.ToString();
                lblTotalPage2.Content = "Total Page:" + totalPageCashTip.ToString();
            }
        }

        private static async Task<HttpResponseMessage> ClientPostRequest2(string RequestURI, CashTipRequestBody Obj)
        {
            HttpClient client = new HttpClient
            {
                BaseAddress = new Uri(RestConfig.EndPoint)
            };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            return await client.PostAsJsonAsync(RequestURI, Obj);
        }
        /// <summary>
        /// Loads the next cash tip page and appends it to the cash tip rows.
        /// </summary>
        public void Search2()
        {
            // Uses refreshLogo2, a separate indicator from the one Search and Search1 use.
            refreshLogo2.Visibility = Visibility.Visible;
            ColumnSortDescriptor columnSortDescriptor = new ColumnSortDescriptor();
            isInSearchMode = true;
            if (sorting == "")
            {
                sorting = "ID";
                order = "Descending";

                columnSortDescriptor.Column = radgridview.Columns["ID"];
                columnSortDescriptor.SortDirection = System.ComponentModel.ListSortDirection.Descending;

                radgridview.SortDescriptors.Add(columnSortDescriptor);
            }
            CashTipRequestBody cashTipRequestBody = new CashTipRequestBody();
            // Moves the cash tip counter forward before the request, so PageToLoad is the next
            // page.
            currentPageCashTip++;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            long adminUserId = viewModel.AdminUser1.ID;
            cashTipRequestBody.AdminUserId = adminUserId;
            cashTipRequestBody.ClubId = clubId;
            cashTipRequestBody.Paging = true;
            cashTipRequestBody.PageToLoad = currentPageCashTip;
            cashTipRequestBody.PageSize = pageSize;
            cashTipRequestBody.APIStartDate = viewModel.APIStartDate;
            cashTipRequestBody.APIEndDate = viewModel.APIEndDate;
            POSDataAccess.GetCashTipDetails(cashTipRequestBody, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }


                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var cashTipHistory = JsonConvert.DeserializeObject<CashTipsResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        IsBusy = false;
                        ObservableCollection<dynamic> cashTipList = new ObservableCollection<dynamic>(cashTipHistory.record);
                        // When cashTipData holds no rows, the grid is bound to it again before the
                        // new rows are added.
                        if (cashTipData.Count == 0)
                        {
                            radgridview2.ItemsSource = cashTipData;
                        }
                        // Appends to cashTipData, so earlier cash tip pages stay in the grid.
                        cashTipData.AddRange(cashTipList);
                        currentPageCashTip = cashTipHistory.Page;
                        totalPageCashTip = cashTipHistory.TotalPages;

                        // Same arrow rule as Search: upArrow2 checked only on page 1, downArrow2
                        // checked only on the last page.
                        if (currentPageCashTip > 1)
                        {
                            upArrow2.IsChecked = false;
                        }
                        else
                        {
                            upArrow2.IsChecked = true;
                        }

                        if (currentPageCashTip < totalPageCashTip)
                        {
                            downArrow2.IsChecked = false;
                        }
                        else
                        {
                            downArrow2.IsChecked = true;
                        }

                        lblCurrentPage2.Content = "|  Page:" + currentPageCashTip.ToString();
                        lblTotalPage2.Content = "Total Pages:" + totalPageCashTip.ToString();
                        refreshLogo2.Visibility = Visibility.Hidden;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        #endregion
        #region "Grid Data Methods"
        /// <summary>
        /// An unauthorized reply logs the user out through the view model.
        /// </summary>
        private void LogoutonUnAuthorizedAccess()
        {
            viewModel.OnUnAuthorizedAccess();
        }

        /// <summary>
        /// Finds a Child of a given item in the visual tree. 
        /// </summary>
        /// <param name="parent">A direct parent of the queried item.</param>
        /// <typeparam name="T">The type of the queried item.</typeparam>
        /// <returns>The first child item that matches the submitted type parameter. 
        /// If not matching item can be found, 
        /// null is being returned.</returns>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            // Searches depth first: each child is tested and, if it is not a T, its own subtree is
            // searched before the next sibling, so the first match in that order is returned, or
            // null when none is found.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {

                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    // The recursion reaches elements nested inside the grid's template, where its
                    // ScrollViewer sits.
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
        #endregion
        #region "Override Method"

        public void OnImportsSatisfied()
        {
            // Each time TipSharingEvent is published, all three grids reload from their first
            // page.
            UpdateTipSharingDataSubscribeToken = EventAggregator.GetEvent<TipSharingEvent>().Subscribe((object Data) =>
            {
                // All three counters go back to 0 before reloading, so each loader asks for page 1
                // and replaces its rows instead of continuing from the last page loaded.
                currentPage=0;
                currentPageLedger = 0;
                currentPageCashTip = 0;
                GetNextPage();
                GetNextPage1();
                GetNextPage2();
            });
        }
        #endregion
    }

}

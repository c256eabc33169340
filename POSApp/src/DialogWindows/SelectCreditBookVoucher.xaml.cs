/*
 * Lets the user pick a credit-book voucher from a paged list returned by the server. The
 * constructor takes the search text and the first page of results, shows them and records the page
 * counters. Scrolling the grid to its end calls Search, which asks for currentPage + 1 and appends
 * that page. Clear resets the counters and goes through GetNextPage and getCustomersRequest, which
 * replace the list. currentPage and totalPage are shared by these paths and drive the arrow
 * toggles. isLoadingPage blocks overlapping scroll loads. The caller reads SelectedVoucher after
 * close.
 */
namespace POSApp.DialogWindows
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using CheckBox = System.Windows.Controls.CheckBox;
    using MessageBox = System.Windows.MessageBox;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.ServiceLocation;
    using POSApp.Data;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.Report;
    using POSApp.Data.Repository;
    using RestSharp;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for SelectCreditBookVoucher.xaml
    /// </summary>
     [Export]
    public partial class SelectCreditBookVoucher : Window, INotifyPropertyChanged, IPartImportsSatisfiedNotification
     {
        /// <summary>
        /// Starts true and is cleared only by the Select button, so it tells a Select close apart
        /// from any other close. Window_Closing reads it.
        /// </summary>
        private bool crossClickedToClose;
        private Voucher voucherData;
        private bool isBusy;
        /// <summary>
        /// Backing store for the grid rows. LoadVocherList and Search add to it, while
        /// getCustomersRequest swaps in a new collection.
        /// </summary>
        private ObservableCollection<Voucher> listRecord;
        private Voucher newvoucher;
        private string _serachString;
        /// <summary>
        /// True from the moment Search sends its request until the response is handled, so
        /// Scr_ScrollChanged does not start an overlapping load. On an OK response it is cleared
        /// inside the dispatched UI update.
        /// </summary>
        private bool isLoadingPage;

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public Voucher VoucherData
        {
            get => voucherData;
            private set => voucherData = value;
        }
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public ObservableCollection<Voucher> ListRecord
        {
            get => listRecord; set
            {
                listRecord = value;
                RaisePropertyChanged("ListRecord");
            }
        }

        public Voucher NewVoucher
        {
            get
            {
                return newvoucher;
            }
            private set
            {
                newvoucher = value;
            }
        }

        /// <summary>
        /// Search text given to the constructor, reused unchanged as SearchString in every later
        /// page request.
        /// </summary>
        public string serachString
        {
            get
            {
                return _serachString;
            }
            private set
            {
                _serachString = value;
            }
        }

        private Voucher selectedVoucher;
        /// <summary>
        /// The voucher the caller reads after close. Grid selection sets it, and both the close
        /// button and Clear reset it to null.
        /// </summary>
        public Voucher SelectedVoucher
        {
            get => selectedVoucher;
            private set => selectedVoucher = value;
        }

        public SelectCreditBookVoucher(string SerachString, CreditVoucherResponseBody voucher)
        {
            EventAggregator = EventAggregator;
            OnImportsSatisfied();
            serachString = SerachString;
            InitializeComponent();

            crossClickedToClose = true;
            ListRecord = new ObservableCollection<Voucher>();
            // The first page comes from the caller, so no request is made here. ListRecord must
            // exist before LoadVocherList appends to it.
            LoadVocherList(voucher);
        }

        /// <summary>
        /// Closes with whatever voucher the grid selection last stored, or null if nothing was
        /// selected, and marks the close as a Select close.
        /// </summary>
        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedVoucher != null)
                this.SelectedVoucher = SelectedVoucher;
            crossClickedToClose = false;
            Close();

        }
        private void radgridview_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            // With nothing selected, the previous SelectedVoucher is kept. A selected item that is
            // not a Voucher is swallowed by the empty catch, which also leaves the old value in
            // place.
            if (radgridview.SelectedItems.Count > 0)
            {
                try
                {
                    Voucher voucher = (Voucher)radgridview.SelectedItem;
                    SelectedVoucher = voucher;
                }
                catch (Exception)
                {

                }
            }
        }
        public void OnImportsSatisfied()
        {
        }
       
        /// <summary>
        /// Paging state. currentPage and totalPage start at 0 and are overwritten from each server
        /// response.
        /// </summary>
        private Int32 pageSize = 50;
        private int currentPage = 0;
        private int totalPage = 0;
        /// <summary>
        /// Adds the given page's records to ListRecord rather than replacing them, binds the grid
        /// to that collection and copies the page counters into the labels. The refresh logo is
        /// shown and hidden within the same synchronous call.
        /// </summary>
        public void LoadVocherList(CreditVoucherResponseBody voucherData)
        {
            this.refreshLogo.Visibility = Visibility.Visible;
            var newVouchers = new ObservableCollection<Voucher>(voucherData.Record);
            ListRecord.AddRange(newVouchers);
            this.radgridview.ItemsSource = ListRecord;
            currentPage = voucherData.Page;
            totalPage = voucherData.TotalPages;
            lblCurrentPage.Content = "|  Current Page:" + currentPage.ToString();
            lblTotalPage.Content = "Total Page:" + totalPage.ToString();
            this.refreshLogo.Visibility = Visibility.Hidden;

        }
        /// <summary>
        /// Builds a request for the page after currentPage; for example, it asks for page 1 after
        /// Clear has set currentPage to 0. getCustomersRequest is async void, so this method
        /// returns once the request has started, and getCustomersRequest hides the logo again when
        /// it handles the response.
        /// </summary>
        public void GetNextPage()
        {
            this.refreshLogo.Visibility = Visibility.Visible;
            CreditBookRequestModel resmodel = new CreditBookRequestModel();
            resmodel.SearchString = serachString;
            resmodel.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            resmodel.Page = currentPage + 1;
            resmodel.VoucherType = "CreditBook";
            resmodel.PageSize = 50;


            getCustomersRequest(resmodel);
            this.refreshLogo.Visibility = Visibility.Hidden;


        }
        /// <summary>
        /// Posts the request and stops with a message if the status is not a success. Otherwise it
        /// replaces ListRecord with the returned page rather than appending, so the grid shows only
        /// that page. The up arrow is checked on page 1 and the down arrow on the last page; for
        /// example, page 1 of 3 leaves up checked and down unchecked.
        /// </summary>
        private async void getCustomersRequest(CreditBookRequestModel creditBookRequestModel)
        {
            
            HttpResponseMessage response1 = await ClientPostRequest($"CreditVoucher/GetByCustomer", creditBookRequestModel);
            // EnsureSuccessStatusCode throws on a non-success status, so the IsSuccessStatusCode
            // check below is only reached when it is true; the exception is caught here and
            // reported.
            try
            {
                response1.EnsureSuccessStatusCode();
            }
            catch (HttpRequestException)
            {
                this.refreshLogo.Visibility = Visibility.Hidden;
                MessageBox.Show("Something went wrong");
                return;
            }
            if (response1.IsSuccessStatusCode == true)
            {
                CreditVoucherResponseBody VoucherResult = response1.Content.ReadAsAsync<CreditVoucherResponseBody>().Result;
                ListRecord = new ObservableCollection<Voucher>(VoucherResult.Record);
                this.radgridview.ItemsSource = ListRecord;
                currentPage = VoucherResult.Page;
                totalPage = VoucherResult.TotalPages;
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
                lblCurrentPage.Content = "|  Current Page:" + currentPage.ToString();
                lblTotalPage.Content = "Total Page:" + totalPage.ToString();
                this.refreshLogo.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Creates an HttpClient for each call and sets its base address and the key, user-token
        /// and version headers from Config.RestConfig. It asks for a JSON reply and posts the model
        /// serialized as JSON to the relative URI.
        /// </summary>
        private static async Task<HttpResponseMessage> ClientPostRequest(string RequestURI, CreditBookRequestModel Obj)
        {
            HttpClient clientApi = new HttpClient();
            clientApi.BaseAddress = new Uri(Config.RestConfig.EndPoint);
            clientApi.DefaultRequestHeaders.Accept.Clear();
            clientApi.DefaultRequestHeaders.Add(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            clientApi.DefaultRequestHeaders.Add(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            clientApi.DefaultRequestHeaders.Add(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            clientApi.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return await clientApi.PostAsJsonAsync(RequestURI, Obj);
        }
        /// <summary>
        /// The grid must contain a ScrollViewer in its visual tree, because the lookup result is
        /// used without a null check. The method jumps to the end, targets one viewport height
        /// above the offset read afterwards, and unchecks the up arrow.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            ScrollViewer srvr = GetVisualChild<ScrollViewer>(radgridview);

            srvr.ScrollToBottom();
            double targetOffset = srvr.VerticalOffset - srvr.ViewportHeight;
            srvr.ScrollToVerticalOffset(targetOffset);
            upArrow.IsChecked = false;
        }


        /// <summary>
        /// Uses the same lookup and precondition as btnPrevious. It targets one viewport height
        /// below the offset read after ScrollToBottom, then unchecks the down arrow.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            ScrollViewer srvr = GetVisualChild<ScrollViewer>(radgridview);

            srvr.ScrollToBottom();
            double nextPagelocation = srvr.VerticalOffset + srvr.ViewportHeight;
            srvr.ScrollToVerticalOffset(nextPagelocation);
            downArrow.IsChecked = false;
        }

        /// <summary>
        /// Clears the grid selection and the stored voucher before closing, so a caller reading
        /// SelectedVoucher afterwards sees null.
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.radgridview.SelectedCells.Clear();
            this.radgridview.SelectedItem = null;
            this.SelectedVoucher = null;
            this.Close();
        }
        /// <summary>
        /// Drops the selection and resets both page counters to 0, so GetNextPage asks for page 1
        /// and the reply replaces the list.
        /// </summary>
        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            this.radgridview.SelectedCells.Clear();
            this.radgridview.SelectedItem = null;
            this.SelectedVoucher = null;
            currentPage = 0;
            totalPage = 0;
            pageSize = 15;
            GetNextPage();
        }
        


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var x = crossClickedToClose;


        }

        /// <summary>
        /// Loads the page after currentPage for the same search and appends it; with currentPage 2
        /// it requests page 3. An Unauthorized reply goes to LogoutonUnAuthorizedAccess. An OK
        /// reply is deserialized and applied to the grid through the dispatcher. Any other status
        /// shows an error message.
        /// </summary>
        public void Search()
        {
            this.refreshLogo.Visibility = Visibility.Visible;
            CreditBookRequestModel resmodel = new CreditBookRequestModel();
            resmodel.SearchString = serachString;
            resmodel.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            resmodel.Page = currentPage + 1;
            resmodel.VoucherType = "CreditBook";
            resmodel.PageSize = 50;

            // Set before the request so that scroll events fired while waiting do not call Search
            // again.
            isLoadingPage = true;
            POSDataAccess.GetCreditVoucherListByCustomer(resmodel, x =>
            {

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {

                    isLoadingPage = false;
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    var CreaditVoucherData = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditVoucherResponseBody>(x.Content);
                    // The grid, collection and label updates are queued on the application's
                    // dispatcher, the thread that owns the window's controls.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        IsBusy = false;
                        isLoadingPage = false;
                        var NewResponse = new ObservableCollection<Voucher>(CreaditVoucherData.Record.ToList<Voucher>());

                        // The grid is bound to ListRecord only while the collection is still
                        // empty. Once bound, additions to the ObservableCollection appear without
                        // rebinding.
                        if (ListRecord.Count == 0)
                        {
                            radgridview.ItemsSource = ListRecord;
                        }

                        // Distinct removes repeats only inside the new page, using Voucher's own
                        // equality. Rows already in ListRecord are not compared.
                        ListRecord.AddRange(NewResponse.Distinct().ToList<Voucher>());
                        currentPage = CreaditVoucherData.Page;
                        totalPage = CreaditVoucherData.TotalPages;


                        // A checked up arrow marks the first page and a checked down arrow the
                        // last: page 3 of 3 leaves up unchecked and down checked.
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
                        this.refreshLogo.Visibility = Visibility.Hidden;
                    }));
                }

                else
                {
                    isLoadingPage = false;
                    MessageBox.Show("Something went wrong");

                    return;
                }
            });

        }

        /// <summary>
        /// Searches the visual tree depth-first. Each child is tested, and if it is not a T, its
        /// own subtree is searched before the next sibling. The first T found in that order is
        /// returned, or null when none exists.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);

            var numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < numVisuals; i++)
            {
                var v = (Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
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
        /// Triggers the next load only when the viewer sits exactly at its maximum offset. For
        /// example, ExtentHeight 1200 and ViewportHeight 400 give MaxOffset 800, so an offset of
        /// 800 matches and 799.5 does not.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer srvr = GetVisualChild<ScrollViewer>(radgridview);

            double currentOffset = srvr.VerticalOffset;
            double MaxOffset = srvr.ExtentHeight - srvr.ViewportHeight;

            if (currentOffset == MaxOffset)
            {
                // No request is made once the last page has been loaded, or while Search is still
                // waiting for a reply.
                if (currentPage < totalPage && !isLoadingPage)
                {
                    Search();
                }
                
            }
        }

        private void LogoutonUnAuthorizedAccess()
        {
        }
    }
}

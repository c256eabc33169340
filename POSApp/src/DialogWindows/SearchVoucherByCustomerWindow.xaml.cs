/*
 * Shows the selected club's credit vouchers in a grid, loaded page by page from a web service, and
 * hands back the voucher the user picks. A voucher number can come from typed text, from a
 * hardware card reader through MultipleMTSCRAHandler, from keyboard-style swipe text read by a
 * one-second timer, or from a keyboard-mode swipe dialog. Each of these ends in
 * btnSearchCustomer_Click, which resets paging and calls Search. Search and GetNextPage share
 * currentPage, totalPage, searchTextBoxVar and ListRecord. Every request asks for page currentPage
 * + 1, so setting currentPage to 0 restarts at page 1. The Select button closes the window and
 * leaves SelectedVoucher set; the close button clears it first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Handler;
using POSApp.ViewModels;
using RestSharp;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows
{
    [Export]
    public partial class SearchVoucherByCustomerWindow : Window, INotifyPropertyChanged, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Starts true in the constructor and is set false only by the Select button.
        /// </summary>
        private bool crossClickedToClose;

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        private bool isBusy;

        private ObservableCollection<Voucher> listRecord;

        private Voucher selectedVoucher;

        private bool isInSearchMode;

        /// <summary>
        /// Offset that the search paths scroll back to before ScrollToTop runs.
        /// </summary>
        private double nonSearchModeVerticalOffset = 0;

        /// <summary>
        /// Last page number the server returned; 0 means nothing is loaded yet, so the next request
        /// asks for page 1.
        /// </summary>
        private int currentPage = 0;

        private int totalPage = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // Without a subscriber the event is null, so the check stops an exception when nothing
            // is bound yet.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool IsBusy { get => isBusy; set { isBusy = value; RaisePropertyChanged("IsBusy"); } }
        /// <summary>
        /// Search appends to the current collection, while getCustomersRequest replaces it with a
        /// new instance.
        /// </summary>
        public ObservableCollection<Voucher> ListRecord { get => listRecord; set { listRecord = value; RaisePropertyChanged("ListRecord"); } }

        /// <summary>
        /// Set from the grid selection, cleared by the close button, and left unchanged by the
        /// Select button.
        /// </summary>
        public Voucher SelectedVoucher { get => selectedVoucher; private set => selectedVoucher = value; }
        private MultipleMTSCRAHandler multipleMTSCRAHandler;
        public void InitiateCardSwipe()
        {
            // The handlers are attached before the reader starts, so events raised once it is
            // running reach this window.
            multipleMTSCRAHandler = new MultipleMTSCRAHandler();
            multipleMTSCRAHandler.MessageFromCardSwipeEvent += new MultipleMTSCRAHandler.EventHandler(MessageFromCardSwipeEventRaised);
            multipleMTSCRAHandler.CardSwipeDetectedEventHandler += new MultipleMTSCRAHandler.CardSwipeEventHandler(VoucherSwipeDetectedEventRaised);
            multipleMTSCRAHandler.InitiateCardSwipe();
        }
        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
        {
            // The reader passes its message text as the sender, so the sender's string is what the
            // user sees.
            MessageBox.Show(sender.ToString());
        }

        /// <summary>
        /// Sent as SearchString by Search; an empty value lists all vouchers for the club.
        /// </summary>
        private string searchTextBoxVar = "";
        /// <summary>
        /// Passed unchanged into every list request, so the listing stays filtered by the type
        /// given to the constructor.
        /// </summary>
        private string VoucherType = string.Empty;
        private int pageSize = 50;

        public SearchVoucherByCustomerWindow(string aSearchTerm, string voucherTypeTerm = "")
        {
            EventAggregator = EventAggregator;

            OnImportsSatisfied();
            InitializeComponent();
            InitiateCardSwipe();
            crossClickedToClose = true;
            ListRecord = new ObservableCollection<Voucher>();
            var term = aSearchTerm;
            // Trimming only non-empty input avoids calling Trim on null; a term of only spaces
            // becomes empty and loads the unfiltered first page.
            if (!String.IsNullOrEmpty(aSearchTerm))
            {
                term = term.Trim();
            }
            VoucherType = voucherTypeTerm;
            if (String.IsNullOrEmpty(term))
            {
                GetNextPage();
            }
            else
            {
                txtSearchBox.Text = term;
                searchTextBoxVar = term;
                if (term.Length > 0)
                {
                    lblCurrentPage.Content = "";
                    lblTotalPage.Content = "";
                    searchTextBoxVar = txtSearchBox.Text;
                    currentPage = 0;
                    currentPage = 0;
                    Search();
                }
            }
            // The Tick handler is attached here, and the timer only starts from
            // txtSearchBox_TextChanged.
            VoucherReadTimer.Tick += new EventHandler(VoucherReadTimer_Tick);
        }
        /// <summary>
        /// One-shot delay that lets swiped keyboard text finish arriving before it is interpreted.
        /// </summary>
        DispatcherTimer VoucherReadTimer = new DispatcherTimer();
        private void VoucherSwipeDetectedEventRaised(object sender, EventArgs args)
        {
            // The reader raises this event with the CardData as the sender.
            CardData card = sender as CardData;
            string voucherNumber = "";
            // Track 2 is tried first, and the masked Track 1 is used only when Track 2 is not
            // usable. For example, ";1234=5678" splits to ";1234" and becomes "1234" once ";" is
            // removed.
            if (card.IsHIDSwipeUsable())
            {
                voucherNumber = card.Track2.Split('=')[0];
                voucherNumber = voucherNumber.TrimStart();
                voucherNumber = voucherNumber.Replace(";", "");
            }
            else if (card.IsHIDSwipeUsableMasked())
            {
                // Keeps the text before the first '^' and removes "%B". For example, "%B1234^NAME"
                // becomes "1234".
                voucherNumber = card.Track1Masked.Split('^')[0];
                voucherNumber = voucherNumber.TrimStart();
                voucherNumber = voucherNumber.Replace("%B", "");
            }

            if (voucherNumber != "")
            {
                txtSearchBox.Text = voucherNumber;
                // Null arguments are enough because the click handler reads only the text box.
                btnSearchCustomer_Click(null, null);
            }
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedVoucher != null)
            {
                // The voucher chosen in the grid stays in SelectedVoucher after the window closes.
                SelectedVoucher = SelectedVoucher;
            }
            crossClickedToClose = false;
            if (multipleMTSCRAHandler != null)
            {
                // The reader is closed before the window so it stops raising swipe events into a
                // closed window.
                multipleMTSCRAHandler.CloseCardSwipe();
            }
            this.Close();
        }

        /// <summary>
        /// Loads the unfiltered list with no SearchString, and the result replaces the grid
        /// contents instead of being appended.
        /// </summary>
        public void GetNextPage()
        {
            refreshLogo.Visibility = System.Windows.Visibility.Visible;
            //sent request to webservice

            var request = new VoucherSerachRequestModel
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Page = currentPage + 1,
                PageSize = 50,
                VoucherType = VoucherType
            };
            // getCustomersRequest is async void, so this call returns as soon as the request is
            // sent. The next line hides the logo before the response arrives, and the response
            // handler hides it again.
            getCustomersRequest(request);
            refreshLogo.Visibility = System.Windows.Visibility.Hidden;
        }
        private async void getCustomersRequest(VoucherSerachRequestModel creditBookRequestModel)
        {
            try
            {
            // Posts the request to CreditVoucher/GetByClub as JSON.
            HttpResponseMessage responseMessage = await ClientPostRequest("CreditVoucher/GetByClub", creditBookRequestModel);
            // A non-success status throws here and is handled by the catch block, so the branch
            // below only runs after a success.
            responseMessage.EnsureSuccessStatusCode();

            if (responseMessage.IsSuccessStatusCode)
            {

                // Result blocks until the JSON body has been read into the response model.
                var responseBody = responseMessage.Content.ReadAsAsync<POSApp.Data.DataModels.Report.CreditVoucherResponseBody>().Result;
              
                // A new collection is built and bound directly, so any rows appended earlier by
                // Search are dropped.
                this.ListRecord = new ObservableCollection<Voucher>(responseBody.Record);
                radgridview.ItemsSource = ListRecord;

                currentPage = responseBody.Page;
                totalPage = responseBody.TotalPages;
                // An arrow is checked when the grid is at that end of the data. On page 1 of 3,
                // upArrow is checked and downArrow is not; on page 3 of 3, the reverse.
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

                lblCurrentPage.Content = "|  Current Page:" + currentPage;
                lblTotalPage.Content = "Total Page:" + totalPage;
                refreshLogo.Visibility = System.Windows.Visibility.Hidden;
            }
            }
            catch (Exception)
            {
                refreshLogo.Visibility = System.Windows.Visibility.Hidden;
                MessageBox.Show("Something went wrong");
            }
        }
        private static async Task<HttpResponseMessage> ClientPostRequest(string RequestURI, VoucherSerachRequestModel Obj)
        {
            // Each call creates its own HttpClient with the configured endpoint and the API key,
            // user token and POS version headers.
            var client = new HttpClient()
            {
                BaseAddress = new Uri(RestConfig.EndPoint),
            };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return await client.PostAsJsonAsync(RequestURI, Obj);
        }
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls within the rows already loaded rather than requesting another page.
            var scr = GetVisualChild<ScrollViewer>(radgridview);
            scr.ScrollToBottom();


            // Jumping to the bottom first makes this one viewport above the end. With an extent of
            // 1000 and a viewport of 200, the bottom is 800 and the target is 600.
            double pixelsToScroll = scr.VerticalOffset - scr.ViewportHeight;

            scr.ScrollToVerticalOffset(pixelsToScroll);
            this.upArrow.IsChecked = false;
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            var scr = GetVisualChild<ScrollViewer>(radgridview);
            scr.ScrollToBottom();
            // Bottom plus one viewport lies past the end, and ScrollViewer clamps it to the
            // maximum. With 800 + 200 = 1000, the view stays at 800.
            double pixelsToScroll = scr.VerticalOffset + scr.ViewportHeight;
            scr.ScrollToVerticalOffset(pixelsToScroll);
            this.downArrow.IsChecked = false;
        }

        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            this.radgridview.SelectedCells.Clear();
            radgridview.SelectedItem = null;
            // Resets the search and paging state, and GetNextPage then reloads page 1 of the
            // unfiltered list.
            searchTextBoxVar = "";
            currentPage = 0;
            totalPage = 0;
            pageSize = 15;
            GetNextPage();

        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.radgridview.SelectedCells.Clear();
            radgridview.SelectedItem = null;
            // Cleared before closing so a closed window never reports the last highlighted row as
            // chosen.
            SelectedVoucher = null;
            if (multipleMTSCRAHandler != null)
            {
                multipleMTSCRAHandler.CloseCardSwipe();
            }
            this.Close();
        }
        private void radgridview_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // An empty selection leaves SelectedVoucher unchanged rather than clearing it.
            if (radgridview.SelectedItems.Count > 0)
            {
                try
                {
                    var item = (Voucher)radgridview.SelectedItem;
                    SelectedVoucher = item;
                }
                catch (Exception)
                {


                }

            }
        }

        /// <summary>
        /// Called directly by the constructor before InitializeComponent.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        /// <summary>
        /// Requests page currentPage + 1 for searchTextBoxVar and appends the results to
        /// ListRecord. Callers start a fresh list by clearing it and setting currentPage to 0,
        /// while scrolling calls it as-is to load the next page.
        /// </summary>
        public void Search()
        {
            refreshLogo.Visibility = System.Windows.Visibility.Visible;
            //sent request to webservice

            var request = new object();

            var aRequest = new VoucherSerachRequestModel
            {
                SearchString = searchTextBoxVar,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Page = currentPage + 1,
                PageSize = 50,
                VoucherType = VoucherType

            };
            request = aRequest;
            // The callback receives a response with StatusCode and raw Content; 401 and 200 are
            // handled, and any other status shows an error.
            POSDataAccess.GetCreditVoucherListData(request, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {

                    var responseBody = JsonConvert.DeserializeObject<POSApp.Data.DataModels.Report.CreditVoucherResponseBody>(xx.Content);
                    // Grid, labels and collection are updated through the application dispatcher
                    // so the changes run on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        IsBusy = false;



                        var ListR1 = new ObservableCollection<Voucher>(responseBody.Record.ToList());
                        // An empty collection is rebound so the grid shows this instance, even if
                        // getCustomersRequest bound another one earlier.
                        if (ListRecord.Count == 0)
                        {
                            radgridview.ItemsSource = ListRecord;
                        }

                        // Distinct only removes repeats inside this page, not against rows already
                        // listed.
                        ListRecord.AddRange(new ObservableCollection<Voucher>(ListR1.Distinct().ToList()));
                        currentPage = responseBody.Page;
                        totalPage = responseBody.TotalPages;
                        //set page number button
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

                        lblCurrentPage.Content = "|  Page:" + currentPage;
                        lblTotalPage.Content = "Total Pages:" + totalPage;
                        refreshLogo.Visibility = System.Windows.Visibility.Hidden;

                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        private void LogoutonUnAuthorizedAccess()
        {
        }

        /// <summary>
        /// Depth-first search that returns the first T found, checking each child's subtree before
        /// its next sibling. It returns null when none exists, and the callers use the result
        /// without a null check.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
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

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scr = GetVisualChild<ScrollViewer>(radgridview);
            double verticaloffset = scr.VerticalOffset;
            // Bottom offset of the grid. With an extent of 1000 and a viewport of 200, the bottom
            // is at 800.
            double maxVerticalOffset = scr.ExtentHeight - scr.ViewportHeight;



            // Exact equality means only reaching the very bottom loads more. On page 1 of 3 at
            // offset 800, Search appends page 2.
            if (verticaloffset == maxVerticalOffset)
                if (currentPage < totalPage)
                {
                    Search();

                }


        }

        private void txtSearchBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter with non-blank text searches; the untrimmed box text is what gets sent.
            if (e.Key == Key.Return && txtSearchBox.Text.Trim().Length > 0)
            {
                lblCurrentPage.Content = "";
                lblTotalPage.Content = "";


                searchTextBoxVar = txtSearchBox.Text;
                currentPage = 0;
                var scr = GetVisualChild<ScrollViewer>(radgridview);
                scr.ScrollToVerticalOffset(nonSearchModeVerticalOffset);
                scr.ScrollToTop();
                // Clearing the list before Search makes the results start from page 1 instead of
                // being appended to old rows.
                ListRecord.Clear();
                currentPage = 0;
                Search();




            }


        }





        private void txtSearchBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Emptying the box by hand brings back the full listing.
            if (string.IsNullOrEmpty(txtSearchBox.Text))
            {
                ClearSearchAndShowAllListingOnCurrentPage();
            }
        }

        private void ClearSearchAndShowAllListingOnCurrentPage()
        {
            // The flag is set just before the test, so the block runs on every call. It clears the
            // box and search term, then lists page 1 of all vouchers through Search.
            isInSearchMode = true;
            if (isInSearchMode)
            {
                ListRecord.Clear();
                isInSearchMode = false;
                txtSearchBox.Text = string.Empty;
                searchTextBoxVar = "";
                currentPage = 0;
                Search();



            }
        }

        private void btnSearchCustomer_Click(object sender, RoutedEventArgs e)
        {
            // Blank text falls back to showing the full listing instead of searching for an empty
            // string.
            if (txtSearchBox.Text.Trim().Length > 0)
            {
                lblCurrentPage.Content = "";
                lblTotalPage.Content = "";


                searchTextBoxVar = txtSearchBox.Text;
                currentPage = 0;
                var scr = GetVisualChild<ScrollViewer>(radgridview);
                scr.ScrollToVerticalOffset(nonSearchModeVerticalOffset);
                scr.ScrollToTop();
                ListRecord.Clear();
                Search();




            }
            else
            {
                ListRecord.Clear();
                ClearSearchAndShowAllListingOnCurrentPage();
            }
        }

       

        private void radgridview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //sent item upon double click
            var item = (Voucher)radgridview.SelectedItem;
            if (item == null)
            {
                return;
            }
            
            

            // Looks the voucher up again by its number and the club id, so the popup shows the
            // server's current data.
            var request = new VoucherLookupRequest<string, long>(item.VoucherNumber, ApplicationData.Instance.SelectedCourse.Club.ClubId);
            Voucher Voucher = new Voucher();
            POSDataAccess.GetSearchCreditVoucherListData(request, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {

                    var responseBody = JsonConvert.DeserializeObject<POSApp.Data.DataModels.Report.CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        IsBusy = false;

                        // The response may hold several records, so the one with the same Id as
                        // the clicked row is chosen.
                        Voucher = responseBody.Record.Where(x => x.Id == item.Id).FirstOrDefault();
                        if (Voucher != null)
                        {
                            var dialog = new ViewCreditVoucherPopup(Voucher);
                            dialog.Owner = Application.Current.MainWindow;
                            dialog.ShowDialog();

                        }
                        else
                        {
                            // Shown when the lookup succeeds but no returned record has the
                            // clicked Id.
                            AlertManager.ShowAlert("Voucher Not found", duration: 2000);

                        }

                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            ClearSearchAndShowAllListingOnCurrentPage();
        }

        /// <summary>
        /// Set while a read cycle is pending, so only the first text change in a burst starts the
        /// timer.
        /// </summary>
        bool VoucherNumberInterpretationIsProcessing = false;

        private void VoucherReadTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per cycle.
            VoucherReadTimer.Stop();
            var memberNumberInterpretation = new CardData
            {
                GiftCardSwipeStringNumber = txtSearchBox.Text
            };
            memberNumberInterpretation.InterpretMagtekKeyboardSwipeDataForGiftCards();
            var giftCardNo = memberNumberInterpretation.GiftCardNumber;
            if (!string.IsNullOrWhiteSpace(giftCardNo))
            {
                // The flag is cleared only after this, so the text change caused by writing the
                // gift card number does not start another cycle.
                txtSearchBox.Text = giftCardNo;
                btnSearchCustomer_Click(null, null);
            }

            VoucherNumberInterpretationIsProcessing = false;
        }

        private void txtSearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Later keystrokes do not restart the timer. Swiped text typed over 200 ms is read
            // once, about one second after its first character.
            if (!VoucherNumberInterpretationIsProcessing)
            {
                VoucherNumberInterpretationIsProcessing = true;
                VoucherReadTimer.Interval = new TimeSpan(0, 0, 1);
                VoucherReadTimer.Start();
            }
        }

        private void Refersh_Checked(object sender, RoutedEventArgs e)
        {
            ClearSearchAndShowAllListingOnCurrentPage();
            // Unchecking right away lets the toggle act as a button that can be pressed again.
            Refersh.IsChecked = false;
        }

        private void KBMode_Click(object sender, RoutedEventArgs e)
        {
            var kbSwipeWindow = new CreditVoucherKeyboardModeSwipeWindow();
            kbSwipeWindow.Owner = Application.Current.MainWindow;
            kbSwipeWindow.DataContext = kbSwipeWindow;
            kbSwipeWindow.ShowDialog();
            // Any other dialog result, or a blank voucher number, leaves the search unchanged.
            if (kbSwipeWindow.Result == CardSwipeDialogResult.Ok)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(kbSwipeWindow.VoucherNumber))
                    {
                        txtSearchBox.Text = kbSwipeWindow.VoucherNumber;
                        btnSearchCustomer_Click(null, null);
                    }
                }
                catch (Exception ex)
                {
                    // Any error raised while filling the box or searching is shown as a message
                    // instead of escaping the handler.
                    MessageBox.Show(ex.Message);
                }
            }
        }
    }
}

/*
 * Lets the user search the server for banquet events to track, browse them in a paged grid that
 * loads more rows as it scrolls, and pick one. Search builds each request from searchTextBoxVar,
 * currentPage and the two date pickers. Its callback then, on the UI thread, appends rows to
 * ListRecord and updates currentPage, totalPage, the arrow toggles and the page labels. The search
 * button, the Enter key, emptying the box and refresh all reset currentPage to 0, so the next
 * response is page 1 and replaces the list. SelectedEvent holds the pick when the window closes,
 * and the close and cancel buttons clear it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using POSApp.ViewModels;
using POSApp.Data.DataModels;
using POSApp.Common;
using Telerik.Windows.Controls;
using System.Windows.Media;
using POSApp.Data.Repository;
using System.ComponentModel;
using POSApp.Data.DataModels.EventManager;
using Newtonsoft.Json;
using Microsoft.Practices.Prism;
using RestSharp;

namespace POSApp.DialogWindows
{
    [Export]
    public partial class SearchEventForTrackingWindow : Window, INotifyPropertyChanged, IComponentConnector
    {


        #region Properties
        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }

        [Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator { get; set; }

        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Raised by the setters below so bindings on this window follow IsControlsEnabled, IsBusy
        /// and ListRecord.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private bool isControlEnabled=true;
        public bool IsControlsEnabled
        {
            get { return isControlEnabled; }
            set
            {
                isControlEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");
            }
        }

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool crossClickedToClose;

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
        /// After construction the same collection instance is cleared and appended to, never
        /// replaced, so the grid's ItemsSource stays bound to it.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.EventManager.BanquetEvent> listRecord;

        public ObservableCollection<POSApp.Data.DataModels.EventManager.BanquetEvent> ListRecord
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
        /// Set by a grid selection or a double-click, and cleared by CloseBtn_Click and
        /// ButtonClose_Click. The OK and Use buttons close without touching it.
        /// </summary>
        private POSApp.Data.DataModels.EventManager.BanquetEvent selectedEvent;
        public POSApp.Data.DataModels.EventManager.BanquetEvent SelectedEvent
        {
            get { return selectedEvent; }
            private set
            {
                selectedEvent = value;
            }
        }

        private bool isInSearchMode = false;
        private double nonSearchModeVerticalOffset;
        /// <summary>
        /// Holds the last page number the server returned, with 0 meaning none yet, so the next
        /// request asks for currentPage + 1.
        /// </summary>
        private int currentPage;
        private int totalPage;
        /// <summary>
        /// True from the moment a request is sent until its response is handled. The scroll handler
        /// checks it so one bottom hit doesn't fire a second request.
        /// </summary>
        private bool isLoadingPage;

        /// <summary>
        /// Holds the term captured when a search starts, so text typed afterwards isn't sent with
        /// later page requests until Enter or Search is pressed.
        /// </summary>
        private string searchTextBoxVar = "";
        #endregion
        private int pageSize = 20;
        /// <summary>
        /// Both pickers start at the current UTC time and currentPage starts at 0, so the first
        /// request is page 1 of today's events with an empty term.
        /// </summary>
        public SearchEventForTrackingWindow()
        {
            EventAggregator = EventAggregator;
            InitializeComponent();
            crossClickedToClose = true;
            ListRecord = new ObservableCollection<POSApp.Data.DataModels.EventManager.BanquetEvent>();
            lblCurrentPage.Content = "";
            lblTotalPage.Content = "";
            searchTextBoxVar = System.Convert.ToString(txtSearchBox.Text);
            currentPage = 0;
            startdatePicker.SelectedDate = DateTime.UtcNow;
            enddatePicker.SelectedDate = DateTime.UtcNow;
            this.Search();
        }

        /// <summary>
        /// Search reads currentPage, so after ButtonClear sets it to 0 this reloads page 1. The
        /// request object built here is not passed to Search.
        /// </summary>
        public void GetNextPage()
        {
            refreshLogo.Visibility = System.Windows.Visibility.Visible;
            EventSerachRequestModel objRequest = new EventSerachRequestModel();
            objRequest.ClubId = POSApp.ApplicationData.Instance.SelectedCourse.Club.ClubId;
            objRequest.Page = currentPage + 1;
            objRequest.PageSize = 50;
            Search();
            refreshLogo.Visibility = System.Windows.Visibility.Hidden;
        }       

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(this.radgridview);
            scrollViewer.ScrollToBottom();
            // This targets one viewport above the offset read after ScrollToBottom. For example,
            // an offset of 600 and a viewport of 400 gives 200.
            double positionOfScroll = (scrollViewer.VerticalOffset - scrollViewer.ViewportHeight);
            scrollViewer.ScrollToVerticalOffset(positionOfScroll);
            upArrow.IsChecked = false;

        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(this.radgridview);
            scrollViewer.ScrollToBottom();
            // This targets one viewport below the offset read after ScrollToBottom. For example,
            // an offset of 200 and a viewport of 400 gives 600.
            double positionOfScroll = (scrollViewer.VerticalOffset + scrollViewer.ViewportHeight);
            scrollViewer.ScrollToVerticalOffset(positionOfScroll);
            downArrow.IsChecked = false;
        }

        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            this.radgridview.SelectedCells.Clear();
            this.radgridview.SelectedItem = null;
            // Resetting currentPage to 0 makes the next response page 1, which clears ListRecord
            // before adding rows.
            currentPage = 0;
            totalPage = 0;
            pageSize = 50;

            GetNextPage();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.radgridview.SelectedCells.Clear();
            this.radgridview.SelectedItem = null;
            SelectedEvent = null;
            this.Close();
        }

        private void radgridview_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (this.radgridview.SelectedItems.Count > 0)
            {
                try
                {

                    // The selected item is copied into a fresh one-row list for EventdataGrid, so
                    // the detail grid shows only that event.
                    POSApp.Data.DataModels.EventManager.BanquetEvent ev = (POSApp.Data.DataModels.EventManager.BanquetEvent)this.radgridview.SelectedItem;

                    SelectedEvent = ev;
                    List<POSApp.Data.DataModels.EventManager.BanquetEvent> eventListReport = new List<POSApp.Data.DataModels.EventManager.BanquetEvent>();

                    string CustomerName = "";
                    // CustomerName stays empty when the event has no customers. Otherwise it is
                    // the first customer's FullName.
                    if(SelectedEvent.Customers != null  && SelectedEvent.Customers.Count() >0)
                    {
                        CustomerName = SelectedEvent.Customers.FirstOrDefault().FullName;
                    }
                    // The copy shares the original's Customers collection and adds the derived
                    // CustomerName.
                    eventListReport.Add(new POSApp.Data.DataModels.EventManager.BanquetEvent() { ID = SelectedEvent.ID, Title = SelectedEvent.Title, Customers = SelectedEvent.Customers, StartDate = SelectedEvent.StartDate, EndDate = SelectedEvent.EndDate,FenvoriaEventType = SelectedEvent.FenvoriaEventType,CustomerName=CustomerName});

                    EventdataGrid.ItemsSource = eventListReport;
                }
                catch (Exception)
                {
                }

            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }
        #region pagination
        public void Search()
        {
            refreshLogo.Visibility = System.Windows.Visibility.Visible;
            long clubId;

            DateTime? NewBDate = startdatePicker.SelectedDate;
            DateTime? NewEDate = enddatePicker.SelectedDate;

            // A lifted comparison with either date null is false, so a search with a cleared
            // picker goes ahead and sends null dates.
            if (NewBDate > NewEDate)
            {
                AlertManager.ShowAlert("End date cannot be less then Start date", null, 2000);
                return;
            }

            isLoadingPage = true;
            clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            EventSerachRequestModel eventSearchRequest = new EventSerachRequestModel();
            eventSearchRequest.SearchTerm = searchTextBoxVar;
            eventSearchRequest.ClubId = clubId;
            // The page number comes from currentPage, so it is 1 after any reset and the next page
            // while scrolling. Each request asks for 50 rows.
            eventSearchRequest.Page = currentPage + 1;
            eventSearchRequest.PageSize = 50;    
            eventSearchRequest.StartDate = startdatePicker.SelectedDate;
            eventSearchRequest.EndDate = enddatePicker.SelectedDate;
            eventSearchRequest.TerminalLocationId = ApplicationData.Instance.CurrentTerminal.TerminalLocationId;


                POSDataAccess.GetNonFinalizeEventForTracking(eventSearchRequest, xx =>
            {
                // Only the OK branch updates the list. Unauthorized closes the window, and any
                // other status shows a message. Both of those branches free isLoadingPage so later
                // scrolling can retry.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    isLoadingPage = false;
                    LogoutonUnAuthorizedAccess();

                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    BanquetEventResponse response = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);
                    // The UI changes are queued on the application dispatcher so they run on the
                    // UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        ObservableCollection<POSApp.Data.DataModels.EventManager.BanquetEvent> eventListAdd = new ObservableCollection<POSApp.Data.DataModels.EventManager.BanquetEvent>(response.Record.Events.ToList());

                        // The grid is bound to ListRecord here while the collection is still
                        // empty.
                        if (ListRecord.Count == 0)
                        {
                            this.radgridview.ItemsSource = ListRecord;
                        }


                        // Page 1 replaces the rows, and any later page is appended after them.
                        if (eventSearchRequest.Page == 1)
                        {
                            ListRecord.Clear();
                        }

                        // Distinct only removes repeats within this page, as BanquetEvent's
                        // equality defines them. Rows already in ListRecord are not compared.
                        ListRecord.AddRange(eventListAdd.Distinct().ToList());
                        currentPage = response.Page;
                        totalPage = response.TotalPages;
                        isLoadingPage = false;

                        // The toggles mark the ends of the list. Page 1 of 3 checks upArrow and
                        // unchecks downArrow, while page 3 of 3 unchecks upArrow and checks
                        // downArrow.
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
                    isLoadingPage = false;
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Searches depth-first in child order and returns the first visual of type T, or null when
        /// the subtree has none.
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

        /// <summary>
        /// Reaching the exact bottom offset loads the next page while more remain and no page
        /// request is still waiting for its response.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(this.radgridview);
            double aa = scrollViewer.VerticalOffset;
            double a = (scrollViewer.ExtentHeight - scrollViewer.ViewportHeight);
            // Only an exact match counts as the bottom. With an ExtentHeight of 1000 and a
            // ViewportHeight of 400, the next page loads only when VerticalOffset is exactly 600.
            if (aa == a)
            {
                if (currentPage < totalPage && !isLoadingPage)
                {
                    Search();
                }
            }
        }

        private void txtSearchBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // A blank or whitespace-only term does nothing on Enter. A nonblank term is stored
                // untrimmed.
                if (this.txtSearchBox.Text.Trim().Length > 0)
                {
                    lblCurrentPage.Content = "";
                    lblTotalPage.Content = "";
                    searchTextBoxVar = System.Convert.ToString(txtSearchBox.Text);
                    currentPage = 0;
                    ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(this.radgridview);
                    scrollViewer.ScrollToVerticalOffset(nonSearchModeVerticalOffset);
                    // Scrolling to the top before clearing keeps the reload from starting at the
                    // bottom offset, where the scroll handler would request more pages.
                    scrollViewer.ScrollToTop();

                    ListRecord.Clear();
                    currentPage = 0;
                    Search();

                }
            }
        }

        private void txtSearchBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Emptying the box by any key resets every filter, dates included, and reloads page 1.
            if (String.IsNullOrEmpty(txtSearchBox.Text))
            {
                ClearSearchAndShowAllListingOnCurrentPage();
            }
        }

        private void ClearSearchAndShowAllListingOnCurrentPage()
        {
            isInSearchMode = true;
            if (isInSearchMode)
            {
                ListRecord.Clear();
                isInSearchMode = false;
                txtSearchBox.Text = string.Empty;
                searchTextBoxVar = "";
                // Clearing both dates gets past the date-order check, and both go to the server as
                // null.
                startdatePicker.SelectedDate = null;
                enddatePicker.SelectedDate = null;

                currentPage = 0;
                this.Search();
            }
        }

        private void btnSearchEvent_Click(object sender, RoutedEventArgs e)
        {
            lblCurrentPage.Content = "";
            lblTotalPage.Content = "";
            // Unlike Enter, the button searches even with an empty term.
            searchTextBoxVar = System.Convert.ToString(txtSearchBox.Text);
            currentPage = 0;
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(this.radgridview);
            scrollViewer.ScrollToVerticalOffset(nonSearchModeVerticalOffset);
            scrollViewer.ScrollToTop();
            ListRecord.Clear();
            this.Search();

        }

        #endregion

        private void radgridview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With nothing selected, the cast yields null and the window closes with no event
            // picked.
            POSApp.Data.DataModels.EventManager.BanquetEvent ev = (POSApp.Data.DataModels.EventManager.BanquetEvent)this.radgridview.SelectedItem;
            SelectedEvent = ev;
            this.Close();
        }

        private void Use_Click(object sender, RoutedEventArgs e)
        {
            // Closes with whatever SelectedEvent the grid selection last set.
            this.Close();
        }

        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            ClearSearchAndShowAllListingOnCurrentPage();
        }

        /// <summary>
        /// The window has no view model to log out through; it closes so the shell's next call meets the expired session.
        /// </summary>
        private void LogoutonUnAuthorizedAccess()
        {
            // The HTTP callback does not run through the dispatcher, so Close is queued onto the
            // UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => Close()));
        }

        private void Refersh_Checked(object sender, RoutedEventArgs e)
        {
            ClearSearchAndShowAllListingOnCurrentPage();
            // Unchecking the toggle right away lets it act as a push button that can fire again on
            // the next click.
            Refersh.IsChecked = false;
           
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // Cancel path: the caller finds no selected event.
            SelectedEvent = null;
            Close();
        }
    }
}

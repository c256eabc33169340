/*
 * Shows a paged, searchable grid of banquet events for the selected club and lets the user pick
 * one; the caller reads SelectedEvent after the window closes, and the close button sets it to
 * null. Every load goes through Search, which asks for the page after currentPage using the
 * submitted term and event type. Its reply replaces the list when page 1 was requested and appends
 * to it otherwise. The constructor, Enter key, and search, clear and refresh buttons start over
 * from currentPage 0, and scrolling to the grid's bottom fetches the next page.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.ViewModels;
using POSApp.Views;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for SearchEventWindow.xaml
    /// </summary>
    [Export]
    public partial class SearchEventWindow : Window, INotifyPropertyChanged
    {
        bool crossClickedToClose;
        private bool isBusy;
        /// <summary>
        /// The term Search actually sends. It is copied from the box only by the constructor, Enter
        /// or the search button, so typing alone doesn't change the query used for later pages.
        /// </summary>
        private string searchTextBoxVar="";
        private string EventType = string.Empty;
        private int pageSize = 20;
        private ObservableCollection<BanquetEvent> listRecord;
        private BanquetEvent selectedEvent;
        private bool isInSearchMode;
        private double nonSearchModeVerticalOffset;
        /// <summary>
        /// Last page number reported by a reply, or 0 before any reply or after a reset. Search
        /// requests currentPage + 1, so a reset to 0 makes the next load page 1, which replaces the
        /// list.
        /// </summary>
        private int currentPage;
        /// <summary>
        /// Page count from the last reply; with currentPage it decides whether reaching the bottom
        /// loads more and which arrow toggles are checked.
        /// </summary>
        private int totalPage;
        /// <summary>
        /// True from sending a request until its reply is handled, on every status branch.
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
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call can't leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null) handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsBusy
        {
            get { return this.isBusy; }
            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        public ObservableCollection<BanquetEvent> ListRecord
        {
            get
            {
                return listRecord;
            }

            set
            {
                this.listRecord = value;
                this.RaisePropertyChanged("ListRecord");
            }
        }
        public BanquetEvent SelectedEvent
        {
            get
            {
                return selectedEvent;
            }
            private set
            {
                selectedEvent = value;
            }
        }
        public SearchEventWindow(String aSearchTerm,string eventTypeTerm="")
        {
            this.EventAggregator = EventAggregator;
            this.OnImportsSatisfied();
            // Must run before txtSearchBox, the labels and refreshLogo are used below.
            InitializeComponent();
            crossClickedToClose = true;
            // The collection has to exist before the first load, because the reply callback reads
            // its Count and adds to it.
            ListRecord = new ObservableCollection<BanquetEvent>();
            String searchTerm = aSearchTerm;
            if (!String.IsNullOrEmpty(aSearchTerm))
            {
                searchTerm = searchTerm.Trim();
            }
            // Set before any load because Search sends it as FenvoriaEventType with every page.
            EventType=eventTypeTerm; 
            // A null, empty or whitespace-only term loads the unfiltered list; any other term is
            // trimmed, shown in the box and searched from page 1. Example: "  gala " is sent as
            // "gala".
            if (String.IsNullOrEmpty(searchTerm))
            {
                GetNextPage();
            }
            else
            {
                txtSearchBox.Text = searchTerm;
                searchTextBoxVar = searchTerm;
                if (searchTerm.Length > 0) { lblCurrentPage.Content = ""; lblTotalPage.Content = ""; searchTextBoxVar = txtSearchBox.Text; currentPage = 0; currentPage = 0; Search(); }
            }

            
        }

        /// <summary>
        /// SelectedEvent keeps whatever the grid selection or a double-click last set, which may be
        /// null.
        /// </summary>
        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {

            if (SelectedEvent != null)
            {
                SelectedEvent = SelectedEvent;
            }
            crossClickedToClose=false;
            Close();

        }
        
        /// <summary>
        /// The fetch happens in Search, which builds its own request from the same fields plus
        /// searchTextBoxVar.
        /// </summary>
        public void GetNextPage()
        {
                      
            refreshLogo.Visibility = Visibility.Visible;
            EventSerachRequestModel eventSearchRequest = new EventSerachRequestModel();
            eventSearchRequest.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            eventSearchRequest.Page = currentPage + 1;
            eventSearchRequest.PageSize = 50;
            eventSearchRequest.FenvoriaEventType = EventType;
            Search();
            refreshLogo.Visibility = Visibility.Hidden;
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            // Moves the grid up one viewport height from the offset read after ScrollToBottom.
            // Example: offset 900 with a 300 viewport goes to 600. It then unchecks upArrow.
            ScrollViewer Scr = GetVisualChild<ScrollViewer>(radgridview);
            Scr.ScrollToBottom();
            Double vOffset = Scr.VerticalOffset - Scr.ViewportHeight;
            Scr.ScrollToVerticalOffset(vOffset);
            upArrow.IsChecked = false;
            
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Same as btnPrevious_Click, but moves one viewport height down; the ScrollViewer
            // clamps any offset past the end.
            ScrollViewer Scr = GetVisualChild<ScrollViewer>(radgridview);
            Scr.ScrollToBottom();
            Double vOffset = Scr.VerticalOffset + Scr.ViewportHeight;
            Scr.ScrollToVerticalOffset(vOffset);
            downArrow.IsChecked = false;
      
        }
        /// <summary>
        /// Clears the selection and paging and reloads from page 1. searchTextBoxVar isn't reset,
        /// so the last submitted term still applies.
        /// </summary>
        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            radgridview.SelectedCells.Clear();
            radgridview.SelectedItem = null;
            currentPage = 0;
            this.totalPage = 0;
            pageSize = 50;
            GetNextPage();
        }

        /// <summary>
        /// Closes without a choice; SelectedEvent is set to null so the caller sees no event.
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            radgridview.SelectedCells.Clear();
            radgridview.SelectedItem = null;
            SelectedEvent = null;
            this.Close();
        }

        private void radgridview_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (this.radgridview.SelectedItems.Count > 0)
            {
                // A failed cast is swallowed, leaving SelectedEvent at its previous value.
                try
                {
                    BanquetEvent banquetEvent = (BanquetEvent)this.radgridview.SelectedItem;
                    SelectedEvent = banquetEvent;
                }
                catch (Exception)
                {
                }
            }
        }

        public void OnImportsSatisfied()
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        #region Helpers --------------------

        /// <summary>
        /// This reply handler is the only place that advances currentPage and totalPage.
        /// </summary>
        public void Search()
        {

            refreshLogo.Visibility = Visibility.Visible;
            isLoadingPage = true;
            EventSerachRequestModel eventSearchRequest = new EventSerachRequestModel();
            eventSearchRequest.SearchTerm = searchTextBoxVar;
            eventSearchRequest.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            eventSearchRequest.Page = currentPage + 1;
            eventSearchRequest.PageSize = 50;
            eventSearchRequest.FenvoriaEventType = EventType;
            // A 401 clears the loading flag and calls LogoutonUnAuthorizedAccess, a 200 is applied
            // on the UI dispatcher, and any other status clears the flag and shows a message.
            POSDataAccess.GetNonFinalizeForPayByEvent(eventSearchRequest, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    isLoadingPage = false;
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.IsBusy = false;
                        ObservableCollection<BanquetEvent> tmp = new
                ObservableCollection<BanquetEvent>(result.Record.Events.ToList());
                        // The grid is bound to ListRecord itself, so later Clear and AddRange
                        // calls reach it through collection change notifications.
                        if (ListRecord.Count == 0)
                            this.radgridview.ItemsSource = ListRecord;
                        // Uses the page this request asked for: page 1 replaces the list, and
                        // later pages append to it.
                        if (eventSearchRequest.Page == 1)
                            ListRecord.Clear();
                        // Distinct drops repeats within this reply only, by BanquetEvent equality;
                        // items already in ListRecord from earlier pages aren't compared.
                        this.ListRecord.AddRange(tmp.Distinct().ToList());
                        // Paging follows the reply's Page and TotalPages, not the page that was
                        // requested.
                        currentPage = result.Page;
                        this.totalPage = result.TotalPages;
                        isLoadingPage = false;

                        // Example: a reply for page 1 of 3 checks upArrow and unchecks downArrow;
                        // page 3 of 3 unchecks upArrow and checks downArrow.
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
                    isLoadingPage = false;
                    MessageBox.Show("Something went wrong");
                }
            });
        }

      

        private void LogoutonUnAuthorizedAccess()
        {
        }

        /// <summary>
        /// Depth-first search of the visual tree. Each child is tested before its own descendants,
        /// and those come before the next sibling; the first T found is returned, or null if there
        /// is none.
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
            
            ScrollViewer Scr = GetVisualChild<ScrollViewer>(radgridview);
            var verticalOffset = Scr.VerticalOffset;
            // The bottom is detected by exact equality. Example: with extent 2000 and viewport
            // 400, more loads only at offset 1600, and only while pages remain and no load is
            // running.
            Double vOffset1 = Scr.ExtentHeight - Scr.ViewportHeight;
            // A second bottom hit before the reply arrives is ignored, because currentPage only
            // moves on a response.
            if (verticalOffset == vOffset1 && currentPage < totalPage && !isLoadingPage)
            {
                Search();
            }
        }

        private void txtSearchBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            
            // Enter with non-blank text starts a new search from page 1. The untrimmed box text
            // becomes the term, and the grid is scrolled to the top and emptied before Search.
            if (e.Key == Key.Return)
            {
                  if (txtSearchBox.Text.Trim().Length > 0)
                  {
                    lblCurrentPage.Content = "";
                    lblTotalPage.Content = "";
                    searchTextBoxVar = txtSearchBox.Text;
                    currentPage = 0;
                    ScrollViewer Scr1 = GetVisualChild<ScrollViewer>(radgridview);
                    Scr1.ScrollToVerticalOffset(nonSearchModeVerticalOffset);
                    Scr1.ScrollToTop();
                    ListRecord.Clear();
                    currentPage = 0;
                    Search();
                }
            }


        }

        /// <summary>
        /// Every key released while the box is empty reloads the unfiltered list, without needing
        /// Enter.
        /// </summary>
        private void txtSearchBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (String.IsNullOrEmpty(txtSearchBox.Text))
            {
                ClearSearchAndShowAllListingOnCurrentPage();
            }
        }
       

        /// <summary>
        /// Returns to the unfiltered list from page 1 by clearing the list, box text and term and
        /// resetting currentPage. Setting Text here raises no key events, so PreviewKeyUp doesn't
        /// trigger a second reload.
        /// </summary>
        private void ClearSearchAndShowAllListingOnCurrentPage()
        {
            this.isInSearchMode = true;
            if (this.isInSearchMode)
            {
                ListRecord.Clear();
                this.isInSearchMode = false;
                txtSearchBox.Text = String.Empty;
                searchTextBoxVar = "";
                currentPage = 0;
                Search();

            }
        }
     
        /// <summary>
        /// Same as Enter in the box; a blank box falls back to the unfiltered list instead.
        /// </summary>
        private void btnSearchEvent_Click(object sender, RoutedEventArgs e)
        {
            if (txtSearchBox.Text.Trim().Length > 0)
            {
                lblCurrentPage.Content = "";
                lblTotalPage.Content = "";
                searchTextBoxVar = txtSearchBox.Text;
                currentPage = 0;
                ScrollViewer Scr1 = GetVisualChild<ScrollViewer>(radgridview);
                Scr1.ScrollToVerticalOffset(nonSearchModeVerticalOffset);
                Scr1.ScrollToTop();
                ListRecord.Clear();

                Search();
            }
            else
            {
                ListRecord.Clear();
                ClearSearchAndShowAllListingOnCurrentPage();
            }

        }

        /// <summary>
        /// Only records the selection, and this handler doesn't close the window. A null
        /// SelectedItem makes SelectedEvent null.
        /// </summary>
        private void radgridview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            BanquetEvent banquetEvent = (BanquetEvent)this.radgridview.SelectedItem;
            SelectedEvent = banquetEvent;
        }

        #endregion
        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            ClearSearchAndShowAllListingOnCurrentPage();
        }

        private void Refersh_Checked(object sender, RoutedEventArgs e)
        {
            ClearSearchAndShowAllListingOnCurrentPage();
            // Unchecked after the reload so the next click checks it again and raises Checked.
            Refersh.IsChecked = false;
        }
    }
}

/*
 * A WPF dialog that lists the current club's rooms from a paged server search in a Telerik grid
 * and hands the row the user picks back to the caller through SelectedRoomDetails once it closes.
 * OnSearch reads the room-number and last-name boxes, advances currentPage and asks
 * POSDataAccess.Search for that page of 50. Its callback deserializes the reply and, on the UI
 * dispatcher, appends the rows to ListRecord and records totalPage. Scrolling to the bottom of the
 * grid fetches the next page while pages remain. The search button, Enter key and clear button
 * start over by setting currentPage to 0 and replacing ListRecord before calling OnSearch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Handler;
using POSApp.ViewModels;
using RestSharp;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for SelectRoomDetails.xaml
    /// </summary>
    public partial class SelectRoomDetails : Window
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Only receives the typed room number when Enter is pressed in a search box.
        /// </summary>
        SearchRoomDetailsViewModel searchRoomDetailsViewModel = new SearchRoomDetailsViewModel();

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Set from the grid's selection and read by the caller after the dialog closes; null means
        /// no room was chosen.
        /// </summary>
        private TSWResponseBody selectedRoomDetails;
        public TSWResponseBody SelectedRoomDetails
        {
            get { return selectedRoomDetails; }
            private set { selectedRoomDetails = value; }
        }

        private ObservableCollection<TSWResponseBody> listRecord;
        public ObservableCollection<TSWResponseBody> ListRecord
        {
            get { return this.listRecord; }
            set { listRecord = value; RaisePropertyChanged("ListRecord"); }
        }

        bool crossClickedToClose;
        MultipleMTSCRAHandler multipleMTSCRAHandler;
        /// <summary>
        /// currentPage holds the last page number requested, and totalPage holds the page count
        /// from the last successful reply, so both start at 0.
        /// </summary>
        int currentPage;
        int totalPage;

        public ICommand SearchCommand { get; set; }

        bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        string Roomtype = String.Empty;
        String searchTextBoxVar = "";
        private string searchRoomNumber;
        private int pageSize = 50;
        public string SearchRoomNumber
        {
            get { return searchRoomNumber; }
            set { searchRoomNumber = value; RaisePropertyChanged("searchRoomNumber"); }
        }

        private System.Windows.Visibility _SpinnerVisibility = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility SpinnerVisibility
        {
            get { return _SpinnerVisibility; }
            set
            {
                _SpinnerVisibility = value;
                this.RaisePropertyChanged("SpinnerVisibility");
            }
        }
        private bool isInSearchMode;
        private string searchTerm;
        private TSWResponseBody selectedRoom;

        private TSWResponseBody tSWResponseBody = new TSWResponseBody();

        /// <summary>
        /// Only builds the UI; ListRecord stays null and no search runs.
        /// </summary>
        public SelectRoomDetails()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The first OnSearch call reads the text boxes, not searchTerm, so the filter comes from
        /// whatever the boxes hold at that point.
        /// </summary>
        public SelectRoomDetails(string aSearchTerm)
        {
            this.EventAggregator = this.EventAggregator;
            OnImportsSatisfied();
            InitializeComponent();

            crossClickedToClose = true;
            ListRecord = new ObservableCollection<TSWResponseBody>();
            SearchCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnSearch);
            searchTerm = aSearchTerm;
            if (!String.IsNullOrEmpty(aSearchTerm))
            {
                searchTerm = searchTerm.Trim();
            }
            OnSearch();
        }
        public void MessageFromCardSwipeEventRaised(object sender, EventArgs args)
        {
            MessageBox.Show(sender.ToString());
        }

        public void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// Each call requests the page after currentPage and appends its rows, so callers reset
        /// currentPage to 0 and give ListRecord a new collection to start a fresh result list.
        /// </summary>
        public void OnSearch()
        {
            try
            {
                // This local page size is what is sent to the server; the field of the same name
                // is not read here.
                int pageSize = 50;
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string aRoomNumber = "";
                string aLastName = "";
                if (!String.IsNullOrEmpty(txtSearchBox.Text))
                {
                    aRoomNumber = txtSearchBox.Text;
                }
                if (!String.IsNullOrEmpty(txtSearchBoxLastName.Text))
                {
                    aLastName = txtSearchBoxLastName.Text;
                }

                refreshLogo.Visibility = System.Windows.Visibility.Visible;
                // Advanced before the request, so a fresh search asks for page 1 and each
                // bottom-of-grid scroll asks for the next one.
                currentPage = currentPage + 1;
                POSDataAccess.Search(aRoomNumber, aLastName, clubId, currentPage, pageSize, x =>
                {
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        // A Status of 1 is the only case treated as success. Its Record is
                        // deserialized a second time from its string form into the result rows and
                        // paging totals.
                        TswRoomResponseData responseBody = JsonConvert.DeserializeObject<TswRoomResponseData>(x.Content);
                        if (responseBody.Status == 1)
                        {
                            // Posted to the dispatcher so the bound collection, grid and labels
                            // change on the UI thread.
                            App.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {

                                var res = responseBody.Record;
                                var response = JsonConvert.DeserializeObject<TswRoomResponse>(res.ToString());
                                var result = new ObservableCollection<TSWResponseBody>(response.result);
                                // A collection that was just replaced is empty, so the grid is
                                // rebound to it. On later pages the grid already shows ListRecord
                                // and the new rows are simply appended.
                                if (ListRecord.Count == 0)
                                {
                                    radgridview.ItemsSource = ListRecord;
                                }
                                ListRecord.AddRange(result);
                                if (ListRecord == null || ListRecord.Count() == 0)
                                {
                                    AlertManager.ShowAlert("Record not found...");
                                    refreshLogo.Visibility = System.Windows.Visibility.Collapsed;
                                }
                                else
                                {
                                    AlertManager.ShowAlert("All Room Record is here...");
                                    refreshLogo.Visibility = System.Windows.Visibility.Collapsed;
                                }
                                lblTotalPage.Content = "Total Pages: " + response.totalPages;
                                lblCurrentPage.Content = "|  Page: " + response.pageNumber;
                                // With 3 total pages, the scroll handler can fetch pages 2 and 3
                                // and then stops.
                                this.totalPage = response.totalPages;
                            }));
                        }
                        else
                        {
                            MessageBox.Show(responseBody.Message);
                            refreshLogo.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert("Something went wrong");
                        }), null);
                    }
                });
            }
            catch (Exception exception)
            {
                // Only catches failures before the request is sent, such as no selected course;
                // exceptions thrown inside the callback are not caught here.
                MessageBox.Show(exception.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Only clears the page labels and keeps the text; the search itself runs from
        /// TxtSearch_KeyDown or the search button.
        /// </summary>
        private void txtSearchBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.txtSearchBox.Text.Trim().Length > 0)
                {
                    lblCurrentPage.Content = "";
                    lblTotalPage.Content = "";
                    searchTextBoxVar = this.txtSearchBox.Text;
                }
            }
        }

        /// <summary>
        /// Closes with SelectedRoomDetails set to null, so the caller sees that no room was chosen.
        /// </summary>
        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            SelectedRoomDetails = null;
            this.Close();
        }

        private void btnSearchRoom_Click(object sender, RoutedEventArgs e)
        {
            string searchTerm = txtSearchBox.Text.Trim();
            currentPage = 0;
            // With both fields empty, ListRecord is replaced, so the first page of the
            // unfiltered list replaces the rows already shown.
            if (String.IsNullOrEmpty(txtSearchBox.Text) && String.IsNullOrEmpty(txtSearchBoxLastName.Text))
            {
                this.ListRecord = new ObservableCollection<TSWResponseBody>();
                OnSearch();
                return;
            }
            else
            {
                ClearSearchAndShowAllListingOnCurrentPage();
            }
        }

        private void TxtSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox txtSearch = sender as TextBox;
                 // The sender has to be a TextBox, or txtSearch is null and this line throws.
                 searchRoomDetailsViewModel.SearchRoomNumber = txtSearch.Text;
                currentPage = 0;
                this.ListRecord = new ObservableCollection<TSWResponseBody>();
                OnSearch();
            }
        }
      
        
        /// <summary>
        /// Moves the grid's inner ScrollViewer down one viewport height and then unchecks the
        /// down-arrow toggle.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            var scr = GetVisualChild<ScrollViewer>(radgridview);
            scr.ScrollToBottom();
            double d = scr.VerticalOffset + scr.ViewportHeight;
            scr.ScrollToVerticalOffset(d);
            downArrow.IsChecked = false;
        }

        private void radgridview_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (radgridview.SelectedItems.Count > 0)
            {
                try
                {
                    // If the cast fails, the exception is swallowed and the previous selection is
                    // kept.
                    var reservation = (TSWResponseBody)(radgridview.SelectedItem);
                    SelectedRoomDetails = reservation;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Closes the dialog and leaves SelectedRoomDetails as it was set by the last grid
        /// selection.
        /// </summary>
        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedRoomDetails != null)
            {
                this.SelectedRoomDetails = SelectedRoomDetails;
            }
            this.Close();
        }

        /// <summary>
        /// Mirrors btnNext_Click, moving up by one viewport height and unchecking the up-arrow
        /// toggle.
        /// </summary>
        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            var scr = GetVisualChild<ScrollViewer>(radgridview);
            scr.ScrollToBottom();
            double d = scr.VerticalOffset - scr.ViewportHeight;
            scr.ScrollToVerticalOffset(d);
            upArrow.IsChecked = false;
        }

        /// <summary>
        /// A depth-first search of the visual tree that returns the first descendant of type T in
        /// child order, or null when there is none.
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
        /// Does not reset currentPage; every caller shown sets it to 0 first so that page 1 is
        /// requested.
        /// </summary>
        private void ClearSearchAndShowAllListingOnCurrentPage()
        {
            isInSearchMode = true;
            if (!isInSearchMode)
            {
                return;
            }
            this.ListRecord = new ObservableCollection<TSWResponseBody>();
            isInSearchMode = false;
            searchTerm = string.Empty;
            OnSearch();
        }

        /// <summary>
        /// The boxes are emptied first so that OnSearch sends an empty room number and last name,
        /// which gives the unfiltered list.
        /// </summary>
        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            this.txtSearchBox.Text = "";
            this.txtSearchBoxLastName.Text = "";
            this.currentPage = 0;
            ClearSearchAndShowAllListingOnCurrentPage();

        }

        /// <summary>
        /// Compares the offset with the largest possible offset. With an extent of 1000 and a
        /// viewport of 400, reaching offset 600 loads the next page, provided currentPage is still
        /// below totalPage.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scr = GetVisualChild<ScrollViewer>(radgridview);
            var y = scr.VerticalOffset;
            var z = scr.ExtentHeight - scr.ViewportHeight;
            if (y == z)
            {
                if (currentPage < totalPage)
                {
                    OnSearch();
                }
            }
        }

        private void txtSearchBox_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }
    }
}

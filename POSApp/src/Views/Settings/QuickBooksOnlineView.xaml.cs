/*
 * Drives a QuickBooks Online settings screen: one button opens an authorization page in the system
 * browser, another syncs a chosen date range, and the history grid loads more pages as it is
 * scrolled to the bottom. The sync handler checks the dates and asks the server which transactions
 * fall in the range after the last synced order. It stops early when there are none; otherwise it
 * posts a sync request and refreshes the view model's history and last-sync details. The view
 * model's IsBusy flag is set on entry and cleared on every exit path, including the catch block.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using log4net;
using POSApp.Models;
using POSApp.App_Code;
using POSApp.ViewModels;
using RestSharp;


namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for QuickBooksOnlineView.xaml
    /// </summary>
    [Export]
    public partial class QuickBooksOnlineView : UserControl
    {
        [Import]
        public QuickBooksOnlineViewModel viewModel
        {
            get
            {
                return this.DataContext as QuickBooksOnlineViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        private DateTime fromdate;
        private DateTime synctodate;
        private DateTime todatestoredprocedure;
        private static readonly ILog logger = LogManager.GetLogger(typeof(SyncWithQuickBooksView));
        bool syncsuccess;
        /// <summary>
        /// Local page counter that moves with the scroll handler; the view model's CurrentPage and
        /// TotalPages decide when a page is actually loaded.
        /// </summary>
        int currentpage;
        int totalpages = 1;

        public QuickBooksOnlineView()
        {
            // The view model is created before InitializeComponent, so the DataContext is already
            // set when the XAML bindings are built.
            viewModel = new QuickBooksOnlineViewModel();
            InitializeComponent();
            // Both pickers start at today, so a sync with unchanged dates covers only the current
            // day.
            FromDateTime.SelectedDate = DateTime.Today;
            ToDatetime.SelectedDate = DateTime.Today;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The club ID of the selected course is appended to the URL path; club 42, for
            // example, opens the path ending quickbooks/index/42.
            long clubID = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            System.Diagnostics.Process.Start(Config.RestConfig.FenvoriaProjectURL + "quickbooks/index/"+clubID); // To open in a system browser 
            // Runs right after the browser is launched, without waiting for the user to finish
            // authorizing.
            viewModel.OnAuthorizationStatus();
        }
        private async void ButtonSyncWithQuickbooks_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                viewModel.IsBusy = true;
                // The short await lets the dispatcher render the busy indicator before the
                // synchronous server calls below hold the UI thread.
                await System.Threading.Tasks.Task.Delay(50);

                // Refreshed first so QuickBooksSyncDetailObject holds the latest last-synced order
                // ID read below.
                viewModel.GetLastSyncDetails();

                if (FromDateTime.SelectedDate == null || ToDatetime.SelectedDate == null)
                {
                    MessageBox.Show("Please select date", "Fairway POS QuickBooks Sync");
                    viewModel.IsBusy = false;
                    return;
                }
                else if (FromDateTime.SelectedDate > ToDatetime.SelectedDate)
                {
                    MessageBox.Show("From date should be less than to date", "Fairway POS QuickBooks Sync");
                    viewModel.IsBusy = false;
                    return;
                }

                // Starts at 0 for a first sync; a stored detail replaces it, and its value may
                // itself be null.
                long? LastSyncOrderId = new long?(0);
                if (viewModel.QuickBooksSyncDetailObject != null)
                {
                    LastSyncOrderId = viewModel.QuickBooksSyncDetailObject.LastSyncOrderId;
                }

                fromdate = Convert.ToDateTime(FromDateTime.SelectedDate);
                synctodate = Convert.ToDateTime(ToDatetime.SelectedDate);
                // The query end is stretched to the last tick of the chosen day, so a To date at
                // midnight becomes 23:59:59.9999999 of that day and includes its orders. The sync
                // request below still receives the plain midnight date.
                todatestoredprocedure = Convert.ToDateTime(ToDatetime.SelectedDate).AddDays(1).AddTicks(-1);

                int records = 0;
                var responseBatch = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.BatchRootObject>(GlobalClass.GetQBOnlineTransactions(fromdate, todatestoredprocedure, LastSyncOrderId));
                // A null response, a status other than 1, or a missing batch list leaves records
                // at 0 and is handled the same as an empty range.
                if (responseBatch != null && responseBatch.Status == 1 && responseBatch.Record != null && responseBatch.Record.Batch != null)
                {
                    records = responseBatch.Record.Batch.Count;
                    logger.Info("Received " + responseBatch.Record.Batch.Count.ToString() + " records from API for batch sync.");
                }
                if (records == 0)
                {
                    MessageBox.Show("No Entries to be Synced with QuickBooks", "Sync With QuickBooks", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    ButtonSyncWithQuickbooks.Dispatcher.Invoke(() => { ButtonSyncWithQuickbooks.IsEnabled = true; });
                    viewModel.IsBusy = false;
                    return;
                }

                // QBTypes is sent as the enum member's name text. The range and last synced order
                // ID match the ones used for the count query above.
                var syncResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.QuickBooksSyncDetailsRootObject>(GlobalClass.SyncWithQBOnline(new QuickBooksSyncDetails
                {
                    ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    SyncFromDateTime = fromdate,
                    SyncToDateTime = synctodate,
                    LastSyncOrderId = LastSyncOrderId,
                    QBTypes = Convert.ToString(Common.QBTypes.QuickBookOnline)
                }));
                // Status 1 means success; any other status shows the server's message as an error.
                if (syncResponse.Status == 1)
                {
                    labelprogressbartext.Dispatcher.Invoke(() => { labelprogressbartext.Content = "Sync complete."; });
                    MessageBox.Show(syncResponse.Message, "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    MessageBox.Show(syncResponse.Message, "Sync With QuickBooks", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                viewModel.IsBusy = false;
                // Reloads the history grid and last-sync details so they include the sync that
                // just ran.
                viewModel.GetSyncHistory();
                viewModel.GetLastSyncDetails();

            }
            catch (Exception)
            {
                // Any exception raised above, including one from deserializing a response, ends
                // here with a generic message and the busy flag reset.
                MessageBox.Show("An error occurred, please try again later.", "Sync With QuickBooks", MessageBoxButton.OK, MessageBoxImage.Error);
                viewModel.IsBusy = false;
            }
        }
        private void gvSyncWithQuickbooks_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The first ScrollViewer inside the grid's visual tree is looked up again on every
            // scroll event.
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(gvSyncWithQuickbooks);
            double verticalOffset = scrollViewer.VerticalOffset;
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
            // A negative maximum means the content fits without scrolling, and an exact bottom
            // offset also counts. For example, extent 1000 and viewport 400 give a maximum of 600,
            // so offset 600 loads the next page while pages remain.
            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage++;
                }
            }
            else if (verticalOffset == 0)
            {
                if (viewModel.CurrentPage > 1)
                {
                    // At the top only the local counter is decremented; no earlier page is
                    // reloaded.
                    currentpage--;
                }
            }
        }
        /// <summary>
        /// Depth-first search: each child is tested, and if it is not a T, its own subtree is
        /// searched before moving to the next sibling. It returns the first match, or null when
        /// none is found.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = default(T);
            int numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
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
    }
}

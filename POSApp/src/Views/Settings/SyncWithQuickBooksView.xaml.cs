/*
 * Runs the desktop accounting sync screen: it opens the QuickBooks desktop connection, loads sync
 * history and import details into a JournalEntrySetupViewModel, and lets the user post journal
 * entries for a date range. The sync button checks the dates and the connection, stores the range
 * in fields, then starts a worker thread. That thread reads the range, counts pending batches, and
 * posts them day by day through SyncItemBatchTransactions, which reports back through the
 * syncsuccess field. Only when that flag is set does the worker post and then update a sync-detail
 * record. UI controls are touched from worker threads only through Dispatcher.Invoke, and IsBusy
 * is raised and cleared around the work.
 */
using POSApp.ViewModels.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using POSApp.Models;
using POSApp.App_Code;
using Newtonsoft.Json;
using Telerik.Windows.Controls;
using POSApp.Common;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for SyncWithQuickBooksView.xaml
    /// </summary>

    /// <summary>
    /// export calss for Sync with Quickbooks view
    /// </summary>

    [Export]
    public partial class SyncWithQuickBooksView : UserControl
    {
        #region properties
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SyncWithQuickBooksView));
        private int totalpages = 1;
        /// <summary>
        /// The click handler sets these three dates before it starts the worker thread, and the
        /// worker and SyncItemBatchTransactions read them; fromdate and synctodate are midnight
        /// values, while todatestoredprocedure is the last tick of the chosen end day.
        /// </summary>
        private DateTime fromdate;
        private DateTime todatestoredprocedure;
        private DateTime synctodate;
        /// <summary>
        /// Set by SyncItemBatchTransactions and read by SyncDataWithQuickBooks afterwards, so the
        /// two must run in that order on the same thread.
        /// </summary>
        private bool syncsuccess;

        public POSApp.ViewModels.Settings.JournalEntrySetupViewModel objJournalEntryViewModel
        {
            get; set;
        }
        private int currentpage;
        #endregion

        #region constructor
        /// <summary>
        /// constructor of the class
        /// </summary>
        public SyncWithQuickBooksView()
        {
            // The view model is made and set as DataContext before InitializeComponent, so
            // bindings in the markup resolve against it as soon as they are created.
            objJournalEntryViewModel = new JournalEntrySetupViewModel();
            this.DataContext = objJournalEntryViewModel;
            InitializeComponent();
            FromDateTime.SelectedDate = DateTime.Today;
            Todatetime.SelectedDate = DateTime.Today;
            // A failed connection only shows a message; construction goes on and history still
            // loads, and the sync and import handlers try to connect again later.
            bool connected = GlobalClass.OpenQuickBooksDesktopConnection();
            if (!connected)
            {
                MessageBox.Show("Failed to establish connection with Quickbooks.", "Fairway Suite QuickBooks Connection", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // The view model receives the DatePicker controls themselves, not their dates, so it
            // reads whatever the user has picked at the moment it uses them.
            objJournalEntryViewModel.FromDate = FromDateTime;
            objJournalEntryViewModel.ToDate = Todatetime;
            objJournalEntryViewModel.GetSyncHistoryDesktopCommand.Execute(objJournalEntryViewModel.GetSyncHistoryDesktopCommand);
            objJournalEntryViewModel.GetImportDetails();
        }

        #endregion

        #region event handlers

        /// <summary>
        /// event handler to close quickbooks connection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDisconnectWithQuickbooks_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no connection is open; the prompt defaults to No, so closing
            // needs an explicit Yes.
            if (GlobalClass.connectionOpen)
            {
                var disconnectresult = MessageBox.Show("Are you sure you want to Closed QuickBook Connection?", "Closed Connection", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                if (disconnectresult == MessageBoxResult.Yes)
                {
                    GlobalClass.CloseQuickBooksConnection();
                    logger.Info("Quickbooks connection closed.");
                    MessageBox.Show("Quickbooks connection closed.", "Fairway Suite QuickBooks Connection", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// event handler for Sync database with quickbooks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSyncWithQuickbooks_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Refreshes QuickBooksSyncDetailObject first, because the worker and
                // SyncItemBatchTransactions take LastSyncOrderId from it as the point to resume
                // from.
                objJournalEntryViewModel.GetLastSyncDetails();

                if (FromDateTime.SelectedDate == null || Todatetime.SelectedDate == null)
                {
                    MessageBox.Show("Please select date", "Fairway Suite QuickBooks Sync");
                    return;
                }

                if (FromDateTime.SelectedDate > Todatetime.SelectedDate)
                {
                    MessageBox.Show("From date should be less than to date", "Fairway Suite QuickBooks Sync");
                    return;
                }

                // Reuses an open connection and tries to open one only when none is open; the sync
                // stops here if both fail.
                if (!(GlobalClass.connectionOpen || GlobalClass.OpenQuickBooksDesktopConnection()))
                {
                    logger.Error("Couldn't establish QuickBooks connection.");
                    MessageBox.Show("Couldn't establish QuickBooks connection, please check if QuickBooks desktop is running on same system.", "Fairway Suite QuickBooks Connection", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                logger.Info("Sync event started ButtonSyncWithQuickbooks_Click.");
                // Disabled so a second sync can't start while one is running; the worker enables
                // it again when it finishes, finds nothing to sync or fails.
                ButtonSyncWithQuickbooks.IsEnabled = false;

                CultureInfo info = new CultureInfo("en-US");
                Thread.CurrentThread.CurrentCulture = info;
                Thread.CurrentThread.CurrentUICulture = info;

                fromdate = Convert.ToDateTime(FromDateTime.SelectedDate);
                // Example: a To date of 5 March becomes 5 March 23:59:59.9999999, so the whole end
                // day is fetched, while synctodate keeps 5 March 00:00 for the sync record.
                todatestoredprocedure = Convert.ToDateTime(Todatetime.SelectedDate).AddDays(1).AddTicks(-1);
                synctodate = Convert.ToDateTime(Todatetime.SelectedDate);

                // The sync runs on a plain thread so the UI stays responsive; it reads the date
                // fields set above rather than taking arguments.
                Thread tx = new Thread(SyncDataWithQuickBooks);
                tx.Start();
            }
            catch (Exception ex)
            {
                logger.Error("Error in ButtonSyncWithQuickbooks_Click " + ex.Message, ex);
            }
        }

        /// <summary>
        /// method for sync data with quickbooks
        /// </summary>
        private void SyncDataWithQuickBooks()
        {
            try
            {
                objJournalEntryViewModel.IsBusy = true;
                // These start at 1; the two progress values are passed by ref into
                // SyncItemBatchTransactions, where they become its starting progress and its step.
                int itembatchsyncstageprogressbarincrement = 1;
                int overallprogressbarincrement = 1;
                int totaltransanctions = 1;
                int BatchSyncCount = 0;
                int ItemBatchSyncCount = 0;
                long? lastsyncedorder = 0;

                if (null != objJournalEntryViewModel.QuickBooksSyncDetailObject)
                {
                    // Without an earlier sync record the resume point stays 0.
                    lastsyncedorder = objJournalEntryViewModel.QuickBooksSyncDetailObject.LastSyncOrderId;
                }

                CultureInfo info = new CultureInfo("en-US");
                Thread.CurrentThread.CurrentCulture = info;
                Thread.CurrentThread.CurrentUICulture = info;

                // Both lists are fetched for the whole range only to count the pending work; the
                // per-day loop in SyncItemBatchTransactions fetches them again.
                var rootObjectBatchSync = JsonConvert.DeserializeObject<BatchRootObject>(GlobalClass.GetBatchSync(fromdate, todatestoredprocedure, lastsyncedorder));
                var rootObjectBatchItemSync = JsonConvert.DeserializeObject<ItemRootObject>(GlobalClass.GetBatchSyncItems(fromdate, todatestoredprocedure, lastsyncedorder));

                if ((null != rootObjectBatchSync) && (rootObjectBatchSync.Status == 1) && (null != rootObjectBatchSync.Record) && (null != rootObjectBatchSync.Record.Batch))
                {
                    BatchSyncCount = rootObjectBatchSync.Record.Batch.Count;
                    if (BatchSyncCount > 0)
                    {
                        // The resume point moves to the last batch's LastSyncOrderId; a non-empty
                        // item list below overrides it, and this value is what gets saved after a
                        // successful sync.
                        lastsyncedorder = rootObjectBatchSync.Record.Batch.LastOrDefault().LastSyncOrderId;
                    }
                    logger.Info("Received " + rootObjectBatchSync.Record.Batch.Count.ToString() + " records from API for batch sync.");
                }
                if ((null != rootObjectBatchItemSync) && (rootObjectBatchItemSync.Status == 1) && (null != rootObjectBatchItemSync.Record) && (null != rootObjectBatchItemSync.Record.Batch))
                {
                    ItemBatchSyncCount = rootObjectBatchItemSync.Record.Batch.Count;
                    if (ItemBatchSyncCount > 0)
                    {
                        lastsyncedorder = rootObjectBatchItemSync.Record.Batch.LastOrDefault().LastSyncOrderId;
                    }
                    logger.Info("Received " + rootObjectBatchItemSync.Record.Batch.Count.ToString() + " records from API for item batch sync.");
                }

                totaltransanctions = BatchSyncCount + ItemBatchSyncCount;

                if (totaltransanctions > 100)
                {
                    // Integer division happens before the cast, so 250 transactions give 250 / 100
                    // = 2 and Ceiling leaves 2: progress goes up by one after every two steps.
                    itembatchsyncstageprogressbarincrement = Convert.ToInt32(Math.Ceiling((double)(totaltransanctions / 100)));
                }
                else if (totaltransanctions == 0)
                {
                    // With nothing pending, the user is told, the button is enabled again and the
                    // method leaves before any sync record is written.
                    MessageBox.Show("No Entries to be Synced with QuickBooks", "Sync With QuickBooks", MessageBoxButton.OK, MessageBoxImage.Information);
                    ButtonSyncWithQuickbooks.Dispatcher.Invoke(() => { ButtonSyncWithQuickbooks.IsEnabled = true; });
                    objJournalEntryViewModel.IsBusy = false;
                    return;
                }
                else
                {
                    // Example: 40 transactions give 100 / 40 = 2 in integer math; the zero check
                    // can't be hit here because zero returns in the branch above.
                    itembatchsyncstageprogressbarincrement = Convert.ToInt32(Math.Ceiling((double)(100 / (totaltransanctions == 0 ? 1 : totaltransanctions))));
                }

                logger.Info("Item transaction sync started.");
                // The arguments are crossed with the parameter names: overallprogressbarincrement
                // (1) arrives as currentprogress and the computed step arrives as
                // overallprogressbarincrement.
                SyncItemBatchTransactions(ref overallprogressbarincrement, ref itembatchsyncstageprogressbarincrement);

                if (syncsuccess)
                {
                    // Creates the sync record for the range first; the ID returned here is copied
                    // into the update sent by PutSyncDetails below.
                    string result = GlobalClass.PostSyncDetails(new QuickBooksSyncDetails
                    {
                        ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        SyncFromDateTime = fromdate,
                        SyncToDateTime = synctodate,
                        SyncDoneByUserID = GlobalClass.LoggedInUserID,
                        QBTypes = Convert.ToString(QBTypes.QuickBookDesktop)
                    });

                    var rootresult = JsonConvert.DeserializeObject<QuickBooksSyncDetailsRootObject>(result);
                    if (null != rootresult && rootresult.Status == 1)
                    {
                        logger.Info("Start Sync details posted successfully.");
                        logger.Info("Start Response Received : " + result);
                    }
                    else if (null != rootresult && rootresult.Status == 2)
                    {
                        // Status 2 shows a message, but the update below is still sent, without an
                        // ID because none is read from this response unless present.
                        MessageBox.Show("Sync for this day completed", "Success", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        logger.Error("Start Sync details could not be posted.");
                        logger.Error("Start Response Received : " + result);
                    }

                    var qbupdate = new QuickBooksSyncDetails();
                    qbupdate.ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    qbupdate.SyncFromDateTime = fromdate;
                    qbupdate.SyncToDateTime = synctodate;
                    qbupdate.IsSuccess = true;
                    // Saves the resume point found while counting, so the next sync asks the API
                    // for orders after it.
                    qbupdate.LastSyncOrderId = lastsyncedorder;
                    qbupdate.SyncDoneByUserID = GlobalClass.LoggedInUserID;

                    if (null != rootresult)
                    {
                        if (null != rootresult.Record)
                        {
                            if (null != rootresult.Record.QuickBooksSyncDetails)
                            {
                                qbupdate.ID = rootresult.Record.QuickBooksSyncDetails.ID;
                            }
                        }
                    }

                    string completionresult = GlobalClass.PutSyncDetails(qbupdate);
                    var completionrootresult = JsonConvert.DeserializeObject<QuickBooksSyncDetailsRootObject>(completionresult);
                    if (completionrootresult.Status == 1)
                    {
                        MessageBox.Show("QuickBook Sync Successfully", "Success", MessageBoxButton.OK, MessageBoxImage.Information);
                        logger.Info("Completion Sync details posted successfully.");
                        logger.Info("Completion Response Received : " + completionresult);
                    }
                    else
                    {
                        logger.Error("Completion Sync details could not be posted.");
                        logger.Error("Completion Response Received : " + completionresult);
                    }
                }

                // The sync record is refreshed on this worker thread, and the history reload runs
                // on its own thread before the button is enabled again.
                objJournalEntryViewModel.GetLastSyncDetails();
                Thread thread1 = new Thread(LoadHistory);
                thread1.Start();
                ButtonSyncWithQuickbooks.Dispatcher.Invoke(() => { ButtonSyncWithQuickbooks.IsEnabled = true; });
                objJournalEntryViewModel.IsBusy = false;
            }
            catch (Exception e)
            {
                // Any failure, including one from posting or updating the sync record, ends here;
                // the button is enabled and the busy flag cleared as on success.
                logger.Error("Error in SyncDataWithQuickBooks " + e.Message, e);
                ButtonSyncWithQuickbooks.Dispatcher.Invoke(() => { ButtonSyncWithQuickbooks.IsEnabled = true; });
                objJournalEntryViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// method for load history
        /// </summary>
        private void LoadHistory()
        {
            objJournalEntryViewModel.GetSyncHistory();
        }

        /// <summary>
        /// method for sync item batch transactions
        /// </summary>
        /// <param name="currentprogress"></param>
        /// <param name="overallprogressbarincrement"></param>
        private void SyncItemBatchTransactions(ref int currentprogress, ref int overallprogressbarincrement)
        {
            try
            {
                // Cleared first, so the caller sees false when no day returns valid data or an
                // exception is thrown.
                syncsuccess = false;

                int itembatchsyncprogress = currentprogress;
                int itembatchsyncoverallprogress = currentprogress;
                // First point at which the shown percentage goes up: the starting progress plus
                // the step, e.g. 1 + 2 = 3.
                int itembatchsyncstagesuccessprogressbarincrement = itembatchsyncprogress + overallprogressbarincrement;
                long? lastsyncedorder = 0;

                if (null != objJournalEntryViewModel.QuickBooksSyncDetailObject)
                {
                    lastsyncedorder = objJournalEntryViewModel.QuickBooksSyncDetailObject.LastSyncOrderId;
                }

                List<DateTime> listofdates = new List<DateTime>();

                // Starting at midnight of fromdate and stopping past the last tick of the end day
                // gives one entry per calendar day, e.g. 1 to 5 March gives five dates.
                for (DateTime date = fromdate; date <= this.todatestoredprocedure; date = date.AddDays(1))
                {
                    listofdates.Add(date);
                }

                InsertJournalEntryQuickBooks insertjournalentry = new InsertJournalEntryQuickBooks();
                // A club on Synergy accounting posts its journal entries to the JCM ledger instead.
                bool postToJcm = !string.IsNullOrEmpty(ApplicationData.Instance.Settings.EnableSynergyAccounting) && Convert.ToBoolean(ApplicationData.Instance.Settings.EnableSynergyAccounting);
                // Both posting objects are built once and reused for every day; postToJcm decides
                // which one each day uses.
                InsertJournalEntryJcm insertjournalentryjcm = new InsertJournalEntryJcm();
                foreach (DateTime date in listofdates)
                {
                    ProgressBarCurrentTask.Dispatcher.Invoke(() => { ProgressBarCurrentTask.Value = itembatchsyncprogress; });
                    labelprogressbartext.Dispatcher.Invoke(() => { labelprogressbartext.Content = itembatchsyncprogress.ToString() + "% sync complete."; });

                    DateTime fromprocdate = date;
                    // Each day is fetched on its own, from midnight to its last tick, with the
                    // same resume point for every day.
                    DateTime todateproc = date.AddDays(1).AddTicks(-1);

                    var rootobjectitembatch = JsonConvert.DeserializeObject<ItemRootObject>(GlobalClass.GetBatchSyncItems(fromprocdate, todateproc, lastsyncedorder));
                    var rootobjectbatch = JsonConvert.DeserializeObject<BatchRootObject>(GlobalClass.GetBatchSync(fromprocdate, todateproc, lastsyncedorder));

                    // A day is posted only when both responses are valid; if either is not,
                    // syncsuccess keeps its value from the previous day.
                    if ((null != rootobjectitembatch) && (null != rootobjectbatch) && (rootobjectitembatch.Status == 1) && (rootobjectbatch.Status == 1) && (null != rootobjectitembatch.Record) && (null != rootobjectbatch.Record) && (null != rootobjectitembatch.Record.Batch) && (null != rootobjectbatch.Record.Batch))
                    {
                        if ((rootobjectitembatch.Record.Batch.Count > 0) || (rootobjectbatch.Record.Batch.Count > 0))
                        {
                            // On the JCM path the task's Result is awaited by blocking, and a
                            // non-null result counts as success; the other path returns a bool
                            // directly.
                            syncsuccess = postToJcm
                                ? insertjournalentryjcm.DoJournalEntryAdd(rootobjectbatch.Record.Batch, rootobjectitembatch.Record.Batch).Result != null
                                : insertjournalentry.DoJournalEntryAdd(rootobjectbatch.Record.Batch, rootobjectitembatch.Record.Batch);
                            if (!syncsuccess)
                            {
                                logger.Error("Sync failed for date: " + date.ToString());
                                // The first failed day stops the loop, so later days are not
                                // posted and syncsuccess stays false.
                                break;
                            }
                        }
                        else
                        {
                            logger.Error("No Records to Sync for date: " + date.ToString());
                            // A day with no records counts as success, so a range that is empty on
                            // every day still leads to the sync record being written.
                            syncsuccess = true;
                        }
                    }

                    itembatchsyncoverallprogress++;

                    // The percentage goes up by one each time the day counter reaches the
                    // threshold, and the threshold then moves by the step: with a start of 1 and a
                    // step of 2 it goes up on the second and fourth day.
                    if (itembatchsyncoverallprogress == itembatchsyncstagesuccessprogressbarincrement)
                    {
                        itembatchsyncprogress++;
                        itembatchsyncstagesuccessprogressbarincrement += overallprogressbarincrement;
                    }

                    if (itembatchsyncprogress > 100)
                    {
                        // Keeps the value from passing 100 before the final update, which sets the
                        // bar to 100.
                        itembatchsyncprogress = 99;
                    }
                }
                // The final percentage is written back through the ref parameter to the caller's
                // variable.
                currentprogress = itembatchsyncprogress;

                ProgressBarCurrentTask.Dispatcher.Invoke(() => { ProgressBarCurrentTask.Value = 100; });
                labelprogressbartext.Dispatcher.Invoke(() => { labelprogressbartext.Content = "Sync complete."; });
            }
            catch (Exception e)
            {
                logger.Error("Error in SyncItemBatchTransactions" + e.Message, e);
                // An exception counts as a failed sync, so the caller writes no sync record.
                syncsuccess = false;
            }
        }

        /// <summary>
        /// event handler for scdroll changed 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gvSyncWithQuickbooks_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = GetVisualChild<ScrollViewer>(gvSyncWithQuickbooks);
            double verticaloffset = scrollViewer.VerticalOffset;
            // A negative maximum means the content is shorter than the viewport, which is treated
            // the same as being scrolled to the bottom.
            double maxscrollheight = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
            if (maxscrollheight < 0.0 || verticaloffset == maxscrollheight)
            {
                if (objJournalEntryViewModel.CurrentPage < objJournalEntryViewModel.TotalPages)
                {
                    // The next page is loaded only while the view model reports more pages, so
                    // scrolling further at the end loads nothing.
                    objJournalEntryViewModel.GetNextPage();
                    currentpage++;
                }
            }
            else
            {
                // Scrolling back to the top loads nothing; it only lowers the local page counter.
                if (verticaloffset == 0.0 && objJournalEntryViewModel.CurrentPage > 1)
                {
                    currentpage--;
                }
            }

        }

        /// <summary>
        /// sub method for scroll viewer
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);

            // Depth-first search: each child is tested, then its subtree, and the first match
            // found is returned; it returns null when no element of type T exists.
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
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
        /// event handler for import button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ImportButton_click(object sender, RoutedEventArgs e)
        {
            try
            {
                objJournalEntryViewModel.IsBusy = true;

                // Uses the open connection or tries to open one; on failure the busy flag is
                // cleared here because the method returns before the try body ends.
                if (!(GlobalClass.connectionOpen || GlobalClass.OpenQuickBooksDesktopConnection()))
                {
                    logger.Error("Couldn't establish QuickBooks connection.");
                    MessageBox.Show("Couldn't establish QuickBooks connection, please check if QuickBooks desktop is running on same system.", "Fairway Suite QuickBooks Connection", MessageBoxButton.OK, MessageBoxImage.Error);
                    objJournalEntryViewModel.IsBusy = false;
                    return;
                }

                // The queries run in this order on a pool thread; awaiting them lets the following
                // line run back on the UI thread after the task completes.
                await Task.Factory.StartNew(() =>
                {
                    GetAccountsQuickBooks gaqb = new GetAccountsQuickBooks();
                    gaqb.DoAccountQuery();

                    GetClassQuickBooks getclassdata = new GetClassQuickBooks();
                    getclassdata.DoClassQuery();

                    GetVendorsQuickBooks gvqb = new GetVendorsQuickBooks();
                    gvqb.DoVendorQuery();

                    // Import details are reloaded after all three queries so the screen reflects
                    // what they stored.
                    objJournalEntryViewModel.GetImportDetails();
                });
                // Not reached when the import throws; the catch clears the busy flag then.
                objJournalEntryViewModel.IsBusy = false;
            }
            catch (Exception err)
            {
                logger.Error("Error in Get Import Details" + err.Message, err);
                objJournalEntryViewModel.IsBusy = false;
            }
        }

        #endregion
    }
}

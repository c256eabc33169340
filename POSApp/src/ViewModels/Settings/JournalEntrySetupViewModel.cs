/*
 * Pages through the club's journal entry setups and through the QuickBooks sync history, and
 * fetches the last sync and the import details, all for the selected course's club. Both paged
 * lists share CurrentPage, TotalPages and PageSize, so starting one resets the paging of the
 * other. Every server reply goes through Read, which clears IsBusy, logs out on a 401, shows the
 * error for any other non-OK status and otherwise deserializes the JSON. Callers stop when Read
 * returns null, and collection changes and reloads are queued on the UI dispatcher. The syncType
 * field, set by the two history commands, decides whether later history pages and the last sync
 * call ask for online or desktop syncs.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.App_Code;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Backs the journal entry setup screen and the QuickBooks sync screens: the club's journal
    /// entry setups page by page (added, edited, deleted and defaulted through JournalEntry), the QuickBooks sync history (online or desktop, optionally between
    /// the dates picked in FromDate and ToDate), the last sync record and the import details.
    /// </summary>
    [Export(typeof(JournalEntrySetupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class JournalEntrySetupViewModel : ViewModelBase
    {
        /// <summary>
        /// Rows requested per page in both paged lists; the last sync request asks for a single row
        /// instead.
        /// </summary>
        private const int PageSize = 20;
        /// <summary>
        /// Starts as QuickBooks Online. Only the two history commands change it, and every later
        /// history page and GetLastSyncDetails read it.
        /// </summary>
        private QBTypes syncType = QBTypes.QuickBookOnline;

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand GetSyncHistoryCommand { get; set; }
        public ICommand GetSyncHistoryDesktopCommand { get; set; }
        public ICommand SaveDefaultCommand { get; set; }
        public ICommand AddJournalEntryCommand { get; set; }
        public ICommand EditJournalEntryCommand { get; set; }
        public ICommand DeleteJournalEntryCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }

        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// 1-based, and shared by the journal entry list and the sync history.
        /// </summary>
        public int CurrentPage
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Taken from the latest reply of whichever list loaded most recently;
        /// NextPageCommandHandler compares against it.
        /// </summary>
        public int TotalPages
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<POSApp.Models.JournalEntry.JournalEntryList> JournalEntries
        {
            get { return GetPropertyValue<ObservableCollection<POSApp.Models.JournalEntry.JournalEntryList>>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// The entity types a setup is saved under (see AddJournalEntryViewModel); the list is
        /// filtered by the chosen one and the search text.
        /// </summary>
        public List<string> EntityTypes { get; } = new List<string> { "TransactionType", "SubDepartment" };
        /// <summary>
        /// Passed to the request as is; ClearSearchCommand sets it back to null and empties
        /// SearchText.
        /// </summary>
        public string SelectedEntityType
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public string SearchText
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<QuickBooksSyncDetails> QuickBooksSyncDetailsList
        {
            get { return GetPropertyValue<ObservableCollection<QuickBooksSyncDetails>>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// The sync shown as the last one. After a history page it is the loaded row with the
        /// latest SyncToDateTime; GetLastSyncDetails also writes it.
        /// </summary>
        public QuickBooksSyncDetails QuickBooksSyncDetailObject
        {
            get { return GetPropertyValue<QuickBooksSyncDetails>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Holds the raw JSON body of the import details reply, not a deserialized object.
        /// </summary>
        public string ImportDetails
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// The date pickers of the sync screens; their dates are read when history is requested.
        /// </summary>
        public DatePicker FromDate { get; set; }
        public DatePicker ToDate { get; set; }
        public DatePicker ResetSyncDate { get; set; }

        public JournalEntrySetupViewModel()
        {
            // Pages are 1-based, so the first load requests page 1.
            CurrentPage = 1;
            JournalEntries = new ObservableCollection<POSApp.Models.JournalEntry.JournalEntryList>();
            QuickBooksSyncDetailsList = new ObservableCollection<QuickBooksSyncDetails>();
            ViewLoadedCommand = new DelegateCommand(LoadJournalEntries);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            // Each history command sets syncType before loading, so later pages and
            // GetLastSyncDetails request the same type.
            GetSyncHistoryCommand = new DelegateCommand(() => { syncType = QBTypes.QuickBookOnline; GetSyncHistory(); });
            GetSyncHistoryDesktopCommand = new DelegateCommand(() => { syncType = QBTypes.QuickBookDesktop; GetSyncHistory(); });
            SaveDefaultCommand = new DelegateCommand(SaveDefaultJournalEntry);
            AddJournalEntryCommand = new DelegateCommand(() => OpenJournalEntryPopup(null, "Add"));
            // The grid passes its row as the command parameter; Add passes null so the dialog
            // starts empty.
            EditJournalEntryCommand = new DelegateCommand<POSApp.Models.JournalEntry.JournalEntryList>(row => OpenJournalEntryPopup(row, "Edit"));
            DeleteJournalEntryCommand = new DelegateCommand<POSApp.Models.JournalEntry.JournalEntryList>(DeleteJournalEntry);
            SearchCommand = new DelegateCommand(LoadJournalEntries);
            // Both filters are cleared before the reload, so page 1 is fetched without them.
            ClearSearchCommand = new DelegateCommand(() => { SearchText = string.Empty; SelectedEntityType = null; LoadJournalEntries(); });
        }

        /// <summary>
        /// Reloads the journal entries from the first page.
        /// </summary>
        public void LoadJournalEntries()
        {
            // Resetting to page 1 and replacing the collection drops rows from earlier pages and
            // filters; LoadNextJournalEntries then appends page 1.
            CurrentPage = 1;
            JournalEntries = new ObservableCollection<POSApp.Models.JournalEntry.JournalEntryList>();
            LoadNextJournalEntries();
        }

        /// <summary>
        /// Appends the journal entries of CurrentPage.
        /// </summary>
        public void LoadNextJournalEntries()
        {
            IsBusy = true;
            // The filter values are read when the request is built, so edits made while a page is
            // in flight apply only to the next load.
            POSApp.Models.JournalEntry.GetJournalEnrty(ApplicationData.Instance.SelectedCourse.Club.ClubId, SelectedEntityType, SearchText, PageSize, CurrentPage, xx =>
            {
                var response = Read<POSApp.Models.JournalEntry.JournalEntryBody>(xx);
                if (response == null)
                {
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // TotalPages is refreshed on every page, so a change in the filtered count
                    // takes effect at the next NextPageCommandHandler call.
                    TotalPages = response.TotalPages;
                    // A reply with no Record or no list adds nothing but still updates TotalPages.
                    foreach (var entry in response.Record?.JournalEntryList ?? new ObservableCollection<POSApp.Models.JournalEntry.JournalEntryList>())
                    {
                        JournalEntries.Add(entry);
                    }
                }));
            });
        }

        /// <summary>
        /// Opens the add/edit dialog; a saved entry reloads the list.
        /// </summary>
        private void OpenJournalEntryPopup(POSApp.Models.JournalEntry.JournalEntryList row, string mode)
        {
            var popup = new AddJournalEntryPopup(row, mode) { Owner = Application.Current.MainWindow };
            // The list reloads only when the dialog's view model raises AfterAddJournalEntry.
            popup.viewModel.AfterAddJournalEntry += (sender, e) => LoadJournalEntries();
            // ShowDialog blocks until the dialog closes, so the handler is attached before any
            // save inside it can run.
            popup.ShowDialog();
        }

        private void DeleteJournalEntry(POSApp.Models.JournalEntry.JournalEntryList row)
        {
            // Any answer other than Yes cancels without a server call.
            if (MessageBox.Show("Do you want to delete this journal entry?", "Journal Entry", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }
            // IsBusy is not raised here, but Read still clears it when the reply comes.
            POSApp.Models.JournalEntry.DeleteJournalEntry(row.ID, xx =>
            {
                if (Read<BaseResponseBody>(xx) != null)
                {
                    // A successful delete reloads from page 1 instead of removing the row in
                    // place.
                    Application.Current.Dispatcher.BeginInvoke(new Action(LoadJournalEntries));
                }
            });
        }

        /// <summary>
        /// Saves the club's default journal entry setup, then reloads the list.
        /// </summary>
        private void SaveDefaultJournalEntry()
        {
            IsBusy = true;
            // Only the club id and the logged-in user id are sent.
            POSApp.Models.JournalEntry.SaveDefaultJournalEntry(new { ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId, UserID = GlobalClass.LoggedInUserID }, xx =>
            {
                if (Read<BaseResponseBody>(xx) != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(LoadJournalEntries));
                }
            });
        }

        /// <summary>
        /// Moves to the next page of journal entries while there is one.
        /// </summary>
        public void NextPageCommandHandler()
        {
            // Example: with TotalPages 3 and CurrentPage 1, two calls load pages 2 and 3 and a
            // third does nothing; before any reply TotalPages is 0, so nothing loads.
            if (CurrentPage < TotalPages)
            {
                CurrentPage = CurrentPage + 1;
                LoadNextJournalEntries();
            }
        }

        /// <summary>
        /// Loads the first page of the successful syncs of the current type.
        /// </summary>
        public void GetSyncHistory()
        {
            // Starts the history from page 1 with an empty list, so rows of the other sync type or
            // of earlier dates don't mix in.
            CurrentPage = 1;
            QuickBooksSyncDetailsList = new ObservableCollection<QuickBooksSyncDetails>();
            LoadSyncHistoryPage();
        }

        /// <summary>
        /// Appends the next page of sync history.
        /// </summary>
        public void GetNextPage()
        {
            // Unlike NextPageCommandHandler, this increments unconditionally; the reply's page
            // number and TotalPages are applied in LoadSyncHistoryPage.
            CurrentPage++;
            LoadSyncHistoryPage();
        }

        private void LoadSyncHistoryPage()
        {
            IsBusy = true;
            // Only successful syncs are requested. QBTypes is the enum name of syncType, and a
            // null picker or one with no date sends a null bound.
            var body = new
            {
                ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                IsSuccess = true,
                QBTypes = Convert.ToString(syncType),
                PageIndex = CurrentPage,
                PageSize = PageSize,
                SyncFromDateTime = FromDate?.SelectedDate,
                SyncToDateTime = ToDate?.SelectedDate,
            };
            POSDataAccess.GetQuickBooksSyncDetails(body, xx =>
            {
                var response = Read<QuickBooksSyncDetailsRootObject>(xx);
                // A reply without Record is dropped like a failure, so the list and paging stay as
                // they were.
                if (response?.Record == null)
                {
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TotalPages = response.TotalPages;
                    // Example: with 4 total pages, a reply for page 2 sets CurrentPage to 2, while
                    // a reply claiming page 6 leaves CurrentPage as the request set it.
                    CurrentPage = response.Page <= TotalPages ? response.Page : CurrentPage;
                    foreach (var item in response.Record.Records ?? new List<QuickBooksSyncDetails>())
                    {
                        QuickBooksSyncDetailsList.Add(item);
                    }
                    // If no rows are loaded, the previous object is kept instead of becoming null.
                    QuickBooksSyncDetailObject = QuickBooksSyncDetailsList.OrderByDescending(s => s.SyncToDateTime).FirstOrDefault() ?? QuickBooksSyncDetailObject;
                }));
            });
        }

        /// <summary>
        /// Reads the last successful sync of the current type into QuickBooksSyncDetailObject.
        /// </summary>
        public void GetLastSyncDetails()
        {
            // Asks for one row of page 1 with no date range, and raises no busy flag.
            var body = new
            {
                ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                IsSuccess = true,
                QBTypes = Convert.ToString(syncType),
                PageIndex = 1,
                PageSize = 1,
            };
            POSDataAccess.GetQuickBooksSyncDetails(body, xx =>
            {
                var response = Read<QuickBooksSyncDetailsRootObject>(xx);
                if (response?.Record == null)
                {
                    return;
                }
                // The reply's dedicated QuickBooksSyncDetails field wins; otherwise the first row
                // of Records is used, and null if neither exists.
                QuickBooksSyncDetailObject = response.Record.QuickBooksSyncDetails ?? response.Record.Records?.FirstOrDefault();
            });
        }

        /// <summary>
        /// Loads what the last QuickBooks Online import brought in.
        /// </summary>
        public void GetImportDetails()
        {
            POSDataAccess.GetQBOnlineImportDetails(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                // Deserializes only to check the status; the raw body is what gets stored.
                if (Read<BaseResponseBody>(xx) == null)
                {
                    return;
                }
                ImportDetails = xx.Content;
            });
        }

        /// <summary>
        /// Clears the busy flag and returns the reply, or null after a logout or a failed call.
        /// </summary>
        private T Read<T>(IRestResponse xx) where T : class
        {
            // As in the other view models here, IsBusy drops before the status checks, so a failed
            // reply also stops the spinner.
            IsBusy = false;
            if (xx.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return null;
            }
            if (xx.StatusCode != HttpStatusCode.OK)
            {
                HandleUnprocessableResponseErrorMessage(true, xx);
                return null;
            }
            return JsonConvert.DeserializeObject<T>(xx.Content);
        }
    }
}

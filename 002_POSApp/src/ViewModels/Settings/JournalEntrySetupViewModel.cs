using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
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
    /// entries page by page, the QuickBooks sync history (online or desktop, optionally between
    /// the dates picked in FromDate and ToDate), the last sync record and the import details.
    /// </summary>
    [Export(typeof(JournalEntrySetupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class JournalEntrySetupViewModel : ViewModelBase
    {
        private const int PageSize = 20;
        private QBTypes syncType = QBTypes.QuickBookOnline;

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand GetSyncHistoryCommand { get; set; }
        public ICommand GetSyncHistoryDesktopCommand { get; set; }

        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        public int CurrentPage
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }
        public int TotalPages
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<JournalEntry> JournalEntries
        {
            get { return GetPropertyValue<ObservableCollection<JournalEntry>>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<QuickBooksSyncDetails> QuickBooksSyncDetailsList
        {
            get { return GetPropertyValue<ObservableCollection<QuickBooksSyncDetails>>(); }
            set { SetPropertyValue(value); }
        }
        public QuickBooksSyncDetails QuickBooksSyncDetailObject
        {
            get { return GetPropertyValue<QuickBooksSyncDetails>(); }
            set { SetPropertyValue(value); }
        }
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
            CurrentPage = 1;
            JournalEntries = new ObservableCollection<JournalEntry>();
            QuickBooksSyncDetailsList = new ObservableCollection<QuickBooksSyncDetails>();
            ViewLoadedCommand = new DelegateCommand(LoadJournalEntries);
            NextPageCommand = new DelegateCommand(NextPageCommandHandler);
            GetSyncHistoryCommand = new DelegateCommand(() => { syncType = QBTypes.QuickBookOnline; GetSyncHistory(); });
            GetSyncHistoryDesktopCommand = new DelegateCommand(() => { syncType = QBTypes.QuickBookDesktop; GetSyncHistory(); });
        }

        /// <summary>
        /// Reloads the journal entries from the first page.
        /// </summary>
        public void LoadJournalEntries()
        {
            CurrentPage = 1;
            JournalEntries = new ObservableCollection<JournalEntry>();
            LoadNextJournalEntries();
        }

        /// <summary>
        /// Appends the journal entries of CurrentPage.
        /// </summary>
        public void LoadNextJournalEntries()
        {
            IsBusy = true;
            POSDataAccess.GetJournalEntries(ApplicationData.Instance.SelectedCourse.Club.ClubId, CurrentPage, PageSize, xx =>
            {
                var response = Read<JournalEntryListResponse>(xx);
                if (response == null)
                {
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TotalPages = response.TotalPages;
                    foreach (var entry in response.Record ?? new List<JournalEntry>())
                    {
                        JournalEntries.Add(entry);
                    }
                }));
            });
        }

        /// <summary>
        /// Moves to the next page of journal entries while there is one.
        /// </summary>
        public void NextPageCommandHandler()
        {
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
            CurrentPage = 1;
            QuickBooksSyncDetailsList = new ObservableCollection<QuickBooksSyncDetails>();
            LoadSyncHistoryPage();
        }

        /// <summary>
        /// Appends the next page of sync history.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage++;
            LoadSyncHistoryPage();
        }

        private void LoadSyncHistoryPage()
        {
            IsBusy = true;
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
                if (response?.Record == null)
                {
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TotalPages = response.TotalPages;
                    CurrentPage = response.Page <= TotalPages ? response.Page : CurrentPage;
                    foreach (var item in response.Record.Records ?? new List<QuickBooksSyncDetails>())
                    {
                        QuickBooksSyncDetailsList.Add(item);
                    }
                    QuickBooksSyncDetailObject = QuickBooksSyncDetailsList.OrderByDescending(s => s.SyncToDateTime).FirstOrDefault() ?? QuickBooksSyncDetailObject;
                }));
            });
        }

        /// <summary>
        /// Reads the last successful sync of the current type into QuickBooksSyncDetailObject.
        /// </summary>
        public void GetLastSyncDetails()
        {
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

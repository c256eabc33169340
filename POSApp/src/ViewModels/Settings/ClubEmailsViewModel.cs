/*
 * Loads a club's communication emails from the server one page at a time and lets the user search,
 * add, edit and delete them. Every load builds a CommunicationsEmailRequestBody and sends it
 * through GetCommunicationsEmailRequest. Its callback parses the reply and, on the UI thread,
 * appends the records to CourseCommunicationsEmailList and copies the page number and page total
 * from the reply. A page-1 request nulls the list first so that it is rebuilt, while any other
 * page is appended. The currentPage field is state shared by all paging methods: callers set it,
 * GetNextPage reads it, and each reply overwrites it through CurrentPage. Add and edit open a
 * modal dialog and may reload page 1 afterwards, and delete asks for confirmation before calling
 * the server.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Shared export by MEF default, so the same instance and paging state are reused where it is
    /// imported.
    /// </summary>
    [Export(typeof(ClubEmailsViewModel))]
    public class ClubEmailsViewModel : ViewModelBase
    {
        /// <summary>
        /// One-based page number, also written directly without change notification before a
        /// first-page request.
        /// </summary>
        public int currentPage = 1;
        /// <summary>
        /// Rows per page, sent as PageSize on every request built in this class; it is a public
        /// field, so a new value takes effect on the next request.
        /// </summary>
        public int pageSize = 100;

        #region Fields
        /// <summary>
        /// Set false by full reloads and true when a search starts; GetNextPage decides between a
        /// search request and an unfiltered one by SearchText, not by this flag.
        /// </summary>
        private bool customerIsSearchMode;

        #endregion

        #region ImportingEvents
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Handed to each add or edit dialog this class opens.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #endregion

        #region Properties
        private bool isBusy;
        /// <summary>
        /// Set true before requests and cleared by the response callback on each branch except
        /// Unauthorized, which logs out instead.
        /// </summary>
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        private bool isDeleted;
        public bool IsDeleted
        {
            get => isDeleted;
            set
            {
                isDeleted = value;
                RaisePropertyChanged(nameof(IsDeleted));
            }
        }

        private string searchText = "";
        /// <summary>
        /// Read by GetNextPage to decide whether to send a SearchTerm; OnViewLoaded and OnClear
        /// reset it to empty.
        /// </summary>
        public string SearchText
        {
            get => searchText;
            set
            {
                searchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }

        /// <summary>
        /// Nullable to match the response; zero before the first load and after a new search.
        /// </summary>
        private int? totalPages = 0;
        public int? TotalPages
        {
            get { return totalPages; }
            set
            {
                totalPages = value;
                this.RaisePropertyChanged("TotalPages");
            }
        }

        /// <summary>
        /// Wraps the same currentPage field but raises change notification; the response callback
        /// writes through this property so the bound page display updates.
        /// </summary>
        public int CurrentPage
        {
            get { return currentPage; }
            set
            {
                currentPage = value;
                this.RaisePropertyChanged("CurrentPage");
            }
        }

        private bool customerShouldScrollToTop;
        /// <summary>
        /// Set true whenever page 1 is requested and never set back to false within this class.
        /// </summary>
        public bool CustomerShouldScrollToTop
        {
            get => customerShouldScrollToTop;
            set
            {
                customerShouldScrollToTop = value;
                RaisePropertyChanged(nameof(CustomerShouldScrollToTop));
            }
        }
        private int index;
        public int Index
        {
            get => index;
            set
            {
                index = value;
                RaisePropertyChanged(nameof(Index));
            }
        }
        private ObservableCollection<CommunicationsEmail> courseCommunicationsEmailList;
        /// <summary>
        /// Null between a page-1 request and its reply; the callback creates a fresh collection
        /// when it finds null and then appends to it.
        /// </summary>
        public ObservableCollection<CommunicationsEmail> CourseCommunicationsEmailList
        {
            get => courseCommunicationsEmailList;
            set
            {
                courseCommunicationsEmailList = value;
                RaisePropertyChanged(nameof(CourseCommunicationsEmailList));
            }
        }
        #endregion

        #region Commands
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddClubEmailCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearCommand { get; set; }
        public ICommand ViewEditCommand { get; set; }
        public ICommand SuspendRestoreCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand BulkImportCommand { get; set; }
        public ICommand BulkExportCommand { get; set; }
        #endregion

        [ImportingConstructor]
        public ClubEmailsViewModel()
        {
            InitCommand();
        }

        #region Implementation
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            AddClubEmailCommand = new DelegateCommand(OnAddClubEmail);
            SearchCommand = new DelegateCommand(OnSearch);
            ClearCommand = new DelegateCommand(OnClear);
            DeleteCommand = new DelegateCommand<object>(OnDelete);
            ViewEditCommand = new DelegateCommand<CommunicationsEmail>(OnViewEdit);
        }

        /// <summary>
        /// Resets to page 1 of the unfiltered list for the club's ClubId, clearing any search.
        /// </summary>
        public void OnViewLoaded()
        {
            IsBusy = true;
            SearchText = string.Empty;
            var communicationsEmailRequest = new CommunicationsEmailRequestBody();
            communicationsEmailRequest.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            communicationsEmailRequest.Page = 1;
            // Written without notification, but the reply later sets CurrentPage to the page the
            // server reports.
            currentPage = 1;
            communicationsEmailRequest.PageSize = pageSize;
            customerIsSearchMode = false;
            GetCommunicationsEmailRequest(communicationsEmailRequest);
        }

        /// <summary>
        /// Requests the page held in currentPage with the current search text; callers advance
        /// currentPage first. Page 1 clears the list so results are not appended to older ones.
        /// </summary>
        public void GetNextPage()
        {
            try
            {
                IsBusy = true;
                // The list is cleared here and again in GetCommunicationsEmailRequest for page 1;
                // the second reset gives the same behaviour to direct page-1 callers such as
                // OnViewLoaded and OnClear.
                if (currentPage == 1)
                {
                    CustomerShouldScrollToTop = true;
                    CourseCommunicationsEmailList = null;
                }
                // Example: a SearchText of only spaces counts as blank, so page 2 is requested
                // with no SearchTerm and returns unfiltered rows.
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    var communicationsEmailRequest = new CommunicationsEmailRequestBody();
                    // Uses the club's ClubId, as OnViewLoaded does.
                    communicationsEmailRequest.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    communicationsEmailRequest.PageSize = pageSize;
                    communicationsEmailRequest.Page = currentPage;
                    GetCommunicationsEmailRequest(communicationsEmailRequest);
                }
                else
                {
                    var communicationsEmailRequest = new CommunicationsEmailRequestBody();
                    communicationsEmailRequest.SearchTerm = SearchText;
                    communicationsEmailRequest.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    communicationsEmailRequest.PageSize = pageSize;
                    communicationsEmailRequest.Page = currentPage;
                    GetCommunicationsEmailRequest(communicationsEmailRequest);
                }
            }
            catch (Exception ex)
            {
                // Clears the busy flag set above so that the view is not left waiting after the
                // error is shown.
                IsBusy = false;
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Page 1 replaces the list and scrolls to top; later pages append, so the list grows as
        /// pages load (e.g. pages 1 and 2 at size 100 give 200 rows).
        /// </summary>
        private void GetCommunicationsEmailRequest(CommunicationsEmailRequestBody communicationsEmailRequest)
        {
            if (communicationsEmailRequest.Page == 1)
            {
                CustomerShouldScrollToTop = true;
                CourseCommunicationsEmailList = null;
            }
            // The list update is marshalled to the dispatcher, but IsBusy in the other branches is
            // set directly from the callback.
            POSDataAccess.GetCommunicationsEmailRequestObject(communicationsEmailRequest, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<CommunicationsEmailListResponse>(xx.Content);
                    // When the status is not success or Record is null, IsBusy is reset here;
                    // non-OK HTTP statuses reset it below.
                    if (response.Status == 1)
                    {
                        if (response.Record != null)
                        {
                            // Not awaited; the callback returns before the list is updated.
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                if (CourseCommunicationsEmailList == null)
                                {
                                    CourseCommunicationsEmailList = new ObservableCollection<CommunicationsEmail>();
                                }
                                CourseCommunicationsEmailList.AddRange(response.Record.ToList());
                                // CurrentPage follows the server's reported page, so later paging
                                // starts from it.
                                CurrentPage = response.Page;
                                // Taken from each reply, so a new search's total replaces the zero
                                // set by OnSearch.
                                TotalPages = response.TotalPages;
                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        IsBusy = false;
                    }
                }
                else
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Sends no search term, so paging back leaves any search; with currentPage 1 it asks for
        /// page 0.
        /// </summary>
        public void GetPreviousPage()
        {
            // Example: with currentPage 3 this requests page 2, and because that is not page 1 the
            // returned rows are appended after those already shown rather than replacing them.
            IsBusy = true;
            var communicationsEmailRequest = new CommunicationsEmailRequestBody();
            communicationsEmailRequest.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            communicationsEmailRequest.PageSize = pageSize;
            communicationsEmailRequest.Page = currentPage - 1;
            GetCommunicationsEmailRequest(communicationsEmailRequest);
        }

        private void OnAddClubEmail()
        {
            try
            {
                // Passing null opens the dialog for a new record; OnViewEdit passes the selected
                // row instead.
                var dialog = new DialogWindows.Settings.AddClubEmail(null, EventAggregator);
                dialog.viewModel.ScreenTitle = "ADD CLUB EMAIL";
                // ShowDialog blocks until the dialog closes, so the reload check below sees the
                // dialog's final state.
                var result = dialog.ShowDialog();
                // A dialog closed with false but with data loaded is taken as a change, so the
                // list reloads from page 1.
                if (result == false && dialog.viewModel.IsAllDataLoaded)
                {
                    OnViewLoaded();
                }
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        public void OnSearch()
        {
            try
            {
                // Always true here, so the page and total are always reset before searching.
                customerIsSearchMode = true;
                if (customerIsSearchMode)
                {
                    // Starting at page 1 makes GetNextPage clear the list, so the search results
                    // replace the previous rows instead of being appended to them.
                    currentPage = 1;
                    TotalPages = 0;
                }
                GetNextPage();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Also reloads page 1 by the club ID, as OnViewLoaded does.
        /// </summary>
        public void OnClear()
        {
            try
            {
                IsBusy = true;
                SearchText = string.Empty;
                var communicationsEmailRequest = new CommunicationsEmailRequestBody();
                // Takes its value from the SearchText that was just emptied, so this request is
                // unfiltered, like the one OnViewLoaded sends.
                communicationsEmailRequest.SearchTerm = SearchText;
                communicationsEmailRequest.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                communicationsEmailRequest.PageSize = pageSize;
                currentPage = 1;
                communicationsEmailRequest.Page = currentPage;
                customerIsSearchMode = false;
                GetCommunicationsEmailRequest(communicationsEmailRequest);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void OnViewEdit(object obj)
        {
            try
            {
                // The parameter must be a CommunicationsEmail or the cast throws, which the catch
                // shows as a message.
                var dialog = new DialogWindows.Settings.AddClubEmail((CommunicationsEmail)obj, EventAggregator);
                dialog.viewModel.ScreenTitle = "EDIT CLUB EMAIL";
                var result = dialog.ShowDialog();
                // Uses the same reload rule as adding, so a reload drops the current search and
                // any later pages that were already loaded.
                if (result == false && dialog.viewModel.IsAllDataLoaded)
                {
                    OnViewLoaded();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void OnDelete(object obj)
        {
            // Defaults to No so pressing Enter does not delete.
            var result = MessageBox.Show($"Do you want to delete Club Email ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }
            // The parameter must be a CommunicationsEmail, and its Id identifies the record the
            // server deletes.
            POSDataAccess.DeleteCommunicationsEmailRecord(((CommunicationsEmail)obj).Id, xx =>
            {
                // Unauthorized logs the user out; any other status that is not OK does nothing,
                // and IsBusy is not involved because this method never sets it.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {

                        // Parsed on the UI thread; success reloads from page 1 and discards any
                        // search text.
                        var response = JsonConvert.DeserializeObject<CommunicationsEmailResponse>(xx.Content);

                        if (response.Status == 1)
                        {
                            OnViewLoaded();
                        }
                        else
                        {
                            // Shows the server's message when the delete is refused, and the list
                            // stays as it was.
                            MessageBox.Show(response.Message);
                        }
                    }));
                }
            });
        }
        #endregion
    }
}

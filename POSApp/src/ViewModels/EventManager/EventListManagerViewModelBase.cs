/*
 * Base for paged event lists: a subclass fixes the category sent to the server and whether
 * archived events are listed, and supplies the add/edit window. ExecuteDataLoad requests one page
 * filtered by club, category, search text, dates and archive flag, and appends the events to
 * DataSource on the UI thread. Delete, copy and restore call the server and hand the reply to
 * HandleListChange, which shows the server's message and reloads from page one on success; a saved
 * edit reloads through ViewModel_AfterEdit.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism;
using POSApp.ViewModels.Report;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Event list of one category, loaded a page at a time; opens the category's add/edit window and
    /// adds, copies and deletes events, or, for an archived list, restores them.
    /// </summary>
    public abstract class EventListManagerViewModelBase : DataGridViewModelBase
    {
        private readonly string eventCategory;

        public ICommand AddNewEventCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand DuplicateCommand { get; set; }
        public ICommand UnArchiveCommand { get; set; }

        protected EventListManagerViewModelBase(string eventCategory, bool isArchived)
        {
            this.eventCategory = eventCategory;
            // Turns on paging with 50 events per request; ExecuteDataLoad appends each reply's
            // events.
            this.isPaged = true;
            this.PageSize = 50;
            // Commands that a list does not offer stay null.
            if (isArchived)
            {
                this.APIIsArchived = true;
                this.UnArchiveCommand = new DelegateCommand<object>(this.OnUnArchiveEvent);
            }
            else
            {
                this.AddNewEventCommand = new DelegateCommand(this.OnAddNewEvent);
                this.DeleteCommand = new DelegateCommand<object>(this.OnDeleteEvent);
                this.DuplicateCommand = new DelegateCommand<object>(this.OnDuplicateEvent);
            }
        }

        /// <summary>
        /// Makes the category's add/edit window for the event (null for a new one) with its view model's
        /// AfterEdit handed to ViewModel_AfterEdit.
        /// </summary>
        protected abstract Window CreateEventWindow(BanquetEvent banquetEvent);

        /// <summary>
        /// Virtual so a subclass can delete through another call; by default the banquet event
        /// delete is used.
        /// </summary>
        protected virtual void DeleteEvent(long eventId, Action<IRestResponse> callback)
        {
            POSDataAccess.DeleteBanquetEvent(eventId, callback);
        }

        protected override void SetDefaultParams()
        {
            this.SearchText = string.Empty;
            this.StartDate = null;
            this.EndDate = null;
        }

        public override void ExecuteDataLoad()
        {
            this.SpinnerVisibility = Visibility.Visible;
            // The API-prefixed values, not SearchText and the dates, go into the request; the
            // search text is trimmed, and null or empty becomes an empty string.
            BanquetEventParams request = new BanquetEventParams(ApplicationData.Instance.SelectedCourse.Club.ClubId, this.eventCategory, !string.IsNullOrEmpty(this.APISearchText) ? this.APISearchText.Trim() : string.Empty, this.APIStartDate, this.APIEndDate, this.pageSize, this.pageToLoad, this.APIIsArchived);
            try
            {
                this.CurrentDataLoadRequestHandle = POSDataAccess.GetBanquetEventList(request, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        BanquetEventResponse result = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // A Status other than 1 adds nothing and keeps CurrentPage and
                            // TotalPages, but still shows the view and hides the spinner.
                            if (result.Status == 1)
                            {
                                if (this.DataSource == null)
                                {
                                    // Created on first use; later pages append to the same
                                    // collection, so page 2 lands after page 1's 50 events.
                                    this.DataSource = new ObservableCollection<object>();
                                }
                                this.DataSource.AddRange(new ObservableCollection<object>(result.Record.Events));
                                this.CurrentPage = result.Page;
                                this.TotalPages = result.TotalPages;
                            }
                            this.ShowViewComponents();
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                    {
                        // An aborted request shows no error; it only restores the view and hides
                        // the spinner.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.ShowViewComponents();
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        // Any other outcome hides the spinner and shows a generic error.
                        this.SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                // Only exceptions thrown while starting the request reach this handler, not those
                // raised inside the callback.
                this.HandleExceptionErrorMessage(true, ex);
            }
        }

        public override void OnViewEdit(object obj)
        {
            // A row that is not a BanquetEvent is passed on as null.
            this.ShowEventWindow(obj as BanquetEvent);
        }

        protected void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            // The reload is queued on the application dispatcher and restarts at page one with the
            // current filters.
            Application.Current.Dispatcher.BeginInvoke((Action)(() => this.LoadFirstPageWithCurrentParams()));
        }

        private void ShowEventWindow(BanquetEvent banquetEvent)
        {
            Window eventWindow = this.CreateEventWindow(banquetEvent);
            // Owned by the main window and shown modally, so this call returns only when the
            // window closes.
            eventWindow.Owner = Application.Current.MainWindow;
            eventWindow.ShowDialog();
        }

        private void OnAddNewEvent()
        {
            this.ShowEventWindow(null);
        }

        private void OnDeleteEvent(object obj)
        {
            BanquetEvent banquetEvent = obj as BanquetEvent;
            if (banquetEvent == null || MessageBox.Show("Are you sure, you want to Delete '" + banquetEvent.Title + "' ?", "Delete Confirmation", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;
            this.SpinnerVisibility = Visibility.Visible;
            // The reply goes to HandleListChange, as with copy and restore, so all three refresh
            // the list the same way.
            this.DeleteEvent(banquetEvent.ID, HandleListChange);
        }

        private void OnDuplicateEvent(object obj)
        {
            BanquetEvent banquetEvent = obj as BanquetEvent;
            if (banquetEvent == null)
                return;
            this.SpinnerVisibility = Visibility.Visible;
            // No confirmation is asked before copying.
            POSDataAccess.CloneEvent(banquetEvent.ID, null, HandleListChange);
        }

        private void OnUnArchiveEvent(object obj)
        {
            BanquetEvent banquetEvent = obj as BanquetEvent;
            if (banquetEvent == null || MessageBox.Show("Are you sure, you want to UnArchive '" + banquetEvent.Title + "' ?", "Confirm UnArchive", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;
            this.SpinnerVisibility = Visibility.Visible;
            POSDataAccess.UnArchiveEvent(banquetEvent.ID, HandleListChange);
        }

        /// <summary>
        /// Shows the server's message and reloads the list when it reports Status 1.
        /// </summary>
        private void HandleListChange(IRestResponse xx)
        {
            if (xx.StatusCode == HttpStatusCode.Unauthorized)
            {
                this.LogoutonUnAuthorizedAccess();
            }
            else if (xx.StatusCode == HttpStatusCode.OK)
            {
                // Parsing, the alert and hiding the spinner run on the UI thread, after the reload
                // has been started.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    JObject jobject = JObject.Parse(xx.Content);
                    AlertManager.ShowAlert(jobject.SelectToken("Message")?.ToString());
                    // Status is compared as text, so a JSON 1 or "1" both reload, while an OK
                    // reply with any other Status only shows its message.
                    if (jobject.SelectToken("Status")?.ToString() == "1")
                    {
                        this.LoadFirstPageWithCurrentParams();
                    }
                    this.SpinnerVisibility = Visibility.Collapsed;
                }));
                // Returns so the spinner is left to the queued work and not hidden before the
                // reply is handled.
                return;
            }
            else
            {
                MessageBox.Show("Something went wrong");
            }
            this.SpinnerVisibility = Visibility.Collapsed;
        }
    }
}

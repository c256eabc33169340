/*
 * A paged online event list built on the shared data-grid base. ExecuteDataLoad requests one page
 * for the selected club using the base's API search, date and archive values. It appends the
 * returned records to DataSource and stores the page counters. Add and edit open the event window
 * modally; its add or edit event, like a successful delete, reloads from the first page.
 * Subscribers open in a modal popup. Request callbacks run the grid updates, reloads and alerts
 * through the dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using Microsoft.Practices.Prism;
using POSApp.ViewModels.Report;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Online event list, loaded a page at a time; opens, adds and deletes events and shows their
    /// subscribers.
    /// </summary>
    [Export(typeof(OnlineEventViewModel))]
    public class OnlineEventViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Holds the most recently opened add or edit window; each open replaces it.
        /// </summary>
        private AddEditEventsWindow window;

        public ICommand AddNewEventCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand SubscribeCommand { get; set; }

        [ImportingConstructor]
        public OnlineEventViewModel()
        {
            // Turns on paging in the base with 50 rows per request.
            this.isPaged = true;
            this.PageSize = 50;
            this.AddNewEventCommand = new DelegateCommand(this.OnAddNewEvent);
            this.DeleteCommand = new DelegateCommand<object>(this.OnDelete);
            this.SubscribeCommand = new DelegateCommand<object>(this.SubscribeEvent);
        }

        /// <summary>
        /// Resets the filters to an empty search and no date range.
        /// </summary>
        protected override void SetDefaultParams()
        {
            this.SearchText = string.Empty;
            this.StartDate = null;
            this.EndDate = null;
        }

        public override void ExecuteDataLoad()
        {
            this.SpinnerVisibility = Visibility.Visible;
            // An anonymous object sent as the request parameters; a null or empty API search text
            // is sent as an empty string.
            var paramValue = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchText = !string.IsNullOrEmpty(this.APISearchText) ? this.APISearchText : string.Empty,
                StartDate = this.APIStartDate,
                EndDate = this.APIEndDate,
                PageSize = this.pageSize,
                PageNumber = this.pageToLoad,
                IsArchived = this.APIIsArchived
            };
            try
            {
                // The request handle is stored on the base. A request that ends Aborted only
                // restores the view, with no error shown.
                CurrentDataLoadRequestHandle = DataAccess.GetOnlineEvents(paramValue, result =>
                {
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                    }
                    else if (result.StatusCode == HttpStatusCode.OK)
                    {
                        var apiResponse = JsonConvert.DeserializeObject<CourseEventListResponse>(result.Content);
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // A Status other than 1 leaves the rows and counters as they were, but
                            // the view is still shown and the spinner hidden.
                            if (apiResponse.Status == 1)
                            {
                                // Created on first use, so the first page that arrives starts a
                                // new collection.
                                if (this.DataSource == null)
                                {
                                    this.DataSource = new ObservableCollection<object>();
                                }
                                // Records are appended, not replaced, so pages accumulate. For
                                // example, loading page 1 and then page 2 of 50 rows each gives
                                // 100 rows.
                                this.DataSource.AddRange(new ObservableCollection<object>(apiResponse.Record.ToList()));
                                // The page counters come from the response, not from the page that
                                // was requested.
                                this.CurrentPage = apiResponse.Page;
                                this.TotalPages = apiResponse.TotalPages;
                            }
                            this.ShowViewComponents();
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else if (result.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.ShowViewComponents();
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        // Any other failure hides the spinner and shows a generic message without
                        // restoring the view components.
                        this.SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                // Covers exceptions thrown while starting the request; an exception inside the
                // later callback is not caught here.
                HandleExceptionErrorMessage(true, ex);
            }
        }

        public override void OnViewEdit(object obj)
        {
            // A row that is not a CourseEvent reaches the window as null. ShowDialog blocks until
            // the window is closed.
            window = new AddEditEventsWindow(WindowMode.Edit, obj as CourseEvent);
            window.viewModel.AfterEdit += ViewModel_AfterEdit;
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
        }

        private void OnAddNewEvent()
        {
            window = new AddEditEventsWindow(WindowMode.Add);
            // The add window raises AfterAdd, which goes to the same reload handler as edit.
            window.viewModel.AfterAdd += ViewModel_AfterEdit;
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
        }

        void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            // Queued on the dispatcher so the reload runs on the UI thread.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.LoadFirstPageWithCurrentParams();
            }));
        }

        private void OnDelete(object obj)
        {
            var data = obj as CourseEvent;
            // A non-CourseEvent row or any answer other than Yes cancels the delete.
            if (data == null || MessageBox.Show("Are you sure, you want to Delete '" + data.Title + "' ?", "Delete Confirmation", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;
            this.SpinnerVisibility = Visibility.Visible;
            POSDataAccess.DeleteOnlineEvent(data.ID, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {
                    // The body is read as loose JSON. A missing Message token gives a null alert
                    // text.
                    JObject json = JObject.Parse(response.Content);
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        AlertManager.ShowAlert(json.SelectToken("Message")?.ToString());
                        this.LoadFirstPageWithCurrentParams();
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                // Runs after every branch, including unauthorized and failure, so the spinner is
                // always hidden once the callback returns.
                this.SpinnerVisibility = Visibility.Collapsed;
            });
        }

        private void SubscribeEvent(object obj)
        {
            // Opens a modal subscriber list for the clicked row; a row that is not a CourseEvent
            // is passed as null.
            new SubscribersListPopup(obj as CourseEvent)
            {
                Owner = Application.Current.MainWindow,
            }.ShowDialog();
        }
    }
}

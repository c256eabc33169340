/*
 * Lists archived online events for the selected club's course in pages, and lets the user edit,
 * unarchive, view subscribers, export or open the registration page of each event. ExecuteDataLoad
 * sends the API filter properties, the page size and the page to load to
 * DataAccess.GetOnlineEvents. It appends each returned page to DataSource on the UI dispatcher.
 * Edit and unarchive both end by calling LoadFirstPageWithCurrentParams, so the grid is fetched
 * again with the same filters. ExportAll sends the same filters without paging and writes the
 * records to Excel. SpinnerVisibility and ShowViewComponents are switched around each request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using MvvmValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.ViewModels.Report;
using POSApp.Views.Settings;
using RestSharp;
using ResponseStatus = RestSharp.ResponseStatus;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.EventManager
{
    [Export(typeof(ArchivedOnlineEventViewModel))]
    public class ArchivedOnlineEventViewModel : DataGridViewModelBase
    {

        #region Commands
        /// <summary>
        /// Holds the most recently opened edit dialog; OnViewEdit replaces it each time and
        /// subscribes to that dialog's AfterEdit.
        /// </summary>
        private AddEditEventsWindow window;

        public ICommand DeleteCommand { get; set; }
        public ICommand SubscribeCommand { get; set; }
        public ObservableCollection<string> FilterOptions { get; set; }
        public ICommand ExcelExportAll { get; set; }
        public ICommand DuplicateCommand { get; set; }
        public ICommand RegistrationLinkCommand { get; set; }
        #endregion

        /// <summary>
        /// Turns paging on with 50 rows per page and sets APIIsArchived, so every request from this
        /// view asks for archived events only.
        /// </summary>
        [ImportingConstructor]
        public ArchivedOnlineEventViewModel()
        {
            this.isPaged = true;
            this.PageSize = 50;
            this.APIIsArchived = true;
            this.DeleteCommand = new DelegateCommand<object>(this.OnDelete);
            this.SubscribeCommand = new DelegateCommand<object>(this.SubscribeEvent);
            this.ExcelExportAll = new DelegateCommand(this.ExportAll);
            this.RegistrationLinkCommand = new DelegateCommand<object>(this.OpenRegistrationLink);
        }

        /// <summary>
        /// Clears the search text and both date filters back to their empty state.
        /// </summary>
        protected override void SetDefaultParams()
        {
            this.SearchText = string.Empty;
            this.StartDate = null;
            this.EndDate = null;
        }

        /// <summary>
        /// Checks the date range first. With start 10 Mar and end 1 Mar, sDate &gt; eDate, so an
        /// alert is shown, the view is restored and no request is sent. If either date is missing
        /// or fails to convert, the check is skipped and the request goes ahead.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            if (this.APIStartDate != null && this.APIEndDate != null)
            {
                var sDate = this.APIStartDate.ConvertToDate("");
                var eDate = this.APIEndDate.ConvertToDate("");
                if (sDate != null && eDate != null && sDate > eDate)
                {
                    AlertManager.ShowAlert("End date cannot be less then Start date");
                    this.ShowViewComponents();
                    return;
                }
            }
            this.SpinnerVisibility = Visibility.Visible;
            // PageNumber comes from pageToLoad, and PageSize is 50 from the constructor. An empty
            // or null search becomes string.Empty rather than null.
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
            #region Refactored API code
            try
            {
                // The request handle is kept in CurrentDataLoadRequestHandle while the callback
                // runs later. The try/catch only covers starting the request, not the callback.
                CurrentDataLoadRequestHandle = DataAccess.GetOnlineEvents(paramValue, result =>
                 {
                     // An unauthorized response logs the user out and leaves the spinner
                     // untouched.
                     if (result.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                     {
                         this.LogoutonUnAuthorizedAccess();
                     }
                     else if (result.StatusCode == System.Net.HttpStatusCode.OK)
                     {
                         // Deserialization runs on the callback thread. Only the grid updates are
                         // marshalled to the UI dispatcher.
                         var apiResponse = JsonConvert.DeserializeObject<CourseEventListResponse>(result.Content);
                         Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                         {
                             // Records are used only when Status is 1. Otherwise the view is
                             // restored with no new rows and no message.
                             if (apiResponse.Status == 1)
                             {
                                 ObservableCollection<object> servDetail = new ObservableCollection<object>(apiResponse.Record.ToList());
                                 if (this.DataSource == null)
                                 {
                                     this.DataSource = new ObservableCollection<object>();
                                 }
                                 // Appends the page to the existing rows instead of replacing
                                 // them, creating the collection on first use. CurrentPage and
                                 // TotalPages are then taken from the response.
                                 this.DataSource.AddRange(servDetail);
                                 this.CurrentPage = apiResponse.Page;
                                 this.TotalPages = apiResponse.TotalPages;
                             }
                             this.ShowViewComponents();
                             this.SpinnerVisibility = Visibility.Collapsed;
                         }));
                     }
                     else if (result.ResponseStatus == ResponseStatus.Aborted)
                     {
                         Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                         {
                             this.ShowViewComponents();
                             this.SpinnerVisibility = Visibility.Collapsed;
                         }));
                     }
                     else
                     {
                         // Any other outcome hides the spinner and shows a generic message box
                         // directly from the callback.
                         this.SpinnerVisibility = Visibility.Collapsed;
                         MessageBox.Show("Something went wrong");
                     }
                 });
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
            #endregion
        }

        /// <summary>
        /// Opens the modal edit dialog for the clicked event. When the dialog raises AfterEdit, the
        /// grid is reloaded from page one.
        /// </summary>
        public override void OnViewEdit(object obj)
        {
            var data = obj as CourseEvent;
            window = new AddEditEventsWindow(WindowMode.Edit, data);
            window.Owner = Application.Current.MainWindow;
            window.viewModel.AfterEdit += ViewModel_AfterEdit;
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
        }
        /// <summary>
        /// Reloads through the dispatcher so the reload runs on the UI thread, whichever thread
        /// raises AfterEdit.
        /// </summary>
        void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.LoadFirstPageWithCurrentParams();
            }));
        }

        /// <summary>
        /// Despite the command name, confirming calls UnArchiveEvent for the event's ID. The dialog
        /// defaults to No, so pressing Enter cancels.
        /// </summary>
        private void OnDelete(object obj)
        {
            var data = obj as CourseEvent;
            var result = MessageBox.Show("Are you sure ?" + data.Title + "' ?", "Confirm UnArchive", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (result == MessageBoxResult.Yes)
            {
                this.SpinnerVisibility = Visibility.Visible;
                POSDataAccess.UnArchiveEvent(data.ID, response =>
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        this.SpinnerVisibility = Visibility.Collapsed;
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Status and Message are read from the raw JSON rather than a typed
                        // response. Only Message is shown to the user.
                        JObject json = JObject.Parse(response.Content);
                        long status = long.Parse(json.SelectToken("Status").Value<JValue>().ToString());
                        string message = json.SelectToken("Message").Value<JValue>().ToString();

                        // Reloads page one so the unarchived event leaves this list, then shows
                        // the server's message.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.LoadFirstPageWithCurrentParams();
                            AlertManager.ShowAlert(message);
                        }));

                    }
                });
                this.SpinnerVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shows the subscriber list for the clicked event as a modal dialog owned by the main
        /// window.
        /// </summary>
        private void SubscribeEvent(object obj)
        {
            new SubscribersListPopup(obj as CourseEvent)
            {
                Owner = Application.Current.MainWindow,
            }.ShowDialog();
        }

        public void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// Sends the same filters as ExecuteDataLoad but without PageSize or PageNumber, then
        /// writes the returned records to one Excel sheet.
        /// </summary>
        public void ExportAll()
        {
            #region Refactored API Code
            this.SpinnerVisibility = Visibility.Visible;
            DataAccess.GetOnlineEvents(new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchText = !string.IsNullOrEmpty(APISearchText) ? APISearchText : string.Empty,
                StartDate = APIStartDate,
                EndDate = APIEndDate,
                IsArchived = APIIsArchived
            }, result =>
            {
                // Unauthorized logs out. A non-OK status shows a generic message. An OK response
                // whose Status is not 1 produces no export and no message.
                if (result.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();

                }
                else if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var respones = JsonConvert.DeserializeObject<CourseEventListResponse>(result.Content);

                    if (respones.Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.SpinnerVisibility = Visibility.Visible;
                            ObservableCollection<CourseEvent> CourseEventList = new ObservableCollection<CourseEvent>();
                            CourseEventList.AddRange(respones.Record);
                            if (CourseEventList != null)
                            {
                                // Each row is projected to ID, Title, three dates and SignUpFee. A
                                // null or empty Title becomes an empty string. Dates are written
                                // as day, abbreviated month and four-digit year, and null dates
                                // stay null. The API start and end dates are also passed to
                                // ExcelUtility.
                                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(CourseEventList.Select(x => new
                                {
                                    x.ID,
                                    Title = !string.IsNullOrEmpty(x.Title) ? x.Title : string.Empty,
                                    EventDate = x.EventDate != null ? Convert.ToDateTime(x.EventDate).ToString("dd MMM yyyy") : null,
                                    StartDate = x.StartDate != null ? Convert.ToDateTime(x.StartDate).ToString("dd MMM yyyy") : null,
                                    EndDate = x.EndDate != null ? Convert.ToDateTime(x.EndDate).ToString("dd MMM yyyy") : null,
                                    x.SignUpFee
                                }).ToList()), "Online Events", "OnlineEvents", "OnlineEvents", this.APIStartDate, this.APIEndDate, false);
                            }
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }));

                    }
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
            this.SpinnerVisibility = Visibility.Collapsed;
            #endregion
        }

        //Open Registration Page
        private void OpenRegistrationLink(object obj)
        {
            var data = obj as CourseEvent;
            // Lowercases CurrentVersion and takes the text after the first '@' as the environment
            // part of the host name. A version without '@' makes index [1] throw
            // IndexOutOfRangeException.
            var env = ApplicationData.Instance.CurrentVersion.ToLower().Split('@')[1];
            string url = string.Format($"https://apimanager-{env}.eventsportal.example/onlineevent/{data.ID}/registration");
            // UseShellExecute is true so the operating system opens the URL with its default
            // handler, not as an executable.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() { FileName = url, UseShellExecute = true });
        }
    }
}

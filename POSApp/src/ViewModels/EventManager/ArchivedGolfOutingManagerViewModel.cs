/*
 * Lists archived golf outing events in a paged grid and lets the user unarchive, duplicate, edit
 * or export them. ExecuteDataLoad, overriding the grid base class, requests one page of up to 50
 * "GolfOuting" events with the archived flag set and appends them to DataSource on the UI thread.
 * Unarchive and duplicate show the spinner and send a request with a callback. The callback logs
 * out on 401 and, on 200, reads Status and Message from the JSON body and calls
 * LoadFirstPageWithCurrentParams. The edit dialog triggers the same reload through its AfterEdit
 * event. Export repeats the query without paging arguments and writes a flattened row per event to
 * Excel.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using POSApp.DialogWindows.SpecialEvent;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Net;
using RestSharp;
using ResponseStatus = RestSharp.ResponseStatus;
using POSApp.ViewModels.Report;
using POSApp.Behaviours;

namespace POSApp.ViewModels.EventManager
{
    [Export(typeof(ArchivedGolfOutingManagerViewModel))]
    public class ArchivedGolfOutingManagerViewModel : DataGridViewModelBase
    {
        #region Private Members

        /// <summary>
        /// Backs GolfOutingManagerList. Rows fetched by ExecuteDataLoad go into DataSource, not
        /// into this collection.
        /// </summary>
        private ObservableCollection<BanquetEvent> golfOutingManagerList;
        private AddGolfOutingEventPopup addEventPopup;
        /// <summary>
        /// Holds the most recent edit dialog, which is replaced on every OnViewEdit call.
        /// </summary>
        private GolfOutingAddNewEventWindow golfOutingAddNewEventWindow;
        #endregion
        #region public properties
        public ObservableCollection<BanquetEvent> GolfOutingManagerList
        {
            get { return golfOutingManagerList; }
            set
            {
                golfOutingManagerList = value;
                RaisePropertyChanged("GolfOutingManagerList");
            }
        }

        #region Command Properities

        /// <summary>
        /// Bound to OnDeleteEvent, which unarchives the event on the server rather than deleting
        /// it.
        /// </summary>
        public ICommand DeleteCommand { get; set; }
        public ICommand ExcelExportAll { get; set; }

        public ICommand DuplicateCommand { get; set; }
        #endregion
        #endregion
        #region Constructors

        [ImportingConstructor]
        public ArchivedGolfOutingManagerViewModel()
        {
            // APIIsArchived stays true for this view model's lifetime, so both the grid load and
            // the export ask only for archived events.
            this.isPaged = true;
            this.PageSize = 50;
            this.APIIsArchived=true;
            DeleteCommand = new DelegateCommand<object>(OnDeleteEvent);
            ExcelExportAll = new DelegateCommand(ExportAllBanquetEvents);
            DuplicateCommand = new DelegateCommand<object>(OnDuplicateEvent);
        }
        /// <summary>
        /// Clears the user-facing filters. Requests read the API-prefixed values (APISearchText,
        /// APIStartDate, APIEndDate), not these properties.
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
            // A null APISearchText is sent as an empty string. Page size and page number come from
            // the base class fields pageSize and pageToLoad.
            BanquetEventParams banquetEventParams = new BanquetEventParams(ApplicationData.Instance.SelectedCourse.Club.ClubId, "GolfOuting",this.APISearchText != null ? this.APISearchText : string.Empty, this.APIStartDate, this.APIEndDate, this.pageSize, this.pageToLoad, this.APIIsArchived);
            try
            {
                // The request handle is kept in CurrentDataLoadRequestHandle. A request that ends
                // with ResponseStatus.Aborted is handled below by restoring the view without an
                // error message.
                this.CurrentDataLoadRequestHandle = POSDataAccess.GetBanquetEventList(
                banquetEventParams,
                xx =>
                {
                    // Returns without hiding the spinner; only the logout runs.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Deserialization runs on the callback thread. Changes to bound properties
                        // and collections are marshalled to the WPF dispatcher below.
                        BanquetEventResponse result = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);

                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // When Status is not 1, nothing is appended, but the components are
                            // still shown and the spinner hidden.
                            if (result.Status == 1)
                            {
                                ObservableCollection<object> _Records = new ObservableCollection<object>(result.Record.Events);
                                if (this.DataSource == null)
                                {
                                    this.DataSource = new ObservableCollection<object>();
                                }
                                // Records are appended, not replaced. For example, loading page 1
                                // then page 2 with 50 events each leaves 100 rows in DataSource.
                                this.DataSource.AddRange(_Records);
                                this.CurrentPage = result.Page;
                                this.TotalPages = result.TotalPages;
                            }
                            this.ShowViewComponents();
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }

                    else if (xx.ResponseStatus == ResponseStatus.Aborted)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.ShowViewComponents();
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        // Covers every outcome other than 401, 200 or an aborted request.
                        this.SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches only what is thrown while building or sending the request. Code queued
                // with BeginInvoke runs later on the UI thread, outside this try.
                this.HandleExceptionErrorMessage(true, ex);
            }
        }
        private void OnDuplicateEvent(object obj)
        {
            // obj must be a BanquetEvent. Anything else makes the as-cast yield null, and reading
            // ID then throws.
            long eventId = (obj as BanquetEvent).ID;
            long courseID = ApplicationData.Instance.SelectedCourse.ID;
                this.SpinnerVisibility = Visibility.Visible;
                // Clones the event under the currently selected course, not the event's own
                // course.
                POSDataAccess.CloneEvent(
                    eventId, courseID,
                    xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            this.LogoutonUnAuthorizedAccess();
                            this.SpinnerVisibility = Visibility.Collapsed;
                            return;
                        }
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                var Content = xx.Content;
                                var jsonData = JObject.Parse(Content);
                                // Status and Message are read as tokens and parsed. A missing
                                // token or a non-numeric Status throws inside the dispatched
                                // action.
                                var status = long.Parse(jsonData.SelectToken("Status").Value<JValue>().ToString());
                                string message = jsonData.SelectToken("Message").Value<JValue>().ToString();
                                // The server's message is shown whatever the status; the grid
                                // reloads only when Status is 1.
                                AlertManager.ShowAlert(message, null, 2000);
                                if (status == 1)
                                {
                                    LoadFirstPageWithCurrentParams();
                                }
                                this.SpinnerVisibility = Visibility.Collapsed;
                            }));
                        }
                        else
                        {
                        // Any non-200, non-401 response gets a generic alert, and the grid is left
                        // unchanged.
                        AlertManager.ShowAlert("Something went wrong", null, 2000);
                        this.SpinnerVisibility = Visibility.Collapsed;
                    }
                    });
           
        }
        public override void OnViewEdit(object obj)
        {
            BanquetEvent golfOutingEvent = obj as BanquetEvent;
            // The window is built from the clicked row's BanquetEvent and the shared
            // EventAggregator. Its own viewModel becomes the DataContext.
            golfOutingAddNewEventWindow = new GolfOutingAddNewEventWindow(golfOutingEvent, this.EventAggregator);
            golfOutingAddNewEventWindow.DataContext = golfOutingAddNewEventWindow.viewModel;
            // The handler is attached to each new dialog's view model, so every successful edit
            // reloads the grid.
            golfOutingAddNewEventWindow.viewModel.AfterEdit += this.ViewModel_AfterEdit;
            golfOutingAddNewEventWindow.Owner = Application.Current.MainWindow;
            // Blocks until the dialog closes. The Owner set above keeps the dialog tied to the
            // main window.
            golfOutingAddNewEventWindow.ShowDialog();
        }
        private void OnDeleteEvent(object obj)
        {
            var banquetEvent = obj as BanquetEvent;
            // The default button is No, so pressing Enter cancels. Any answer but Yes returns
            // before a request is sent.
            var msg = MessageBox.Show("Are you sure ?" + banquetEvent.Title + "' ?", "Confirm UnArchive", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (msg != MessageBoxResult.Yes) return;

            this.SpinnerVisibility = Visibility.Visible;

            // Sends the unarchive request for the event's ID. A non-200, non-401 response shows no
            // message.
            POSDataAccess.UnArchiveEvent(banquetEvent.ID,
              xx =>
              {
                  if (xx.StatusCode == HttpStatusCode.Unauthorized)
                  {
                      this.LogoutonUnAuthorizedAccess();
                      this.SpinnerVisibility = Visibility.Collapsed;
                      return;
                  }
                  if (xx.StatusCode == HttpStatusCode.OK)
                  {
                      var Content = xx.Content;
                      var jsonData = JObject.Parse(Content);
                      long status = long.Parse(jsonData.SelectToken("Status").Value<JValue>().ToString());
                      string message = jsonData.SelectToken("Message").Value<JValue>().ToString();
                      // The grid reloads and the server's message is shown whatever the parsed
                      // Status holds.
                      Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                      {
                          this.LoadFirstPageWithCurrentParams();
                          AlertManager.ShowAlert(message, null, 2000);
                      }));
                  }
              }
             );
            // Runs as soon as UnArchiveEvent returns, not when its callback finishes.
            this.SpinnerVisibility = Visibility.Collapsed;
        }
        #region Private Methods

        /// <summary>
        /// Reloads the list first, then closes the add popup held in addEventPopup.
        /// </summary>
        private void AddEventPopupViewModel_AfterAdd(object sender, EventArgs e)
        {
            this.LoadFirstPageWithCurrentParams();
            this.addEventPopup.Close();
        }
        void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            this.LoadFirstPageWithCurrentParams();
        }
        private void ExportAllBanquetEvents()
        {
            this.SpinnerVisibility = Visibility.Visible;
            // Unlike ExecuteDataLoad, no page size or page number is passed, only club, event
            // type, search text, dates and the archived flag.
            BanquetEventParamsForOnline banquetEventParams = new BanquetEventParamsForOnline(ApplicationData.Instance.SelectedCourse.Club.ClubId, "GolfOuting", this.APISearchText != null ? this.APISearchText : string.Empty, this.APIStartDate, this.APIEndDate, APIIsArchived);
            POSDataAccess.GetBanquetEventList(
               banquetEventParams,
               xx =>
               {
                   if (xx.StatusCode == HttpStatusCode.Unauthorized)
                   {
                       this.LogoutonUnAuthorizedAccess();
                       return;
                   }
                   if (xx.StatusCode == HttpStatusCode.OK)
                   {
                       BanquetEventResponse respones = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);
                       if (respones.Status == 1)
                       {
                           Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                           {
                               // Re-shows the spinner while rows are built and written. It is
                               // hidden again once the workbook call returns.
                               this.SpinnerVisibility = Visibility.Visible;
                               ObservableCollection<BanquetEvent> result = new ObservableCollection<BanquetEvent>();

                               result.AddRange(respones.Record.Events);

                               if (result != null)
                               {
                                   // Each event becomes one flat row. Date is formatted "dd MMM
                                   // yyyy", and the money fields are null when EventBanquetProfile
                                   // is null. Customer joins the first customer's first and last
                                   // names with a space. With no customers, both FirstOrDefault
                                   // calls give null and string.Concat treats null as empty, so
                                   // Customer is " " while Email and Phone are null.
                                   ExcelUtility.WriteDataTableToExcel(
                                       ListToDatatableConvertUtility.ConvertToDataTable(
                                        result.Select(x => new
                                        {
                                            ID = x.ID,
                                            Date = x.StartDate.HasValue ? Convert.ToDateTime(x.StartDate).ToString("dd MMM yyyy") : null,
                                            EventName = !string.IsNullOrEmpty(x.Title) ? x.Title : string.Empty,
                                            Customer = string.Concat(x.Customers.Select(y => y.FirstName).FirstOrDefault(), " ", x.Customers.Select(y => y.LastName).FirstOrDefault()),
                                            Email = x.Customers.Select(y => y.Email).FirstOrDefault(),
                                            Phone = x.Customers.Select(y => y.MobileNo).FirstOrDefault(),
                                            TotalBills = x.EventBanquetProfile?.TotalAmount,
                                            TotalPayments = x.EventBanquetProfile?.TotalPayments,
                                            ServicesProvided = x.EventBanquetProfile?.ServicesProvidedAmount,
                                            Deposits = x.EventBanquetProfile?.DepositedAmount,
                                            Balance = x.EventBanquetProfile?.BalanceAmount
                                        }).ToList())
                                      , "Golf Outing Manager", "GolfOutingManager", "GolfOutingManager", this.APIStartDate, this.APIEndDate, false, null);
                               }
                               this.SpinnerVisibility = Visibility.Collapsed;
                           }));
                       }
                   }
                   else
                   {
                       // Only non-200, non-401 responses reach here. A 200 whose Status is not 1
                       // writes nothing and shows no message.
                       MessageBox.Show("Something went wrong");
                   }
               });
            // Runs right after GetBanquetEventList returns, before the response has been handled.
            this.SpinnerVisibility = Visibility.Collapsed;
        }
        #endregion

        #endregion
    }
}

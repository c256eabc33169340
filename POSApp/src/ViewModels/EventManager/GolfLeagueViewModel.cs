/*
 * Shows a club's golf league events in a paged grid. Each page is fetched from the server and
 * appended to the shared DataSource. The class also exports every matching event to Excel, clones
 * or deletes an event, and opens a modal add/edit dialog. Server calls report back through
 * callbacks, and work that touches bound state is queued on the UI dispatcher. After a successful
 * clone, delete, edit or add, the grid reloads from the first page with the current filters. A
 * golfer fee change made in the dialog instead patches the matching row's totals in place.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json.Linq;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
using POSApp.Data.Repository;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.ViewModels.Report;
using POSApp.Views;
using RestSharp;
using ResponseStatus = RestSharp.ResponseStatus;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Exported under its own type so the composition container can supply it wherever a
    /// GolfLeagueViewModel is imported.
    /// </summary>
    [Export(typeof(GolfLeagueViewModel))]
    public class GolfLeagueViewModel : DataGridViewModelBase
    {
        #region Properties

        private SubscriptionToken UpdateCustomerSubscribeToken;
        /// <summary>
        /// Holds the dialog most recently opened by OnViewEdit or AddNewLeagueView; each call
        /// replaces it and subscribes this view model's handlers on the new dialog's view model.
        /// </summary>
        private AddGolfLeague addgolfleague;
        private bool isExportingGolfLeague;

        /// <summary>
        /// Within this class the grid rows live in DataSource, and this collection is only reset to
        /// empty after an add.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<BanquetEvent> golfLeagueList;
        public System.Collections.ObjectModel.ObservableCollection<BanquetEvent> GolfLeagueList
        {
            get { return golfLeagueList; }
            set
            {
                golfLeagueList = value;
                RaisePropertyChanged("GolfLeagueList");

            }
        }

       private POSApp.Data.DataModels.CRM.CustomerProfile customerProfileDetails;
        public POSApp.Data.DataModels.CRM.CustomerProfile CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set
            {
                customerProfileDetails = value;
                RaisePropertyChanged("CustomerProfileDetails");

            }
        }

        /// <summary>
        /// Starts true so search can be used before the first load has run.
        /// </summary>
        private bool isSearchEnable = true;

        public bool IsSearchEnable
        {
            get { return isSearchEnable; }
            set
            {
                isSearchEnable = value;
                RaisePropertyChanged("IsSearchEnable");
            }
        }
        #endregion
        #region Commands

        public ICommand AddNewLeagueCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand ExcelExportAll { get; set; }
        public ICommand DuplicateCommand { get; set; }
        #endregion



        #region Constructor
        [ImportingConstructor]
        public GolfLeagueViewModel()
        {
            // Paging is on with 50 rows per request; ExecuteDataLoad sends pageSize and pageToLoad
            // as PageSize and PageNo.
            isPaged = true;
            PageSize = 50;
            AddNewLeagueCommand = new DelegateCommand(AddNewLeagueView);
            DeleteCommand = new DelegateCommand<object>(OnDeleteEvent);
            ExcelExportAll = new DelegateCommand(ExportAllLeagueEvents);
            DuplicateCommand = new DelegateCommand<object>(OnDuplicateEvent);
        }

        /// <summary>
        /// Clears the text and both dates, so the next load is sent with an empty search and no
        /// date range.
        /// </summary>
        protected override void SetDefaultParams()
        {
            SearchText = string.Empty;
            StartDate = null;
            EndDate = null;
        }
        #endregion
        #region Logic

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;

            // Type "GolfLeague" selects league events on the shared events endpoint; a null or
            // empty search text is sent as an empty string, while the dates may go out as null.
            var param = new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Type = "GolfLeague", SearchText = (!string.IsNullOrEmpty(APISearchText)) ? APISearchText : string.Empty, StartDate = APIStartDate, EndDate = APIEndDate, PageSize = pageSize, PageNo = pageToLoad };
            // Search stays disabled until the response callback runs, so another load cannot be
            // started from the search box while this one is pending.
            IsSearchEnable = false;
            try
            {
                // The request handle is kept in CurrentDataLoadRequestHandle, and an aborted
                // request arrives in the Aborted branch below.
                CurrentDataLoadRequestHandle = POSDataAccess.GetGOlfLeagueEventsData(param, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // Returning here skips the IsSearchEnable reset at the end of the
                        // callback.
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Deserialization happens on the callback thread; only the updates to
                        // bound properties are queued on the dispatcher.
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A Status other than 1 appends nothing, but the spinner and search
                            // box are still restored below.
                            if (result.Status == 1)
                            {
                                // Rows are appended, not replaced, so pages accumulate: after
                                // pages 1 and 2 of 50 rows the grid holds 100 rows. DataSource is
                                // created on the first successful load.
                                var sd = new System.Collections.ObjectModel.ObservableCollection<object>(result.Record.Events);
                                if (DataSource == null)
                                {
                                    DataSource = new System.Collections.ObjectModel.ObservableCollection<object>();
                                }
                                DataSource.AddRange(sd);
                                // The page position is taken from the server's reply rather than
                                // from pageToLoad.
                                CurrentPage = result.Page;
                                TotalPages = result.TotalPages;
                            }
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                            IsSearchEnable = true;
                        }));
                    }
                    else if (xx.ResponseStatus == ResponseStatus.Aborted)
                    {
                        // An aborted request only restores the view, spinner and search box, with
                        // no message.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                            IsSearchEnable = true;
                        }));
                    }
                    else
                    {
                        // Any other status hides the spinner and shows a generic message; this
                        // branch runs directly in the callback, not through the dispatcher.
                        SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                    // Reached after every branch except Unauthorized, so the search box is
                    // re-enabled even before the queued dispatcher work has run.
                    IsSearchEnable = true;
                });
            }
            catch (Exception ex)
            {
                // Restores the search box if starting the request throws, and then reports the
                // error.
                IsSearchEnable = true;
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Uses the grid's filters but sends no page size or page number, and calls
        /// GetBanquetEventList instead of the paged endpoint.
        /// </summary>
        private void ExportAllLeagueEvents()
        {
            SpinnerVisibility = Visibility.Visible;
            var param = new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Type = "GolfLeague", SearchText = (!string.IsNullOrEmpty(APISearchText)) ? APISearchText : string.Empty, StartDate = APIStartDate, EndDate = APIEndDate };

            POSDataAccess.GetBanquetEventList(param, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var respones = Newtonsoft.Json.JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);
                    if (respones.Status == 1)
                    {
                        // The workbook is built on the UI thread, with the spinner shown while it
                        // is written and hidden afterward.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            SpinnerVisibility = Visibility.Visible;
                            var result = new System.Collections.ObjectModel.ObservableCollection<BanquetEvent>();
                            result.AddRange(respones.Record.Events);
                            if (result != null)
                            {
                                // Each event becomes one flat row. Contact fields come from the
                                // first customer; with no customers the contact person is a single
                                // space and email and mobile are null. A missing
                                // EventBanquetProfile leaves all five money columns null, and a
                                // null title becomes an empty string. The start date is written as
                                // day, abbreviated month and four-digit year.
                                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable((result).Select(x => new
                                {
                                    ID = x.ID,
                                    StartDateTime = x.StartDate.HasValue ? Convert.ToDateTime(x.StartDate).ToString("dd MMM yyyy") : null,
                                    Title = (!string.IsNullOrEmpty(x.Title)) ? x.Title : string.Empty,
                                    Contactperson = x.Customers.Select(y => y.FirstName).FirstOrDefault() + " " + x.Customers.Select(y => y.LastName).FirstOrDefault(),
                                    email = x.Customers.Select(y => y.Email).FirstOrDefault(),
                                    Mobile = x.Customers.Select(y => y.MobileNo).FirstOrDefault(),
                                    TotalFee = x.EventBanquetProfile?.TotalAmount,
                                    TotalPayments = x.EventBanquetProfile?.TotalPayments,
                                    ServicesProvidedAmount = x.EventBanquetProfile?.ServicesProvidedAmount,
                                    DepositedAmount = x.EventBanquetProfile?.DepositedAmount,
                                    BalanceAmount = x.EventBanquetProfile?.BalanceAmount

                                }).ToList()), "Golf League Events", "GolfLeagueEvents", "GolfLeagueEvents", APIStartDate, APIEndDate);
                            }
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
            // Runs as soon as GetBanquetEventList returns, independent of the callback.
            SpinnerVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Asks the server to clone the event by its ID. The reply is read as JSON whose Message is
        /// always shown and whose Status of 1 triggers a reload from the first page.
        /// </summary>
        private void OnDuplicateEvent(object obj)
        {
            var currentEvent = (obj as BanquetEvent);
            var id = currentEvent.ID;
            var subdomainId = ApplicationData.Instance.SelectedCourse.ID;
            SpinnerVisibility = Visibility.Visible;
            POSDataAccess.CloneEvent(id, null, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    SpinnerVisibility = Visibility.Collapsed;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var responseData = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                        // Status is read as text and parsed as a long before it is compared with
                        // 1.
                        var status = long.Parse(responseData.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                        AlertManager.ShowAlert(responseData.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                        if (status == 1)
                        {
                            LoadFirstPageWithCurrentParams();
                        }
                        SpinnerVisibility = Visibility.Collapsed;
                    }));
                }
                else
                {
                    // On any status other than OK or Unauthorized, an alert is shown and the
                    // spinner is hidden without parsing the reply.
                    AlertManager.ShowAlert("Something went wrong");
                    SpinnerVisibility = Visibility.Collapsed;
                }
            });
        }

        private void OnDeleteEvent(object obj)
        {
            // The ID is read before the confirmation prompt; answering No makes no request and
            // leaves the spinner unchanged.
            var eventID = (obj as BanquetEvent).ID;
            if (MessageBox.Show("Are you sure, you want to Delete Golf League?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                SpinnerVisibility = Visibility.Visible;
                POSDataAccess.DeleteGolfLeagueEvent(eventID, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        SpinnerVisibility = Visibility.Collapsed;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // As with cloning, the server's Message is always shown, and only a Status
                        // of 1 reloads the grid.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var responseData = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                            var status = long.Parse(responseData.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                            AlertManager.ShowAlert(responseData.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                            if (status == 1)
                            {
                                LoadFirstPageWithCurrentParams();
                            }
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                });
                // Runs right after the delete request is started, not from inside the callback.
                SpinnerVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Opens the dialog for an existing event with its other tabs enabled. Handlers are
        /// attached before ShowDialog because the modal call blocks until the dialog closes. Owning
        /// it to the main window keeps it in front of the application.
        /// </summary>
        public override void OnViewEdit(object obj)
        {
            var selected = obj as BanquetEvent;
            addgolfleague = new AddGolfLeague(selected, EventAggregator);
            addgolfleague.viewModel.IsOtherTabsEnable = true;
            addgolfleague.viewModel.AfterEdit += ViewModel_AfterEdit;
            addgolfleague.viewModel.AfterEditGolferDetails += ViewModel_AfterEditGolferDetails;
            addgolfleague.Owner = System.Windows.Application.Current.MainWindow;
            addgolfleague.ShowDialog();
        }
        /// <summary>
        /// The sender must be a GolferDetailRootObject, and the row is matched on ID through
        /// dynamic access. The balance is the new league fee minus the deposit, with a null deposit
        /// counting as 0, and it never goes below 0. For example, a fee of 500 with a deposit of
        /// 200 gives a balance of 300, and a deposit of 600 gives 0.
        /// </summary>
        private void ViewModel_AfterEditGolferDetails(object sender, EventArgs e)
        {
            var golferDetails = sender as GolferDetailRootObject;
            if (golferDetails != null)
            {
                dynamic selected = DataSource.Where(x => ((dynamic)x).ID == golferDetails.EventId).FirstOrDefault();
                if (selected != null && selected.EventBanquetProfile != null)
                {
                    selected.EventBanquetProfile.TotalAmount = golferDetails.TotalLeagueFee;
                    var balanceAmount = selected.EventBanquetProfile.TotalAmount - ((selected.EventBanquetProfile.DepositedAmount != null) ? selected.EventBanquetProfile.DepositedAmount : 0);
                    selected.EventBanquetProfile.BalanceAmount = (balanceAmount > 0) ? balanceAmount : 0;
                }
            }
        }
        /// <summary>
        /// Any save made in the edit dialog reloads the grid from the first page with the current
        /// filters.
        /// </summary>
        private void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            LoadFirstPageWithCurrentParams();
        }
        /// <summary>
        /// Opens the same dialog with no event and its other tabs disabled, and reuses the
        /// golfer-fee handler from editing.
        /// </summary>
        private void AddNewLeagueView()
        {
            addgolfleague = new AddGolfLeague(null, EventAggregator);
            addgolfleague.viewModel.IsOtherTabsEnable = false;
            // The dialog's view model raises AfterEdit once the new league is saved.
            addgolfleague.viewModel.AfterEdit += ViewModel_AfterAdd;
            addgolfleague.viewModel.AfterEditGolferDetails += ViewModel_AfterEditGolferDetails;
            addgolfleague.Owner = System.Windows.Application.Current.MainWindow;
            addgolfleague.ShowDialog();
        }
        /// <summary>
        /// The reload is queued on the dispatcher, so it runs after this handler and the dialog
        /// code that raised it have returned.
        /// </summary>
        private void ViewModel_AfterAdd(object sender, EventArgs e)
        {
            GolfLeagueList = new System.Collections.ObjectModel.ObservableCollection<BanquetEvent>();
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadFirstPageWithCurrentParams();
            }));
        }
        #endregion
    }
}

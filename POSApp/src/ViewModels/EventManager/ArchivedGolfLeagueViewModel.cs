/*
 * Shows archived golf league events for the selected club in a paged grid, and lets the user
 * export them to Excel, duplicate one, unarchive one or open one for editing. Each action sends a
 * request through POSDataAccess and gets the response in a callback. That callback logs out on
 * 401, parses the JSON on 200, and queues grid and alert updates on the UI dispatcher. The base
 * class supplies the paging state and the API filter fields that feed every request. After a
 * duplicate, an unarchive or a full edit, LoadFirstPageWithCurrentParams reloads from page one
 * with the same filters.
 */
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using MvvmValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.ViewModels.Report;
using POSApp.Views;
using RestSharp;
using ResponseStatus = RestSharp.ResponseStatus;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Printing;
using System.Runtime.ConstrainedExecution;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.EventManager
{
    [Export(typeof(ArchivedGolfLeagueViewModel))]
    public class ArchivedGolfLeagueViewModel : DataGridViewModelBase
    {

        /// <summary>
        /// The most recent edit dialog opened by OnViewEdit; its view model gets fresh event
        /// handlers each time a dialog is opened.
        /// </summary>
        AddGolfLeague addgolfleague;

        /// <summary>
        /// Grid rows are loaded into DataSource, not here; this collection is only replaced with an
        /// empty one by ViewModel_AfterAdd.
        /// </summary>
        ObservableCollection<BanquetEvent> golfLeagueList;
        public ObservableCollection<BanquetEvent> GolfLeagueList
        {
            get { return golfLeagueList; }
            set
            {
                golfLeagueList = value;
                RaisePropertyChanged("GolfLeagueList");

            }
        }

        private CustomerProfile customerProfileDetails;
        public CustomerProfile CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set
            {
                customerProfileDetails = value;

                RaisePropertyChanged("CustomerProfileDetails");
            }
        }

        public ICommand DeleteCommand { get; set; }
        public ICommand ExcelExportAll { get; set; }
        public ICommand DuplicateCommand { get; set; }

        /// <summary>
        /// With paging on and PageSize 50, ExecuteDataLoad asks for 50 events per page.
        /// APIIsArchived is sent as the archived flag in both the load and the export request.
        /// </summary>
        [ImportingConstructor]
        public ArchivedGolfLeagueViewModel() : base()
        {
            this.isPaged = true;
            this.PageSize = 50;
            APIIsArchived = true;
          
            DeleteCommand = new DelegateCommand<object>(OnDeleteEvent);
            ExcelExportAll = new DelegateCommand(ExportAllLeagueEvents);
            DuplicateCommand = new DelegateCommand<object>(OnDuplicateEvent);
        }

        /// <summary>
        /// Clears the search text and date range but leaves APIIsArchived as the constructor set
        /// it.
        /// </summary>
        protected override void SetDefaultParams()
        {
            SearchText = string.Empty;
            StartDate = null;
            EndDate = null;
        }

       
        /// <summary>
        /// Requests the page numbered pageToLoad using the current API filters. A successful
        /// response is appended to DataSource rather than replacing it, and DataSource is created
        /// first if it is still null.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;

            // An empty or null APISearchText is sent as string.Empty, so the request never carries
            // a null search text.
            var request = new { courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, eventType = "GolfLeague", searchText = !string.IsNullOrEmpty(APISearchText) ? APISearchText : string.Empty, startDate = APIStartDate, endDate = APIEndDate, pageSize = pageSize, page = pageToLoad, archived = APIIsArchived };

            try
            {
                CurrentDataLoadRequestHandle = POSDataAccess.GetGOlfLeagueEventsData(request, (xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The body is deserialized before moving to the dispatcher, so only the UI
                        // updates run on the UI thread.
                        var result = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);

                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            // Only Status 1 adds rows. Any other status leaves DataSource and the
                            // page counters unchanged but still shows the view and hides the
                            // spinner.
                            if (result.Status == 1)
                            {
                                // Example: with 50 rows already loaded from page 1, a page 2
                                // response of 50 events leaves 100 rows. CurrentPage and
                                // TotalPages are then taken from the response.
                                var responseServices = new ObservableCollection<object>(result.Record.Events);
                                if (DataSource == null)
                                {
                                    DataSource = new ObservableCollection<object>();
                                }
                                DataSource.AddRange(responseServices);

                                CurrentPage = result.Page;

                                TotalPages = result.TotalPages;


                            }

                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        });

                        return;
                    };

                    // An aborted request only restores the view and hides the spinner, with no
                    // error message.
                    if (xx.ResponseStatus == ResponseStatus.Aborted)
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        });

                        return;
                    }

                    // Reached for any status other than 401 or 200 that was not aborted.
                    SpinnerVisibility = Visibility.Collapsed;
                    MessageBox.Show("Something went wrong");
                });
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }

        }



        /// <summary>
        /// Sends the same filters as ExecuteDataLoad but with no page or pageSize, through
        /// GetBanquetEventList. It then writes the returned events to an Excel sheet titled "Golf
        /// League Events", passing the API date range along.
        /// </summary>
        private void ExportAllLeagueEvents()
        {
            SpinnerVisibility = Visibility.Visible;

            var request = new
            {
                courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                eventType = "GolfLeague",
                searchText = !string.IsNullOrEmpty(APISearchText) ? APISearchText : string.Empty,
                startDate = APIStartDate,
                endDate = APIEndDate,
                Archived = APIIsArchived
            };

            POSDataAccess.GetBanquetEventList(request, (xx) =>
            {

                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var respones = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);

                    if (respones.Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            SpinnerVisibility = Visibility.Visible;
                            // Contact name, email and mobile come from the first customer of each
                            // event. With no customers, the name becomes a single space and email
                            // and mobile are null. Amount columns are null when the event has no
                            // EventBanquetProfile, and StartDate is formatted as day, abbreviated
                            // month and four-digit year.
                            ObservableCollection<BanquetEvent> leagues = new ObservableCollection<BanquetEvent>();
                            leagues.AddRange(respones.Record.Events);

                            if (leagues != null)
                            {
                                // Perform the export...
                                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(leagues.Select(x => new { x.ID, StartDate = x.StartDate.HasValue ? Convert.ToDateTime(x.StartDate).ToString("dd MMM yyyy") : null, EventTitle = !string.IsNullOrEmpty(x.Title) ? x.Title : string.Empty, ContactName = x.Customers.Select(y => y.FirstName).FirstOrDefault() + " " + x.Customers.Select(y => y.LastName).FirstOrDefault(), Email = x.Customers.Select(y => y.Email).FirstOrDefault(), MobileNo = x.Customers.Select(y => y.MobileNo).FirstOrDefault(), TotalAmount = x.EventBanquetProfile?.TotalAmount, TotalPayment = x.EventBanquetProfile?.TotalPayments, ServicesProvidedAmont = x.EventBanquetProfile?.ServicesProvidedAmount, DepositedAmount = x.EventBanquetProfile?.DepositedAmount, BalanceAmount = x.EventBanquetProfile?.BalanceAmount }).ToList()), "Golf League Events", "GolfLeagueEvents", "GolfLeagueEvents", APIStartDate, APIEndDate, false, null);
                            }

                            SpinnerVisibility = Visibility.Collapsed;
                        });
                    }
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });

            // Runs as soon as the request is issued, not when the response arrives. The dispatcher
            // block shows the spinner again while the file is written.
            SpinnerVisibility = Visibility.Collapsed;
        }


        /// <summary>
        /// Clones the chosen event by its ID through CloneEvent, with null as the second argument.
        /// The server's Message is shown as a 2000 ms alert, and the list reloads from page one
        /// only when Status is 1.
        /// </summary>
        private void OnDuplicateEvent(object obj)
        {
            var eventId = (obj as BanquetEvent).ID;
            var currentCourse = ApplicationData.Instance.SelectedCourse.ID;

            SpinnerVisibility = Visibility.Visible;

            POSDataAccess.CloneEvent(eventId, null, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    SpinnerVisibility = Visibility.Collapsed;
                    return;
                }

                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        // Status is read from the JSON as text and parsed as a long. Message is
                        // shown whatever the status is.
                        var response = JObject.Parse(xx.Content);

                        var Status = long.Parse(response.SelectToken("Status").Value<JValue>().ToString());
                        var Message = response.SelectToken("Message").Value<JValue>().ToString();

                        AlertManager.ShowAlert(Message, null, 2000);

                        if (Status == 1)
                        {
                            LoadFirstPageWithCurrentParams();
                        }

                        SpinnerVisibility = Visibility.Collapsed;
                    });
                }
                else
                {
                    AlertManager.ShowAlert("Something went wrong", null, 2000);
                    SpinnerVisibility = Visibility.Collapsed;
                }
            });
        }


        /// <summary>
        /// Asks for confirmation under the title "Confirm UnArchive", then calls UnArchiveEvent for
        /// the event's ID. The dialog defaults to No, and any answer other than Yes cancels.
        /// </summary>
        private void OnDeleteEvent(object obj)
        {
            var dataModel = obj as BanquetEvent;
            if (MessageBox.Show("Are you sure ?" + dataModel.Title + "' ?", "Confirm UnArchive", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            SpinnerVisibility = Visibility.Visible;

            POSDataAccess.UnArchiveEvent(dataModel.ID, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    SpinnerVisibility = Visibility.Collapsed;
                    return;
                }

                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The list is reloaded and the server message shown on any 200 response; the
                    // parsed Status is not checked here.
                    var response = JObject.Parse(xx.Content);

                    var Status = long.Parse(response.SelectToken("Status").Value<JValue>().ToString());
                    var Message = response.SelectToken("Message").Value<JValue>().ToString();

                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        LoadFirstPageWithCurrentParams();
                        AlertManager.ShowAlert(Message, null, 2000);
                    });
                }
            });

            // Like the export, this hides the spinner right after the request is issued rather
            // than after the response.
            SpinnerVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Opens AddGolfLeague as a modal dialog owned by the main window, with the other tabs
        /// enabled. AfterEdit triggers a full reload. AfterEditGolferDetails patches the matching
        /// loaded row in place. ShowDialog blocks until the dialog closes.
        /// </summary>
        public override void OnViewEdit(object obj)
        {
            var dataModel = obj as BanquetEvent;

            addgolfleague = new AddGolfLeague(dataModel, EventAggregator);
            addgolfleague.viewModel.IsOtherTabsEnable = true;
            addgolfleague.viewModel.AfterEdit += ViewModel_AfterEdit;
            addgolfleague.viewModel.AfterEditGolferDetails += ViewModel_AfterEditGolferDetails;
            addgolfleague.Owner = Application.Current.MainWindow;
            addgolfleague.ShowDialog();
        }

        /// <summary>
        /// Expects the sender to be a GolferDetailRootObject; any other sender is ignored. Only a
        /// row already in DataSource that has an EventBanquetProfile is changed.
        /// </summary>
        private void ViewModel_AfterEditGolferDetails(object sender, EventArgs e)
        {
            var response = sender as GolferDetailRootObject;
            if (response is not null)
            {
                var data = DataSource.OfType<BanquetEvent>().Where(x => x.ID == response.EventId).FirstOrDefault();


                if (data!=null && data.EventBanquetProfile != null)
                {
                    // TotalAmount is overwritten with the league fee, and the balance is
                    // recomputed from it.
                    data.EventBanquetProfile.TotalAmount = response.TotalLeagueFee;
                   

                    // A null deposit counts as 0. Example: fee 500 with deposit 200 gives a
                    // balance of 300; fee 500 with deposit 600 gives -100, which is clamped to 0.
                    var depositedAmount = data.EventBanquetProfile.DepositedAmount != null ? data.EventBanquetProfile.DepositedAmount : 0;
                    var balanceAmount = data.EventBanquetProfile.TotalAmount - depositedAmount;
                    data.EventBanquetProfile.BalanceAmount = balanceAmount > 0 ? balanceAmount : 0;
                }

            }
        }

        /// <summary>
        /// Any completed edit reloads from page one with the current filters, replacing the rows
        /// accumulated so far.
        /// </summary>
        private void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            LoadFirstPageWithCurrentParams();
        }

        /// <summary>
        /// Clears GolfLeagueList and queues a first-page reload on the dispatcher.
        /// </summary>
        private void ViewModel_AfterAdd(object sender, EventArgs e)
        {
            GolfLeagueList = new ObservableCollection<BanquetEvent>();
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                LoadFirstPageWithCurrentParams();
            });
        }



    }
}

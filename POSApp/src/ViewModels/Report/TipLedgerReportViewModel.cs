/*
 * Shows a paged grid of tip ledger entries for the current club and exports the same query to
 * Excel. Loading the view sets the defaults, requests the first page and fetches the club's users.
 * Each user checkbox change updates LogSelectedUser, and both the grid request and the export turn
 * that list into a MultipleUsers id array, or null when it is empty. Server replies update the
 * view through the application dispatcher, and an Unauthorized reply logs the user out. Clearing
 * the search empties the ticked ids and then runs the view-load sequence again.
 */
using POSApp.Common;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Behaviours;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Extensions;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// View model for the staff tip ledger report, filtered by a set of checked users; NonShared
    /// gives each view its own instance.
    /// </summary>
    [Export(typeof(TipLedgerReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class TipLedgerReportViewModel : DataGridViewModelBase
    {
        #region Data Members

        public bool ShouldScrollTop = false;

        private bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        private ObservableCollection<CourseUser> allUsers; // Course User collection

        public ICommand ExcelExportCommand { get; set; }
        public ICommand CheckedUserCommand { get; set; }

        public ICommand ClearSearchCommand { get; set; }

        /// <summary>
        /// Set by RefreshAllUsers from the current course; the grid load and the export read the
        /// club id into locals of their own instead.
        /// </summary>
        long clubId;
        /// <summary>
        /// Ids of the users currently ticked in the user list; it drives the MultipleUsers filter
        /// for both the grid and the export.
        /// </summary>
        List<MultipleUserClass> LogSelectedUser = new List<MultipleUserClass>();
        #endregion

        #region Constructors

        /// <summary>
        /// Paging is switched on for the base grid, and each command is bound to its handler;
        /// CheckedUserCommand receives the changed user as its parameter.
        /// </summary>
        public TipLedgerReportViewModel()
        {
            isPaged = true;
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.ExcelExportCommand = new DelegateCommand(this.OnExcelExport);
            this.CheckedUserCommand = new DelegateCommand<object>(OnUserCheckBox);
            this.ClearSearchCommand = new DelegateCommand(this.OnClearSearch);
        }


        #endregion

        /// <summary>
        /// The order is defaults, then the first page request, then the user list, which arrives
        /// through its own callback. The ticked ids are not cleared here, so a reload through this
        /// path keeps the current user filter.
        /// </summary>
        private void ViewLoaded()
        {
            SetDefaultParams();
            PopulateRecords();
            RefreshAllUsers();
        }

        public ObservableCollection<POSApp.Data.DataModels.Settings.CourseUser> AllUsers
        {
            get { return allUsers; }
            set
            {
                allUsers = value;
                RaisePropertyChanged("AllUsers");
            }
        }


        /// <summary>
        /// Reloads the user list for the current club. On an error response the list is still
        /// rebuilt with only the "All Users" entry.
        /// </summary>
        private void RefreshAllUsers()
        {
            this.clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // The callback is async so that it can await the dispatcher work that rebuilds the
            // list.
            DataAccess.GetCourseUsers(this.clubId, new Action<IRestResponse>(async x =>
            {
                CourseUsersResponse orderSummaryResponse = null;

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    // Returning here means the user list is not rebuilt after a logout.
                    return;
                }
                else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    orderSummaryResponse = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }
                else
                {
                    // For any status other than OK or Unauthorized, the response stays null, so
                    // the rebuild below produces only the "All Users" entry.
                    this.HandleUnprocessableResponseErrorMessage(true);
                }

                // The rebuild runs on the UI thread for both OK and error replies, because only
                // the Unauthorized case returns before it.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    string clubName = ApplicationData.Instance.SelectedCourse.Club.ClubName;
                    // A new collection replaces the old one each time, so users from an earlier
                    // load are not kept.
                    AllUsers = new ObservableCollection<CourseUser>();
                    // Placeholder entry with ID 0 kept at the top of the list; ticking it adds id
                    // 0 to the filter like any other user.
                    CourseUser userAll = new CourseUser()
                    {
                        ID = 0,
                        FirstName = "-- All Users --",
                    };
                    AllUsers.Add(userAll);

                    if (orderSummaryResponse != null && orderSummaryResponse.Record != null)
                    {
                        foreach (CourseUser user in orderSummaryResponse.Record)
                        {
                            // Each user is stamped with the current club's name for display.
                            user.CourseName = clubName;
                            AllUsers.Add(user);
                        }
                    }
                }));
            }));
        }

        /// <summary>
        /// Called when a user checkbox changes. Ticking adds the id and unticking removes the first
        /// matching entry, so the list mirrors the ticked boxes as long as each tick and untick
        /// arrives once.
        /// </summary>
        private void OnUserCheckBox(object obj)
        {
            // The command parameter is expected to be the CourseUser whose checkbox changed.
            var data = obj as POSApp.Data.DataModels.Settings.CourseUser;

            if (data.IsSelected)
            {
                // Ids are appended in the order they are ticked, and that order carries through to
                // the request array.
                LogSelectedUser.Add(new MultipleUserClass
                {
                    AdminUserId = Convert.ToInt32(data.ID)
                });
            }
            else
            {
                // If no entry matches, FirstOrDefault yields null and the list is left unchanged,
                // because it only ever holds objects created by the tick branch above.
                LogSelectedUser.Remove(LogSelectedUser.FirstOrDefault(s => s.AdminUserId == data.ID));
            }
        }

        /// <summary>
        /// Loads one page of tip ledger entries for the current club, filtered by the ticked users,
        /// search text and dates.
        /// </summary>
        public override void ExecuteDataLoad()
        {

            try
            {
                this.SpinnerVisibility = Visibility.Visible;

                // The club id is read at call time, so each page request uses the course that is
                // selected at that moment.
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                long[] userIds = {};

                // With no users ticked, null is sent instead of an empty array so the service
                // applies no user filter.
                if (LogSelectedUser.Count > 0)
                {
                    userIds = new long[LogSelectedUser.Count];

                    for (var i = 0; i < LogSelectedUser.Count; i++)
                    {
                        // Each stored id is widened to long in tick order; for example, ticking
                        // users 5 and then 9 sends {5, 9}.
                        userIds[i] = (long)LogSelectedUser[i].AdminUserId;
                    }
                }
                else
                {
                    userIds = null;
                }
                
                // Search text, sort order and the API dates come from the base grid state, so the
                // page request uses whatever filters the view currently holds.
                var request = new TipLedgerRequestBody
                {
                    MultipleUsers = userIds,
                    SearchText = this.SearchText,
                    ClubId = clubId,
                    Paging = true,
                    PageToLoad = this.pageToLoad,
                    PageSize = this.pageSize,
                    Order = this.Order,
                    APIStartDate = this.APIStartDate,
                    APIEndDate = this.APIEndDate
                };
                // The handle is kept on the base class for this paged request; the export request
                // does not store one.
                this.CurrentDataLoadRequestHandle = POSDataAccess.GetTipLedgerDetails(request,
                        new
                        Action<RestSharp.IRestResponse>(xx =>
                        {
                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                this.LogoutonUnAuthorizedAccess();
                            }
                            else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                TipLedgerReportResponseBody result = JsonConvert.DeserializeObject<TipLedgerReportResponseBody>(xx.Content);

                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (result.Status == (int)Enums.APIResponseStatus.Success)
                                    {
                                        ObservableCollection<object> records = new ObservableCollection<object>(result.Record.ToList());
                                        // Rows are always appended here, so a new search relies on
                                        // DataSource being reset elsewhere before page 1 is
                                        // loaded.
                                        if (this.DataSource == null)
                                        {
                                            this.DataSource = new ObservableCollection<object>();
                                        }

                                        this.DataSource.AddRange(records);

                                        // The page numbers come from the response, and the base
                                        // grid uses them when it requests further pages.
                                        this.CurrentPage = result.Page;
                                        this.TotalPages = result.TotalPages;
                                    }
                                    // This runs whether or not the status was Success, so the
                                    // spinner is hidden even when the server reports a failure.
                                    this.ShowViewComponents();
                                    SpinnerVisibility = Visibility.Collapsed;
                                }));
                            }
                            else if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                            {
                                // An aborted request shows no error and simply restores the view.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.ShowViewComponents();
                                    SpinnerVisibility = Visibility.Collapsed;
                                }));
                            }
                            else
                            {
                                // Unlike the other branches, this one changes the spinner and
                                // shows the message without going through the dispatcher.
                                this.SpinnerVisibility = Visibility.Collapsed;
                                MessageBox.Show("Something went wrong");
                            }

                        }));
            }

            catch (Exception ex)
            {
                // The caption is read from the AppDisplayName entry in the application settings.
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Exports all matching entries by repeating the grid request with paging off; the user-id
        /// array is built the same way as for the grid.
        /// </summary>
        public void OnExcelExport()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            try
            {
                long[] userIds = {};

                if (LogSelectedUser.Count > 0)
                {
                    userIds = new long[LogSelectedUser.Count];

                    for (var i = 0; i < LogSelectedUser.Count; i++)
                    {
                        userIds[i] = (long)LogSelectedUser[i].AdminUserId;
                    }
                }
                else
                {
                    userIds = null;
                }

                // Paging is off so the server returns every matching row; the page fields are
                // still sent with their current values.
                var request = new TipLedgerRequestBody
                {
                    MultipleUsers = userIds,
                    SearchText = this.SearchText,
                    ClubId = clubId,
                    Paging = false,
                    PageToLoad = this.pageToLoad,
                    PageSize = this.pageSize,
                    Order = this.Order,
                    APIStartDate = this.APIStartDate,
                    APIEndDate = this.APIEndDate
                };


                POSDataAccess.GetTipLedgerDetails(request, new Action<RestSharp.IRestResponse>(xx =>
                {

                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        TipLedgerReportResponseBody response = JsonConvert.DeserializeObject<TipLedgerReportResponseBody>(xx.Content);

                        // If the status is not Success or Record is null, the export does nothing
                        // and no message is shown.
                        if (response.Status == (int)Enums.APIResponseStatus.Success && response.Record != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ObservableCollection<TipLedgerReportDetails> records = new ObservableCollection<TipLedgerReportDetails>(response.Record.ToList());
                                if (records != null)
                                {

                                    // The export writes five columns: ID, AdminUserName,
                                    // Description, Amount and CreatedAt. The file name uses a
                                    // 12-hour timestamp, so 5 March 2024 14:30:15 gives
                                    // "tip_ledger_050324023015".
                                    ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(records.Select(x => x).ToList().Select(x => new { 
                                        x.ID, 
                                        x.AdminUserName, 
                                        Description = x.Description ?? null, 
                                        x.Amount,
                                        x.CreatedAt,
                                    }).ToList()),
                                    "Tip Ledger",
                                    "tip_ledger_" + DateTime.Now.ToString("ddMMyyhhmmss"),
                                    "tip_ledger",
                                    this.APIStartDate, this.APIEndDate);
                                }

                            }));
                        }
                    }

                }));

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Clears the ticked users before reloading so the next query has no user filter.
        /// ViewLoaded fetches the user list as well, so the list is requested twice.
        /// </summary>
        public void OnClearSearch()
        {
            try
            {
                if(LogSelectedUser != null)
                {
                    // Emptying the ticked ids here means the reload below sends a null
                    // MultipleUsers value.
                    LogSelectedUser.Clear();
                }

                // The API dates are regenerated from the dates currently set, before ViewLoaded
                // applies the defaults and requests the first page.
                GenerateAPIParams();
                // This request and the one inside ViewLoaded each rebuild AllUsers when they
                // return, and whichever reply arrives last sets the list.
                this.RefreshAllUsers();
                ViewLoaded();

            }
            catch (Exception)
            {

                throw;
            }
        }

    }
}

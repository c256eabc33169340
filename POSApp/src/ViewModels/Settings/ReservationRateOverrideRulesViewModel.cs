/*
 * Shows reservation rate override rules for the selected course in a paged grid, and lets the user
 * add, edit, delete and export them. ExecuteDataLoad asks POSDataAccess for one page and appends
 * the returned records to DataSource through the UI dispatcher. Add and edit open the same modal
 * dialog and then reload the first page; delete asks for confirmation, calls the delete API, shows
 * the server's message and reloads. Export requests every record in the date range without paging
 * and writes chosen columns to Excel. Loading and export share SpinnerVisibility and
 * CurrentDataLoadRequestHandle.
 */
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.ViewModels.Report;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Registered as an MEF export under its own concrete type.
    /// </summary>
    [Export(typeof(ReservationRateOverrideRulesViewModel))]
    public class ReservationRateOverrideRulesViewModel : POSApp.ViewModels.Report.DataGridViewModelBase
    {
        #region Commands
        public ICommand ExportIntoExcelCommand { get; set; }

        public ICommand AddReservationRateOverrideCommand { get; set; }

        public ICommand DeleteCommand { get; set; }
        #endregion

        /// <summary>
        /// Only wires commands; no data is requested until the view raises ViewLoadedCommand.
        /// </summary>
        public ReservationRateOverrideRulesViewModel()
        {
            this.InitCommand();
        }

        private void InitCommand()
        {
            // With isPaged set, ExecuteDataLoad sends pageToLoad and PageSize; export passes false
            // to get all rows at once.
            this.isPaged = true;
            // Loading begins from the base class's PopulateRecords when the view is loaded.
            this.ViewLoadedCommand = new DelegateCommand(new Action(this.PopulateRecords));
            this.ExportIntoExcelCommand = new DelegateCommand(new Action(this.OnExcelExport));
            this.AddReservationRateOverrideCommand = new DelegateCommand(new Action(this.OnAddReservationRateOverride));
            // Generic command so the grid row is passed in; OnDelete treats it as a
            // ReservationRateOverrideRules.
            this.DeleteCommand = new DelegateCommand<object>(new Action<object>(this.OnDelete));
        }

        /// <summary>
        /// Requests one page and handles the reply in a callback; the OK and Aborted branches
        /// update the view through Dispatcher.BeginInvoke.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            try
            {
                this.SpinnerVisibility = Visibility.Visible;
                // Only an empty string triggers the default of ID descending, so rows with higher
                // IDs come first.
                if (this.Sorting == string.Empty)
                {
                    this.Sorting = "ID";
                    this.Order = "Descending";
                }

                var club = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                long selectedCourseID = ApplicationData.Instance.SelectedCourse.ID;
                // Club and course come from the current selection; the handle of the pending
                // request is kept in CurrentDataLoadRequestHandle.
                this.CurrentDataLoadRequestHandle = POSDataAccess.ReservationRateOverrideRules(club, this.APIStartDate, this.APIEndDate, new int?(pageToLoad),
                     new int?(PageSize), isPaged, selectedCourseID
                    , xx =>
                    {
                        // On 401 the user is logged out and the method returns without hiding the
                        // spinner.
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            this.LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            ReservationRateOverrideRulesResponseBody result = JsonConvert.DeserializeObject<ReservationRateOverrideRulesResponseBody>(xx.Content);
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // A Status other than 1 adds no rows, but the view is still shown
                                // and the spinner hidden.
                                if (result.Status == 1)
                                {
                                    ObservableCollection<object> objs = new ObservableCollection<object>(result.Record.ToList<object>());
                                    if (this.DataSource == null)
                                    {
                                        this.DataSource = new ObservableCollection<object>();
                                    }
                                    // Rows are appended, not replaced: after page 2 with PageSize
                                    // 50 the grid holds page 1's 50 rows followed by page 2's.
                                    this.DataSource.AddRange(objs);
                                    this.CurrentPage = new int?(result.Page);
                                    this.TotalPages = new int?(result.TotalPages);
                                }
                                this.ShowViewComponents();
                                this.SpinnerVisibility = Visibility.Collapsed;
                            }));
                            return;
                        }
                        // An aborted request just restores the view, with no error message.
                        if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.ShowViewComponents();
                                this.SpinnerVisibility = Visibility.Collapsed;
                            }));
                            return;
                        }
                        // Any other status shows a generic error; these lines run in the callback
                        // directly rather than through the dispatcher.
                        this.ShowViewComponents();
                        this.SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                  );
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// The cast uses as, so a parameter of another type gives null and reading ID throws. No is
        /// the default button of the confirmation.
        /// </summary>
        public void OnDelete(object obj)
        {
            if (MessageBox.Show("Are you sure you want to delete customer?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                POSDataAccess.DeleteReservationRateOverrideRules((obj as ReservationRateOverrideRules).ID,
                    xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            this.LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // The body is read as JSON with Status and Message tokens; the message
                            // is shown for 2000 ms and the first page reloads whatever Status
                            // holds.
                            var response = JObject.Parse(xx.Content);
                            long status = long.Parse(response.SelectToken("Status").Value<JValue>().ToString());
                            string message = response.SelectToken("Message").Value<JValue>().ToString();
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                AlertManager.ShowAlert(message, null, 2000);
                                this.LoadFirstPageWithCurrentParams();
                            }));
                            return;
                        }
                        // Unlike ExecuteDataLoad, failures here do not touch the spinner.
                        MessageBox.Show("Something went wrong");
                    });
            }
        }

        /// <summary>
        /// A null record opens the dialog in add mode; ShowDialog blocks until it closes, so the
        /// reload runs afterwards whether or not anything was saved.
        /// </summary>
        public void OnAddReservationRateOverride()
        {
            AddEditReservationRateOverrideRulesView addReservationRateOverride = new AddEditReservationRateOverrideRulesView(null, this.EventAggregator, false)
            {
                Owner = Application.Current.MainWindow
            };
            addReservationRateOverride.ShowDialog();

            this.LoadFirstPageWithCurrentParams();
        }

        /// <summary>
        /// Same dialog as add, given the clicked row; the grid reloads from the first page once the
        /// dialog closes.
        /// </summary>
        public override void OnViewEdit(object obj)
        {
            try
            {
                AddEditReservationRateOverrideRulesView viewResView = new AddEditReservationRateOverrideRulesView(obj as ReservationRateOverrideRules, this.EventAggregator, false)
                {
                    Owner = Application.Current.MainWindow
                };
                viewResView.ShowDialog();

                this.LoadFirstPageWithCurrentParams();
            }
            catch (Exception ex)
            {
                // Errors from building or showing the dialog are reported in a box titled with the
                // AppDisplayName setting.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Uses the same endpoint as the grid load, with null page and size and isPaged false, so
        /// the whole date range comes back in one response.
        /// </summary>
        public void OnExcelExport()
        {
            this.SpinnerVisibility = Visibility.Visible;

            var club = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            long selectedCourseID = ApplicationData.Instance.SelectedCourse.ID;

            try
            {
                // This also replaces CurrentDataLoadRequestHandle, so it then refers to the export
                // request.
                this.CurrentDataLoadRequestHandle = POSDataAccess.ReservationRateOverrideRules(club, this.APIStartDate, this.APIEndDate, null,
                    null, false, selectedCourseID,
                    xx =>
                   {
                       if (xx.StatusCode == HttpStatusCode.OK)
                       {
                           ReservationRateOverrideRulesResponseBody response = JsonConvert.DeserializeObject<ReservationRateOverrideRulesResponseBody>(xx.Content);
                           if (xx.StatusCode == HttpStatusCode.OK)
                           {
                               Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                               {
                                   ObservableCollection<dynamic> repo = new ObservableCollection<dynamic>();
                                   repo.AddRange(response.Record);
                                   if (repo != null)
                                   {
                                       // The anonymous projection fixes the eight exported columns
                                       // and their order; the titles and the API date range go to
                                       // ExcelUtility with the table.
                                       ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(repo.Select(x => new
                                       {
                                           x.ID,
                                           x.StartDate,
                                           x.EndDate,
                                           x.StartTime,
                                           x.EndTime,
                                           x.ProviderName,
                                           x.ProviderIdentifier,
                                           x.Rate
                                       }).ToList()), "Reservation Rate Override", "Reservation Rate Override", "Reservation Rate Override", this.APIStartDate, this.APIEndDate, false, null);
                                       // The spinner is hidden only after the file is written and
                                       // the alert raised.
                                       AlertManager.ShowAlert("Exported Successfully", null, 2000);
                                       this.SpinnerVisibility = Visibility.Collapsed;
                                   }
                               }));
                               return;
                           }
                           // Reached only if the inner status check fails, which leaves the
                           // spinner hidden without an export.
                           this.SpinnerVisibility = Visibility.Collapsed;
                       }
                       else if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                       {
                           // Aborted export resets the spinner quietly, like the grid load.
                           Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                           {
                               this.SpinnerVisibility = Visibility.Collapsed;
                           }));
                           return;
                       }
                       else
                           this.SpinnerVisibility = Visibility.Collapsed;
                   }

                  );
            }
            catch (Exception ex)
            {
                // Exceptions thrown while starting the request hide the spinner and go to the base
                // handler.
                this.SpinnerVisibility = Visibility.Collapsed;
                HandleExceptionErrorMessage(true, ex);
            }
        }


    }
}

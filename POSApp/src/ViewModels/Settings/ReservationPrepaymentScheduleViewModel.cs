/*
 * Lists the reservation prepayment rules for the selected course and its club in a grid built on
 * the base data-grid view model, fetching every rule in one request. ExecuteDataLoad sends the
 * request, keeps its handle, and fills DataSource on the UI thread when the server reports
 * success. Adding or editing opens a modal dialog and reloads the grid after it closes; deleting
 * asks for confirmation, calls the server and reloads on success. An Unauthorized reply to a load
 * or delete logs the user out.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using RestSharp;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its own concrete type.
    /// </summary>
    [Export(typeof (ReservationPrepaymentScheduleViewModel))]
    public class ReservationPrepaymentScheduleViewModel : Report.DataGridViewModelBase
    {

        #region Commands

        /// <summary>
        /// Opens the dialog with no rule, which is the add case.
        /// </summary>
        public ICommand AddPrepaymentRuleCommand { get; set; }

        /// <summary>
        /// Receives the grid row to delete as a plain object.
        /// </summary>
        public ICommand DeleteCommand { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the base isPaged flag to false; the load below sends only club and course IDs, with
        /// no page arguments.
        /// </summary>
        public ReservationPrepaymentScheduleViewModel()
        {
            isPaged = false;
            ViewLoadedCommand = new DelegateCommand(PopulateRecords);
            AddPrepaymentRuleCommand = new DelegateCommand(OnAddPrepaymentRule);
            DeleteCommand = new DelegateCommand<object>(OnDelete);
            // The inherited ViewEditCommand is pointed at this class's OnViewEdit override.
            ViewEditCommand = new DelegateCommand<object>(OnViewEdit);
        }

        #endregion

        /// <summary>
        /// Replaces the base loader with a single unpaged request for all prepayment rules.
        /// </summary>
        public override void ExecuteDataLoad()
        {

            try
            {

                // Shown before the request. Every callback branch collapses it except
                // Unauthorized, which logs out instead.
                SpinnerVisibility = Visibility.Visible;
                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

                var courseID = ApplicationData.Instance.SelectedCourse.ID;
                // The request handle is kept in the base property. A reply whose ResponseStatus is
                // Aborted is handled quietly below.
                CurrentDataLoadRequestHandle = POSDataAccess.GetReservationPrepaymentRules(clubId, courseID, response =>
                {
                    // Checked before OK so an expired session logs out instead of showing an
                    // error.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var responseObj = JsonConvert.DeserializeObject<ReservationPrepaymentRuleResponseBody>(response.Content);

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Only a status of 1 replaces DataSource; any other status keeps the
                            // previous rows. A null Record yields an empty grid.
                            if (responseObj.Status == 1) //if status is success
                            {
                                DataSource = new ObservableCollection<object>();
                                if(responseObj.Record != null)
                                    foreach (var row in responseObj.Record)
                                    {
                                        DataSource.Add(row);
                                    }


                            }

                            ShowViewComponents();

                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        // An aborted request restores the view without any message.
                        if (response.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {

                                ShowViewComponents();
                                SpinnerVisibility = Visibility.Collapsed;
                            }));
                        }
                        else
                        {
                            // Other failures restore the view and show an error directly on the
                            // callback thread.
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                            MessageBox.Show("Something went wrong");
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches only errors raised while starting the request, not inside the callback.
                MessageBox.Show(ex.Message,
                    ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
            
        }

        /// <summary>
        /// The argument is cast to ReservationPrepaymentRule and its ID is used for the delete.
        /// </summary>
        public void OnDelete(object obj)
        {
           
            // No is the default button, so pressing Enter does not delete.
            var dialogResult = MessageBox.Show("Are you sure you want to delete this prepayment rule?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (dialogResult == MessageBoxResult.Yes)
            {
                POSDataAccess.DeleteReservationPrepaymentRule((obj as ReservationPrepaymentRule).ID, response =>
                {

                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Reads only the Message token from the reply; the body's status is not
                        // checked, so any OK reply shows the message and reloads.
                        var responseJson = JObject.Parse(response.Content);
                        var message = responseJson.SelectToken("Message").Value<JValue>().ToString();

                        Application.Current.Dispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                AlertManager.ShowAlert(message, null, 2000);
                                // reload grid 
                                LoadFirstPageWithCurrentParams();
                            }));
                    }
                    else
                    {
                        // Shown on the callback thread, and the grid is not reloaded.
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
        }

        /// <summary>
        /// ShowDialog blocks, so the reload runs after the dialog closes, whether or not anything
        /// was saved.
        /// </summary>
        public void OnAddPrepaymentRule()
        {
            new AddEditReservationPrepaymentRuleView(null, this.EventAggregator) { Owner = Application.Current.MainWindow }.ShowDialog();
            LoadFirstPageWithCurrentParams();
        }

        /// <summary>
        /// The row is cast to ReservationPrepaymentRule and passed to the dialog, and the grid
        /// reloads once the dialog closes.
        /// </summary>
        public override void OnViewEdit(object obj)
        {
            try
            {
                new AddEditReservationPrepaymentRuleView(obj as Data.DataModels.Settings.ReservationPrepaymentRule, this.EventAggregator) { Owner = Application.Current.MainWindow }.ShowDialog();
                LoadFirstPageWithCurrentParams();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                   ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK,
                   MessageBoxImage.Error);
            }

        }
    }
}

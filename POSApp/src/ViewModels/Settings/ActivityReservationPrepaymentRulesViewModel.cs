/*
 * Lists the reservation prepayment rules for the selected club and course in a grid. From there it
 * opens the add or edit dialog, or deletes a rule after confirmation. ExecuteDataLoad fetches the
 * rules and, on the UI dispatcher, replaces DataSource with the returned records. Add, edit and
 * delete each end by calling LoadFirstPageWithCurrentParams, so the grid is fetched again after
 * every change.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Helpers;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.ViewModels.Report;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(ActivityReservationPrepaymentRulesViewModel))]
    public class ActivityReservationPrepaymentRulesViewModel : DataGridViewModelBase
    {
        public ICommand AddPrepaymentRuleCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        private string _ActivitiesText;
        public string ActivitiesText
        {
            get { return _ActivitiesText; }
            set
            {
                _ActivitiesText = value;
                RaisePropertyChanged("ActivitiesText");
            }
        }

        public ActivityReservationPrepaymentRulesViewModel()
        {
            var Environment = CommonFunctions.GetEnvironment();
            // The heading depends only on the environment code: "CC25" shows SCHEDULE and every
            // other value shows ACTIVITY.
            ActivitiesText = (Environment == "CC25") ? "SCHEDULE" : "ACTIVITY";
            // The request below takes only club and course, so the whole rule set arrives in one
            // response and the list is marked unpaged.
            isPaged = false;

            // Loading the view runs the base PopulateRecords, and editing goes through the
            // OnViewEdit override below.
            ViewLoadedCommand = new DelegateCommand(PopulateRecords);
            AddPrepaymentRuleCommand = new DelegateCommand(OnAddPrepaymentRule);
            DeleteCommand = new DelegateCommand<object>(OnDelete);
            ViewEditCommand = new DelegateCommand<object>(OnViewEdit);
        }

        #region ExecuteDataLoad

        public override void ExecuteDataLoad()
        {
            try
            {
                // The spinner is hidden again on every response branch except Unauthorized, which
                // logs out instead.
                SpinnerVisibility = Visibility.Visible;

                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                var courseId = ApplicationData.Instance.SelectedCourse.ID;

                // The request handle is stored in CurrentDataLoadRequestHandle. The OK and aborted
                // branches post their UI work to the dispatcher.
                CurrentDataLoadRequestHandle = POSDataAccess.GetActivityReservationPrepaymentRules(clubId, courseId, xx =>
                {
                    //Unauthorized
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        LogoutonUnAuthorizedAccess();
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The body is parsed before dispatching, so only the collection update
                        // runs on the UI thread.
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ReservationPrepaymentRuleResponseBody>(xx.Content);

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Only a Status of 1 replaces DataSource. Any other status keeps the
                            // previous rows, but the view is still shown and the spinner hidden.
                            if (result.Status == 1)
                            {
                                DataSource = new ObservableCollection<object>();
                                // A null Record leaves a new, empty grid rather than the old rows.
                                if (result.Record != null)
                                {
                                    foreach (var item in result.Record)
                                    {
                                        DataSource.Add(item);
                                    }
                                }
                            }
                            ShowViewComponents();
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else if (xx.ResponseStatus == ResponseStatus.Aborted)
                    {
                        // An aborted request only restores the view and shows no error.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowViewComponents();
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        ShowViewComponents();
                        SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception exp)
            {
                // Covers exceptions raised in this method's own path, such as reading the shared
                // selected course or issuing the request.
                MessageBox.Show(exp.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

        #region OnDelete

        public void OnDelete(object obj)
        {
            // The dialog's default button is No, so pressing Enter cancels the delete.
            if (MessageBox.Show("Are you sure you want to delete this prepayment rule?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // The clicked grid item is read as a ReservationPrepaymentRule, and only its ID is
                // sent.
                POSDataAccess.DeleteActivityReservationPrepaymentRule(
                    (obj as ReservationPrepaymentRule).ID,
                    xx =>
                    {
                        //Unauthorized
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            LogoutonUnAuthorizedAccess();
                        else if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            var result = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                            // On any OK response the server's Message text is shown without
                            // checking a status field. The grid is then reloaded from the first
                            // page.
                            var message = result.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Common.AlertManager.ShowAlert(message, null);
                                LoadFirstPageWithCurrentParams();
                            }));
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                    });
            }
        }

        #endregion

        #region OnAddPrepaymentRule

        public void OnAddPrepaymentRule()
        {
            // A null rule is passed for a new entry.
            AddEditActivityReservationPrepaymentRuleView view = new AddEditActivityReservationPrepaymentRuleView(null, this.EventAggregator, null);
            view.Owner = Application.Current.MainWindow;
            // ShowDialog blocks until the dialog closes, so the reload runs afterwards whether the
            // user saved or cancelled.
            view.ShowDialog();
            // Refresh the list after adding
            LoadFirstPageWithCurrentParams();
        }

        #endregion

        #region ViewEdit

        public override void OnViewEdit(object obj)
        {
            try
            {
                // The selected grid item is handed to the dialog as the rule to edit.
                AddEditActivityReservationPrepaymentRuleView view = new AddEditActivityReservationPrepaymentRuleView(obj as ReservationPrepaymentRule, this.EventAggregator, null);
                view.Owner = Application.Current.MainWindow;
                view.ShowDialog();
                // Refresh the list after editing
                LoadFirstPageWithCurrentParams();
            }
            catch (Exception exp)
            {
                // Errors from opening the dialog or reloading use the configured application name
                // as the caption.
                MessageBox.Show(exp.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion
    }
}

/*
 * Lists a club's multiple-inventory pricing schedules, filters them locally by date, time and
 * weekday, and offers add, edit and archive actions on them. Loading the view runs
 * OnLoadScheduleList, which fetches every schedule of the selected club, applies the active
 * filters on the UI dispatcher and fills PricingSchedules. The add and edit commands open a modal
 * dialog and reload the list only when that dialog's view model reports the schedule as saved.
 * Archiving asks for confirmation and calls the delete endpoint. On success it reloads the list
 * and publishes EventMenuItemUpdated so other subscribers can react.
 */
using System;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;
using POSApp.Events;
using POSApp.ViewModels;
using Microsoft.Practices.Prism.Events;
using RestSharp;
using System.Windows.Input;
using POSApp.DialogWindows.Settings;
using System.Windows;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using System.Net;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// With the NonShared creation policy, every MEF import gets its own instance, so filter values
    /// and the loaded list are not shared between views.
    /// </summary>
    [Export(typeof(MultipleInventoryPricingScheduleViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MultipleInventoryPricingScheduleViewModel : ViewModelBase
    {
        #region Members
        private string searchTerm;
        private Boolean isBusy;
        #endregion

        #region Service Dependency Injection Properties
        /// <summary>
        /// MEF fills these imported properties after the constructor has run, so the constructor
        /// cannot use them; the command handlers run later, once they are set.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator eventAggregator { get; set; }

        #endregion

        #region Command

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddInventoryPricingScheduleCommand { get; set; }
        public ICommand EditInventoryPricingScheduleCommand { get; set; }
        public ICommand DeleteInventoryPricingScheduleCommand { get; set; }

        #endregion

        #region Public Properties

        public String SearchTerm
        {
            get { return searchTerm; }
            set
            {
                searchTerm = value;
                base.RaisePropertyChanged("SearchTerm");
            }
        }

        /// <summary>
        /// Set true when a load starts and cleared on each branch of the load callback.
        /// </summary>
        public Boolean IsBusy
        {
            get { return isBusy; }
            set { this.isBusy = value; base.RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// This is an optional filter. When it is set, only schedules whose StartDate to EndDate
        /// range contains this date are kept, both ends included; for example a date of the 10th
        /// keeps a schedule running from the 1st to the 10th.
        /// </summary>
        public DateTime? SelectedDate
        {
            get { return this.GetPropertyValue<DateTime?>("SelectedDate"); }
            set { this.SetPropertyValue(value, "SelectedDate"); }
        }

        /// <summary>
        /// This is an optional filter on StartTime and EndTime, inclusive at both ends in the same
        /// way as the date filter.
        /// </summary>
        public TimeSpan? SelectedTime
        {
            get { return this.GetPropertyValue<TimeSpan?>("SelectedTime"); }
            set { this.SetPropertyValue(value, "SelectedTime"); }
        }

        /// <summary>
        /// The weekday flags combine with AND: ticking Monday and Friday keeps only schedules
        /// active on both days, and with no flag ticked no weekday filtering happens.
        /// </summary>
        public Boolean SearchMonday
        {
            get { return this.GetPropertyValue<Boolean>("SearchMonday"); }
            set { this.SetPropertyValue(value, "SearchMonday"); }
        }

        public Boolean SearchTuesday
        {
            get { return this.GetPropertyValue<Boolean>("SearchTuesday"); }
            set { this.SetPropertyValue(value, "SearchTuesday"); }
        }
        public Boolean SearchWednesday
        {
            get { return this.GetPropertyValue<Boolean>("SearchWednesday"); }
            set { this.SetPropertyValue(value, "SearchWednesday"); }
        }
        public Boolean SearchThursday 
        {
            get { return this.GetPropertyValue<Boolean>("SearchThursday"); }
            set { this.SetPropertyValue(value, "SearchThursday"); }
        }
        public Boolean SearchFriday
        {
            get { return this.GetPropertyValue<Boolean>("SearchFriday"); }
            set { this.SetPropertyValue(value, "SearchFriday"); }
        }
        public Boolean SearchSaturday
        {
            get { return this.GetPropertyValue<Boolean>("SearchSaturday"); }
            set { this.SetPropertyValue(value, "SearchSaturday"); }
        }
        public Boolean SearchSunday
        {
            get { return this.GetPropertyValue<Boolean>("SearchSunday"); }
            set { this.SetPropertyValue(value, "SearchSunday"); }
        }

        /// <summary>
        /// Replaced with a new collection on each successful load, then filled with the filtered
        /// results on the dispatcher.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.MultipleInventoryPricingSchedule> PricingSchedules
        {
            get { return this.GetPropertyValue<ObservableCollection<POSApp.Data.DataModels.MultipleInventoryPricingSchedule>>("PricingSchedules"); }
            set { this.SetPropertyValue(value, "PricingSchedules"); }
        }

        #endregion

        #region Constructor

        [ImportingConstructor]
        public MultipleInventoryPricingScheduleViewModel()
        {
            // The add command takes no parameter, while edit and delete receive the row item as
            // their command parameter.
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            AddInventoryPricingScheduleCommand = new DelegateCommand(AddInventoryPricingSchedule);
            EditInventoryPricingScheduleCommand = new DelegateCommand<object>(EditInventoryPricingSchedule);
            DeleteInventoryPricingScheduleCommand = new DelegateCommand<object>(DeleteInventoryPricingSchedule);
        }

        #endregion

        #region Helper Methods

        private void OnViewLoaded()
        {
            OnLoadScheduleList();
        }

        #region Add Edit And Delete Operation

        /// <summary>
        /// Passes no existing schedule to the dialog; the list is reloaded only if the dialog's
        /// view model marks the schedule as saved, so closing without saving sends no request.
        /// </summary>
        private void AddInventoryPricingSchedule()
        {
            AddEditMultipleInventoryPricingScheduleView v = new AddEditMultipleInventoryPricingScheduleView(null, eventAggregator);
            // The dialog is owned by the main window, and ShowDialog blocks until it closes, so
            // the saved flag is read only after the user is done.
            v.Owner = Application.Current.MainWindow;
            v.ShowDialog();
            if (v.viewModel.IsPriceScheduleSaved)
            {
                OnLoadScheduleList();
            }
        }

        private void EditInventoryPricingSchedule(object obj)
        {
            // The as cast yields null when the parameter is not a schedule, so the dialog then
            // gets the same null as the add path.
            AddEditMultipleInventoryPricingScheduleView AddEditInventoryPricingScheduleView = new AddEditMultipleInventoryPricingScheduleView(obj as POSApp.Data.DataModels.MultipleInventoryPricingSchedule, eventAggregator);
            AddEditInventoryPricingScheduleView.Owner = Application.Current.MainWindow;
            AddEditInventoryPricingScheduleView.ShowDialog();
            if (AddEditInventoryPricingScheduleView.viewModel.IsPriceScheduleSaved)
            {
                OnLoadScheduleList();
            }
        }

        private void DeleteInventoryPricingSchedule(object obj)
        {
            if (MessageBox.Show("Are you sure you want to archive this item?", "Archive", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // The parameter must be a schedule; otherwise id is null and id.Value throws
                // InvalidOperationException before any request is sent.
                int? id = (obj as POSApp.Data.DataModels.MultipleInventoryPricingSchedule)?.Id;
                POSDataAccess.DeleteMultipleInventoryPricingScheduleData(id.Value, response =>
                {
                    // A 401 logs the user out, a 200 is parsed for its Status and Message, and any
                    // other code goes to the shared unprocessable-response handler.
                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {

                        var jobject = JObject.Parse(response.Content);
                        long status = long.Parse(jobject.SelectToken("Status").Value<JValue>().ToString());
                        var message = jobject.SelectToken("Message").Value<JValue>().ToString();

                        // Status 1 means the schedule was archived: the list is refetched with the
                        // current filters, an alert is shown and EventMenuItemUpdated is published
                        // with true. Any other Status shows the server's Message in an error box.
                        if (status == 1)
                        {
                            OnLoadScheduleList();
                            AlertManager.ShowAlert("Pricing Schedule Archived Successfully!");
                            eventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
                        }
                        else
                        {
                            MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage();
                    }
                });
            }
        }


        #endregion

        #region Search

        /// <summary>
        /// Fetches the full schedule list for the club of ApplicationData's selected course and
        /// filters it locally, so a changed filter takes effect only when this method runs again.
        /// </summary>
        public void OnLoadScheduleList()
        {
            IsBusy = true;
            POSDataAccess.GetMultipleInventoryPricingScheduleData(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The old list is dropped before the Status check, so a reply whose Status is
                    // not 1 leaves the view with an empty list.
                    PricingSchedules = new ObservableCollection<POSApp.Data.DataModels.MultipleInventoryPricingSchedule>();
                    var response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.MultipleInventoryPricingScheduleResponse>(xx.Content);
                    if (response.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }

                    // Filtering and adding run on the UI dispatcher because each Add on the
                    // ObservableCollection raises change notifications on the thread that performs
                    // it.
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        // Each Where is deferred and reads the filter properties only when ToList
                        // runs below, so the filter values in effect at that moment are the ones
                        // applied.
                        var list = response.Record.MultipleInventoryPricingSchedules.AsEnumerable();
                        if (SelectedDate.HasValue)
                        {
                            list = list.Where(p => p.StartDate <= SelectedDate && p.EndDate >= SelectedDate);
                        }

                        if (SelectedTime.HasValue)
                        {
                            list = list.Where(p => p.StartTime <= SelectedTime && p.EndTime >= SelectedTime);
                        }
                        if (SearchMonday)
                        {
                            list = list.Where(p => p.Monday);
                        }
                        if (SearchTuesday)
                        {
                            list = list.Where(p => p.Tuesday);
                        }
                        if (SearchWednesday)
                        {
                            list = list.Where(p => p.Wednesday);
                        }
                        if (SearchThursday)
                        {
                            list = list.Where(p => p.Thursday);
                        }
                        if (SearchFriday)
                        {
                            list = list.Where(p => p.Friday);
                        }
                        if (SearchSaturday)
                        {
                            list = list.Where(p => p.Saturday);
                        }
                        if (SearchSunday)
                        {
                            list = list.Where(p => p.Sunday);
                        }
                        // ToList evaluates the chained filters once; the items are then added one
                        // by one, and each addition raises its own change notification.
                        list.ToList().ForEach(item =>
                        {
                            PricingSchedules.Add(item);
                        });
                    }));

                    IsBusy = false;
                }
                else
                {
                    IsBusy = false;
                }
            });
        }

        #endregion

        #endregion

    }
}

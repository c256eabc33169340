/*
 * Validates the event form, builds a parameter object and saves it through the virtual AddEvent,
 * which derived popups override to call another endpoint. The server's message is then shown. On
 * Status "1", the popup raises AfterAdd for a new event and AfterEdit in every case. The response
 * handling runs on the application's dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Adds a banquet, or saves Eventobj when a derived popup edits one.
    /// </summary>
    public class AddEventPopupViewModel : ViewModelBase
    {
        private string eventTitle;
        private DateTime? eventStartDate;
        private DateTime? eventEndDate;
        private TimeSpan? eventStartTime;
        private TimeSpan? eventEndTime;
        private bool isBusy;

        /// <summary>
        /// Raised only when Eventobj is null, with null sender and arguments.
        /// </summary>
        public event EventHandler AfterAdd;

        /// <summary>
        /// Raised on every successful save, adds included, so a handler attached to both events
        /// runs twice for a new event.
        /// </summary>
        public event EventHandler AfterEdit;

        /// <summary>
        /// Null means a new event: the save sends ID 0 and AfterAdd is raised.
        /// </summary>
        public BanquetEvent Eventobj { get; set; }

        public IEventAggregator EventAggregator { get; set; }

        public ICommand SaveCommand { get; set; }

        public string EventTitle
        {
            get { return eventTitle; }
            set { eventTitle = value; RaisePropertyChanged("EventTitle"); }
        }

        public DateTime? EventStartDate
        {
            get { return eventStartDate; }
            set { eventStartDate = value; RaisePropertyChanged("EventStartDate"); }
        }

        public DateTime? EventEndDate
        {
            get { return eventEndDate; }
            set { eventEndDate = value; RaisePropertyChanged("EventEndDate"); }
        }

        public TimeSpan? EventStartTime
        {
            get { return eventStartTime; }
            set { eventStartTime = value; RaisePropertyChanged("EventStartTime"); }
        }

        public TimeSpan? EventEndTime
        {
            get { return eventEndTime; }
            set { eventEndTime = value; RaisePropertyChanged("EventEndTime"); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public AddEventPopupViewModel(IEventAggregator eventAggregator)
        {
            this.EventAggregator = eventAggregator;
            SaveCommand = new DelegateCommand(OnSave);
        }

        /// <summary>
        /// Derived popups replace only this call. Validation, parameters and response handling stay
        /// in OnSave.
        /// </summary>
        protected virtual void AddEvent(object parameter, Action<IRestResponse> callback)
        {
            POSDataAccess.AddNewBanquetEvent(parameter, callback);
        }

        /// <summary>
        /// Saves the event; the title and both dates are required, and the end may not come
        /// before the start.
        /// </summary>
        private void OnSave()
        {
            if (string.IsNullOrWhiteSpace(EventTitle) || EventStartDate == null || EventEndDate == null)
            {
                MessageBox.Show("Please enter the title, start date and end date");
                return;
            }
            // Only the dates are compared. The same date passes, even with a start time of 18:00
            // and an end time of 09:00.
            if (EventStartDate > EventEndDate)
            {
                MessageBox.Show("End date cannot be less then Start date");
                return;
            }
            // The title is trimmed before sending. The times may be null.
            var parameter = new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                ID = Eventobj != null ? Eventobj.ID : 0,
                Title = EventTitle.Trim(),
                StartDate = EventStartDate,
                EndDate = EventEndDate,
                StartTime = EventStartTime,
                EndTime = EventEndTime
            };
            IsBusy = true;
            AddEvent(parameter, xx =>
            {
                // An Unauthorized answer logs out and returns before the dispatcher block, so
                // IsBusy stays set.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    if (xx.StatusCode != HttpStatusCode.OK)
                    {
                        MessageBox.Show("Something went wrong");
                        return;
                    }
                    JObject result = JObject.Parse(xx.Content);
                    AlertManager.ShowAlert(result.SelectToken("Message")?.ToString(), null, 2000);
                    // A message is shown for every OK answer, but the events are raised only when
                    // Status is "1".
                    if (result.SelectToken("Status")?.ToString() == "1")
                    {
                        if (Eventobj == null)
                        {
                            AfterAdd?.Invoke(null, null);
                        }
                        AfterEdit?.Invoke(null, null);
                    }
                }));
            });
        }
    }
}

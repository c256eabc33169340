/*
 * Backs the popup that saves one event golfer. The constructor makes a blank golfer tied to the
 * event when none is given. SaveCommand posts the course, event id and golfer, shows the server's
 * message, and on Status "1" marks IsAllDataLoaded and closes the window it was given.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using System;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Adds a golfer to an event or edits one; IsAllDataLoaded tells the caller that a save went
    /// through and its golfer list needs reloading.
    /// </summary>
    [Export(typeof(AddEventGolferPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddEventGolferPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Closed after a successful save. It may be null, in which case nothing is closed.
        /// </summary>
        private readonly Window window;
        private string screenTitle;
        private EventGolfer eventGolfer;
        private bool isBusy;

        public IEventAggregator EventAggregator { get; set; }

        public BanquetEvent Eventobj { get; set; }

        /// <summary>
        /// Stays false until a save answers with Status "1".
        /// </summary>
        public bool IsAllDataLoaded { get; set; }

        public string ScreenTitle
        {
            get { return screenTitle; }
            set { screenTitle = value; RaisePropertyChanged("ScreenTitle"); }
        }

        public EventGolfer EventGolfer
        {
            get { return eventGolfer; }
            set { eventGolfer = value; RaisePropertyChanged("EventGolfer"); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public ICommand SaveCommand { get; set; }

        public AddEventGolferPopupViewModel(BanquetEvent eventobj, EventGolfer eventGolfer, IEventAggregator eventAggregator, Window window)
        {
            this.Eventobj = eventobj;
            // A new golfer takes the event's ID cast to int, or 0 when no event is given.
            this.EventGolfer = eventGolfer ?? new EventGolfer { EventId = (int)(eventobj?.ID ?? 0) };
            this.EventAggregator = eventAggregator;
            this.window = window;
            SaveCommand = new DelegateCommand(OnSave);
        }

        private void OnSave()
        {
            IsBusy = true;
            POSDataAccess.SaveEventGolfersData(new { CourseId = ApplicationData.Instance.SelectedCourse.ID, EventId = Eventobj?.ID, EventGolfer }, xx =>
            {
                // An Unauthorized answer logs out and returns before the dispatcher block, so
                // IsBusy is not cleared on that path.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // The busy flag, message boxes and window close are queued on the application's
                // dispatcher, not run in the response callback.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    if (xx.StatusCode != HttpStatusCode.OK)
                    {
                        MessageBox.Show("Something went wrong");
                        return;
                    }
                    // The server's Message is shown whatever its Status. Only Status "1" counts as
                    // a successful save.
                    JObject result = JObject.Parse(xx.Content);
                    AlertManager.ShowAlert(result.SelectToken("Message")?.ToString());
                    if (result.SelectToken("Status")?.ToString() == "1")
                    {
                        IsAllDataLoaded = true;
                        window?.Close();
                    }
                }));
            });
        }
    }
}

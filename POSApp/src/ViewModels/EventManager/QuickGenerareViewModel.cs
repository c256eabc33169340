/*
 * Edits one golf league schedule record in its window and saves it. OnGenerate checks that the
 * start time comes before the end time when both are set, then sends the whole ScheduleData. On
 * the UI thread it shows the server message and closes the window only when the response's Status
 * token reads "1". IsBusy covers the request and is cleared in the dispatched handler, except when
 * the server answers unauthorized and logout runs instead.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using POSApp.DialogWindows.SpecialEvent;
using System;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Sets the times of a golf league schedule day in one step and saves the schedule.
    /// </summary>
    [Export(typeof(QuickGenerareViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class QuickGenerareViewModel : ViewModelBase
    {
        /// <summary>
        /// The window closed after a successful save; null-conditional use lets it be null.
        /// </summary>
        private readonly QuickGenerateWindow window;
        private GolfLeagueScheduleData scheduleData;
        private bool isBusy;

        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// The screen that opened the window, if any.
        /// </summary>
        public object Owner { get; set; }

        public GolfLeagueScheduleData ScheduleData
        {
            get { return scheduleData; }
            set { scheduleData = value; RaisePropertyChanged("ScheduleData"); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public ICommand GenerateCommand { get; set; }

        /// <summary>
        /// Takes the window, aggregator, owner and schedule as given and only wires the command.
        /// </summary>
        public QuickGenerareViewModel(QuickGenerateWindow window, IEventAggregator eventAggregator, object owner, GolfLeagueScheduleData golfLeagueScheduleData)
        {
            this.window = window;
            this.EventAggregator = eventAggregator;
            this.Owner = owner;
            this.ScheduleData = golfLeagueScheduleData;
            GenerateCommand = new DelegateCommand(OnGenerate);
        }

        private void OnGenerate()
        {
            // With no schedule, nothing happens.
            if (ScheduleData == null)
                return;
            // The check applies only when both times are set; start must be strictly before end.
            // For example, start 10:00 and end 09:00, or both 10:00, shows the message and sends
            // nothing.
            if (ScheduleData.StartTime != null && ScheduleData.EndTime != null && ScheduleData.StartTime >= ScheduleData.EndTime)
            {
                MessageBox.Show("End time must be after start time");
                return;
            }
            IsBusy = true;
            POSDataAccess.UpdateGolfLeagueSchedule(ScheduleData, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Unauthorized leaves IsBusy set while logout runs.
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
                    AlertManager.ShowAlert(result.SelectToken("Message")?.ToString());
                    // Status is compared as text, so a JSON number 1 or string "1" both count as
                    // success. Any other value keeps the window open after the message is shown.
                    if (result.SelectToken("Status")?.ToString() == "1")
                    {
                        window?.Close();
                    }
                }));
            });
        }
    }
}

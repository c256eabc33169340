/*
 * Edits the start time, end time and interval of the tee schedule that belongs to the selected tee
 * time season in ApplicationData. ViewLoadedCommand copies the schedule's values into the bound
 * properties. SaveCommand sends the edited values to the server under the schedule's ID and, once
 * a response body is read, writes them back onto that same schedule object on the UI dispatcher.
 * Both commands do nothing when no season or schedule is selected.
 */
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The first and last tee time and the interval of the selected season's tee schedule.
    /// </summary>
    [Export(typeof(TeeTimeInformationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TeeTimeInformationViewModel : ViewModelBase
    {
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveCommand { get; set; }

        private string startTime;
        public string StartTime
        {
            get { return startTime; }
            set { startTime = value; RaisePropertyChanged("StartTime"); }
        }

        private string endTime;
        public string EndTime
        {
            get { return endTime; }
            set { endTime = value; RaisePropertyChanged("EndTime"); }
        }

        private int interval;
        public int Interval
        {
            get { return interval; }
            set { interval = value; RaisePropertyChanged("Interval"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        [ImportingConstructor]
        public TeeTimeInformationViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SaveCommand = new DelegateCommand(Save);
        }

        private void ViewLoaded()
        {
            // The null-conditional read lets a missing season or schedule leave the properties as
            // they are instead of throwing.
            var schedule = ApplicationData.Instance.SelectedTeeTimeSeason?.TeeSchedule;
            if (schedule != null)
            {
                StartTime = schedule.StartTime;
                EndTime = schedule.EndTime;
                Interval = schedule.Interval;
            }
        }

        private void Save()
        {
            var schedule = ApplicationData.Instance.SelectedTeeTimeSeason?.TeeSchedule;
            if (schedule == null)
                return;
            // IsBusy is raised before the request and cleared first in the callback, so it drops
            // even on an unauthorized reply or an unreadable body.
            IsBusy = true;
            DataAccess.UpdateTeeTimeInformation(schedule.ID, StartTime, EndTime, Interval, x =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<BaseResponseBody>("Update Tee Time Information");
                if (response != null)
                {
                    // The cached schedule changes only after a response body was read, so a failed
                    // save leaves it holding the last saved values; the update and alert go
                    // through the dispatcher because the callback's thread is not assumed to be
                    // the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        schedule.StartTime = StartTime;
                        schedule.EndTime = EndTime;
                        schedule.Interval = Interval;
                        AlertManager.ShowAlert(response.Message);
                    }));
                }
            });
        }
    }
}

/*
 * A view model for one daily tee-time period that lets the user view, edit and save its start and
 * end times. The time strings are parsed into nullable DateTime values, and the XAML is expected
 * to bind to those. The single SaveCommand first switches the item into edit mode, and a second
 * run validates the times and sends them through DataAccess.UpdateTeeDailyPeriod. A successful
 * reply is handled on the UI dispatcher: it updates the cached period in ApplicationData, invokes
 * the Updated callback and leaves edit mode. The original strings are kept so that Cancel and
 * SetReadOnlyMode can throw away unsaved edits.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;
using System.Linq;

namespace POSApp.Controls
{
    public class TeeTimeIntervalInfo : ViewModelBase
    {
        public string StartTime
        {
            get
            {
                return startTime;
            }
            // A non-empty value is parsed with Convert.ToDateTime, which throws on unparseable
            // text, while a null or empty value leaves Startdt as it was.
            set
            {
                startTime = value;
                if (!string.IsNullOrEmpty(startTime))
                {
                    Startdt = Convert.ToDateTime(startTime);
                }
                RaisePropertyChanged("StartTime");
            }
        }

        DateTime? startdt;
        public DateTime? Startdt
        {
            get
            {
                return startdt;
            }
            set
            {
                startdt = value;
                RaisePropertyChanged("Startdt");
            }
        }

        DateTime? enddt;
        public DateTime? Enddt
        {
            get
            {
                return enddt;
            }
            set
            {
                enddt = value;
                RaisePropertyChanged("Enddt");
            }
        }

        public string EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                endTime = value;
                if (!string.IsNullOrEmpty(endTime))
                {
                    Enddt = Convert.ToDateTime(endTime);
                }
                RaisePropertyChanged("EndTime");
            }
        }

        /// <summary>
        /// Computed from IsEditMode and has no setter of its own, which is why the IsEditMode
        /// setter also raises this property's change notification.
        /// </summary>
        public string SaveButtonText
        {
            get
            {
                if (!IsEditMode) return "Edit";
                else return "Save";
            }
        }

        public bool IsEditMode
        {
            get
            {
                return isEditMode;
            }
            set
            {
                isEditMode = value;
                RaisePropertyChanged("IsEditMode");
                RaisePropertyChanged("SaveButtonText");
            }
        }

        /// <summary>
        /// Starts as true and is set to false while a save request is in flight.
        /// </summary>
        bool isControlEnabled = true;
        public bool IsControlsEnabled
        {
            get
            {
                return isControlEnabled;
            }
            set
            {
                isControlEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");
            }
        }


        public ICommand SaveCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public Guid Guid { get; private set; }

        public TeeTimeIntervalInfo(
            Action<Guid> goToReadOnlyMode,
            Guid guid,
            int dailyPeriodId,
            string startTime,
            string endTime,
            Action updated)
        {
            this.dailyPeriodId = dailyPeriodId;
            Guid = guid;
            ChangeToReadOnlyMode = goToReadOnlyMode;

            SaveCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);

            // Assigning through the property setters parses the strings into Startdt and Enddt,
            // and the raw strings are kept as originals for later restoring.
            this.StartTime = originalStartTime = startTime;
            this.EndTime = originalEndTime = endTime;
            this.Updated = updated;
        }

        private void Save()
        {
            // The same command has two roles: outside edit mode it enters edit mode, and inside
            // edit mode it saves.
            if (IsEditMode)
            {
                string startTime = null;
                try
                {
                    // A null Startdt makes Value throw; the exception is caught and startTime
                    // stays null, which marks the time as invalid below. "HH:mm" drops the
                    // seconds.
                    startTime = Startdt.Value.ToString("HH:mm");
                }
                catch (Exception) { }
                string endTime = null;

                try
                {
                    endTime = Enddt.Value.ToString("HH:mm");
                }
                catch (Exception) { }

                Boolean valid = true;
                string errorMessage = string.Empty;

                if (startTime == null)
                {
                    errorMessage = "Start Time is Invalid.";
                    valid = false;
                }
                if (endTime == null)
                {
                    // When both times are invalid, this message replaces the start-time message,
                    // so only the end error is shown.
                    errorMessage = " End Time is Invalid.";
                    valid = false;
                }

                // CompareTo returns 1 only when start is later than end: 14:30 against 09:00
                // fails, while equal times pass.
                if (valid && TimeSpan.Parse(startTime).CompareTo(TimeSpan.Parse(endTime)) == 1)
                {
                    errorMessage = "Start time should be less than End time.";
                    valid = false;
                }

                if (!valid)
                {
                    base.HandleResponseMessage(errorMessage);
                    return;
                }

                // The request sends seconds, for example 09:05:00.
                string StartTime = this.Startdt.HasValue ? this.Startdt.Value.ToString("HH:mm:ss") : null;
                string EndTime = this.Enddt.HasValue ? this.Enddt.Value.ToString("HH:mm:ss") : null;
                // Controls are re-enabled for OK and for unprocessable responses, but not on the
                // Unauthorized path.
                IsControlsEnabled = false;

                DataAccess.UpdateTeeDailyPeriod(dailyPeriodId, StartTime, EndTime, async (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The rest of the OK handling runs on the UI dispatcher, so the bound
                        // properties and the cached period are changed there.
                        await App.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsControlsEnabled = true;

                            var body = x.FetchResponse<POSApp.Data.DataModels.BaseResponseBody>("Save Tee Time Period");
                            // If the body is null, the controls are re-enabled but the item stays
                            // in edit mode.
                            if (body == null) return;

                            var period = ApplicationData.Instance.SelectedTeeTimeSeason.TeeDailyPeriods.FirstOrDefault(p => p.ID == dailyPeriodId);
                            if (period != null)
                            {
                                // startTime here is the local "HH:mm" string, so adding ":00"
                                // gives, for example, "09:05:00", which matches the value that was
                                // sent.
                                period.StartTime = startTime+":00";
                                period.EndTime = endTime + ":00";
                                ApplicationData.Instance.SelectedTeePeriod.StartTime = startTime + ":00";
                                ApplicationData.Instance.SelectedTeePeriod.EndTime = endTime + ":00";
                            }
                            Updated.Invoke();
                            // The originals now hold the saved "HH:mm" strings, so a later Cancel
                            // restores the saved values and not the ones loaded at construction.
                            originalStartTime = startTime;
                            originalEndTime = endTime;
                            IsEditMode = false;
                        }));
                    }
                    else
                    {
                        App.Current.Dispatcher.BeginInvoke(new Action(() => IsControlsEnabled = true));
                        HandleUnprocessableResponseErrorMessage();
                    }
                });
            }
            else
            {
                // Edit mode can be entered only for a period with a positive id. The parsed values
                // are first reset from the originals, and a failed parse leaves them null.
                if (dailyPeriodId > 0)
                {
                    Startdt = null;
                    try
                    {
                        Startdt = Convert.ToDateTime(originalStartTime);
                    }
                    catch (Exception) { }

                    Enddt = null;
                    try
                    {
                        Enddt = Convert.ToDateTime(originalEndTime);
                    }
                    catch (Exception) { }

                    // The callback runs with this item's Guid before IsEditMode is set.
                    ChangeToReadOnlyMode.Invoke(Guid);
                    IsEditMode = true;
                }
                else
                {
                    base.HandleResponseMessage("Please add a daily period");
                }
            }
        }


        private void Cancel()
        {
            // Restores the parsed values from the last saved strings and discards any edits. A
            // null original gives DateTime.MinValue.
            Startdt = Convert.ToDateTime(originalStartTime);
            Enddt = Convert.ToDateTime(originalEndTime);
            ChangeToReadOnlyMode.Invoke(Guid);
            IsEditMode = false;
        }

        /// <summary>
        /// Performs the same restore as Cancel but does not invoke the ChangeToReadOnlyMode
        /// callback.
        /// </summary>
        public void SetReadOnlyMode()
        {
            Startdt = Convert.ToDateTime(originalStartTime);
            Enddt = Convert.ToDateTime(originalEndTime);
            IsEditMode = false;
        }

        Action<Guid> ChangeToReadOnlyMode;
        Action Updated;

        /// <summary>
        /// These are the last loaded or saved time strings, used to restore the times when an edit
        /// is cancelled.
        /// </summary>
        string originalStartTime;
        string originalEndTime;

        string startTime;
        bool isEditMode;

        int dailyPeriodId;
        private string endTime;

    }
}

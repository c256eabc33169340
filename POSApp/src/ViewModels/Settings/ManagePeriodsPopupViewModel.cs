/*
 * Backs a popup that lists, adds, edits and deletes the daily periods of the season held in
 * ApplicationData.Instance.SelectedTeeTimeSeason. Each command handler calls a POSDataAccess
 * method with a callback. On an OK response the callback posts work to the UI dispatcher, parses
 * the JSON body's Status and Message, and treats Status 1 as success. After a successful add, save
 * or delete, OnViewLoaded reloads the whole list from the server instead of patching it locally.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    public class ManagePeriodsPopupViewModel: ViewModelBase
    {

        /// <summary>
        /// Replaced as a whole by each load rather than mutated, so the setter's change
        /// notification is what refreshes the bound list.
        /// </summary>
        private ObservableCollection<TeeDailyPeriod> teeDailyPeriods;

        public ObservableCollection<TeeDailyPeriod> TeeDailyPeriods
        {
            get
            {
                return teeDailyPeriods;
            }

            set
            {
                teeDailyPeriods = value;
                RaisePropertyChanged("TeeDailyPeriods");
            }
        }
        private string periodTitle;

        public string PeriodTitle
        {
            get
            {
                return periodTitle;
            }

            set
            {
                periodTitle = value;
                RaisePropertyChanged("PeriodTitle");
            }
        }

        /// <summary>
        /// Add-form start time. The default DateTime formats as "00:00", which OnAddNewPeriod reads
        /// as "not selected", so midnight itself cannot be entered through the add form.
        /// </summary>
        private DateTime periodStartTime;

        public DateTime PeriodStartTime
        {
            get
            {
                return periodStartTime;
            }

            set
            {
                periodStartTime = value;
                RaisePropertyChanged("PeriodStartTime");
            }
        }

        /// <summary>
        /// Add-form end time, with the same "00:00" rule as PeriodStartTime.
        /// </summary>
        private DateTime periodEndTime;

        public DateTime PeriodEndTime
        {
            get
            {
                return periodEndTime;
            }

            set
            {
                periodEndTime = value;
                RaisePropertyChanged("PeriodEndTime");
            }
        }

        public ICommand EditPeriodCommand { get; set; }
        public ICommand DeletePeriodCommand { get; set; }
        public ICommand SavePeriodCommand { get; set; }
        public ICommand AddPeriodCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        /// <summary>
        /// Set true after a successful add or save and never set back to false in this class.
        /// </summary>
        private bool isSuccess = false;
        public bool IsSuccess
        {
            get { return isSuccess; }
            set
            {
                isSuccess = value;
                RaisePropertyChanged("IsSuccess");
            }
        }

        /// <summary>
        /// Set true after a successful delete and never reset here.
        /// </summary>
        private bool isDeleteSuccess = false;
        public bool IsDeleteSuccess
        {
            get { return isDeleteSuccess; }
            set
            {
                isDeleteSuccess = value;
                RaisePropertyChanged("IsDeleteSuccess");
            }
        }
        private bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        /// <summary>
        /// ViewLoadedCommand takes no parameter. Edit, delete, save and cancel expect the
        /// TeeDailyPeriod row as their command parameter, while add reads the form properties and
        /// ignores its parameter.
        /// </summary>
        public ManagePeriodsPopupViewModel()
        {
            this.ViewLoadedCommand = new DelegateCommand(() => OnViewLoaded());
            this.EditPeriodCommand = new DelegateCommand<object>(OnEditPeriod);
            this.AddPeriodCommand = new DelegateCommand<object>(OnAddNewPeriod);
            this.DeletePeriodCommand = new DelegateCommand<object>(OnDeletePeriod);
            this.SavePeriodCommand = new DelegateCommand<object>(OnSavePeriod);
            this.CancelCommand = new DelegateCommand<object>(OnCancelPeriod);

        }

        /// <summary>
        /// The season ID is read before the request is sent. Unauthorized and unexpected statuses
        /// are handled directly in the callback. Only the OK path is posted to the dispatcher, so
        /// TeeDailyPeriods and IsBusy change on the UI thread there.
        /// </summary>
        private void OnViewLoaded()
        {
            int seasonID = ApplicationData.Instance.SelectedTeeTimeSeason.ID;
            IsBusy = true;
            POSDataAccess.GetTeeDailyPeriodBySeason(seasonID, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();

                    IsBusy = false;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        JObject output2 = JObject.Parse(xx.Content);
                        // Status arrives as a JSON value and is turned into a long through its
                        // string form. If the token is absent, SelectToken returns null and the
                        // cast or the ToString call throws.
                        long num2 = long.Parse(((Newtonsoft.Json.Linq.JValue)output2.SelectToken("Status")).ToString());
                        string pMessage2 = ((Newtonsoft.Json.Linq.JValue)output2.SelectToken("Message")).ToString();
                        // Any Status other than 1 leaves the previous list in place. The Message
                        // read above is not shown on this path.
                        if (num2 == 1)
                        {
                            TeeDailyPeriodBySeasonResponse res = Newtonsoft.Json.JsonConvert.DeserializeObject<TeeDailyPeriodBySeasonResponse>(xx.Content);
                            TeeDailyPeriods = res.Record.TeeDailyPeriods;

                        }
                        // Clears IsBusy once the response has been handled.
                        IsBusy = false;
                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                    IsBusy = false;

                }

            });
        }

        /// <summary>
        /// OnEditPeriod sets the flag to false, and cancel sets it back to true. Reloading from the
        /// server then replaces the collection, which discards any unsaved changes typed into the
        /// row.
        /// </summary>
        private void OnCancelPeriod(object obj)
        {
            var selectedperiod = obj as TeeDailyPeriod;
            selectedperiod.IsEditableMode = true;
            OnViewLoaded();
        }
        private void OnSavePeriod(object obj)
        {
            TeeDailyPeriod selectedPeriod = obj as TeeDailyPeriod;
            int iDD = selectedPeriod.ID;
            string Title = selectedPeriod.Title;
            // Formatting to HH:mm:ss and parsing back to TimeSpan drops the date part, so only the
            // time of day is compared.
            string startTime = selectedPeriod.PeriodStartTime.ToString("HH:mm:ss");
            string endTime = selectedPeriod.PeriodEndTime.ToString("HH:mm:ss");
            TimeSpan time1 = TimeSpan.Parse(startTime);
            TimeSpan time2 = TimeSpan.Parse(endTime);
            // CompareTo returns 1 only when the start is later. For example, 14:30:00 against
            // 09:00:00 is rejected, while equal times pass because CompareTo returns 0.
            if (time1.CompareTo(time2) == 1)
            {
                HandleResponseMessage("Start time should be less than End time");
                return;
            }

            // The request carries the row's existing ID and string times but no season ID, so it
            // targets the stored period by ID.
            var pParam = new
            {
                ID = iDD,
                Title = Title,
                PeriodStartTime = startTime,
                PeriodEndTime = endTime
            };
            IsBusy = true;
            POSDataAccess.EditTeeDailyPeriod(pParam, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();

                    IsBusy = false;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        JObject output2 = JObject.Parse(xx.Content);
                        long num2 = long.Parse(((Newtonsoft.Json.Linq.JValue)output2.SelectToken("Status")).ToString());
                        string pMessage2 = ((Newtonsoft.Json.Linq.JValue)output2.SelectToken("Message")).ToString();
                        // The server's message is shown whether or not the status is 1.
                        AlertManager.ShowAlert(pMessage2, null);
                        // When the status is not 1 the alert is shown and IsBusy is cleared.
                        if (num2 == 1)
                        {
                            IsSuccess = true;
                            // OnViewLoaded sets IsBusy to true, and the next line sets it back to
                            // false while the reload is still pending.
                            OnViewLoaded();
                            IsBusy = false;

                        }
                        else
                        {
                            IsBusy = false;
                        }

                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                    IsBusy = false;


                }

            });
        }
        private void OnDeletePeriod(object obj)
        {

            // The parameter is cast with as, so a null or non-period argument throws when ID is
            // read. The removed row disappears from the UI only through the reload after success.
            int id = (obj as TeeDailyPeriod).ID;
            IsBusy = true;
            POSDataAccess.DeleteTeeDailyPeriod(id, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();

                    IsBusy = false;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        JObject output2 = JObject.Parse(xx.Content);
                        long num2 = long.Parse(((Newtonsoft.Json.Linq.JValue)output2.SelectToken("Status")).ToString());
                        string pMessage2 = ((Newtonsoft.Json.Linq.JValue)output2.SelectToken("Message")).ToString();
                        AlertManager.ShowAlert(pMessage2, null);
                        if (num2 == 1)
                        {
                            IsDeleteSuccess = true;
                            OnViewLoaded();
                            IsBusy = false;

                        }
                        else
                        {
                            IsBusy = false;
                        }

                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                    IsBusy = false;

                }
            });
        }
        private void OnAddNewPeriod(object obj)
        {
            // Unlike save, the check here works at minute precision. These HH:mm strings are what
            // the "00:00" tests below compare against.
            string startTime = PeriodStartTime.ToString("HH:mm");
            string endTime = PeriodEndTime.ToString("HH:mm");
            TimeSpan time1 = TimeSpan.Parse(startTime);
            TimeSpan time2 = TimeSpan.Parse(endTime);
            // Checks run in order (title, start, end, ordering), and only the first failure is
            // reported. For example, an empty title with start 08:00 and end 07:59 reports only
            // the title.
            if (string.IsNullOrWhiteSpace(PeriodTitle))
            {
                HandleResponseMessage("Enter Period Title");
                return;
            }
            else if (startTime == "00:00")
            {
                HandleResponseMessage("Please select Start time");
                return;
            }
            else if (endTime == "00:00")
            {
                HandleResponseMessage("Please select End time");
                return;
            }
            else if (time1.CompareTo(time2) == 1)
            {
                HandleResponseMessage("Start time should be less than End time");
                return;
            }

            // IsBusy is not set for this request. The period is tied to the currently selected
            // season's ID.
            POSDataAccess.AddTeeDailyPeriod(new
            {
                Title = PeriodTitle,
                PeriodStartTime = PeriodStartTime.ToString("HH:mm:ss"),
                PeriodEndTime = PeriodEndTime.ToString("HH:mm:ss"),
                SeasonId = ApplicationData.Instance.SelectedTeeTimeSeason.ID

            }, xx =>
            {
                // The unauthorized and unexpected-status branches leave the form input as it was.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();

                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        JObject output2 = JObject.Parse(xx.Content);
                        long num2 = long.Parse(((Newtonsoft.Json.Linq.JValue)output2.SelectToken("Status")).ToString());
                        string pMessage2 = ((Newtonsoft.Json.Linq.JValue)output2.SelectToken("Message")).ToString();
                        AlertManager.ShowAlert(pMessage2, null);
                        if (num2 == 1)
                        {
                            IsSuccess = true;
                            OnViewLoaded();
                        }
                        // Runs for every OK response, including a Status other than 1, so the form
                        // is cleared even when the server rejects the period.
                        ResetAll();
                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();

                }
            });
        }
        /// <summary>
        /// new DateTime() is midnight on the minimum date, which formats as "00:00". The add
        /// validation therefore treats a reset form as having no times selected.
        /// </summary>
        public void ResetAll()
        {
            PeriodTitle = string.Empty;
            PeriodStartTime = new DateTime();
            PeriodEndTime = new DateTime();

        }

        /// <summary>
        /// Only switches the row into editing by setting the flag to false. No request is sent
        /// until SavePeriodCommand runs.
        /// </summary>
        private void OnEditPeriod(object obj)
        {
            var selectedperiod = obj as TeeDailyPeriod;
            selectedperiod.IsEditableMode = false;


        }

    }
}

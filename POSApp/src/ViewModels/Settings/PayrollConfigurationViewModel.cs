/*
 * A view model for the payroll settings screen that loads, edits and saves a club's payroll
 * configuration through POSDataAccess web calls. The constructor fills the fixed choice lists,
 * selects their first entries and wires each command. GetPayrollConfiguration copies a server
 * record into the bound properties, then reruns the overtime, payroll-period and week-day handlers
 * to rebuild visibility. SavePayrollConfiguration clears the fields that do not apply to the
 * chosen period and converts the week day to a number. It then posts the record and copies the
 * server's answer back. Both calls report their outcome through alerts or message boxes.
 */
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
#region[Payroll Configuration View Model]
    /// <summary>
    /// Represents Payroll Configuration View Model
    /// </summary>
    [Export(typeof(ViewModels.Settings.PayrollConfigurationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PayrollConfigurationViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region[Variables]
        private bool isBusy;
        private string selectedSecondPayPeriod;
        private DateTime? _SelectedDate;
        private string selectedPayrollPeriod;
        private string selectedWeekStartDay;
        private string selectedFristPayPeriod;
        private bool isViewFristPayPeriod;
        private bool isViewSelectedDate;
        private bool enableOvertime;
        private bool disableOvertime;
        public bool isDailyOvertime;
        private bool enableDailyOverTime;
        private bool enableDailyDoubleOverTime;
        private bool visbilDailyDoubleOvertime;
        private bool visbilDailyOvertime;
        /// <summary>
        /// These three nullable hour thresholds are bound to the overtime text boxes. The overtime
        /// handlers set them to null when their option is switched off, and saving or loading
        /// rounds them to whole hours.
        /// </summary>
        private decimal? dailyOverTime_txt;
        private decimal? weeklyOverTime_txt;
        private decimal? dailyDoubleOverTime_txt;
        /// <summary>
        /// Passed through unchanged in both directions: saved as entered, and replaced by whatever
        /// the server record holds on load.
        /// </summary>
        private TimeSpan? _PayrollDayEndClosingTime;
        #endregion

        #region[Import]
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion

        #region[Properties]
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand PayrollPeriodChangedCommand { get; set; }
        public ICommand EnableOvertimeCommand { get; set; }
        public ICommand DailyOvertimeCommand { get; set; }
        public ICommand DailyOvertimeDoubleCommand { get; set; }
        public ICommand SavePayrollConfigurationCommand { get; set; }
        public ICommand CancelPayrollConfigurationCommand { get; set; }
        public ObservableCollection<string> PayrollPeriod { get; set; }
        public ObservableCollection<string> WeekStartDay { get; set; }
        public ObservableCollection<string> FristPayPeriod { get; set; }
        public ObservableCollection<string> SecondPayPeriod { get; set; }
        /// <summary>
        /// Null until a record is loaded or saved. It is sent back with every save, so the first
        /// save goes without an Id and later saves carry the one the server returned.
        /// </summary>
        public int? Id { get; set; }
        /// <summary>
        /// Numeric week start day, 1 for Monday through 7 for Sunday. WeekToday and DayWeek keep it
        /// in step with SelectedWeekStartDay, and it stays 0 until one of them or a load sets it.
        /// </summary>
        public int Day { get; set; }
        #endregion

        #region[Functions]
        /// <summary>
        /// This function is used to check busy indicator.
        /// </summary>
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
        /// This Function is used to get and set second Pay Period
        /// </summary>
        public string SelectedSecondPayPeriod
        {
            get
            {
                return selectedSecondPayPeriod;
            }

            set
            {
                selectedSecondPayPeriod = value;
                RaisePropertyChanged("SelectedSecondPayPeriod");
            }
        }


        /// <summary>
        /// This function is used to get and set Selected date
        /// </summary>
        public DateTime? SelectedDate
        {
            get
            {
                return _SelectedDate;
            }
            set
            {
                _SelectedDate = value;
                RaisePropertyChanged("SelectedDate");
            }
        }


        /// <summary>
        /// This Function is used to get and set Payroll Period
        /// </summary>
        public string SelectedPayrollPeriod
        {
            get
            {
                return selectedPayrollPeriod;
            }

            set
            {
                selectedPayrollPeriod = value;
                RaisePropertyChanged("SelectedPayrollPeriod");
            }
        }


        /// <summary>
        /// This Function is used to get and set Week Start Day
        /// </summary>
        public string SelectedWeekStartDay
        {
            get
            {
                return selectedWeekStartDay;
            }

            set
            {
                selectedWeekStartDay = value;
                RaisePropertyChanged("SelectedWeekStartDay");
            }
        }


        /// <summary>
        /// This function is used to get and set _Frist Pay Period_ Combobox Value
        /// </summary>
        public string SelectedFristPayPeriod
        {
            get
            {
                return selectedFristPayPeriod;
            }

            set
            {
                selectedFristPayPeriod = value;
                RaisePropertyChanged("SelectedFristPayPeriod");
            }
        }


        /// <summary>
        /// This function is used to get and set _Frist Pay Period_ Visibility
        /// </summary>
        public bool IsViewFristPayPeriod
        {
            get
            {
                return isViewFristPayPeriod;
            }
            set
            {
                isViewFristPayPeriod = value;
                RaisePropertyChanged("IsViewFristPayPeriod");
            }
        }


        /// <summary>
        /// This function is used to get and set _Selected Date._ Visibility
        /// </summary>
        public bool IsViewSelectedDate
        {
            get
            {
                return isViewSelectedDate;
            }
            set
            {
                isViewSelectedDate = value;
                RaisePropertyChanged("IsViewSelectedDate");
            }
        }


        /// <summary>
        /// This function is used to get and set _Enable Overtime._ RadioButton
        /// </summary>
        public bool EnableOvertime
        {
            get
            {
                return enableOvertime;
            }
            set
            {
                enableOvertime = value;
                RaisePropertyChanged("EnableOvertime");
            }
        }


        /// <summary>
        ///  This function is used to get and set _Disable  Overtime._ RadioButton
        /// </summary>
        public bool DisableOvertime
        {
            get
            {
                return disableOvertime;
            }
            set
            {
                disableOvertime = value;
                RaisePropertyChanged("DisableOvertime");
            }
        }


        /// <summary>
        /// This function is used to get and set _Daily Overtime._ RadioButton Visibility
        /// </summary>
        public bool IsDailyOvertime
        {
            get
            {
                return isDailyOvertime;
            }
            set
            {
                isDailyOvertime = value;
                RaisePropertyChanged("IsDailyOvertime");
            }
        }


        /// <summary>
        ///  This function is used to get and set Daily Overtime
        /// </summary>
        public bool EnableDailyOverTime
        {
            get
            {
                return enableDailyOverTime;
            }
            set
            {
                enableDailyOverTime = value;
                RaisePropertyChanged("EnableDailyOverTime");
            }
        }


        /// <summary>
        ///  This function is used to get and set Daily Double Overtime
        /// </summary>
        public bool EnableDailyDoubleOverTime
        {
            get
            {
                return enableDailyDoubleOverTime;
            }
            set
            {
                enableDailyDoubleOverTime = value;
                RaisePropertyChanged("EnableDailyDoubleOverTime");
            }
        }


        /// <summary>
        /// This function is used to get and set Daily Double Overtime Visibilty
        /// </summary>
        public bool VisbilDailyDoubleOvertime
        {
            get
            {
                return visbilDailyDoubleOvertime;
            }
            set
            {
                visbilDailyDoubleOvertime = value;
                RaisePropertyChanged("VisbilDailyDoubleOvertime");
            }
        }


        /// <summary>
        /// This function is used to set and get Daily_overtime visibility
        /// </summary>
        public bool VisbilDailyOvertime
        {
            get
            {
                return visbilDailyOvertime;
            }
            set
            {
                visbilDailyOvertime = value;
                RaisePropertyChanged("VisbilDailyOvertime");
            }
        }


        /// <summary>
        /// This Function is used to get and set daily overTime txt
        /// </summary>
        public decimal? DailyOverTime_txt
        {
            get
            {
                return dailyOverTime_txt;
            }
            set
            {
                dailyOverTime_txt = value;
                RaisePropertyChanged("DailyOverTime_txt");
            }
        }


        /// <summary>
        /// This function is used to get and set weekly OverTime
        /// </summary>
        public decimal? WeeklyOverTime_txt
        {
            get
            {
                return weeklyOverTime_txt;
            }
            set
            {
                weeklyOverTime_txt = value;
                RaisePropertyChanged("WeeklyOverTime_txt");
            }
        }


        /// <summary>
        /// This function is used to get and set  daily double overtime
        /// </summary>
        public decimal? DailyDoubleOverTime_txt
        {
            get
            {
                return dailyDoubleOverTime_txt;
            }
            set
            {
                dailyDoubleOverTime_txt = value;
                RaisePropertyChanged("DailyDoubleOverTime_txt");
            }
        }


        /// <summary>
        /// This function is used to get and set Payroll Day End Closing Time
        /// </summary>
        public TimeSpan? PayrollDayEndClosingTime
        {
            get { return _PayrollDayEndClosingTime; }
            set
            {
                _PayrollDayEndClosingTime = value;
                RaisePropertyChanged("PayrollDayEndClosingTime");
            }
        }

        /// <summary>
        /// Starts true, so any control bound to IsControlsEnabled is enabled until the property is
        /// changed.
        /// </summary>
        private bool isControlEnabled = true;

        /// <summary>
        /// Payroll Configuration
        /// </summary>
        [ImportingConstructor]
        public PayrollConfigurationViewModel()
        {
            // Each Load call must come before the index-0 read that follows it, since the
            // collections do not exist until then. The backing fields are still null here, so
            // every check passes and the defaults become "No Need", "Monday", "1" and "16".
            LoadPayrollPeriod();
            if (SelectedPayrollPeriod == null || SelectedPayrollPeriod == "")
            {
                SelectedPayrollPeriod = PayrollPeriod[0];
            }
            LoadDays();
            if (SelectedWeekStartDay == null || SelectedWeekStartDay == "")
            {
                SelectedWeekStartDay = WeekStartDay[0];
            }
            LoadFristHalfMonth();
            if (SelectedFristPayPeriod == null || SelectedFristPayPeriod == "")
            {
                SelectedFristPayPeriod = FristPayPeriod[0];
            }
            LoadSecondHalfMonth();
            if (SelectedSecondPayPeriod == null || SelectedSecondPayPeriod == "")
            {
                SelectedSecondPayPeriod = SecondPayPeriod[0];
            }
            // Each command calls its handler with no parameter. The view decides when to fire
            // them, for example on selection change or on load.
            PayrollPeriodChangedCommand = new DelegateCommand(PayrollChange);
            EnableOvertimeCommand = new DelegateCommand(OvertimeChange);
            DailyOvertimeCommand = new DelegateCommand(DailyOvertimeChange);
            DailyOvertimeDoubleCommand = new DelegateCommand(DailyDoubleOvertTimeChange);
            SavePayrollConfigurationCommand = new DelegateCommand(SavePayrollConfiguration);
            CancelPayrollConfigurationCommand = new DelegateCommand(CancelPayrollConfiguration);
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        }

        public bool IsControlsEnabled
        {
            get { return isControlEnabled; }
            set
            {
                isControlEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");
            }
        }

        /// <summary>
        /// This Function is used to get payroll configuration from webservice when view is loaded
        /// </summary>
        private void ViewLoaded()
        {
            // Fetches the stored configuration each time the loaded command fires, so bound values
            // are replaced by the server's copy.
            GetPayrollConfiguration();
        }

        /// <summary>
        /// Executed when all imports are satisfied.
        /// </summary>
        public void OnImportsSatisfied()
        {   
        }

        /// <summary>
        /// This function is used to change payroll period 
        /// when _Payroll Period_ raised Selection change event.
        /// </summary>
        public void PayrollChange()
        {
            // Shows or hides the start-date picker and the first-pay-period box by exact string
            // match against the PayrollPeriod entries. A value matching none of them, such as an
            // unexpected period from the server, leaves both visibility flags as they were.
            if (SelectedPayrollPeriod == "No Need" || SelectedPayrollPeriod == "Weekly")
            {
                IsViewFristPayPeriod = false;
                IsViewSelectedDate = false;
            }
            if (SelectedPayrollPeriod == "Bi-Weekly (every 2 weeks)")
            {
                IsViewFristPayPeriod = false;
                IsViewSelectedDate = true;
                // An empty date is filled with today, so the picker never opens blank for the two
                // periods that use it. A date already set, loaded or typed, is kept.
                if (!SelectedDate.HasValue)
                {
                    SelectedDate = DateTime.Now;
                }
            }
            if (SelectedPayrollPeriod == "Semi-Monthly (twice a month)")
            {
                // Semi-monthly uses the two day-of-month boxes instead of a start date, so the
                // date picker is hidden.
                IsViewFristPayPeriod = true;
                IsViewSelectedDate = false;
            }
            if (SelectedPayrollPeriod == "Monthly")
            {
                IsViewFristPayPeriod = false;
                IsViewSelectedDate = true;
                if (!SelectedDate.HasValue)
                {
                    SelectedDate = DateTime.Now;
                }
            }
        }


        /// <summary>
        /// This function is used to change overtime 
        /// when _Overtime_ RadioButton Selection changed
        /// </summary>
        public void OvertimeChange()
        {
            // Turning overtime on shows the daily-overtime option. It then reruns both daily
            // handlers so their text boxes match the daily flags already held, for example a daily
            // flag left true from a loaded record shows its box at once.
            if (EnableOvertime == true)
            {
                DisableOvertime = false;
                IsDailyOvertime = true;
                DailyOvertimeChange();
                DailyDoubleOvertTimeChange();
            }
            else
            {
                // Turning overtime off hides everything below it and nulls all three thresholds.
                // It does not reset EnableDailyOverTime or EnableDailyDoubleOverTime, so those
                // flags are still sent as they stand when saving.
                DisableOvertime = true;
                IsDailyOvertime = false;
                VisbilDailyOvertime = false;
                VisbilDailyDoubleOvertime = false;
                WeeklyOverTime_txt = null;
                DailyOverTime_txt = null;
                DailyDoubleOverTime_txt = null;
            }
        }


        /// <summary>
        /// This function is used to Disable daily overtime if overtime is disabled
        /// </summary>
        public void DailyOvertimeChange()
        {
            // When the daily option is unchecked, its box is hidden and its value is nulled, so a
            // hidden threshold is saved as 0.
            if (EnableDailyOverTime == true)
            {
                VisbilDailyOvertime = true;
            }
            else
            {
                VisbilDailyOvertime = false;
                DailyOverTime_txt = null;
            }
        }


        /// <summary>
        /// This function is used to Disable daily Double OverTime if overtime is disabled
        /// </summary>
        public void DailyDoubleOvertTimeChange()
        {
            // Works like DailyOvertimeChange for the double-time threshold: unchecking hides the
            // box and nulls the value.
            if (EnableDailyDoubleOverTime == true)
            {
                VisbilDailyDoubleOvertime = true;
            }
            else
            {
                VisbilDailyDoubleOvertime = false;
                DailyDoubleOverTime_txt = null;
            }
        }


        /// <summary>
        /// this method contains payroll period string
        /// </summary>
        public void LoadPayrollPeriod()
        {
            // Index 0, "No Need", is the default used by the constructor and by the reset after a
            // failed load. These exact strings are what PayrollChange and SavePayrollConfiguration
            // compare against, and the selected string itself is what gets saved.
            PayrollPeriod = new ObservableCollection<string>();
            PayrollPeriod.Add("No Need");
            PayrollPeriod.Add("Weekly");
            PayrollPeriod.Add("Bi-Weekly (every 2 weeks)");
            PayrollPeriod.Add("Semi-Monthly (twice a month)");
            PayrollPeriod.Add("Monthly");
        }


        /// <summary>
        /// This method contains payroll days
        /// </summary>
        public void LoadDays()
        {
            // List order matches the numbers WeekToday assigns: Monday is 1, through Sunday at 7.
            WeekStartDay = new ObservableCollection<string>();
            WeekStartDay.Add("Monday");
            WeekStartDay.Add("Tuesday");
            WeekStartDay.Add("Wednesday");
            WeekStartDay.Add("Thursday");
            WeekStartDay.Add("Friday");
            WeekStartDay.Add("Saturday");
            WeekStartDay.Add("Sunday");
        }


        /// <summary>
        /// This method sets the day number 1-7 from the selected week start day
        /// </summary>
        public void WeekToday()
        {
            // Converts the selected day name to 1–7 before saving. A name not in the list, or
            // null, leaves Day at its previous value, which is 0 before any load.
            if (SelectedWeekStartDay == "Monday")
            {
                Day = 1;
            }
            if (SelectedWeekStartDay == "Tuesday")
            {
                Day = 2;
            }
            if (SelectedWeekStartDay == "Wednesday")
            {
                Day = 3;
            }
            if (SelectedWeekStartDay == "Thursday")
            {
                Day = 4;
            }
            if (SelectedWeekStartDay == "Friday")
            {
                Day = 5;
            }
            if (SelectedWeekStartDay == "Saturday")
            {
                Day = 6;
            }
            if (SelectedWeekStartDay == "Sunday")
            {
                Day = 7;
            }
        }


        /// <summary>
        /// This Function is used to set the selected week start day from the day number
        /// </summary>
        public void DayWeek()
        {
            // Converts the loaded number back into the day name. A Day outside 1–7, such as 0,
            // leaves SelectedWeekStartDay unchanged, so the constructor's "Monday" remains.
            if (Day == 1)
            {
                SelectedWeekStartDay = "Monday";
            }
            if (Day == 2)
            {
                SelectedWeekStartDay = "Tuesday";
            }
            if (Day == 3)
            {
                SelectedWeekStartDay = "Wednesday";
            }
            if (Day == 4)
            {
                SelectedWeekStartDay = "Thursday";
            }
            if (Day == 5)
            {
                SelectedWeekStartDay = "Friday";
            }
            if (Day == 6)
            {
                SelectedWeekStartDay = "Saturday";
            }
            if (Day == 7)
            {
                SelectedWeekStartDay = "Sunday";
            }
        }


        /// <summary>
        /// This Method is used to load first half of month i.e from 1-15
        /// </summary>
        public void LoadFristHalfMonth()
        {
            FristPayPeriod = new ObservableCollection<string>();
            // Adds days 1 through 15 as strings, 15 entries, which SavePayrollConfiguration later
            // parses back with Convert.ToInt32.
            for (int i = 1; i <= 15; i++)
            {
                FristPayPeriod.Add(i.ToString());
            }
        }


        /// <summary>
        /// This method is used to load second half of month i.e from 16-30
        /// </summary>
        public void LoadSecondHalfMonth()
        {
            SecondPayPeriod = new ObservableCollection<string>();
            // Adds days 16 through 30 as strings, then "Last day of month" as a 16th entry. Saving
            // maps that entry to 31 and loading maps 31 back to it.
            for (int i = 16; i <= 30; i++)
            {
                SecondPayPeriod.Add(i.ToString());
            }
            SecondPayPeriod.Add("Last day of month");
        }


        /// <summary>
        /// This function calls the web sevice NB - to save payroll configuration
        /// </summary>
        public void SavePayrollConfiguration()
        {
            // Sets IsBusy before any check; every exit path below sets it back to false. The local
            // variables below hide the collection properties of the same names, so the integers
            // sent for the pay-period days come from these locals.
            IsBusy = true;
            int? FristPayPeriod = null;
            int? SecondPayPeriod = null;
            // Weekly and "No Need" use neither the date nor the day-of-month boxes, so all three
            // are nulled. This also clears the bound controls on screen.
            if (SelectedPayrollPeriod == "No Need" || SelectedPayrollPeriod == "Weekly")
            {
                SelectedDate = null;
                SelectedFristPayPeriod = null;
                SelectedSecondPayPeriod = null;
            }
            // Bi-weekly keeps only the start date; the local day numbers stay null.
            if (SelectedPayrollPeriod == "Bi-Weekly (every 2 weeks)")
            {
                SelectedFristPayPeriod = null;
                SelectedSecondPayPeriod = null;
            }
            if (SelectedPayrollPeriod == "Semi-Monthly (twice a month)")
            {
                SelectedDate = null;
                // A null or empty selection gives 0 rather than throwing. A non-numeric
                // string throws a FormatException before the request is made.
                FristPayPeriod = Convert.ToInt32(string.IsNullOrEmpty(SelectedFristPayPeriod) ? null : SelectedFristPayPeriod);
                if (SelectedSecondPayPeriod != "Last day of month")
                {
                    SecondPayPeriod = Convert.ToInt32(string.IsNullOrEmpty(SelectedSecondPayPeriod) ? null : SelectedSecondPayPeriod);
                }
                else
                {
                    // "Last day of month" is stored as 31, a day no other entry uses, so it stands
                    // for the last day of every month rather than of the month of the save.
                    SecondPayPeriod = 31;
                }
            }
            // Monthly keeps only the start date, the same as bi-weekly.
            if (SelectedPayrollPeriod == "Monthly")
            {
                SelectedFristPayPeriod = null;
                SelectedSecondPayPeriod = null;
            }
            // Day must be refreshed from the selected name before the record is built, since the
            // record reads Day and not the name.
            WeekToday();
            // Each threshold passes through Convert.ToInt64, which rounds to the nearest whole
            // number with ties going to the even one, so 7.5 becomes 8, 8.5 becomes 8 and a null
            // becomes 0. The record carries the selected course's club id.
            POSApp.Data.DataModels.Settings.PayrollConfiguration objPayrollConfiguration = new POSApp.Data.DataModels.Settings.PayrollConfiguration
            {
                Id = Id,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                PayrollPeriod = SelectedPayrollPeriod,
                WeekStartDay = Day,
                NextPayrollStartDate = SelectedDate,
                FirstDayOf1stPayPeriod = FristPayPeriod,
                FirstDayOf2ndPayPeriod = SecondPayPeriod,
                OvertimeEnabled = EnableOvertime,
                DailyOvertimeEnabled = EnableDailyOverTime,
                DailyDoubleOvertimeEnabled = EnableDailyDoubleOverTime,
                DailyOvertimeAfterHours = Convert.ToDecimal(Convert.ToInt64(DailyOverTime_txt)),
                WeekelyOvertimeAfterHours = Convert.ToDecimal(Convert.ToInt64(weeklyOverTime_txt)),
                DailyDoubleOvertimeAfterHours = Convert.ToDecimal(Convert.ToInt64(DailyDoubleOverTime_txt)),
                PayrollDayEndClosingTime = PayrollDayEndClosingTime
            };
            // Only a null or empty period blocks the request. The combo box list never holds such
            // a value, but a server record might.
            if (!string.IsNullOrEmpty(SelectedPayrollPeriod))
            {
                POSDataAccess.SavePayrollConfiguration(objPayrollConfiguration, (xx =>
                {
                    // The callback only checks for HTTP 200. Any other status, including an error
                    // body, shows the generic alert instead.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        IsBusy = false;
                        PayrollConfigurationResponse responseBody = JsonConvert.DeserializeObject<PayrollConfigurationResponse>(xx.Content);
                        // Status 1 in the body means the save succeeded. Any other value shows the
                        // server's message and leaves the screen as edited.
                        if (responseBody.Status == 1)
                        {
                            // Property updates and the alert are marshalled to the UI thread,
                            // because this callback is not assumed to run on it.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                POSApp.Common.AlertManager.ShowAlert("Payroll Configuration saved sucessfully");
                                if (responseBody.Record != null)
                                {
                                    // Storing the returned Id makes the next save carry it. Unlike
                                    // GetPayrollConfiguration, this copy leaves Day and the
                                    // week-day name as they were and does not rerun the visibility
                                    // handlers.
                                    Id = responseBody.Record.Id;
                                    SelectedPayrollPeriod = responseBody.Record.PayrollPeriod;
                                    SelectedDate = responseBody.Record.NextPayrollStartDate;
                                    // A null FirstDayOf1stPayPeriod turns into an empty string
                                    // here, so non-semi-monthly records leave the combo box with
                                    // no selection.
                                    SelectedFristPayPeriod = responseBody.Record.FirstDayOf1stPayPeriod.ToString();
                                    SelectedSecondPayPeriod = responseBody.Record.FirstDayOf2ndPayPeriod == 31 ? "Last day of month" : responseBody.Record.FirstDayOf2ndPayPeriod.ToString();
                                    EnableOvertime = responseBody.Record.OvertimeEnabled;
                                    EnableDailyOverTime = responseBody.Record.DailyOvertimeEnabled;
                                    EnableDailyDoubleOverTime = responseBody.Record.DailyDoubleOvertimeEnabled;
                                    WeeklyOverTime_txt = null;
                                    WeeklyOverTime_txt = Convert.ToDecimal(Convert.ToInt64(responseBody.Record.WeekelyOvertimeAfterHours));
                                    DailyOverTime_txt = null;
                                    DailyOverTime_txt = Convert.ToDecimal(Convert.ToInt64(responseBody.Record.DailyOvertimeAfterHours));
                                    DailyDoubleOverTime_txt = null;
                                    DailyDoubleOverTime_txt = Convert.ToDecimal(Convert.ToInt64(responseBody.Record.DailyDoubleOvertimeAfterHours));
                                    PayrollDayEndClosingTime = responseBody.Record.PayrollDayEndClosingTime;
                                }
                            }));
                        }
                        else
                        {
                            // Reached when the server answered 200 but reported failure. IsBusy
                            // was already cleared above.
                            MessageBox.Show(responseBody.Message);
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        // The alert is dispatched to the UI thread; IsBusy is cleared before that,
                        // on the callback's thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("Something went wrong");
                        }));

                    }
                }));
            }
            else
            {
                IsBusy = false;
                // Nothing is sent here, and the fields cleared above for the chosen period stay
                // cleared.
                HandleResponseMessage("Please enter required fields!", null);
            }
        }


        /// <summary>
        /// This function reloads the saved payroll configuration from the web service,
        /// discarding changes that were not saved.
        /// </summary>
        public void CancelPayrollConfiguration()
        {
            // Cancelling is the same as reloading: every bound value is overwritten by the
            // server's copy, or reset to defaults if the server reports no configuration.
            GetPayrollConfiguration();
        }


        /// <summary>
        /// This function contains web service to get payroll configuration of selected club id
        /// </summary>
        public void GetPayrollConfiguration()
        {
            // Requests the record for the selected course's club. Success and failure both end by
            // clearing IsBusy.
            POSDataAccess.GetPayrollConfiguration(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    PayrollConfigurationResponse responseBody = JsonConvert.DeserializeObject<PayrollConfigurationResponse>(xx.Content);
                    if (responseBody.Status == 1)
                    {
                        if (responseBody.Record != null)
                        {
                            // All stored values are copied in before the handlers below run,
                            // because those handlers read them. OvertimeChange, for example, nulls
                            // the three thresholds just loaded when OvertimeEnabled is false.
                            Id = responseBody.Record.Id;
                            SelectedPayrollPeriod = responseBody.Record.PayrollPeriod;
                            // Day is set from the record and turned into a name only by the
                            // DayWeek call at the end of this block.
                            Day = responseBody.Record.WeekStartDay;
                            SelectedDate = responseBody.Record.NextPayrollStartDate;
                            SelectedFristPayPeriod = responseBody.Record.FirstDayOf1stPayPeriod.ToString();
                            SelectedSecondPayPeriod = responseBody.Record.FirstDayOf2ndPayPeriod == 31 ? "Last day of month" : responseBody.Record.FirstDayOf2ndPayPeriod.ToString();
                            EnableOvertime = responseBody.Record.OvertimeEnabled;
                            EnableDailyOverTime = responseBody.Record.DailyOvertimeEnabled;
                            EnableDailyDoubleOverTime = responseBody.Record.DailyDoubleOvertimeEnabled;
                            WeeklyOverTime_txt = Convert.ToDecimal(Convert.ToInt64(responseBody.Record.WeekelyOvertimeAfterHours));
                            DailyOverTime_txt = Convert.ToDecimal(Convert.ToInt64(responseBody.Record.DailyOvertimeAfterHours));
                            DailyDoubleOverTime_txt = Convert.ToDecimal(Convert.ToInt64(responseBody.Record.DailyDoubleOvertimeAfterHours));
                            PayrollDayEndClosingTime = responseBody.Record.PayrollDayEndClosingTime;
                            // Rebuilds visibility and the day name from the loaded values.
                            // PayrollChange may fill a missing start date with today for bi-weekly
                            // or monthly records.
                            OvertimeChange();
                            PayrollChange();
                            DayWeek();
                        }
                        // With Status 1 and no record, nothing is changed apart from clearing
                        // IsBusy.
                        IsBusy = false;
                    }
                    else
                    {
                        // A non-1 status resets the form to defaults: "No Need", overtime off, no
                        // dates or day numbers.
                        EnableOvertime = false;
                        EnableDailyOverTime = false;
                        EnableDailyDoubleOverTime = false;
                        SelectedDate = null;
                        SelectedFristPayPeriod = null;
                        SelectedSecondPayPeriod = null;
                        // The three thresholds are set to 0 here, but OvertimeChange below sets
                        // them to null again, because EnableOvertime was just set to false.
                        WeeklyOverTime_txt = Convert.ToDecimal(0);
                        DailyOverTime_txt = Convert.ToDecimal(0);
                        DailyDoubleOverTime_txt = Convert.ToDecimal(0);
                        SelectedPayrollPeriod = PayrollPeriod[0];
                        PayrollDayEndClosingTime = null;
                        OvertimeChange();
                        PayrollChange();
                        // Day is not touched on this path, so DayWeek restores whatever week day
                        // was last loaded, or keeps the current name if Day is still 0.
                        DayWeek();
                        IsBusy = false;
                        MessageBox.Show(responseBody.Message);
                    }
                }
                else
                {
                    // Any non-200 status clears IsBusy and shows the generic alert; the bound
                    // values stay as they were.
                    IsBusy = false;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Something went wrong");
                    }));

                }
            }));
        }

        #endregion
    }
    #endregion
}

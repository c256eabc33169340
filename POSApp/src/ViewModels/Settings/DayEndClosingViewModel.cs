/*
 * Backs the day-end closing screen, where a closer records the float, note and check and cash
 * totals for one terminal and day, then submits them to the server. Selection cascades through
 * setters: SelectedDate reloads locations, SelectedTerminalLocation picks a terminal, and
 * SelectedTerminal loads the summary report and the users, whose callback then loads any closing
 * already saved. When the date, location or terminal moves from one value to a different one, the
 * payment rows become blank check and cash rows and the entry fields are cleared. Submitting
 * checks for an earlier closing, confirms (with a manager pin to overwrite when required), posts,
 * then refreshes the summary and prints a receipt.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Settings;
using POSApp.PrintReceipt;
using POSApp.Views;
using POSApp.Views.Reports;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported with NonShared creation, so each import gets its own instance with its own
    /// selection and entry state.
    /// </summary>
    [Export(typeof(DayEndClosingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DayEndClosingViewModel : ViewModelBase
    {
        #region Variable
        /// <summary>
        /// Kept in a field so ViewModel_AfterSave can close the same dialog that OnEditPayment
        /// opened; OnEditPayment replaces it with a new dialog on each check edit.
        /// </summary>
        CheckAmountView objCheckAmountView;
        /// <summary>
        /// Holds the cash dialog opened by OnEditPayment so that ViewModel_AfterCashSave can close
        /// it.
        /// </summary>
        CashAmountView objCashAmountView;
        private ObservableCollection<CourseUser> allUsers;
        private ObservableCollection<TerminalDayEndClosingPaymentType> paymentTypes;
        /// <summary>
        /// Reset to a fresh empty collection at the start of OnDayEnding, OnVarienceReport and
        /// IsDayEndForSelectedTerminal.
        /// </summary>
        private ObservableCollection<TerminalDayEndClosingPaymentType> tempPaymentTypes;
        private CourseUser selectedUser;
        private DateTime selectedDate;
        /// <summary>
        /// Sent as the Float field of the closing payload, filled back from a saved closing's
        /// Float, and rejected by IsValid when negative.
        /// </summary>
        private decimal totalCash;
        private decimal floatAmount;
        private bool isHitEnable;

        private string note;
        private bool isHavingData;
        private bool isSaveEnable = true;

        // Multiple terminals to select
        private bool _IsTerminalSelectionAvailable;
        private TerminalLocation _SelectedTerminalLocation;
        private ObservableCollection<TerminalLocation> _TerminalLocations;
        /// <summary>
        /// Rebuilt by OnLoadTerminalData. MultipleTerminals is set to this same list object, so a
        /// later Clear or Add here also changes what MultipleTerminals holds.
        /// </summary>
        List<TerminalIdList> SelectedTerminals = new List<TerminalIdList>();
        private Terminal _SelectedTerminal;

        public decimal TempTotalCash;

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// ViewLoaded sets this from IsGMCloser. When it is true the user may pick any location and
        /// terminal; when false the selection is pinned to the application's current terminal.
        /// </summary>
        public bool IsTerminalSelectionAvailable
        {
            get => _IsTerminalSelectionAvailable;
            set
            {
                _IsTerminalSelectionAvailable = value;
                // The location becomes the one whose Terminals contain the current terminal's Id,
                // or null if none does. Setting SelectedTerminal afterwards triggers the report
                // and user loads for that terminal.
                if (!value)
                {
                    if (TerminalLocations != null)
                    {
                        SelectedTerminalLocation = TerminalLocations.Where(x => x.Terminals.Any(z => z.Id == ApplicationData.Instance.CurrentTerminal.Id)).FirstOrDefault();
                    }
                    SelectedTerminal = ApplicationData.Instance.CurrentTerminal;
                }
                RaisePropertyChanged("IsTerminalSelectionAvailable");
            }
        }

        public TerminalLocation SelectedTerminalLocation
        {
            get => _SelectedTerminalLocation;
            set
            {
                // Entries are discarded only when an existing location is replaced by one with a
                // different Id, so the first assignment keeps what was loaded. A null new value
                // yields a null Id, which counts as a change.
                if (_SelectedTerminalLocation != null)
                {
                    if (_SelectedTerminalLocation.Id != value?.Id)
                    {
                        NewPaymentTypes();
                        Reset();
                    }
                }

                _SelectedTerminalLocation = value;
                if (_SelectedTerminalLocation != null)
                {
                    // For the "All" location the Terminals list is replaced with an empty one, so
                    // FirstOrDefault gives null and the SelectedTerminal setter empties the
                    // summary collections.
                    if (SelectedTerminalLocation.Title == "All")
                    {
                        SelectedTerminalLocation.Terminals = new List<Terminal>();
                        SelectedTerminal = SelectedTerminalLocation.Terminals.FirstOrDefault();
                    }
                    else if (ApplicationData.Instance.CurrentTerminal != null)
                    {
                        // Prefers the current terminal when this location has it, otherwise the
                        // first terminal. Example: with terminals 4 and 7, a current terminal of 7
                        // selects 7, and a current terminal of 9 selects 4.
                        var x = SelectedTerminalLocation.Terminals.FirstOrDefault(p => p.Id == ApplicationData.Instance.CurrentTerminal.Id);
                        if (x != null)
                            SelectedTerminal = x;
                        else if (SelectedTerminalLocation.Terminals.Count > 0)
                            SelectedTerminal = SelectedTerminalLocation.Terminals.FirstOrDefault();
                        else
                        {
                            // Reached only when the location has no terminals; the selected
                            // terminal becomes null, which empties both summary collections.
                            SelectedTerminalLocation.Terminals.Clear();
                            SelectedTerminal = null;
                        }
                    }
                    else
                    {
                        // With no current terminal known, the first terminal of the location is
                        // used, or null when the location has none.
                        SelectedTerminal = SelectedTerminalLocation.Terminals.FirstOrDefault();
                    }
                }

                RaisePropertyChanged("SelectedTerminalLocation");
            }
        }

        public ObservableCollection<TerminalLocation> TerminalLocations
        {
            get => _TerminalLocations;
            set
            {
                _TerminalLocations = value;
                RaisePropertyChanged("TerminalLocations");
            }
        }

        public Terminal SelectedTerminal
        {
            get => _SelectedTerminal;
            set
            {
                // Same rule as the location setter: only a switch away from an existing terminal
                // to one with a different Id blanks the payment rows and clears the entry fields.
                if (_SelectedTerminal != null)
                {
                    if (_SelectedTerminal.Id != value?.Id)
                    {
                        NewPaymentTypes();
                        Reset();
                    }
                }

                // Stored before the loads below because OnLoadTerminalData and
                // GetDayEndClosingData read SelectedTerminal.
                _SelectedTerminal = value;
                RaisePropertyChanged("SelectedTerminal");

                // OnLoadTerminalData reads SelectedTerminal.Id, so the loads run only for a
                // non-null terminal.
                if (value != null)
                {
                    OnLoadTerminalData();
                    LoadAllUsers();
                }
                else
                {
                    // Without a terminal, the summary tables are emptied instead of keeping the
                    // previous terminal's figures.
                    TerminalSummaryCollection = new List<Summary>();
                    PaymentSummaryCollection = new List<PaymentSummary>();
                }
            }
        }

        /// <summary>
        /// Raised by DayEndClosing with null sender and arguments once a closing has been saved and
        /// the screen reset.
        /// </summary>
        public event EventHandler DayEndClosingEventHandler;

        # endregion

        #region Properties
        public ObservableCollection<CourseUser> AllUsers
        {
            get { return allUsers; }
            set
            {
                allUsers = value;
                RaisePropertyChanged("AllUsers");
            }
        }

        public ObservableCollection<TerminalDayEndClosingPaymentType> PaymentTypes
        {
            get { return paymentTypes; }
            set
            {
                paymentTypes = value;
                RaisePropertyChanged("PaymentTypes");
            }
        }

        public ObservableCollection<TerminalDayEndClosingPaymentType> TempPaymentTypes
        {
            get { return tempPaymentTypes; }
            set
            {
                tempPaymentTypes = value;
                RaisePropertyChanged("TempPaymentTypes");
            }
        }

        public CourseUser SelectedUser
        {
            get { return selectedUser; }
            set
            {
                selectedUser = value;
                RaisePropertyChanged("SelectedUser");
            }
        }

        /// <summary>
        /// Assigned by OnLoadTerminalData to the SelectedTerminals list for the chosen terminal or
        /// location.
        /// </summary>
        public List<TerminalIdList> MultipleTerminals { get; set; }

        public DateTime SelectedDate
        {
            get { return selectedDate; }
            set
            {
                // Any different date, including the first assignment from the constructor, blanks
                // the payment rows and clears the entry fields before the date is stored.
                if (selectedDate != value)
                {
                    NewPaymentTypes();
                    Reset();
                }

                selectedDate = value;

                // The allowed range runs from dateRange days back to today. Default is 10;
                // DayEndClosingWindow overrides it and goes through Convert.ToInt32, which throws
                // on non-numeric text. Example: today the 20th with 10 → the 10th through the 20th
                // pass; the 9th or the 21st is refused.
                long dateRange = 10;
                if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.DayEndClosingWindow))
                {
                    dateRange = Convert.ToInt32(ApplicationData.Instance.Settings.DayEndClosingWindow);
                }

                if (value.Date < DateTime.Now.Date.AddDays(-dateRange) || value.Date > DateTime.Now.Date)
                {
                    MessageBox.Show("Closing can be done only for last " + dateRange.ToString() + " days and current date", "Fennotra Synergy", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    // The backing field is written directly, so the setter does not run again for
                    // the fallback. The value keeps the current time of day, and no further reset
                    // happens for this change.
                    selectedDate = DateTime.Now;
                }

                // Runs on every assignment, so each date change restarts the location → terminal →
                // data cascade for the new day.
                LoadTerminals();
                RaisePropertyChanged("SelectedDate");
            }
        }

        public decimal TotalCash
        {
            get { return totalCash; }
            set
            {
                totalCash = value;
                RaisePropertyChanged("TotalCash");
            }
        }

        public decimal FloatAmount
        {
            get { return floatAmount; }
            set
            {
                floatAmount = value;
                RaisePropertyChanged("FloatAmount");
            }
        }

        public string Note
        {
            get { return note; }
            set
            {
                note = value;
                RaisePropertyChanged("Note");
            }
        }
        public bool IsHitEnable
        {
            get { return isHitEnable; }
            set
            {
                isHitEnable = value;
                RaisePropertyChanged("IsHitEnable");
            }
        }
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged("IsSaveEnable");
            }
        }
        public bool IsHavingData
        {
            get { return isHavingData; }
            set
            {
                isHavingData = value;
                RaisePropertyChanged("IsHavingData");
            }
        }
        /// <summary>
        /// Bound by the view; InitCommand creates all four commands.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand CloseDayCommand { get; set; }
        public ICommand EditPaymentCommand { get; set; }
        public ICommand VarienceReportCommand { get; set; }


        #endregion

        #region Constructor

        /// <summary>
        /// SelectedDate is set before InitCommand. Its setter creates blank check and cash rows and
        /// starts LoadTerminals, and then InitCommand replaces PaymentTypes with an empty
        /// collection until GetDayEndClosingData fills it.
        /// </summary>
        [ImportingConstructor]
        public DayEndClosingViewModel()
        {

            SelectedDate = GetWorkDate(ApplicationData.Instance.Settings.DayEndClosingTime);
            IsHitEnable = true;
            objCheckAmountView = new CheckAmountView();

            InitCommand();



        }
        public DayEndClosingViewModel(decimal amount)
        {
            PaymentTypes.Where(x => x.Id == 3).FirstOrDefault().Amount = amount;



        }






        /// <summary>
        /// Runs through ViewLoadedCommand. It reloads locations and users, reads the
        /// ShowCashCollectedWhileClosing setting into the flag PopulateRecords checks, and applies
        /// the GM-closer rule last.
        /// </summary>
        public void ViewLoaded()
        {

            LoadTerminals();
            LoadAllUsers();

            IsCashCollectionOnCashCounterEbabled = false;
            if (ApplicationData.Instance.Settings.ShowCashCollectedWhileClosing != null)
            {
                IsCashCollectionOnCashCounterEbabled = Convert.ToBoolean(ApplicationData.Instance.Settings.ShowCashCollectedWhileClosing);
            }

            // If LoadTerminals has not answered yet, TerminalLocations may still be null here; in
            // that case only SelectedTerminal is pinned now, and LoadTerminals' dispatcher
            // callback chooses the location later.
            IsTerminalSelectionAvailable = ApplicationData.Instance.IsGMCloser;
        }


        private void InitCommand()
        {
            PaymentTypes = new ObservableCollection<TerminalDayEndClosingPaymentType>();

            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            CloseDayCommand = new DelegateCommand(OnDayEnding);
            EditPaymentCommand = new DelegateCommand<object>(OnEditPayment);
            VarienceReportCommand = new DelegateCommand<object>(OnVarienceReport);

        }
        /// <summary>
        /// Builds a fresh collection holding a "check" row followed by a "cash" row, each with Id 0
        /// and Amount 0. OnEditPayment and the two save handlers find rows by these exact lowercase
        /// names. Assigning a new collection raises PropertyChanged, so bound lists rebind.
        /// </summary>
        private void NewPaymentTypes()
        {
            PaymentTypes = new ObservableCollection<TerminalDayEndClosingPaymentType>();

            PaymentTypes.Add(new TerminalDayEndClosingPaymentType
            {
                Id = 0,
                PaymentType = "check",
                Amount = 0
            });
            PaymentTypes.Add(new TerminalDayEndClosingPaymentType
            {
                Id = 0,
                PaymentType = "cash",
                Amount = 0
            });
        }
        /// <summary>
        /// Returns the business day for a closing time given as "hh:mm". Example with "04:30": at
        /// 02:00 on the 15th the cutoff of 04:30 on the 15th is still ahead, so the result is the
        /// 14th; at 05:00 it is the 15th. Null returns today. Text without a colon makes
        /// Split(':')[1] throw, and non-numeric or out-of-range parts make Convert or the DateTime
        /// constructor throw.
        /// </summary>
        public DateTime GetWorkDate(string dayEndCLosingTime)
        {
            var dueDate = new DateTime();
            dueDate = DateTime.Now.Date;

            if (dayEndCLosingTime != null)
            {
                var hh = dayEndCLosingTime.Split(':')[0];
                var mm = dayEndCLosingTime.Split(':')[1];

                var actualDueDate = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, DateTime.Now.Date.Day, Convert.ToInt32(hh), Convert.ToInt32(mm), 0);
                if (actualDueDate > DateTime.Now)
                    actualDueDate = actualDueDate.AddDays(-1);

                dueDate = actualDueDate;

                return dueDate.Date;
            }

            return dueDate.Date;
        }

        private void OnEditPayment(object obj)
        {
            // obj is the clicked payment row. A "check" row opens the check dialog; any other row
            // opens the cash dialog. Each dialog is modal and owned by the main window.
            if ((obj as TerminalDayEndClosingPaymentType).PaymentType == "check")
            {
                objCheckAmountView = new CheckAmountView();
                objCheckAmountView.viewModel.AfterSave += ViewModel_AfterSave;
                objCheckAmountView.Owner = Application.Current.MainWindow;
                objCheckAmountView.ShowDialog();
            }
            else
            {
                objCashAmountView = new CashAmountView();
                objCashAmountView.viewModel.AfterCashSave += ViewModel_AfterCashSave;
                objCashAmountView.Owner = Application.Current.MainWindow;
                objCashAmountView.ShowDialog();
            }

        }

        /// <summary>
        /// The dialog passes the entered amount as sender, converted here to decimal. The amount
        /// goes onto the row named "cash", so rows loaded from a saved closing must use the same
        /// lowercase name.
        /// </summary>
        private void ViewModel_AfterCashSave(object sender, EventArgs e)
        {
            var model = Convert.ToDecimal(sender);
            PaymentTypes.Where(x => x.PaymentType == "cash").FirstOrDefault().Amount = model;
            objCashAmountView.Close();
        }

        /// <summary>
        /// Check counterpart of ViewModel_AfterCashSave: writes the converted amount onto the
        /// "check" row and closes the check dialog.
        /// </summary>
        private void ViewModel_AfterSave(object sender, EventArgs e)
        {
            var model = Convert.ToDecimal(sender);
            PaymentTypes.Where(x => x.PaymentType == "check").FirstOrDefault().Amount = model;
            objCheckAmountView.Close();

        }

        /// <summary>
        /// Opens the terminal variance report for the one day SelectedDate, passed as both start
        /// and end. The terminal is the application's TerminalId (0 when null), not
        /// SelectedTerminal.
        /// </summary>
        private void OnVarienceReport(object obj)
        {
            TempPaymentTypes = new ObservableCollection<TerminalDayEndClosingPaymentType>();


            var terminalid = ApplicationData.Instance.TerminalId == null ? 0 : ApplicationData.Instance.TerminalId;
         
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            TerminalVarianceReportPopup window = new TerminalVarianceReportPopup();
            window.terminalvariencereport.DataContext = new POSApp.ViewModels.Report.TerminalVarianceReportViewModel(clubId,SelectedDate.ToString("yyyy-MM-dd"), SelectedDate.ToString("yyyy-MM-dd"), terminalid);

            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
        }
        private void LoadAllUsers()
        {
            // On an OK response, the users are parsed and filtered on the UI thread. Only status
            // "A" users are kept, sorted by UserName. GetDayEndClosingData is called afterwards
            // because it looks up the saved closer in AllUsers. A non-OK response leaves the
            // previous list untouched.
            DataAccess.GetCourseUsers(ApplicationData.Instance.SelectedCourse.Club.ClubId, async x =>
            {
                CourseUsersResponse response = null;
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        response = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                        AllUsers = new ObservableCollection<CourseUser>(response.Record.Where(w => w.Status == "A").OrderBy(o => o.UserName));

                        GetDayEndClosingData();
                    }));
                }
            });

        }
        private void LoadTerminals()
        {

            // A 401 logs out and stops. Otherwise only an OK response whose body has Status 1
            // replaces TerminalLocations.
            POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);

                    if (response.Status == 1)
                    {
                        TerminalLocations = new ObservableCollection<TerminalLocation>(response.Record.TerminalLocations);

                        if (TerminalLocations != null)
                        {
                            // The location is chosen on the UI thread. A non-zero
                            // SelectedTerminalId selects the location holding the current
                            // terminal; otherwise the first location is used. Either assignment
                            // runs the location setter and the rest of the cascade.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (ApplicationData.Instance.SelectedTerminalId != 0)
                                    SelectedTerminalLocation = TerminalLocations.Where(x => x.Id == ApplicationData.Instance.CurrentTerminal.TerminalLocationId).FirstOrDefault();
                                else
                                    SelectedTerminalLocation = TerminalLocations.FirstOrDefault();
                            }));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// IsValid runs first, then the save button is disabled while the asynchronous checks and
        /// dialogs run. Paths that stop before posting set IsSaveEnable back to true.
        /// </summary>
        public void OnDayEnding()
        {
            if (!IsValid())
                return;

            try
            {
                IsSaveEnable = false;
                if (SelectedUser != null)
                {
                    var count = 0;


                    TempPaymentTypes = new ObservableCollection<TerminalDayEndClosingPaymentType>();
                    var terminalId = 0;

                    // In selection mode the chosen terminal must have an Id above zero; the "All"
                    // location leaves SelectedTerminal null and is refused. Otherwise the
                    // application's TerminalId is used, or 0 when it has none.
                    if (IsTerminalSelectionAvailable)
                    {
                        if (SelectedTerminal == null || SelectedTerminal.Id <= 0)
                        {
                            MessageBox.Show("Please select a terminal!", "Fennotra Synergy", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            IsSaveEnable = true;
                            return;
                        }
                        terminalId = SelectedTerminal.Id;
                    }
                    else
                    {
                        terminalId = ApplicationData.Instance.TerminalId.GetValueOrDefault();
                    }

                    // Asks for closings saved for this terminal with SelectedDate as both start
                    // and end. A non-empty Record list means the day was already closed for this
                    // terminal.
                    POSDataAccess.ValidateDayEnd(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        SelectedDate.ToString("yyyy-MM-dd"),
                        SelectedDate.ToString("yyyy-MM-dd"), terminalId, xx =>
                        {

                            if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                            {

                                var response = JsonConvert.DeserializeObject<PerticularDayEndClosingResponseBody>(xx.Content);
                                count = response.Record.Count;

                                if (response.Record.Count != 0)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        var result = MessageBox.Show("This terminal has been closed earlier for " + SelectedDate.ToString("MM/dd/yyyy") + ". Are you sure you want to update the closing amount?", "Fennotra Synergy", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                        if (result == MessageBoxResult.Yes)
                                        {
                                            // Overwriting an earlier closing needs a manager pin
                                            // when CanOrderDelete converts to false; otherwise
                                            // DayEndClosing runs directly after the Yes answer.
                                            if (Convert.ToBoolean(ApplicationData.Instance.CanOrderDelete) == false)
                                            {
                                                var pinview = new CustomerPinPopupView();
                                                pinview.textmassage.Text = "Overriding the previous close requires a Manager's Override Pin";
                                                pinview.EditSubmit.IsEnabled = true;
                                                pinview.EditSubmit.Click += (s, ewg) =>
                                                {

                                                    // The submit button stays disabled while the pin is
                                                    // being checked. It is re-enabled when the pin is
                                                    // refused or a server message is shown, so the
                                                    // manager can try again.
                                                    pinview.EditSubmit.IsEnabled = false;
                                                    var clubid = new Nullable<long>(ApplicationData.Instance.SelectedCourse.Club.ClubId);
                                                    var pin = pinview.PasswordBoxPassword.Password;
                                                    try
                                                    {
                                                        PinModel model = null;
                                                        POSDataAccess.GetUserPin(clubid, pin, y =>
                                                        {
                                                            var xml = y.Content;
                                                            model = JsonConvert.DeserializeObject<PinModel>(xml);
                                                            // A body with Status 1 decides the outcome: a valid
                                                            // pin posts the closing and closes the popup on the
                                                            // UI thread; an invalid pin shows the server's
                                                            // message. Both return before the fallback below.
                                                            if (model != null && model.Status == 1)
                                                            {

                                                                if (model.record.Valid)
                                                                {
                                                                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                                                                    {
                                                                        DayEndClosing(terminalId);
                                                                        pinview.Close();

                                                                    }));
                                                                    return;
                                                                }
                                                                else
                                                                {
                                                                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                                                                    {
                                                                        pinview.EditSubmit.IsEnabled = true;
                                                                        System.Windows.Forms.MessageBox.Show(model.Message, ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                                                                    }));
                                                                    return;
                                                                }
                                                            }
                                                            // This condition tests the ValidateDayEnd response
                                                            // xx, which is OK on this path. A pin reply without
                                                            // Status 1 is therefore re-read as
                                                            // AppSettingsResponse so its Message can be shown.
                                                            if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                                                            {
                                                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                {
                                                                    var xy = y.Content;
                                                                    var result1 = JsonConvert.DeserializeObject<AppSettingsResponse>(xy);
                                                                    var response1 = (BaseResponseBody)result1;
                                                                    System.Windows.MessageBox.Show(response1.Message, ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                                                                    pinview.EditSubmit.IsEnabled = true;
                                                                }));
                                                            }

                                                        });


                                                    }

                                                    catch (System.Exception ex)
                                                    {

                                                        System.Windows.Forms.MessageBox.Show(ex.Message);
                                                    }

                                                };
                                                // Closing the popup without a valid pin puts the
                                                // save button back. The return after ShowDialog
                                                // keeps the DayEndClosing call below from running on
                                                // this path.
                                                pinview.Closen.Click += (s, ewg) => { IsSaveEnable = true; };
                                                pinview.Owner = Application.Current.MainWindow;
                                                pinview.ShowDialog();
                                                return;

                                            }
                                            DayEndClosing(terminalId);
                                        }
                                        else
                                        {
                                            IsSaveEnable = true;
                                        }
                                    }));
                                }
                                else
                                {
                                    // With no earlier closing, a plain Yes/No confirmation on the
                                    // UI thread decides whether to post. The initial No is
                                    // overwritten inside the dispatcher action.
                                    System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.No;

                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                   {
                                       result = System.Windows.Forms.MessageBox.Show("You are closing this terminal for " + SelectedDate.ToString("MM/dd/yyyy") + ". Are You sure?", "", System.Windows.Forms.MessageBoxButtons.YesNo);
                                       if (result == System.Windows.Forms.DialogResult.Yes)
                                       {
                                           DayEndClosing(terminalId);
                                       }
                                       else
                                       {
                                           IsSaveEnable = true;
                                       }
                                   }));
                                }
                            }
                        });
                }
                else
                {
                    // A closer must be chosen because DayEndClosing sends SelectedUser.ID as
                    // AdminUserId.
                    MessageBox.Show("Please select closer", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    IsSaveEnable = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                IsSaveEnable = true;
            }
        }

        private void DayEndClosing(int terminalId)
        {
            // The payload sends TotalCash as Float and the PaymentTypes rows with the amounts
            // entered through the check and cash dialogs.
            POSDataAccess.DayEndClosingData(new
            {
                TerminalId = terminalId,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Date = SelectedDate.ToString("yyyy-MM-dd"),

                AdminUserId = SelectedUser.ID,

                Float = TotalCash,
                Note = Note,
                PaymentTypes = PaymentTypes

            }, yy =>
            {
                if (yy.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Order matters here. PopulateRecords is awaited so the receipt prints the
                    // refreshed summary, and the rows and fields are cleared only after printing.
                    // Listeners are then told, save is re-enabled, and the locations are reloaded
                    // so the screen reselects and shows the saved closing.
                    Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                    {
                        var result = JsonConvert.DeserializeObject<DayEndClosingResponseBody>(yy.Content);
                        AlertManager.ShowAlert(result.Message);

                        await PopulateRecords();
                        PrintTerminalSummaryReportReceipt();
                        NewPaymentTypes();

                        Reset();

                        if (DayEndClosingEventHandler != null)
                        {
                            DayEndClosingEventHandler?.Invoke(null, null);
                        }

                        IsSaveEnable = true;
                        LoadTerminals();
                    }));
                }
                else
                {
                    System.Windows.MessageBox.Show("Something went wrong");
                    IsSaveEnable = true;
                }
            });
        }

        # endregion

        # region reciept udate

        /// <summary>
        /// True while PopulateRecords waits on the summary request.
        /// </summary>
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Key/Value summary lines from the terminal summary report for SelectedTerminal and
        /// SelectedDate.
        /// </summary>
        public List<Summary> TerminalSummaryCollection
        {
            get { return _terminalSummaryCollection; }
            set
            {
                _terminalSummaryCollection = value;
                RaisePropertyChanged("TerminalSummaryCollection");
            }
        }
        public List<PaymentSummary> PaymentSummaryCollection
        {
            get { return _paymentSummaryCollection; }
            set
            {
                _paymentSummaryCollection = value;
                RaisePropertyChanged("PaymentSummaryCollection");
            }
        }
        /// <summary>
        /// Built only when IsCashCollectionOnCashCounterEbabled is true. When it is false, the
        /// earlier list stays as it was and is still passed to the receipt.
        /// </summary>
        public List<Summary> TerminalActivitySummary
        {
            get { return _terminalActivitySummary; }
            set
            {
                _terminalActivitySummary = value;
                RaisePropertyChanged("TerminalActivitySummary");
            }
        }

        public List<Summary> TerminalSummaryCollectionForClosing
        {
            get { return _terminalSummaryCollectionForClosing; }
            set
            {
                _terminalSummaryCollectionForClosing = value;
                RaisePropertyChanged("TerminalSummaryCollectionForClosing");
            }
        }
        public string FromDate
        {
            get { return _fromDate; }
            set
            {
                _fromDate = value;
                RaisePropertyChanged("FromDate");
            }
        }
        public string ToDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
                RaisePropertyChanged("ToDate");
            }
        }
        public string ActualChecksAmount
        {
            get { return _actualChecksAmount; }
            set
            {
                _actualChecksAmount = value;
                RaisePropertyChanged("ActualChecksAmount");
            }
        }
        public string ActualCashAfterPayoutsTipsRefunds
        {
            get { return _actualCashAfterPayoutsTipsRefunds; }
            set
            {
                _actualCashAfterPayoutsTipsRefunds = value;
                RaisePropertyChanged("ActualCashAfterPayoutsTipsRefunds");
            }
        }
        public string ActualCashCheck
        {
            get { return _actualCashCheck; }
            set
            {
                _actualCashCheck = value;
                RaisePropertyChanged("ActualCashCheck");
            }
        }

        private bool _IsBusy;

        private List<Summary> _terminalSummaryCollection;
        private List<PaymentSummary> _paymentSummaryCollection;
        private List<Summary> _terminalActivitySummary;

        private List<Summary> _terminalSummaryCollectionForClosing;
        private string _fromDate;

        private string _toDate;
        private string _actualChecksAmount;
        private string _actualCashAfterPayoutsTipsRefunds;
        /// <summary>
        /// A plain field with no change notification. ViewLoaded sets it from settings, and
        /// PopulateRecords reads it to decide whether to build TerminalActivitySummary.
        /// </summary>
        public bool IsCashCollectionOnCashCounterEbabled = false;

        private string _actualCashCheck;
        private Visibility isGridCashCollectionOnCashCounterVisibility = Visibility.Collapsed;

        public Visibility IsGridCashCollectionOnCashCounterVisibility
        {
            get { return isGridCashCollectionOnCashCounterVisibility; }
            set
            {
                isGridCashCollectionOnCashCounterVisibility = value;
                RaisePropertyChanged("IsGridCashCollectionOnCashCounterVisibility");
            }
        }

        public async Task PopulateRecords()
        {
            try
            {
                if (Convert.ToDateTime(SelectedDate.ToString("yyyy-MM-dd")) > Convert.ToDateTime(SelectedDate.ToString("yyyy-MM-dd")))
                    return;

                // The request below reads SelectedTerminal.Id, so without a terminal nothing is
                // fetched.
                if (SelectedTerminal == null)
                    return;

                IsBusy = true;
                // The request covers the single day SelectedDate for the course and the selected
                // terminal, and carries the API key, user token and version headers from
                // RestConfig.
                TerminalSummaryRequestBody _TerminalSummaryRequestBody = new TerminalSummaryRequestBody();
                _TerminalSummaryRequestBody.CourseId = ApplicationData.Instance.SelectedCourse.ID;
                _TerminalSummaryRequestBody.TerminalId = SelectedTerminal.Id;
                _TerminalSummaryRequestBody.FromDate = SelectedDate.ToString("yyyy-MM-dd");
                _TerminalSummaryRequestBody.ToDate = SelectedDate.ToString("yyyy-MM-dd");
                var client = new RestClient(RestConfig.EndPoint);
                var request = new RestSharp.RestRequest(RestConfig.TerminalSummaryReportData, RestSharp.Method.POST);
                var postdata = JsonConvert.SerializeObject(_TerminalSummaryRequestBody);
                request.AddParameter("application/json", postdata, ParameterType.RequestBody);
                request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                request.AddHeader("Content-Type", "application/json");
                CancellationTokenSource source = new CancellationTokenSource();
                var response = await client.ExecuteTaskAsync(request, source.Token);
                TerminalSummaryResponseBody result = JsonConvert.DeserializeObject<TerminalSummaryResponseBody>(response.Content);
                // A body without Record shows a prompt to select a terminal and leaves the
                // previous summaries in place.
                if (result.Record == null)
                {
                    MessageBox.Show("Please Select Terminal", "Fenvoria");
                    IsBusy = false;
                    return;
                }
                TerminalSummaryCollection = new List<Summary>(result.Record.Summary);
                PaymentSummaryCollection = new List<PaymentSummary>(result.Record.PaymentSummary);

                if (IsCashCollectionOnCashCounterEbabled)
                {
                    // Rows are added in a fixed order, each skipped when missing: the Cash sale
                    // amount, the existing "Cash After Payouts, Tips & Refunds" summary row (the
                    // same object is reused), and then the Checks sale amount. Example: Cash 120,
                    // Checks 40 and a cash-after row of 95 give Cash 120, Cash After… 95, Checks
                    // 40.
                    TerminalActivitySummary = new List<Summary>();
                    IsGridCashCollectionOnCashCounterVisibility = Visibility.Visible;

                    var paymentSummaryCash = PaymentSummaryCollection.Where(x => x.PaymentType == "Cash").FirstOrDefault();
                    if (paymentSummaryCash != null)
                    {
                        var tempObject_0 = new Summary();
                        tempObject_0.Key = "Cash";
                        tempObject_0.Value = paymentSummaryCash.SaleAmount;
                        TerminalActivitySummary.Add(tempObject_0);
                    }

                    var terminalSummaryCollectionCash = TerminalSummaryCollection.Where(x => x.Key == "Cash After Payouts, Tips & Refunds").FirstOrDefault();
                    if (terminalSummaryCollectionCash != null)
                    {
                        TerminalActivitySummary.Add(terminalSummaryCollectionCash);
                    }

                    var paymentSummaryChecks = PaymentSummaryCollection.Where(x => x.PaymentType == "Checks").FirstOrDefault();
                    if (paymentSummaryChecks != null)
                    {
                        var tempObject_1 = new Summary();
                        tempObject_1.Key = "Checks";
                        tempObject_1.Value = paymentSummaryChecks.SaleAmount;
                        TerminalActivitySummary.Add(tempObject_1);
                    }
                }
                else
                {
                    IsGridCashCollectionOnCashCounterVisibility = Visibility.Collapsed;
                }

                IsBusy = false;
            }
            catch (Exception)
            {
                // Failures such as a network error or an unparsable body end up here and clear
                // IsBusy, so the busy indicator does not stay on.
                MessageBox.Show("Something went wrong");
                IsBusy = false;
            }
        }
        /// <summary>
        /// Hands the three summary lists to a new PrintTerminalSummaryReceipt, titled with the
        /// location, the terminal and SelectedDate as both start and end. SelectedTerminalLocation
        /// and SelectedTerminal must be non-null because their Titles are read.
        /// </summary>
        private void PrintTerminalSummaryReportReceipt()
        {
            var fromDateTitle = SelectedDate.ToString("yyyy-MM-dd");
            var toDateTitle = SelectedDate.ToString("yyyy-MM-dd");
            var locationTitle = SelectedTerminalLocation.Title;
            var terminalTitle = SelectedTerminal.Title;
            new PrintTerminalSummaryReceipt(TerminalSummaryCollection
                , PaymentSummaryCollection
                , TerminalActivitySummary
                , locationTitle
                , terminalTitle
                , fromDateTitle
                , toDateTitle);
        }
        # endregion

        bool IsValid()
        {
            // Only a negative float is refused; zero is allowed.
            if (TotalCash < 0)
            {
                MessageBox.Show("Starting balance cannot be negative!", "Fennotra Synergy", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the closing saved for the selected terminal and day, or sets up blank rows when
        /// there is none. PaymentTypes is emptied first, so old amounts are not shown while the
        /// request is pending. Without a selected terminal, the application's TerminalId is used,
        /// or 0.
        /// </summary>
        public void GetDayEndClosingData()
        {
            PaymentTypes = new ObservableCollection<TerminalDayEndClosingPaymentType>();

            var terminalId = 0;

            if (SelectedTerminal != null)
            {
                terminalId = SelectedTerminal.Id;
            }
            else
            {
                terminalId = ApplicationData.Instance.TerminalId == null ? 0 : ApplicationData.Instance.TerminalId.Value;
            }

            POSDataAccess.ValidateDayEnd(ApplicationData.Instance.SelectedCourse.Club.ClubId,
               SelectedDate.ToString("yyyy-MM-dd"),
                SelectedDate.ToString("yyyy-MM-dd"),
                terminalId, xx =>
                   {

                       if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                       {
                           var response = JsonConvert.DeserializeObject<PerticularDayEndClosingResponseBody>(xx.Content);

                           Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                           {

                               // Only the first saved record is used. The closer is matched by
                               // AdminUserId within AllUsers and is null when that user is not
                               // among the active users. IsHavingData is set true here and never
                               // set false in this method.
                               if (response.Record.Count != 0)
                               {
                                   IsHavingData = true;

                                   DayEndClosingData item = response.Record.FirstOrDefault();
                                   TotalCash = Convert.ToDecimal(item.Float);
                                   SelectedUser = AllUsers.Where(x => x.ID == item.AdminUserId).FirstOrDefault();
                                   Note = item.Note;

                                   // Saved payment rows replace the blank ones only when the
                                   // record has any; otherwise the default check and cash rows are
                                   // used.
                                   if (item.TerminalDayEndClosingPaymentTypes.Count > 0)
                                   {
                                       PaymentTypes = new ObservableCollection<TerminalDayEndClosingPaymentType>(item.TerminalDayEndClosingPaymentTypes);
                                   }
                                   else
                                   {
                                       NewPaymentTypes();
                                   }
                               }
                               else
                               {
                                   // No earlier closing: the same two blank rows that
                                   // NewPaymentTypes creates.
                                   PaymentTypes = new ObservableCollection<TerminalDayEndClosingPaymentType>();
                                   PaymentTypes.Add(new TerminalDayEndClosingPaymentType
                                   {
                                       Id = 0,
                                       PaymentType = "check",
                                       Amount = 0
                                   });
                                   PaymentTypes.Add(new TerminalDayEndClosingPaymentType
                                   {
                                       Id = 0,
                                       PaymentType = "cash",
                                       Amount = 0
                                   });
                               }
                           }));
                       }
                       else
                       {
                           System.Windows.MessageBox.Show("Something went wrong");
                           IsSaveEnable = true;
                       }
                   });
        }
        /// <summary>
        /// Closes the day for the application's own TerminalId, not SelectedTerminal. If a closing
        /// already exists, the user is asked whether to override it, and Yes posts it; with no
        /// closing, it posts without asking. No manager pin is asked for. Each post sends the same
        /// fields as DayEndClosing and, on success, shows the server message, then clears the rows
        /// and fields and re-enables save.
        /// </summary>
        public bool IsDayEndForSelectedTerminal()
        {
            var count = 0;

            bool isvalid = false;

            TempPaymentTypes = new ObservableCollection<TerminalDayEndClosingPaymentType>();
            var terminalId = ApplicationData.Instance.TerminalId == null ? 0 : ApplicationData.Instance.TerminalId;
            try
            {
                POSDataAccess.ValidateDayEnd(ApplicationData.Instance.SelectedCourse.Club.ClubId, SelectedDate.ToString("yyyy-MM-dd"), SelectedDate.ToString("yyyy-MM-dd"), terminalId, xx =>
                {

                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<PerticularDayEndClosingResponseBody>(xx.Content);
                        count = response.Record.Count;

                        if (response.Record.Count != 0)
                        {
                            var result = MessageBox.Show("Do you want to override with prev one?", "Fenvoria", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                            if (result == MessageBoxResult.Yes)
                            {
                                POSDataAccess.DayEndClosingData(new
                                {
                                    TerminalId = ApplicationData.Instance.TerminalId,
                                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                                    Date = SelectedDate.ToString("yyyy-MM-dd"),

                                    AdminUserId = SelectedUser.ID,
                                    Float = TotalCash,
                                    Note = Note,
                                    PaymentTypes = PaymentTypes

                                }, yy =>
                                {
                                    if (yy.StatusCode == System.Net.HttpStatusCode.OK)
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            var saveResult = JsonConvert.DeserializeObject<DayEndClosingResponseBody>(yy.Content);
                                            System.Windows.MessageBox.Show(saveResult.Message);

                                            NewPaymentTypes();
                                            Reset();
                                            IsSaveEnable = true;
                                        }));

                                    }
                                    else
                                    {
                                        System.Windows.MessageBox.Show("Something went wrong");
                                        IsSaveEnable = true;
                                    }
                                });
                            }

                        }
                        else
                        {
                            POSDataAccess.DayEndClosingData(new
                            {
                                TerminalId = ApplicationData.Instance.TerminalId,
                                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                                Date = SelectedDate.ToString("yyyy-MM-dd"),

                                AdminUserId = SelectedUser.ID,

                                Float = TotalCash,
                                Note = Note,
                                PaymentTypes = PaymentTypes

                            }, yy =>
                            {
                                if (yy.StatusCode == System.Net.HttpStatusCode.OK)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        var result = JsonConvert.DeserializeObject<DayEndClosingResponseBody>(yy.Content);
                                        System.Windows.MessageBox.Show(result.Message);

                                        NewPaymentTypes();
                                        Reset();
                                        IsSaveEnable = true;
                                    }));

                                }
                                else
                                {
                                    System.Windows.MessageBox.Show("Something went wrong");
                                    IsSaveEnable = true;
                                }
                            });

                            isvalid = false;
                        }
                    }
                });

                return isvalid;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Clears the entry fields only. Callers pair it with NewPaymentTypes to blank the payment
        /// rows, and FloatAmount is left as it is.
        /// </summary>
        private void Reset()
        {
            TotalCash = 0;
            Note = string.Empty;
            SelectedUser = null;
        }

        /// <summary>
        /// Called only with a non-null SelectedTerminal. A non-zero Id yields a list holding just
        /// that terminal. Id 0 yields every terminal in the location, and the entry with Id 0 is
        /// marked IsSelected. Example: terminals 0, 5 and 8 with 0 selected → list 0, 5, 8.
        /// </summary>
        private void OnLoadTerminalData()
        {
            if (SelectedTerminal.Id != 0)
            {
                SelectedTerminals.Clear();
                SelectedTerminals.Add(new TerminalIdList()
                {
                    TerminalId = Convert.ToInt32(SelectedTerminal.Id)
                });
            }

            if (SelectedTerminal.Id == 0)
            {
                SelectedTerminals.Clear();
                foreach (var item in SelectedTerminalLocation.Terminals)
                {
                    if (item.Id == 0)
                        item.IsSelected = true;

                    SelectedTerminals.Add(new TerminalIdList()
                    {
                        TerminalId = Convert.ToInt32(item.Id)
                    });
                }
            }

            MultipleTerminals = SelectedTerminals;

            // Not awaited, so the summary fills in after this method returns. PopulateRecords
            // catches its own errors and requests only SelectedTerminal.Id, not the list built
            // above.
            PopulateRecords();
        }
    }
}

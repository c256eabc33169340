/*
 * Drives the shell's sign-in and course loading and the lock screen. MEF builds one instance per
 * request; the constructor wires the commands, and OnImportsSatisfied runs once the imports are
 * set, resuming a stored user, course and terminal if all three exist. A manual login goes through
 * Utility.Login to OnLoginResponse, which stores the user and token and opens the course menu; the
 * menu's pick reaches changeComanay, which fetches the course into loadCourseData2_async and from
 * there NavigateToCourseView. State is shared through ApplicationData.Instance and
 * RestConfig.APIUserTokenValue. Idle actions registered during course loading end in ActualLogout
 * or in Page_Load, which shows the lock screen with a one-second clock.
 */
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Printing;
using POSApp.Services;
using POSApp.Services.Interfaces.Data;
using POSApp.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Handler;
using RestSharp;
using Telerik.Windows.Controls;
using Application = System.Windows.Application;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(LoginViewModel))]
    public partial class LoginViewModel : ViewModelBase, IPartImportsSatisfiedNotification, INotifyDataErrorInfo
    {

        #region Properties
        /// <summary>
        /// Backing field of Lockscreen; it stays null until Page_Load first builds a window.
        /// </summary>
        private Views.Lockscreen _lockscreen;
        /// <summary>
        /// The lock screen window last shown; a closed one is replaced on the next lock.
        /// </summary>
        Views.Lockscreen Lockscreen
        {
            get
            {
                return _lockscreen;
            }
            set
            {
                if (_lockscreen != value)
                {
                    _lockscreen = value;
                    // The expression form raises the change under the property's own name, and
                    // only when a different window is assigned.
                    OnPropertyChanged(() => Lockscreen);
                }
            }
        }

        private string _timeFormat;
        /// <summary>
        /// Set to "hh:mm tt" in OnImportsSatisfied, a 12-hour clock with AM or PM, so 14:05 shows
        /// as 02:05 PM.
        /// </summary>
        public string TimeFormat
        {
            get { return _timeFormat; }
            set
            {
                if (_timeFormat != value)
                {
                    _timeFormat = value;
                    OnPropertyChanged(() => TimeFormat);
                }
            }
        }

        private TimeSpan _time;
        /// <summary>
        /// Time of day, updated through UpdateTime; the setter raises a change only when the value
        /// differs.
        /// </summary>
        public TimeSpan Time
        {
            get { return _time; }
            set
            {
                if (_time != value)
                {
                    _time = value;
                    OnPropertyChanged(() => Time);
                }
            }
        }

        /// <summary>
        /// Called at startup, from RefreshTopBarWithCourseDetails and on each tick of the lock
        /// screen's timer; because TimeOfDay carries fractions of a second, each call gives a new
        /// value and a change notice.
        /// </summary>
        public void UpdateTime()
        {
            Time = DateTime.Now.TimeOfDay;
        }
        #endregion


        #region Imports and services
        /// <summary>
        /// The imports are filled by MEF after the constructor has run, so they can be used in
        /// OnImportsSatisfied and later but not in the constructor.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// The terminal's data service, kept by ApplicationData so that InitServices renews it.
        /// </summary>
        private IDataService Service
        {
            // Read on every access and never cached here, so a service replaced in ApplicationData
            // is picked up at once.
            get { return ApplicationData.Instance.Service; }
        }

        public WeatherUpdater WeatherUpdater
        {
            // Both updater properties return the process-wide instances, so setting
            // EventAggregator through InventoryPricingScheduleManager here or through its Instance
            // touches the same object.
            get { return WeatherUpdater.Instance; }
        }

        public InventoryPricingScheduleManager InventoryPricingScheduleManager
        {
            get { return InventoryPricingScheduleManager.Instance; }
        }

        /// <summary>
        /// The shell window whose login and provisioning elements this view model drives; set by
        /// the shell when it takes this view model as its DataContext.
        /// </summary>
        public LogiinView Shell { get; set; }

        /// <summary>
        /// These accessors read the Shell's named elements on each use and throw a
        /// NullReferenceException if Shell has not been set yet.
        /// </summary>
        private ComboBox cboxSelectTerm { get { return Shell.cboxSelectTerm; } }
        private Label lbloginVer { get { return Shell.lbloginVer; } }
        private Label provParams { get { return Shell.provParams; } }
        private Popup ProvisionPopup { get { return Shell.ProvisionPopup; } }
        private Popup isvProvParamsPopup { get { return Shell.isvProvParamsPopup; } }
        private StackPanel stackpanel2467 { get { return Shell.stackpanel2467; } }
        #endregion

        #region Login state
        /// <summary>
        /// Holds the lock screen's clock timer; each Page_Load assigns a newly started one.
        /// </summary>
        private DispatcherTimer dispatcher;
        private bool _isInProvMode;
        private List<TerminalLocation> _allLocations;
        private ObservableCollectionExt<PrintGroup> lstTerminalPrintGroups;
        private ObservableCollectionExt<Setting> settingsList;

        private bool isBusy;
        /// <summary>
        /// Set true before each login or course request and cleared by its callback; the setter
        /// raises a change on every set, even an unchanged one.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        private string userName;
        public string UserName
        {
            get { return userName; }
            set { userName = value; RaisePropertyChanged("UserName"); }
        }

        private string password;
        public string Password
        {
            get { return password; }
            set { password = value; RaisePropertyChanged("Password"); }
        }

        /// <summary>
        /// Starts from RestConfig's environment; the course callbacks compare it with "CC7" for one
        /// course's hole labels.
        /// </summary>
        private string selectedEnvironment = RestConfig.SelectedEnvironment;
        public string SelectedEnvironment
        {
            get { return selectedEnvironment; }
            set { selectedEnvironment = value; RaisePropertyChanged("SelectedEnvironment"); }
        }

        private bool isCourceListVisible;
        public bool IsCourceListVisible
        {
            get { return isCourceListVisible; }
            set { isCourceListVisible = value; RaisePropertyChanged("IsCourceListVisible"); }
        }

        private bool isCourceSelected;
        public bool IsCourceSelected
        {
            get { return isCourceSelected; }
            set { isCourceSelected = value; RaisePropertyChanged("IsCourceSelected"); }
        }

        private bool revenueTicker;
        public bool RevenueTicker
        {
            get { return revenueTicker; }
            set { revenueTicker = value; RaisePropertyChanged("RevenueTicker"); }
        }

        private bool teetimeTicker;
        public bool TeetimeTicker
        {
            get { return teetimeTicker; }
            set { teetimeTicker = value; RaisePropertyChanged("TeetimeTicker"); }
        }

        private bool sessiontimeTicker;
        public bool SessiontimeTicker
        {
            get { return sessiontimeTicker; }
            set { sessiontimeTicker = value; RaisePropertyChanged("SessiontimeTicker"); }
        }

        private bool serverPinVisibility;
        public bool ServerPinVisibility
        {
            get { return serverPinVisibility; }
            set { serverPinVisibility = value; RaisePropertyChanged("ServerPinVisibility"); }
        }

        /// <summary>
        /// Collapsed until a course has loaded, when both course callbacks make it Visible.
        /// </summary>
        private Visibility courseComboboxVisibility = Visibility.Collapsed;
        public Visibility CourseComboboxVisibility
        {
            get { return courseComboboxVisibility; }
            set { courseComboboxVisibility = value; RaisePropertyChanged("CourseComboboxVisibility"); }
        }

        private bool isLockScreenVisible;
        /// <summary>
        /// Set by loadCourseData2_async from the selected terminal's LockScreen flag, and only when
        /// a terminal with Id above 0 is selected.
        /// </summary>
        public bool IsLockScreenVisible
        {
            get { return isLockScreenVisible; }
            set { isLockScreenVisible = value; RaisePropertyChanged("IsLockScreenVisible"); }
        }

        private List<Course> courses;
        public List<Course> Courses
        {
            get { return courses; }
            set { courses = value; RaisePropertyChanged("Courses"); }
        }

        private Terminal terminal;
        public Terminal Terminal
        {
            get { return terminal; }
            set { terminal = value; RaisePropertyChanged("Terminal"); }
        }

        private Terminal selectedTerminal;
        /// <summary>
        /// The terminal picked in the course menu or restored from storage; Terminal, by contrast,
        /// is the one returned in the course record.
        /// </summary>
        public Terminal SelectedTerminal
        {
            get { return selectedTerminal; }
            set { selectedTerminal = value; RaisePropertyChanged("SelectedTerminal"); }
        }

        private ObservableCollectionExt<Terminal> terminals;
        public ObservableCollectionExt<Terminal> Terminals
        {
            get { return terminals; }
            set { terminals = value; RaisePropertyChanged("Terminals"); }
        }

        private List<TerminalLocation> terminalLocations;
        public List<TerminalLocation> TerminalLocations
        {
            get { return terminalLocations; }
            set { terminalLocations = value; RaisePropertyChanged("TerminalLocations"); }
        }

        private ObservableCollectionExt<CourseUser> cashiers;
        public ObservableCollectionExt<CourseUser> Cashiers
        {
            get { return cashiers; }
            set { cashiers = value; RaisePropertyChanged("Cashiers"); }
        }

        private ObservableCollectionExt<CourseUser> caddies;
        public ObservableCollectionExt<CourseUser> Caddies
        {
            get { return caddies; }
            set { caddies = value; RaisePropertyChanged("Caddies"); }
        }

        private ObservableCollectionExt<Setting> editSettings;
        public ObservableCollectionExt<Setting> EditSettings
        {
            get { return editSettings; }
            set { editSettings = value; RaisePropertyChanged("EditSettings"); }
        }

        public List<TermExtPricingViewModel> StdPricingAvailable { get; set; }

        public ObservableCollection<PrinterConnection> PrinterConnections { get; set; } = new ObservableCollection<PrinterConnection>();

        private string pinCode;
        public string PinCode
        {
            get { return pinCode; }
            set { pinCode = value; RaisePropertyChanged("PinCode"); }
        }

        /// <summary>
        /// The licence code of a provisioned terminal; empty until one is entered.
        /// </summary>
        private string licCode = string.Empty;
        public string LicCode
        {
            get { return licCode; }
            set { licCode = value; RaisePropertyChanged("LicCode"); }
        }

        /// <summary>
        /// Nullable, so unknown is kept apart from yes and no.
        /// </summary>
        public bool? NeedsProv { get; set; }

        public List<AdminUserAdditionalRoleListResponse> AdditionalRolesList { get; set; }
        public ObservableCollection<TabItem> TabItems { get; set; }
        public AdminUserAdditionalRoleListResponse SelectedRole { get; set; }
        public TabItem SelectedTerminalLocation { get; set; }
        #endregion

        #region Commands
        public ICommand LoginCommand { get; set; }
        public ICommand DigitCommand { get; set; }
        public ICommand PinLoginCommand { get; set; }
        public ICommand ClearPinCommand { get; set; }
        public ICommand CloseLockScreenCommand { get; set; }
        public ICommand OpenCashDrawerCommand { get; set; }
        public ICommand ConnectTerminalCommand { get; set; }
        public ICommand UnprovisionTerminalCommand { get; set; }
        public ICommand ProceedToLoginCommand { get; set; }
        public ICommand ServerPinCommand { get; set; }

        /// <summary>
        /// MEF builds the view model through this parameterless constructor; the commands exist
        /// before any import is set.
        /// </summary>
        [ImportingConstructor]
        public LoginViewModel()
        {
            // No can-execute delegate is given, so each command stays enabled and the handlers do
            // their own checks.
            LoginCommand = new DelegateCommand(Login);
            DigitCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<string>(ClickDigit);
            PinLoginCommand = new DelegateCommand(AuthenticateUser);
            ClearPinCommand = new DelegateCommand(CancelSelect);
            CloseLockScreenCommand = new DelegateCommand(Close);
            OpenCashDrawerCommand = new DelegateCommand(OpenCashDrawer);
            ConnectTerminalCommand = new DelegateCommand(ConnectGalneNorAccountToTerm);
            UnprovisionTerminalCommand = new DelegateCommand(UnprovisionTerm);
            ProceedToLoginCommand = new DelegateCommand(ProceedToLogin);
            ServerPinCommand = new DelegateCommand(OpenServerPin);
            SubscribeChannelNotices();
        }
        #endregion

        #region Startup and login
        /// <summary>
        /// A user, course and terminal kept from the last run are taken up again, so the course
        /// loads on that terminal without a new login, as a fresh sign-in loads it.
        /// </summary>
        public void OnImportsSatisfied()
        {
            TimeFormat = "hh:mm tt";
            UpdateTime();
            // All three stored values are needed to resume; if any one is missing, for example a
            // user and course but no terminal, the method returns and the login panel stays.
            var user = DataAccess.GetLoggedInUser();
            var course = DataAccess.GetSelectedCourse();
            var terminal = DataAccess.GetSelectedTerminal();
            if (user == null || course == null || terminal == null)
                return;
            ApplicationData.Instance.CurrentUser = user;
            // The stored token is set before the course request so that request is made as this
            // user.
            RestConfig.APIUserTokenValue = user.APIUserToken;
            var companies = DataAccess.GetManagementCompany();
            // FirstOrDefault gives null for an empty company list and ?. gives null for a missing
            // one.
            ApplicationData.Instance.ManagementCompany = companies?.FirstOrDefault();
            Courses = ApplicationData.Instance.GetCourses();
            SelectedTerminal = terminal;
            ApplicationData.Instance.CurrentTerminal = terminal;
            // Cleared by loadCourseData2_async on every exit path.
            IsBusy = true;
            // No course is passed, so the landing view gets a null Course after a resumed start.
            DataAccess.GetCourseInformationWithTerminalId(course.ID.ToString(), user.Id, terminal.Id, x => loadCourseData2_async(x, null));
        }

        /// <summary>
        /// The menus and tickers the current user's roles allow.
        /// </summary>
        public void PopulateRoles()
        {
            // The same four role checks the course callbacks make after a course loads.
            IsCourceSelected = ValidateMenuRole("Settings", "");
            RevenueTicker = ValidateMenuRole("Register", "Revenue Ticker");
            TeetimeTicker = ValidateMenuRole("Register", "Teetime Ticker");
            SessiontimeTicker = ValidateMenuRole("Register", "Sessiontime Ticker");
        }

        private void Login()
        {
            // A blank user name is rejected even when it is only spaces, but any non-empty
            // password passes; only the user name is trimmed.
            if (string.IsNullOrWhiteSpace(UserName) || string.IsNullOrEmpty(Password))
            {
                RadWindow.Alert("Enter user name and password.");
                return;
            }
            IsBusy = true;
            Utility.Login(UserName.Trim(), Password, OnLoginResponse);
        }

        /// <summary>
        /// A successful login stores the user, the management company and the club, then lets
        /// the user pick the club, course and terminal to work on.
        /// </summary>
        private async void OnLoginResponse(IRestResponse x)
        {
            // Cleared first so every exit below leaves the busy state off.
            IsBusy = false;
            RootObject model = null;
            // A status other than OK leaves model null, so the generic failure message is shown.
            if (x.StatusCode == HttpStatusCode.OK)
            {
                try { model = JsonConvert.DeserializeObject<RootObject>(x.Content); }
                catch (Exception) { }
            }
            // Status 0 is the server's error flag; a record without a user counts as a failure
            // too, and the server's Message is shown when there is one.
            if (model == null || model.Status == 0 || model.Record?.User == null)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() => { RadWindow.Alert(model?.Message ?? "Login failed. Try again later."); }));
                return;
            }
            var user = model.Record.User;
            ApplicationData.Instance.CurrentUser = user;
            // The token takes effect before the saves and the course menu, so later calls use it.
            RestConfig.APIUserTokenValue = user.APIUserToken;
            await DataAccess.SaveLoggedInUser(JsonConvert.SerializeObject(user));
            await DataAccess.SaveManagementCompany(JsonConvert.SerializeObject(model.Record.ManagementCompany));
            ApplicationData.Instance.ManagementCompany = model.Record.ManagementCompany?.FirstOrDefault();
            // The record's own club wins; otherwise the first club of the first company is used,
            // for example club A from Clubs [A, B].
            var club = model.Record.Club ?? ApplicationData.Instance.ManagementCompany?.Clubs?.FirstOrDefault();
            if (club != null)
                await DataAccess.SaveClub(JsonConvert.SerializeObject(club));
            // Courses are read only after the club has been saved.
            Courses = ApplicationData.Instance.GetCourses();
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsCourceListVisible = true;
                // The club fills both club arguments; the initial course is the club's first
                // course, else the first of Courses. ShowDialog is modal and blocks until the menu
                // closes.
                var popup = new OpenCourseMenuPopupView(this, club, club, club?.Courses?.FirstOrDefault() ?? Courses.FirstOrDefault());
                popup.ShowDialog();
            }));
        }

        /// <summary>
        /// Called by the course menu once a club, course, location and terminal are picked:
        /// stores the club and terminal and loads the course.
        /// </summary>
        public async void changeComanay(Club club, Course course, TerminalLocation terminalLocation, Terminal terminal)
        {
            // The terminal is set on both the view model and ApplicationData before the fetch,
            // since loadCourseData2_async reads both.
            SelectedTerminal = terminal;
            ApplicationData.Instance.CurrentTerminal = terminal;
            await DataAccess.SaveSelectedTerminal(JsonConvert.SerializeObject(terminal));
            if (club != null)
                await DataAccess.SaveClub(JsonConvert.SerializeObject(club));
            IsBusy = true;
            // A null terminal sends Id 0, and SelectedTerminal is then null, so
            // loadCourseData2_async skips its terminal settings, idle timers and lock.
            DataAccess.GetCourseInformationWithTerminalId(course.ID.ToString(), ApplicationData.Instance.CurrentUser?.Id, terminal?.Id ?? 0, x => loadCourseData2_async(x, course));
        }

        /// <summary>
        /// Puts the landing view into the layout region and the top menu into the top region.
        /// </summary>
        private void NavigateToCourseView(Course course)
        {
            // Without the layout region nothing is navigated; the caller still clears the busy
            // state afterwards.
            if (!RegionManager.Regions.ContainsRegionWithName(RegionEnums.LayOutRegion.ToString()))
                return;
            var landingView = ServiceLocator.GetInstance<LandingView>();
            IRegion region = RegionManager.Regions[RegionEnums.LayOutRegion.ToString()];
            // ToList takes a copy, because removing views while enumerating ActiveViews would
            // change the collection being walked.
            foreach (object view in region.ActiveViews.ToList())
            {
                region.Remove(view);
            }
            region.Add(landingView);
            region.Activate(landingView);
            // The course is set after the view is added and activated; a resumed start passes null
            // here.
            landingView.Course = course;
            // The register's view model is there from sign-in, for the lock screen and the tee
            // sheet's check-ins, even before the register is shown.
            ApplicationData.Instance.OrderViewModel = ServiceLocator.GetInstance<Views.OrderView>().viewModel;
            // With no Shell, the regions are filled but the login panel stays shown.
            Shell?.ShowLayout();
        }

        /// <summary>
        /// Only clears the busy flag; the course callbacks call it on each exit so the busy
        /// indicator never stays on.
        /// </summary>
        private void TransactionProcessingFinished2()
        {
            IsBusy = false;
        }
        #endregion

        #region Course data
        /// <summary>
        /// The course's settings arrive as name and value pairs; they become the properties of
        /// the same names of ApplicationData.Instance.Settings.
        /// </summary>
        private void SaveSettings(List<Setting> settings)
        {
            // A null list leaves both AppSettings and Settings as they were.
            if (settings == null)
                return;
            var values = new Dictionary<string, string>();
            // Settings without a name are skipped, and a later duplicate wins: two "TaxRate"
            // entries of "5" and "7" give "7".
            foreach (var setting in settings.Where(s => !string.IsNullOrEmpty(s.Name)))
            {
                values[setting.Name] = setting.Value;
            }
            // AppSettings keeps the full list as received, nameless entries included.
            ApplicationData.Instance.AppSettings = settings;
            // A value that does not fit its property's type leaves that property unset.
            var jsonSettings = new JsonSerializerSettings { Error = (o, e) => e.ErrorContext.Handled = true };
            // The dictionary is serialised as one JSON object and read back into AppSettingsInfo,
            // so each name fills the property it matches and Json.NET converts the string, for
            // example "true" to a bool; names with no matching property are ignored.
            ApplicationData.Instance.Settings = JsonConvert.DeserializeObject<AppSettingsInfo>(JsonConvert.SerializeObject(values), jsonSettings);
        }

        /// <summary>
        /// Refreshes the course's user cache.
        /// </summary>
        private void LoadAllUsers()
        {
            // A null result keeps the previous cache.
            var users = Service.GetCourseUsers();
            if (users == null)
                return;
            ApplicationData.Instance.CourseUsers = users;
            // The same users are kept both as returned and as a list copy.
            ApplicationData.Instance.CourseUserList = users.ToList();
        }

        /// <summary>
        /// Loads the club's reservation resource types and tee-sheet settings.
        /// </summary>
        private void LoadResourseType()
        {
            // Both requests are started here and answer through callbacks; a missing club sends a
            // null ClubId here but 0 to the tee-sheet call.
            POSDataAccess.GetResourceType(ApplicationData.Instance.SelectedCourse?.Club?.ClubId, x =>
            {
                // An expired token ends the session as it does for the course fetch.
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // Any other failure keeps the resource types already loaded.
                if (x.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<ReservationResourceTypeResponse>(x.Content);
                // Only a response carrying a type list replaces the stored one.
                if (response?.Record?.ReservationResourceTypes != null)
                    ApplicationData.Instance.ReservationResourceTypes = response.Record.ReservationResourceTypes;
            });
            DataAccess.GetTeeSheetSettings(ApplicationData.Instance.SelectedCourse?.Club?.ClubId ?? 0, x =>
            {
                // An OK response whose body parses to nothing sets the tee-sheet settings to null.
                if (x.StatusCode == HttpStatusCode.OK)
                    ApplicationData.Instance.TeeSheetSettings = JsonConvert.DeserializeObject<TeeSheetSettingsResModel>(x.Content)?.Record;
            });
        }

        private void StartCalenderSchedular()
        {
            // Queued on the dispatcher by loadCourseData after the resource types load.
            TimeUpdater.Instance.Start();
        }

        /// <summary>
        /// The top bar shows the course's weather and time for the selected days; both are kept
        /// current by their updaters, so this only restarts the clock.
        /// </summary>
        private void RefreshTopBarWithCourseDetails(DateTime fromDate, DateTime toDate)
        {
            // Runs before the course is saved, so the clock runs even if the save throws.
            TimeUpdater.Instance.Start();
            UpdateTime();
        }

        /// <summary>
        /// Menu prices follow the course's pricing schedules; the pricing manager applies them now.
        /// </summary>
        private void UpdateMenuItemWithMultipleInventoryPricingScheduleList(POSApp.Data.DataModels.Record record)
        {
            // The aggregator is set before applying, so the pricing manager can publish the price
            // changes.
            InventoryPricingScheduleManager.Instance.EventAggregator = EventAggregator;
            InventoryPricingScheduleManager.Instance.ApplyPricingScheduleOnMenuItemsForCurrentTime();
        }

        private void getActiveReader()
        {
            // A new reader handler is created on each call.
            new MultipleMTSCRAHandler().InitiateCardSwipe();
        }
        #endregion

        #region Idle actions
        /// <summary>
        /// Registered as the idle logout action; it ends the session the same way a 401 does.
        /// </summary>
        private void ActualLogout()
        {
            LogoutonUnAuthorizedAccess();
        }

        private void LockScreenWithEmployeePinLock()
        {
            // Queued on the dispatcher so Page_Load, which creates and shows a window, runs on the
            // UI thread whatever thread calls this.
            Application.Current.Dispatcher.BeginInvoke(new Action(Page_Load));
        }

        /// <summary>
        /// A one-second timer that keeps Time current while the lock screen is shown.
        /// </summary>
        private DispatcherTimer Dispatchertimer()
        {
            // The timer ticks on the dispatcher thread, so UpdateTime can raise property changes
            // for bindings directly.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            timer.Tick += (o, e) => UpdateTime();
            timer.Start();
            return timer;
        }
        #endregion

        #region Provisioning elements
        private void lbLoginVer_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Each double-click switches the provisioning label between shown and collapsed.
            provParams.Visibility = provParams.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        private void provParams_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Each double-click opens or closes the provisioning popup.
            isvProvParamsPopup.IsOpen = !isvProvParamsPopup.IsOpen;
        }

        private static void AddResourceItem(ResourceDictionary resources, string key, string value)
        {
            // ResourceDictionary.Add throws on an existing key, so a present key is overwritten
            // instead.
            if (resources.Contains(key))
                resources[key] = value;
            else
                resources.Add(key, value);
        }

        /// <summary>
        /// Copies an image into memory so the window does not keep its source open.
        /// </summary>
        private static ImageSource ImageFromBuffer(ImageSource source)
        {
            // Anything that is not a bitmap, such as a drawing image, is returned as it is.
            var bitmap = source as BitmapSource;
            if (bitmap == null)
                return source;
            // The bitmap is re-encoded as PNG into a memory stream, which becomes the new image's
            // only source.
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                // Save leaves the stream at its end, so it is rewound before the image reads it.
                stream.Position = 0;
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad reads the whole stream during EndInit, so the image keeps its pixels
                // after the stream is disposed.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                // A frozen image cannot be changed and can be used from any thread.
                image.Freeze();
                return image;
            }
        }
        #endregion

        #region INotifyDataErrorInfo
        /// <summary>
        /// No validation errors are reported: HasErrors is always false, GetErrors always gives an
        /// empty sequence, and this event is never raised here.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors
        {
            get { return false; }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            return Enumerable.Empty<string>();
        }
        #endregion

        #region Page_Load

        /// <summary>
        /// Builds and shows the lock screen window, reusing the stored instance while it is open,
        /// and binds its parts to this view model.
        /// </summary>
        private void Page_Load()
        {
            
            // Get courses from storage
            Courses = ApplicationData.Instance.GetCourses();

            // A closed window cannot be shown again, so a new one takes its place.
            if (Lockscreen == null || PresentationSource.FromVisual(Lockscreen) == null)
            {
                // Views.Lockscreen is created here and kept in Lockscreen until that window
                // closes.
                Lockscreen = new Views.Lockscreen();               
            }

            // The grid and data row get their DataContext set explicitly as well as the window.
            Lockscreen.DataContext = this;
            Lockscreen.grdCtrl.DataContext = this;
            Lockscreen.DataRow.DataContext = this;
            // The window takes focus and stays above all others while shown.
            Lockscreen.ShowActivated = true;
            Lockscreen.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // Maximized and set at the top left, it covers the primary screen.
            Lockscreen.WindowState = WindowState.Maximized;
            Lockscreen.Topmost = true;
            Lockscreen.Left = 0;
            Lockscreen.Top = 0;
            // Size is fixed at 1920 by 1080 regardless of the actual display.
            Lockscreen.Width = 1920;
            Lockscreen.Height = 1080;

            // Show does not block, so the timer and focus below are set while the window is
            // already visible.
            Lockscreen.Show();

            // The timer is started only after the window is shown.
            dispatcher = Dispatchertimer();

            System.Windows.Controls.Image titleBarLogo = Lockscreen.FindName("titleBarLogo") as System.Windows.Controls.Image;

            // FindName returns null if the template has no element of that name, and this line
            // would then throw.
            titleBarLogo.Source = ImageFromBuffer((Application.Current.FindResource("Logo_Large") as ImageSource));

            // Focus goes to the caddie number box so keypad input lands there first.
            Lockscreen.tbCaddieNumber.Focus();



        }    
        #endregion

       
    }
}

/*
 * Two handlers for the REST reply that carries the details of a chosen course. Each parses the
 * body into a RootObject and shows an alert when parsing fails or the reply reports Status 0.
 * Otherwise each copies the course record into the ApplicationData singleton, starts the weather
 * and inventory-pricing timers, saves the course locally and sets menu visibility from roles. Each
 * then loads resource types and subscribes to club and course Pusher channels. The second handler
 * also copies payment and integration settings, applies terminal settings and navigates to the
 * course view, calling TransactionProcessingFinished2 on each path it returns by.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Handler;
using RestSharp;
using Telerik.Windows.Controls;

namespace POSApp
{
    public partial class LoginViewModel : ViewModelBase, IPartImportsSatisfiedNotification, INotifyDataErrorInfo
    {

        //get Course Data
        private async void loadCourseData(RestSharp.IRestResponse x)
        {
            // The busy flag is cleared before anything else, so the indicator ends on every path,
            // including the unauthorized return just below.
            IsBusy = false;
            if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                // A 401 reply logs the user out, and the body is never parsed.
                LogoutonUnAuthorizedAccess();
                return;
            }

            string courseData = x.Content;
            RootObject Model = null;
            if (x.StatusCode == System.Net.HttpStatusCode.NotFound)
                Model = null;
            // Parse errors are swallowed. A body that fails to parse or that parses to null takes
            // the generic failure alert below, whatever the HTTP status was.
            try
            {
                Model = JsonConvert.DeserializeObject<RootObject>(courseData);
            }
            catch (Exception) { Model = null; }

            if (Model == null)
            {
                // The alert is queued on the UI thread through the dispatcher. Awaiting the
                // returned operation waits for the queued action to run before the method returns.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() => { RadWindow.Alert("Failed to fetch Course Details. Try again later."); }));
                return;
            }


            // A Status of 0 counts as a failure reply and its Message is shown. Any other status
            // counts as success.
            if (Model.Status == 0)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() => { RadWindow.Alert("Error: " + Model.Message); }));
            }
            else
            {
                // The weather updater is started from the course record's own coordinates.
                WeatherUpdater.Start(Model.Record.latitude, Model.Record.longitude);

                //start updating inventoryprice
                InventoryPricingScheduleManager.EventAggregator = EventAggregator;
                // EventAggregator is assigned first so that it is already in place once the timer
                // starts running.
                InventoryPricingScheduleManager.StartTimer();

                RefreshTopBarWithCourseDetails(System.DateTime.Today, System.DateTime.Today);
                SaveSettings(Model.Record.Setting);
                // The record is turned back into JSON and persisted. SelectedCourse and
                // App.CourseId are set only after the save completes.
                await DataAccess.SaveSelectedCourse(JsonConvert.SerializeObject(Model.Record));
                ApplicationData.Instance.SelectedCourse = Model.Record;
                App.CourseId = Model.Record.ID.ToString();

                ApplicationData.Instance.ClubVoucherTypes = Model.Record.ClubVoucherTypes;
                ApplicationData.Instance.HqClubVoucherTypes = Model.Record.HqClubVoucherTypes;
                // These are the default hole labels. The course-specific overrides further down
                // must run after this point, or they would be overwritten.
                ApplicationData.Instance.NineUiValue = "9";
                ApplicationData.Instance.EighteenUiValue = "18";
                ApplicationData.Instance.Holes = Model.Record.Holes;

                //Update local cache
                LoadAllUsers();

                // Load Order from local storage
                if (ApplicationData.Instance.CurrentTerminal?.LockScreen != true)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Offline orders are loaded on the UI thread.
                        ApplicationData.Instance.LoadOfflineOrderFromStorage();

                    }));
                }



                ApplicationData.Instance.MaxAllowedContentLength = Model.Record.MaxAllowedContentLength;
                ApplicationData.Instance.IsErangeAvailable = Model.Record.IsErangeAvailable;
                ApplicationData.Instance.IsMinimumAvailable = Model.Record.IsMinimumAvailable;


                // Certain course IDs replace the default labels. Course 103332 does so only when
                // SelectedEnvironment is "CC7". A course matching none of these keeps "9" and
                // "18".
                if (ApplicationData.Instance.SelectedCourse.ID == 78510)
                {
                    ApplicationData.Instance.NineUiValue = "6/12";
                    ApplicationData.Instance.EighteenUiValue = "18+";
                }
                if (ApplicationData.Instance.SelectedCourse.ID == 35571)
                {
                    ApplicationData.Instance.NineUiValue = "6/12";
                    ApplicationData.Instance.EighteenUiValue = "18+";
                }
                if (ApplicationData.Instance.SelectedCourse.ID == 99625)
                {
                    ApplicationData.Instance.NineUiValue = "6/12";
                    ApplicationData.Instance.EighteenUiValue = "18+";
                }
                if (ApplicationData.Instance.SelectedCourse.ID == 103332 && SelectedEnvironment == "CC7")
                {
                    ApplicationData.Instance.NineUiValue = "6";
                    ApplicationData.Instance.EighteenUiValue = "12/18";
                }

                IsCourceListVisible = false;
                // Menu and ticker visibility come from the user's roles for each menu and item
                // name.
                IsCourceSelected = ValidateMenuRole("Settings", "");
                RevenueTicker = ValidateMenuRole("Register", "Revenue Ticker");
                TeetimeTicker = ValidateMenuRole("Register", "Teetime Ticker");
                SessiontimeTicker = ValidateMenuRole("Register", "Sessiontime Ticker");
                ServerPinVisibility = true;
                CourseComboboxVisibility = Visibility.Visible;
                Terminal = Model.Record.Terminal;

                // LoadResourseType runs on the thread pool and is awaited, so it finishes before
                // the calendar scheduler is queued.
                await Task.Run(() => LoadResourseType());
                // StartCalenderSchedular is queued on the UI thread at Normal priority.
                await Application.Current.Dispatcher.BeginInvoke(new Action(StartCalenderSchedular), System.Windows.Threading.DispatcherPriority.Normal, null);
                PusherHandler.Instance.subscribeClub();
                PusherHandler.Instance.subscribeCourse();
            }
        }

        /// <summary>
        /// The data argument is used only at the end, where it is passed to NavigateToCourseView.
        /// </summary>
        private async void loadCourseData2_async(RestSharp.IRestResponse x, Course data)
        {


            string courseData = x.Content;
            RootObject Model = null;

            if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                // On a 401 the transaction-processing state is finished before logging out.
                TransactionProcessingFinished2();
                LogoutonUnAuthorizedAccess();
                return;
            }

            try
            {
                // As in the first handler, a parse error leaves Model null and takes the failure
                // alert below.
                Model = JsonConvert.DeserializeObject<RootObject>(courseData);
            }
            catch (Exception e) { };

            if (Model == null)
            {
                // Each failure path calls TransactionProcessingFinished2 before showing its alert.
                TransactionProcessingFinished2();
                await Application.Current.Dispatcher.BeginInvoke(new Action(() => { RadWindow.Alert("Failed to fetch Course Details. Try again later."); }));
                return;
            }


            if (Model.Status == 0)
            {
                TransactionProcessingFinished2();
                await Application.Current.Dispatcher.BeginInvoke(new Action(() => { RadWindow.Alert("Error: " + Model.Message); }));
            }
            else
            {

                // Menu items are updated from the record's pricing schedules before any settings
                // are stored.
                UpdateMenuItemWithMultipleInventoryPricingScheduleList(Model.Record);
                // The settings are stored on ApplicationData here and are also passed to
                // SaveSettings two lines down.
                ApplicationData.Instance.AppSettings = Model.Record.Setting;
                ApplicationData.Instance.SettingsV2 = Model.Record.SettingsV2;

                SaveSettings(Model.Record.Setting);
                WeatherUpdater.Start(Model.Record.latitude, Model.Record.longitude);

                //start updating inventoryprice
                InventoryPricingScheduleManager.EventAggregator = EventAggregator;
                InventoryPricingScheduleManager.StartTimer();

                RefreshTopBarWithCourseDetails(System.DateTime.Today, System.DateTime.Today);
                await DataAccess.SaveSelectedCourse(JsonConvert.SerializeObject(Model.Record));
                ApplicationData.Instance.SelectedCourse = Model.Record;
                App.CourseId = Model.Record.ID.ToString();
                ApplicationData.Instance.NineUiValue = "9";
                ApplicationData.Instance.EighteenUiValue = "18";
                ApplicationData.Instance.Holes = Model.Record.Holes;
                // The version string has the form version@environment, so version 2 in environment
                // E gives "2@E".
                ApplicationData.Instance.CurrentVersion = POSApp.Config.RestConfig.POSVersionValue + "@" + POSApp.Data.DataModels.Helpers.CommonFunctions.GetEnvironment();

                //Update local cache
                LoadAllUsers();
                // Load Order from local storage
                if (ApplicationData.Instance.CurrentTerminal.LockScreen != true)
                {
                    // Offline orders load unless LockScreen is true, and a null LockScreen also
                    // lets them load. Unlike in the first handler, CurrentTerminal is dereferenced
                    // without a null check.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ApplicationData.Instance.LoadOfflineOrderFromStorage();

                    }));
                }

                // Payment integration setting
                ApplicationData.Instance.MaxAllowedContentLength = Model.Record.MaxAllowedContentLength;
                ApplicationData.Instance.IsErangeAvailable = Model.Record.IsErangeAvailable;
                ApplicationData.Instance.TeeSheetResourceImplementation = Model.Record.TeeSheetResource;
                // The same TeeSheetResource value goes into both the implementation and the
                // resource properties.
                ApplicationData.Instance.TeeSheetResource = Model.Record.TeeSheetResource;
                ApplicationData.Instance.ClubVoucherTypes = Model.Record.ClubVoucherTypes;
                ApplicationData.Instance.HqClubVoucherTypes = Model.Record.HqClubVoucherTypes;
                ApplicationData.Instance.CustomPaymentTypes = Model.Record.CustomPaymentTypes;
                ApplicationData.Instance.CharityContribution = Model.Record.CharityContribution;
                ApplicationData.Instance.CustomDiscount = Model.Record.CustomDiscounts;
                ApplicationData.Instance.IsMinimumAvailable = Model.Record.IsMinimumAvailable;
                ApplicationData.Instance.ClubPunchCardTypes = Model.Record.ClubPunchCardTypes;
                ApplicationData.Instance.PaymentTypeConfig = Model.Record.PaymentTypeConfig;
                ApplicationData.Instance.MealCourseTypes = Model.Record.MealCourseTypes;
                ApplicationData.Instance.TswIntegration = Model.Record.TSWPayOptions;
                ApplicationData.Instance.FennotraChorumIntegration = Model.Record.FennotraChorumIntegration;


                // These are the same hole-label overrides as in the first handler, applied after
                // the defaults set above.
                if (ApplicationData.Instance.SelectedCourse.ID == 78510)
                {
                    ApplicationData.Instance.NineUiValue = "6/12";
                    ApplicationData.Instance.EighteenUiValue = "18+";
                }
                if (ApplicationData.Instance.SelectedCourse.ID == 35571)
                {
                    ApplicationData.Instance.NineUiValue = "6/12";
                    ApplicationData.Instance.EighteenUiValue = "18+";
                }
                if (ApplicationData.Instance.SelectedCourse.ID == 99625)
                {
                    ApplicationData.Instance.NineUiValue = "6/12";
                    ApplicationData.Instance.EighteenUiValue = "18+";
                }
                if (ApplicationData.Instance.SelectedCourse.ID == 103332 && SelectedEnvironment == "CC7")
                {
                    ApplicationData.Instance.NineUiValue = "6";
                    ApplicationData.Instance.EighteenUiValue = "12/18";
                }
                IsCourceListVisible = false;
                IsCourceSelected = ValidateMenuRole("Settings", "");
                RevenueTicker = ValidateMenuRole("Register", "Revenue Ticker");
                TeetimeTicker = ValidateMenuRole("Register", "Teetime Ticker");
                SessiontimeTicker = ValidateMenuRole("Register", "Sessiontime Ticker");
                ServerPinVisibility = true;
                CourseComboboxVisibility = Visibility.Visible;
                Terminal = Model.Record.Terminal;

                // The guard checks SelectedTerminal, but the IDs copied inside come from Terminal,
                // the record's terminal assigned just above.
                if (SelectedTerminal != null && SelectedTerminal.Id > 0)
                {
                    ApplicationData.Instance.TerminalId = Terminal.Id;
                    ApplicationData.Instance.TerminalLocationId = Terminal.TerminalLocationId;
                    ApplicationData.Instance.CurrentTerminal.TerminalLocation = Terminal?.TerminalLocation;
                    // The cash path rounds by the rule of the terminal's location.
                    POSDataAccess.GetCashRoundingRule(ApplicationData.Instance.SelectedCourse.Club.ClubId, Terminal.TerminalLocationId.GetValueOrDefault(), r =>
                    {
                        // The rule is parsed only from a 200 reply.
                        var rule = r.StatusCode == System.Net.HttpStatusCode.OK ? JsonConvert.DeserializeObject<ViewModels.Settings.CashRoundingResponse>(r.Content) : null;
                        // CashRoundingRule is replaced only when the reply has Status 1 and a
                        // Record. That Record is turned back into a string and parsed again as a
                        // CashRoundingRule; in every other case the previous rule is kept.
                        if (rule?.Status == 1 && rule.Record != null)
                            ApplicationData.Instance.CashRoundingRule = JsonConvert.DeserializeObject<CashRoundingRule>(rule.Record.ToString());
                    });
                    // The idle-logout action is registered only when the terminal sets a number of
                    // seconds for it.
                    if (ApplicationData.Instance.CurrentTerminal.AutomaticLogoutAfterIdleSeconds.HasValue)
                    {
                        InactivityHandler.Instance.ResetActionAtSeconds(ApplicationData.Instance.CurrentTerminal.AutomaticLogoutAfterIdleSeconds.GetValueOrDefault(3600), ActualLogout);
                    }
                    // A null LockScreen counts as false and hides the lock screen.
                    if (SelectedTerminal.LockScreen.GetValueOrDefault())
                    {
                        IsLockScreenVisible = true;
                        if (IsLockScreenVisible)
                        {
                            // The idle PIN-lock action is registered only when the terminal sets a
                            // number of seconds for it.
                            if (ApplicationData.Instance.CurrentTerminal.AutomaticPinlockAfterIdleSeconds.HasValue)
                            {
                                InactivityHandler.Instance.ResetActionAtSeconds(ApplicationData.Instance.CurrentTerminal.AutomaticPinlockAfterIdleSeconds.GetValueOrDefault(30), LockScreenWithEmployeePinLock);
                            }
                        }
                    }
                    else
                    {
                        IsLockScreenVisible = false;
                    }
                }


                // This assignment runs after the terminal block, whichever branch that block took.
                ApplicationData.Instance.InventoryServiceChargeTaxGroup = Model.Record.InventoryServiceChargeTaxGroup;
                await Task.Run(() => LoadResourseType());
                // Navigation, clearing the busy flag and finishing transaction processing run
                // together on the UI thread, after resource types have loaded. In this handler
                // IsBusy is cleared only on this success path.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    NavigateToCourseView(data);
                    IsBusy = false;
                    TransactionProcessingFinished2();
                }), System.Windows.Threading.DispatcherPriority.Normal, null);

                // Pusher subscriptions and getActiveReader run only after the queued navigation
                // action has completed.
                PusherHandler.Instance.subscribeClub();
                PusherHandler.Instance.subscribeCourse();
                getActiveReader();
            }
        }
    }
}

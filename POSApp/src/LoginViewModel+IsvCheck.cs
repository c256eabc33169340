/*
 * Provisioning and the login checks that precede the lock screen. IsvProvisioningOnly marks the
 * terminal unauthenticated, sets _isInProvMode, fills the location combo and opens ProvisionPopup.
 * ConnectGalneNorAccountToTerm then turns the chosen location into a terminal record, points the
 * global config and both database connections at it, closes the popups and reinitialises services.
 * ProceedToLogin checks the terminal configuration and whether another user already holds the
 * terminal or the login user, logging any problem through TerminalError, and then always opens the
 * lock screen. _isInProvMode is set here and cleared by the connect step, CreateProvMode and
 * OpenProvisionPopup.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Events;
using Telerik.Windows.Controls;
using TerminalLocation = POSApp.Data.DataModels.Settings.TerminalLocation;
using ItemsControl = System.Windows.Controls.ItemsControl;
using Application = System.Windows.Application;

namespace POSApp
{
    public partial class LoginViewModel : ViewModelBase, IPartImportsSatisfiedNotification, INotifyDataErrorInfo
    {
        /// <summary>
        /// Marks the terminal unauthenticated and enters provisioning mode before the location
        /// picker is shown.
        /// </summary>
        private void IsvProvisioningOnly()
        {
            ApplicationData.Instance.Terminal.IsAuthenticated = false;
            _isInProvMode = true;

            PopulateTerminalLocationCombo();
            ProvisionPopup.IsOpen = true;
        }
        private void PopulateTerminalLocationCombo()
        {
            // ClearValue drops any binding or local value on ItemsSource before the plain list is
            // assigned; a null TerminalLocations leaves the combo with a null items source.
            cboxSelectTerm.ClearValue(ItemsControl.ItemsSourceProperty);
            cboxSelectTerm.ItemsSource = TerminalLocations?.ToObservableCollectionExt().ToList();
            cboxSelectTerm.IsEditable = false;
            // With the selection reset, ConnectGalneNorAccountToTerm returns early until a
            // location is picked again.
            cboxSelectTerm.SelectedItem = null;

            // The version label is visible only from 14:00 local time onward.
            DateTime now = new DateTime();
            now = DateTime.Now;
            // Only the time of day changes, so at 13:59 now is earlier than today's 14:00:00 and
            // the label collapses, while at 14:00:00 it shows.
            DateTime date = new DateTime( now.Year, now.Month, now.Day, 14, 0, 0);
           
            if (now < date)
            {
                lbloginVer.Visibility = Visibility.Collapsed;
            }
            else
                lbloginVer.Visibility = Visibility.Visible;
            
            // Handlers are attached on every call, so repeated calls stack duplicate
            // subscriptions.
            lbloginVer.MouseDoubleClick += lbLoginVer_MouseDoubleClick;
            provParams.MouseDoubleClick += provParams_MouseDoubleClick;
            // provParams starts hidden even though its double-click handler is attached just
            // above.
            provParams.Visibility = Visibility.Collapsed;
        }

        private void ConnectGalneNorAccountToTerm()
        {
            // The selected item is cast to TerminalLocation, which is why nothing can proceed
            // without a selection.
            if (cboxSelectTerm.SelectedItem == null) return;

            var locId = ((TerminalLocation)cboxSelectTerm.SelectedItem).TerminalLocationId;
            // When the service returns no terminal, the method stops with provisioning mode and
            // both popups unchanged.
            var term = Service.ConnectGalneNorAccountToTerm(locId); if (term == null) return;

            ApplicationData.Instance.Terminal = term;

            // A terminal without a course id falls back to course id 100.
            GlobalSysConfig.HotID = term.CourseId ?? 100;
            GlobalSysConfig.TerminalPcon = term.TerminalConnection1;

            // The connection must be set before the two database connects, which read the config
            // it fills.
            ApplicationData.Instance.Config.SetConnection(term.DatabaseConfiguration);
            // Both connects use the same HotID, which is 100 whenever the new terminal has no
            // course id.
            var (db_connect_success, db_connect_fail) = HelperMethod.db_connect(ApplicationData.Instance.Config.DBConfig, GlobalSysConfig.HotID);
            var (dbis_connect_success, dbis_connect_fail) = HelperMethod.dbis_connect(ApplicationData.Instance.Config.DBISConfig, GlobalSysConfig.HotID);

            _isInProvMode = false;
            isvProvParamsPopup.IsOpen = false;
            ProvisionPopup.IsOpen = false;

            // Services are re-initialised only after the popups close and the new connection is in
            // place.
            ApplicationData.Instance.InitServices();
            RadWindow.Alert("Greenlink account successfully connected to this terminal.");
        }
        private void UnprovisionTerm()
        {
            // The application closes only when the service reports success; otherwise the terminal
            // stays as it is.
            if (Service.UnprovisionTerm()) Application.Current.Shutdown();
        }

        private void CreateProvMode()
        {
            _isInProvMode = false;
        }

        private void ProceedToLogin()
        {
            // Either missing terminal connection or missing database connection string counts as a
            // configuration error.
            if (Terminal.TerminalConnection1 == null || (GlobalSysConfig.DB_Oracle_ConStr ?? GlobalSysConfig.DB_Sql_ConStr) == null)
            {
                // Because critical defaults to false, this error is only logged and the method
                // still falls through to the lock screen.
                TerminalError(string.Format("Terminal Configuration Error"));
            }
            else
            {
                try
                {
                    if (ApplicationData.Instance.Terminal != null)
                    {
                        if (!GlobalSysConfig.AllowMultipleUsersLogin)
                        {
                            // With single-user login, the terminal name is checked first. The test
                            // !((Active ?? false) == false) is true only when Active is exactly
                            // true, so a null or false Active does not block.
                            var term = Service.GetLoginDetail(Terminal.CourseId, Terminal.TerminalName);
                            if (term != null && term.TerminalId != null && !((term.Active ?? false) == false)) { TerminalError(string.Format("User \"{0}\" is currently logged in", term.LoginUser)); }
                            else
                            {
                                if (GlobalSysConfig.IsInMaintenance)
                                {
                                    // In maintenance, the pcon name from the lookup (or the local
                                    // terminal's) gets the "Offline" value "1", and the login-user
                                    // check below is skipped.
                                    var (result, exception) = HelperMethod.UpdateSystemConfig("Offline", term?.TerminalPconName ?? Terminal.TerminalPconName, "1");
                                }
                                else
                                {
                                    var term1 = Service.GetLoginDetailByLoginUser(Terminal.CourseId, Terminal.LoginUser);
                                    if (term1 != null && term1.TerminalId != null && !((term1.Active ?? false) == false))
                                    {
                                        // The message names the terminal instead when the active
                                        // record's login user is an empty string.
                                        TerminalError(string.Format("User \"{0}\" is currently logged in"
                                                    , term1.LoginUser == string.Empty ? term1.TerminalName : term1.LoginUser));
                                    }
                                    else
                                    {
                                        // A null GroupUserPrivilegeEnabled counts as disabled, so
                                        // only an explicit true starts the probe.
                                        if (ApplicationData.Instance.Terminal.User.GroupUserPrivilegeEnabled ?? false)
                                        {
                                            Probe probe_thr = new Probe();
                                            probe_thr.CheckUserGroupExecCtrlPrivilege(ApplicationData.Instance.Terminal.TerminalMac,
                                            GlobalSysConfig.TerminalID, term.LoginUser);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch(Exception ex)
                {
                    // Any exception from these checks is logged as a non-critical error, so login
                    // still reaches the lock screen.
                    TerminalError(ex.ToString());
                }
            }
            // The lock screen is opened on every path, including after errors. The alert is shown
            // only when no course details were loaded.
            OpenLockScreen();
            if (Courses.Count == 0) RadWindow.Alert("Failed to fetch Course Details. Try again later.");
           
        }

        private void OpenLockScreen()
        {
            // Show lockscreen
            DispatcherTimer dispatcher = new DispatcherTimer();

            // The timer constructed on the line above is replaced by the one Dispatchertimer
            // returns, and Page_Load runs after that.
            dispatcher = Dispatchertimer();
            Page_Load();
        }

        /// <summary>
        /// Non-critical errors are only logged; critical ones also alert and shut down with exit
        /// code -1.
        /// </summary>
        private void TerminalError(string s, bool critical = false)
        {
            // The message is logged first on both paths, whether or not the error is critical.
            HelperMethod.Log2File(s);
            if (critical)
            {
                RadWindow.Alert(Application.Current.MainWindow, string.Format(s));
                Application.Current.Shutdown(-1);
            }
        }
    }
}

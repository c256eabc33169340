/*
 * Handles the lock screen's PIN pad. A typed PIN is resolved to a course user and, depending on
 * POS mode, may first go through a department popup. The user is then signed in through the
 * multiple-user registry or a server PIN lookup. A separate time-clock flow opens the clock tab
 * for the user whose PIN is entered.
 */
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Events;
using System;
using System.Linq;
using static System.Windows.Application;
namespace POSApp
{
    public partial class LoginViewModel
    {
        private void Close()
        {
            if (Lockscreen != null) Lockscreen.Close();
        }
        private void UpdateLogInTimeCommand()
        {
            Service.UpdateLogInDate();
        }
        private void ClickDigit(string param)
        {
            UpdatePin(param);
        }
        private void AuthenticateUser()
        {
            // Any previously selected order user is cleared before the lookup, so a failed PIN
            // leaves no user selected.
            if (ApplicationData.Instance.OrderViewModel.SelectedUser != null)
                ApplicationData.Instance.OrderViewModel.SelectedUser = null;
       
            var user = GlobalSysConfig.UserByPin(ApplicationData.Instance.CourseUsers, ApplicationData.Instance.Departments, PinCode);
            if (user != null)
            {
                // The PIN literal compared here skips the department popup and selects the user
                // directly.
                if (!PinCode.Equals("MASTER_PIN_PLACEHOLDER"))
                {
                    switch (ApplicationData.Instance.CurrentTerminal.PosMode.ToInt())
                    {//DeptPopup
                        // POS mode 0 asks for a department first and gives the popup SelectUser as
                        // its callback; any other mode selects the user at once.
                        case 0:
                            {
                                var department_popup = new DepartmentPopup(user, SelectUser);
                                department_popup.Show();
                                break;
                            }
                        default: SelectUser(user); break;
                    }
                }
                else
                {
                    SelectUser(user);
                }
            }
            else
                if ((NeedsProv == true || ApplicationData.Instance.CurrentTerminal.PosMode.ToInt() == 0) && PinCode == "PROVISIONING_PIN_PLACEHOLDER") OpenProvisionPopup();
            // An unknown PIN opens the provisioning popup only when it matches the provisioning
            // literal and either NeedsProv is true or the terminal is in POS mode 0. Whatever the
            // outcome, the PIN is then passed to UpdatePin with false.
            UpdatePin(PinCode, false);
        }
        /// <summary>
        /// The time clock: the course user whose PIN is typed on the PIN pad gets the clock tab.
        /// </summary>
        private void OpenServerPin()
        {
            var pinPopup = new DialogWindows.ClockInServerPinPopup { Owner = Current.MainWindow };
            pinPopup.Login.Click += (s, e) =>
            {
                var user = GlobalSysConfig.UserByPin(ApplicationData.Instance.CourseUsers, ApplicationData.Instance.Departments, pinPopup.Pin);
                // An unknown PIN keeps the popup open and clears its entry for another try.
                if (user == null)
                {
                    Telerik.Windows.Controls.RadWindow.Alert("No employee has this PIN.");
                    pinPopup.ClearBtn_Click(null, null);
                    return;
                }
                pinPopup.Close();
                // The PIN popup closes before the modal clock tab opens; the clock tab receives
                // the event aggregator and the matched user.
                new DialogWindows.ClockTabPopup(EventAggregator, user) { Owner = Current.MainWindow }.ShowDialog();
            };
            pinPopup.ShowDialog();
        }
        private void CancelSelect()
        {
            UpdatePin(PinCode, false);
        }
        private void SelectUser(CourseUser user)
        {
            if (GlobalSysConfig.AllowMultipleUsersLogin)
            {
                    if (user == null) return;
                    // The multiple-user path needs both a user and an open lock screen; without
                    // either, nothing happens.
                    if (Lockscreen == null) return;
                    if (Lockscreen != null)
                    {
                        if (Lockscreen.MultipleUsers == null) UserLoginView.Instance.MultipleUserViewModel.MultipleUsers = new System.Collections.ObjectModel.ObservableCollection<MultipleUser>();
                        var mainWindow = Current.MainWindow as MainWindow;
                        var terminal = ApplicationData.Instance.CurrentTerminal;
                        var course = ApplicationData.Instance.Course;

                        // Check if the user being processed has a row already in the TerminalCurrenUsers table
                        // and if so, we will set the IsAuthenticated property to its value.
                        terminal.User = user;
                        // The terminal starts unauthenticated and becomes authenticated only if
                        // the registry row read back says so.
                        terminal.IsAuthenticated = false;

                        UserLoginView.Instance.MultipleUserViewModel.ProcessUser(user);

                        terminal.User = user;

                        // Blocks the calling thread for two seconds before the user's row is
                        // queried back.
                        System.Threading.Thread.Sleep(2000);

                        var t_user = UserLoginView.Instance.MultipleUserViewModel.QueryMultipleUsers(user);

                        if (t_user != null)
                        {
                            if (t_user.IsAuthenticated == true)
                                terminal.IsAuthenticated = true;

                            // Roles are populated and the lock screen closes only for a registered
                            // user; otherwise the lock screen stays open behind an alert.
                            mainWindow.PopulateRoles();

                            Close();
                        }
                        else
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("User not registered.");
                        }
                    }
            }
            else
            {
                // The server answers with the full user, roles included, for the manager override.
                POSDataAccess.GetUniqueIdentificationPin2(ApplicationData.Instance.SelectedCourse?.Club?.ClubId, user.Pin, OnUniquePinResponse);
            }
        }
    }
}

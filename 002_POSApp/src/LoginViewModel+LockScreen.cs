using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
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
        /// <summary>
        /// Clears the previously selected user, then looks up the PIN, filtered to the caddie
        /// department when department search is on.
        /// </summary>
        private void AuthenticateUser()
        {
            if (ApplicationData.Instance.OrderViewModel.SelectedUser != null)
                ApplicationData.Instance.OrderViewModel.SelectedUser = null;
       
            var call = GlobalSysConfig.FPCallCenterOn;


            // Users with no call-center flag, a false flag, or a flag equal to the terminal's
            // setting all match.
            var user = GlobalSysConfig.DepartmentMemberSearch ? ApplicationData.Instance.CourseUsers.FirstOrDefault(u => u.Pin == PinCode && u.DepartmentId == ApplicationData.Instance.Departments.FirstOrDefault(d => d.Description.StartsWith("Caddies"))?.DepartmentId && (u.Fp_Call_Center == null || u.Fp_Call_Center == call || u.Fp_Call_Center == false)) : ApplicationData.Instance.CourseUsers.FirstOrDefault(u => u.Pin == PinCode && (u.Fp_Call_Center == null || u.Fp_Call_Center == call || u.Fp_Call_Center == false));
            if (user != null)
            {
                if (!PinCode.Equals("MASTER_PIN_PLACEHOLDER"))
                {
                    // PosMode 0 routes the user through the department popup; any other mode
                    // selects directly.
                    switch (ApplicationData.Instance.Terminal.PosMode.ToInt())
                    {//DeptPopup
                        case 0:
                            {
                                var department_popup = new DepartmentPopup(user);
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
                if ((NeedsProv == true || ApplicationData.Instance.Terminal.PosMode.ToInt() == 0) && PinCode == "PROVISIONING_PIN_PLACEHOLDER") OpenProvisionPopup();
            // Called with append false, this drops the last character of the PIN.
            UpdatePin(PinCode, false);
        }
        private void CancelSelect()
        {
            UpdatePin(PinCode, false);
        }
        private void SelectUser(CourseUser user)
        {
            if (GlobalSysConfig.AllowMultipleUsersLogin)
            {
                    // The second Lockscreen check below is redundant after this return.
                    if (user == null) return;
                    if (Lockscreen == null) return;
                    if (Lockscreen != null)
                    {
                        if (Lockscreen.MultipleUsers == null) UserLoginView.Instance.MultipleUserViewModel.MultipleUsers = new System.Collections.ObjectModel.ObservableCollection<MultipleUser>();
                        var mainWindow = Current.MainWindow as MainWindow;
                        var terminal = ApplicationData.Instance.Terminal;
                        var course = ApplicationData.Instance.Course;

                        // Check if the user being processed has a row already in the TerminalCurrenUsers table
                        // and if so, we will set the IsAuthenticated property to its value.
                        terminal.User = user;
                        terminal.IsAuthenticated = false;

                        UserLoginView.Instance.MultipleUserViewModel.ProcessUser(user);

                        terminal.User = user;

                        // Blocks the calling thread for two seconds before querying the registered
                        // user.
                        System.Threading.Thread.Sleep(2000);

                        var t_user = UserLoginView.Instance.MultipleUserViewModel.QueryMultipleUsers(user);

                        if (t_user != null)
                        {
                            if (t_user.IsAuthenticated == true)
                                terminal.IsAuthenticated = true;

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
                ApplicationData.Instance.OrderViewModel.SetAndSwitchLockScreenUser2(new POSApp.Data.DataModels.User { Id = user.ID.ToString(), UserName = user.UserName, FirstName = user.FirstName, LastName = user.LastName, Email = user.Email }); EventAggregator.GetEvent<SelectedOrderChanged>().Publish(null);
            }
        }
    }
}

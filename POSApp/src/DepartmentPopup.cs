using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels.Settings;

namespace POSApp
{
    /// <summary>
    /// Lets a user who signed in with the PIN pick the department to work in.
    /// </summary>
    public class DepartmentPopup : Window
    {
        private readonly CourseUser user;
        private readonly Action<CourseUser> selectUser;
        private readonly ListBox departments;

        /// <summary>
        /// selectUser signs the user in once the department is chosen.
        /// </summary>
        public DepartmentPopup(CourseUser user, Action<CourseUser> selectUser)
        {
            this.user = user;
            this.selectUser = selectUser;
            Title = user?.FullName;
            Width = 300;
            Height = 400;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Topmost = true;
            departments = new ListBox
            {
                ItemsSource = ApplicationData.Instance.Departments?.ToList(),
                DisplayMemberPath = "Description"
            };
            var ok = new Button { Content = "OK", IsDefault = true };
            ok.Click += Ok_Click;
            var panel = new DockPanel();
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(departments);
            Content = panel;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // With no department to pick, the user keeps their own.
            var department = departments.SelectedItem as CourseDepartment;
            if (department != null && user != null)
                user.DepartmentId = department.DepartmentId;
            Close();
            selectUser(user);
        }
    }
}

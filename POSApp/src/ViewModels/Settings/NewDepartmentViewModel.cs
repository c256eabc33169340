/*
 * Loads the club's department tree and opens the printer setting dialog for a chosen row.
 * LoadDepartments turns each department in the reply into a NewDepartment and stores its
 * sub-departments as NewDepartment rows in SubDepartments. It then swaps the whole Departments
 * collection on the UI thread. OpenSettingDialogByEnableDisableSettingCommand passes the bound row
 * to ManageSubDepartmentSettingPopup and waits while that dialog is open.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The club's departments with their sub-departments; the setting command opens the settings
    /// dialog of the sub-department it is given.
    /// </summary>
    [Export(typeof(NewDepartmentViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NewDepartmentViewModel : ViewModelBase
    {
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand OpenSettingDialogByEnableDisableSettingCommand { get; set; }

        private ObservableCollection<NewDepartment> departments = new ObservableCollection<NewDepartment>();
        public ObservableCollection<NewDepartment> Departments
        {
            get { return departments; }
            set { departments = value; RaisePropertyChanged("Departments"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        [ImportingConstructor]
        public NewDepartmentViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(LoadDepartments);
            OpenSettingDialogByEnableDisableSettingCommand = new DelegateCommand<object>(OpenSettingDialog);
        }

        private void LoadDepartments()
        {
            IsBusy = true;
            POSDataAccess.GetCourseDepartment(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                // IsBusy drops on every reply before any check, so a failed or unauthorized reply
                // also clears it. Non-OK replies and a status other than 1 leave the old list in
                // place with no message.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<GetDepartmentResponse>(xx.Content);
                if (response.Status == 1 && response.Record != null)
                {
                    var list = new ObservableCollection<NewDepartment>();
                    foreach (var item in response.Record.Departments)
                    {
                        // Department rows carry no Id or CourseMenuId; only sub-department rows
                        // get those values, plus IsActive.
                        var d = new NewDepartment { Name = item.Department, Settings = item.Settings, Icon = item.Icon, IconId = item.IconId, Order = item.Order, Predefined = item.Predefined, SubDepartments = new ObservableCollection<NewDepartment>() };
                        // Sub-departments are sorted by Order, while departments keep the order of
                        // the reply. Example: sub-departments with orders 3, 1 and 2 come out as
                        // 1, 2 and 3.
                        foreach (var subDept in item.SubDepartments.OrderBy(s => s.Order))
                            d.SubDepartments.Add(new NewDepartment { Id = subDept.Id, Name = subDept.SubDepartment, CourseMenuId = subDept.CourseMenuID, Settings = subDept.Settings, IsActive = subDept.IsActive, Order = subDept.Order, Predefined = subDept.Predefined });
                        // A department without sub-departments is left out of the list.
                        if (d.SubDepartments.Any())
                            list.Add(d);
                    }
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => Departments = list));
                }
            });
        }

        /// <summary>
        /// Only a sub-department row opens the dialog; any other parameter does nothing.
        /// </summary>
        private void OpenSettingDialog(object prm)
        {
            var department = prm as NewDepartment;
            if (department == null)
                return;
            var settingPopup = new ManageSubDepartmentSettingPopup(department);
            settingPopup.Owner = Application.Current.MainWindow;
            // ShowDialog is modal, so the method returns only when the popup closes, and nothing
            // is reloaded afterwards.
            settingPopup.ShowDialog();
        }
    }
}

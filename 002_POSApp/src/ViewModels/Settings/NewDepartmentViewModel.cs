using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The club's departments; the setting command opens the settings dialog of the department
    /// it is given.
    /// </summary>
    [Export(typeof(NewDepartmentViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NewDepartmentViewModel : ViewModelBase
    {
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand OpenSettingDialogByEnableDisableSettingCommand { get; set; }

        private ObservableCollection<ManageDepartment> departments = new ObservableCollection<ManageDepartment>();
        public ObservableCollection<ManageDepartment> Departments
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
            POSDataAccess.GetDepartments(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<DepartmentResponseBody>(xx.Content);
                if (response.Status == 1 && response.Record != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        Departments = new ObservableCollection<ManageDepartment>(response.Record.DepartmentList)));
                }
            });
        }

        /// <summary>
        /// Only a department row opens the dialog; any other parameter does nothing.
        /// </summary>
        private void OpenSettingDialog(object prm)
        {
            var department = prm as ManageDepartment;
            if (department == null)
                return;
            var settingPopup = new ManageSubDepartmentSettingPopup(new NewDepartment { Id = department.Id, Name = department.Name });
            settingPopup.Owner = Application.Current.MainWindow;
            settingPopup.ShowDialog();
        }
    }
}

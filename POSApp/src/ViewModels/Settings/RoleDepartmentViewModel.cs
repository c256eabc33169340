/*
 * Manages a role's departments in two modes, chosen by which constructor runs. Built with a role
 * ID, it backs an editable list of role-department links. The picker's departments load at
 * construction, the list loads when ViewLoadedCommand fires, and each successful save or delete
 * reloads the list. Built with a selected role, it loads a department and sub-department tree for
 * that role, sends a sub-department's active flag to the server on RowCheckCommand, and opens a
 * settings dialog for a department. In most callbacks an Unauthorized reply goes to
 * LogoutonUnAuthorizedAccess, and list updates are mostly posted to the UI dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.Properties;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(RoleDepartmentViewModel))]
    public class RoleDepartmentViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// Backs RoleId, the role whose links are listed and saved. In tree mode PopulateData
        /// overwrites it with SelectedUserRoles.ID.
        /// </summary>
        private long _roleId;
        private bool isBusy = false;
        private ObservableCollection<RoleDepartments> _roleDepartmentList;
        private ObservableCollection<NewDepartment> _departments;
        private AddDepartmentInfo _addDepartmentModel;
        /// <summary>
        /// Role used by tree mode. Its ID is sent with the tree load and with every active-state
        /// update.
        /// </summary>
        private RoleResponse selectedUserRoles;
        #endregion

        #region Properties
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator eventAggregator { get; set; }
        #endregion

        #region Commands
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddRoleDepartmentCommand { get; set; }
        public ICommand CancelRoleDepartmentCommand { get; set; }
        public ICommand SaveRoleDepartmentCommand { get; set; }
        public ICommand EditRoleDepartmentCommand { get; set; }
        public ICommand DeleteRoleDepartmentCommand { get; set; }
        public ICommand OpenSettingDialogByEnableDisableSettingCommand { get; set; }
        public ICommand RowCheckCommand { get; set; }
        #endregion

        #region Command Response Model
        public long RoleId
        {
            get { return _roleId; }
            set
            {
                _roleId = value;
                this.RaisePropertyChanged("RoleId");
            }
        }
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }
        public ObservableCollection<RoleDepartments> RoleDepartmentList
        {
            get { return this.GetPropertyValue<ObservableCollection<RoleDepartments>>(); }
            set { this.SetPropertyValue<ObservableCollection<RoleDepartments>>(value); }
        }
        /// <summary>
        /// Department choices for new rows, filled only by GetDepartments. It stays null if that
        /// call fails or returns no Record.
        /// </summary>
        public List<ManageDepartment> DepartmentNodeList
        {
            get { return this.GetPropertyValue<List<ManageDepartment>>(); }
            set { this.SetPropertyValue<List<ManageDepartment>>(value); }
        }
        /// <summary>
        /// Department tree for tree mode. Each entry holds its sub-departments as children and
        /// takes its own Id from the first of them.
        /// </summary>
        public ObservableCollection<NewDepartment> Departments
        {
            get { return _departments; }
            set
            {
                _departments = value;
                RaisePropertyChanged("Departments");
            }
        }

        /// <summary>
        /// When this is set, PopulateData hands it the same Departments collection instance.
        /// </summary>
        public AddDepartmentInfo AddDepartmentModel
        {
            get { return _addDepartmentModel; }
            set
            {
                _addDepartmentModel = value;
                RaisePropertyChanged("AddDepartmentModel");
            }
        }
        public RoleResponse SelectedUserRoles { get => selectedUserRoles; set { selectedUserRoles = value; RaisePropertyChanged("SelectedUserRoles"); } }
        #endregion

        #region Constructor
        [ImportingConstructor]
        public RoleDepartmentViewModel(long roleId)
        {
            this.RoleId = roleId;
            // Loads the department choices asynchronously. AddRoleDepartment reads
            // DepartmentNodeList, so adding before this finishes gives a row with no department.
            GetDepartments();

            // Only the list-mode commands are created here, so
            // OpenSettingDialogByEnableDisableSettingCommand and RowCheckCommand stay null in this
            // mode. The reverse holds for the other constructor, where RoleDepartmentList is also
            // never created.
            RoleDepartmentList = new ObservableCollection<RoleDepartments>();
            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.AddRoleDepartmentCommand = new DelegateCommand(AddRoleDepartment);
            this.CancelRoleDepartmentCommand = new DelegateCommand<RoleDepartments>(CancelRoleDepartment);
            this.SaveRoleDepartmentCommand = new DelegateCommand<RoleDepartments>(SaveRoleDepartment);
            this.DeleteRoleDepartmentCommand = new DelegateCommand<RoleDepartments>(DeleteRoleDepartment);

        }
        /// <summary>
        /// Tree mode: PopulateData sets IsBusy and starts the asynchronous tree load before the
        /// commands are assigned.
        /// </summary>
        [ImportingConstructor]
        public RoleDepartmentViewModel(RoleResponse selectedUserRoles, IEventAggregator eventAggregator)
        {
            this.SelectedUserRoles = selectedUserRoles;
            this.eventAggregator = eventAggregator;
            PopulateData();

            OpenSettingDialogByEnableDisableSettingCommand = new DelegateCommand<NewDepartment>(OpenSettingDialogByEnableDisableSettingHandler);
            RowCheckCommand = new DelegateCommand<object>(RowCheckHandler);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fetches the link list only, since the constructor has already requested the department
        /// choices.
        /// </summary>
        public void ViewLoaded()
        {
            GetRoleDepartmentList();

        }
        /// <summary>
        /// Id 0 marks the row as unsaved, and CancelRoleDepartment relies on that to remove it. The
        /// first loaded department is preselected, or none if DepartmentNodeList is null or empty.
        /// </summary>
        public void AddRoleDepartment()
        {
            RoleDepartments model = new RoleDepartments
            {
                Id = 0,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SelectedDepartment = DepartmentNodeList?.FirstOrDefault(),
                CreatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false

            };
            RoleDepartmentList.Insert(0, model);
        }
        /// <summary>
        /// Loads links for the current club and RoleId. Only an OK response with Status 1 and a
        /// non-null Record changes the list, and every other outcome leaves the current rows in
        /// place.
        /// </summary>
        void GetRoleDepartmentList()
        {

            POSDataAccess.GetRoleDepartmentList(ApplicationData.Instance.SelectedCourse.Club.ClubId, this.RoleId,
                (x) =>
                {
                    this.IsBusy = false;
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<RoleDepartmentResponse>(x.Content);
                        if (response.Status == 1 && response.Record != null)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (RoleDepartmentList == null)
                                {
                                    RoleDepartmentList = new ObservableCollection<RoleDepartments>();
                                }
                                // The list is replaced by a new collection, so unsaved rows added
                                // before the reload are discarded.
                                RoleDepartmentList = new ObservableCollection<RoleDepartments>(response.Record.ToList());
                                this.IsBusy = false;
                            }));
                        }
                    }
                }
            );
        }
        /// <summary>
        /// An unsaved row with Id 0 is removed. A saved row only returns to read-only and keeps
        /// whatever values it now holds, because no snapshot is taken.
        /// </summary>
        void CancelRoleDepartment(RoleDepartments obj)
        {
            if (obj.Id == 0)
                RoleDepartmentList.Remove(obj);
            else
                obj.IsReadOnlyModeRow = true;
        }
        /// <summary>
        /// RoleId and ClubId are stamped onto the row before validation. On Status 1 the row locks
        /// and the whole list reloads, which replaces this row object with fresh ones.
        /// </summary>
        void SaveRoleDepartment(RoleDepartments requestBody)
        {
            requestBody.RoleId = RoleId;
            requestBody.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Needs a selected department. A row without one is refused with a message.
            if (requestBody.SelectedDepartment == null)
            {
                AlertManager.ShowAlert("Please select a department.");
                return;
            }
            requestBody.DepartmentId = requestBody.SelectedDepartment.Id;

            POSDataAccess.SaveRoleDepartment(requestBody,
                (x) =>
                {
                    this.IsBusy = false;
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<RoleDepartmentResponse>(x.Content);
                        if (response.Status == 1)
                        {
                            AlertManager.ShowAlert(response.Message);
                            requestBody.IsReadOnlyModeRow = true;
                            GetRoleDepartmentList();
                        }
                        else
                        {
                            AlertManager.ShowAlert(response.Message);
                        }
                    }
                });
        }
        /// <summary>
        /// The row is locked before the request goes out. Only an OK response with Status 1 shows a
        /// message and reloads, and any other result leaves the row in the list.
        /// </summary>
        void DeleteRoleDepartment(RoleDepartments obj)
        {
            obj.IsReadOnlyModeRow = true;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.DeleteRoleDepartmentById(obj.Id,
                (x) =>
                {
                    this.IsBusy = false;
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<RoleDepartmentResponse>(x.Content);
                        if (response.Status == 1)
                        {
                            AlertManager.ShowAlert(response.Message);
                            GetRoleDepartmentList();
                        }

                    }
                });
        }
        /// <summary>
        /// Fetches the club's departments for the picker. Unlike the other requests, an
        /// Unauthorized reply is not handled here, and any failure leaves DepartmentNodeList as it
        /// was.
        /// </summary>
        private void GetDepartments()
        {
            POSDataAccess.GetDepartments(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<DepartmentResponseBody>(xx.Content);
                        if (response.Status == 1)
                        {
                            // DepartmentNodeList is created and filled only when Record is non-null.
                            if (response.Record != null)
                            {
                                DepartmentNodeList = new List<ManageDepartment>();
                                DepartmentNodeList.AddRange(response.Record.DepartmentList);
                            }
                        }
                    }
                });
        }
        /// <summary>
        /// This method populates data for manage settings
        /// </summary>
        private void PopulateData()
        {
            // IsBusy is cleared only in the OK branch of the callback below.
            IsBusy = true;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            RoleId = SelectedUserRoles.ID; // selecting role for which we are viewing/changing permissions
            // Anonymous object sent as the request parameters, and clubId is also passed on its
            // own.
            var param = new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, roleId = SelectedUserRoles.ID };
            POSDataAccess.GetDepartmnetSubDepartmnetForRole(clubId, param, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {

                    var response = JsonConvert.DeserializeObject<GetDepartmentResponse>(xx.Content);
                    // Sorts each department's sub-departments by Order, so both the displayed
                    // order and the department Id derived below follow it.
                    response.Record.Departments.ForEach(x => x.SubDepartments = x.SubDepartments.OrderBy(s => s.Order).ToList());

                    Departments = new ObservableCollection<NewDepartment>();
                    foreach (var item in response.Record.Departments)
                    {
                        // Department-level entry built with no Id yet, and marked IsShow true
                        // while its sub-departments get IsShow false.
                        var d = new NewDepartment
                        {
                            IsReadOnlyModeRow = true,
                            IsShow = true,
                            Name = item.Department,
                            Settings = item.Settings,
                            Icon = item.Icon,
                            IconId = item.IconId,
                            Order = item.Order,
                            Predefined = item.Predefined,
                            SubDepartments = new ObservableCollection<NewDepartment>()
                        };


                        foreach (var subDept in item.SubDepartments)
                        {
                            d.SubDepartments.Add(new NewDepartment
                            {
                                Id = subDept.Id,
                                Name = subDept.SubDepartment,
                                CourseMenuId = subDept.CourseMenuID,
                                Settings = subDept.Settings,
                                IsActive = subDept.IsActive,
                                Order = subDept.Order,
                                Predefined = subDept.Predefined,
                                IsShow = false,
                                IsReadOnlyModeRow = true
                            });
                        }
                        // Each department is posted to the dispatcher separately, so the loop, the
                        // AddDepartmentModel hand-off and the IsBusy reset can all finish before
                        // any department is in the collection.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A department with no sub-departments is never added. Otherwise it
                            // takes the Id of its first sorted sub-department: sub-departments
                            // with Order 3 and 1 give the Id of the Order 1 one.
                            if (d.SubDepartments.Any())
                            {
                                d.Id = d.SubDepartments.FirstOrDefault().Id;

                                Departments.Add(d);
                            }

                            // Runs after each queued department, including ones that were skipped,
                            // so the tags are recomputed once per department as the tree fills.
                            RefreshDepartmentTags();
                        }));


                    }
                    // This runs before the queued adds, but because the instance is shared,
                    // AddDepartmentModel sees each department as it arrives.
                    if (AddDepartmentModel != null)
                        AddDepartmentModel.Departments = Departments;

                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Opens the sub-department settings dialog modally over the main window, and the call
        /// blocks until the dialog closes.
        /// </summary>
        private void OpenSettingDialogByEnableDisableSettingHandler(NewDepartment department)
        {
            var settingPopup = new ManageSubDepartmentSettingPopup(department);
            settingPopup.Owner = Application.Current.MainWindow;
            settingPopup.ShowDialog();
        }
        /// <summary>
        /// Sends the sub-department's current IsActive with its Id and CourseMenuId, the selected
        /// role and the club. A parameter that is not a NewDepartment is ignored, and any OK reply
        /// shows the server's message without checking its Status.
        /// </summary>
        private void RowCheckHandler(object prm)
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            var courseId = ApplicationData.Instance.CurrentUser.Role.RoleDepartment;
            var depdt = prm as NewDepartment;
            if (depdt != null)
            {
                var param = new { Id = depdt.Id, IsActive = depdt.IsActive, RoleId = SelectedUserRoles.ID, ClubId = clubId, CourseMenuId = depdt.CourseMenuId };
                POSDataAccess.UpdateSubDepartmentRoleActive(clubId, param, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        ObjectResponseBody response = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(response.Message);
                        }));

                    }
                });
            }
        }
        /// <summary>
        /// Works out which tags from DepartmentSettingState.DepartmentTags are still free. A tag is
        /// excluded once any department whose DepartmentSetting is not "No Template" has a Settings
        /// entry with key "Tag" and that value. For example, with tags A and B and one such
        /// department tagged A, only B is passed on. A null or empty Departments stops here.
        /// </summary>
        private void RefreshDepartmentTags()
        {
            if ((Departments?.Count ?? 0) <= 0) return;

            // Where is deferred, so the filter runs again against the current Departments each
            // time a department enumerates the tags.
            var tags = DepartmentSettingState.DepartmentTags.Where(x =>
            {
                foreach (var dept in Departments.Where(d => d.DepartmentSetting != "No Template"))
                {
                    if (dept.Settings.Any(s => s.Key == "Tag" && s.Value == x))
                        return false;
                }
                return true;
            });

            foreach (var dept in Departments)
            {
                dept.RefreshEnabledDepartmentTags(tags);
            }
        }
        #endregion
    }
}

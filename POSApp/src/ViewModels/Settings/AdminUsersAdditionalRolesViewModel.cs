/*
 * Manages the extra roles assigned to one admin user within the selected club. Construction loads
 * the club's role list first and only then the user's additional roles, because each row's
 * dropdown choice is resolved against that role list. Roles holds the dropdown options and is
 * narrowed when a row is added, while RefillRoles keeps the full list and is used to restore
 * Roles. Save sends one row and reloads the list. Delete first checks the employee's last clock
 * entry, then refuses the default role before calling the service. An Unauthorized response from
 * any call logs the user out.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Common;
using Newtonsoft.Json;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported under its own type for MEF composition.
    /// </summary>
    [Export(typeof(AdminUsersAdditionalRolesViewModel))]
    public class AdminUsersAdditionalRolesViewModel : ViewModelBase
    {
        #region "Property"

        /// <summary>
        /// The user whose roles are edited; its RoleId is treated as the default role, which is
        /// always shown in the list and cannot be deleted.
        /// </summary>
        private CourseUser selectedEmployee;
        private long adminUserId;
        private bool isBusy;
        /// <summary>
        /// Dropdown options; AddAdditionalRoles narrows this to roles not yet assigned.
        /// </summary>
        private List<RoleResponse> roles;
        /// <summary>
        /// Full club role list, used to restore Roles and to map each row's RoleId to a
        /// RoleResponse.
        /// </summary>
        private List<RoleResponse> _RefillRoles;
        private RoleResponse selectedUserRole;

        #region "Commands"

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddAdditionalRolesCommand { get; set; }
        public ICommand CancelAdditionalRolesCommand { get; set; }
        public ICommand SaveAdditionalRolesCommand { get; set; }
        public ICommand DeleteAdditionalRolesCommand { get; set; }


        #endregion

        public CourseUser SelectedEmployee
        {
            get { return selectedEmployee; }
            set
            {
                selectedEmployee = value;
                RaisePropertyChanged("SelectedEmployee");
            }
        }

        public long AdminUserId
        {
            get { return adminUserId; }
            set
            {
                adminUserId = value;
                RaisePropertyChanged("adminUserId");
            }
        }
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        //Roles List
        public ObservableCollection<AdminUserAdditionalRoleListResponse> AdminUserAdditionalRoleList
        {
            // Backed by the base class property store; GetAdditionalRolesList replaces the whole
            // collection on each reload rather than editing it.
            get { return this.GetPropertyValue<ObservableCollection<AdminUserAdditionalRoleListResponse>>("AdminUserAdditionalRoleList"); }
            set { this.SetPropertyValue<ObservableCollection<AdminUserAdditionalRoleListResponse>>(value, "AdminUserAdditionalRoleList"); }
        }

        public List<RoleResponse> Roles
        {
            get { return roles; }
            set
            {
                roles = value;
                RaisePropertyChanged("Roles");
            }
        }
        public List<RoleResponse> RefillRoles
        {
            get { return _RefillRoles; }
            set
            {
                _RefillRoles = value;
                RaisePropertyChanged("RefillRoles");
            }
        }
        public RoleResponse SelectedUserRole
        {
            get { return selectedUserRole; }
            set
            {
                selectedUserRole = value;
                RaisePropertyChanged("SelectedUserRole");
            }
        }


        #endregion
        /// <summary>
        /// user must be non-null because user.ID is read; the role load starts before the command
        /// properties are assigned.
        /// </summary>
        public AdminUsersAdditionalRolesViewModel(CourseUser user)
        {
            SelectedEmployee = user;
            AdminUserId = user.ID;
            LoadUserRoles();

            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            AddAdditionalRolesCommand = new DelegateCommand(AddAdditionalRoles);
            // Cancel, Save and Delete receive the row they act on as the command parameter.
            CancelAdditionalRolesCommand = new DelegateCommand<AdminUserAdditionalRoleListResponse>(CancelRoleTerminalLocation);
            SaveAdditionalRolesCommand = new DelegateCommand<AdminUserAdditionalRoleListResponse>(SaveAdditionalRoles);
            // Delete is routed through the clock-in check rather than straight to
            // DeleteAdditionalRoles.
            DeleteAdditionalRolesCommand = new DelegateCommand<AdminUserAdditionalRoleListResponse>(CheckValidationForDelete);

        }

        private void LoadUserRoles()
        {
            // The additional roles request is issued only inside the OK branch, after RefillRoles
            // is set, since GetAdditionalRolesList maps rows through RefillRoles.
            POSDataAccess.GetRoles(ApplicationData.Instance.SelectedCourse.Club.ClubId, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var result = JsonConvert.DeserializeObject<RoleResponseBody>(x.Content);

                        Roles = new List<RoleResponse>(result.Record);

                        // Both properties point at the same list here; AddAdditionalRoles assigns
                        // Roles new filtered lists, so RefillRoles keeps every role.
                        RefillRoles = Roles;

                        SelectedUserRole = Roles.FirstOrDefault();

                        //Getting additional user roles
                        GetAdditionalRolesList();
                    }));
                }
                else
                {
                    // Any status other than Unauthorized or OK is reported to the user, and the
                    // additional roles are not loaded.
                    HandleUnprocessableResponseErrorMessage(alertUser: true);
                }
            });
        }


        #region "Functions"

        public void ViewLoaded()
        {

        }

        /// <summary>
        /// Adds an unsaved row at the top of the list, defaulting to the first role not already
        /// used by a row.
        /// </summary>
        public void AddAdditionalRoles()
        {
            if (AdminUserAdditionalRoleList == null)
                AdminUserAdditionalRoleList = new ObservableCollection<AdminUserAdditionalRoleListResponse>();

            // Each pass drops one assigned RoleId. For example, roles {1,2,3} with rows for roles
            // 1 and 3 leave Roles as {2}, so the new row starts on role 2. Roles stays narrowed
            // until GetAdditionalRolesList resets it.
            foreach (var item in AdminUserAdditionalRoleList)
            {
                Roles = Roles.Where(s => s.ID != item.RoleId).ToList();
            }
            // When every role is already assigned, or roles have not loaded, this is null and the
            // new row starts with no role chosen.
            RoleResponse SelectedRole = Roles?.FirstOrDefault();

            // ID 0 marks a row the server has not stored; Cancel removes such rows instead of
            // locking them.
            var newRow = new AdminUserAdditionalRoleListResponse
            {
                ID = 0,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                AdminUserId = AdminUserId,
                SelectedAdditionalRole = SelectedRole,
                CreatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false
            };

            // Index 0 puts the new row above the existing ones.
            AdminUserAdditionalRoleList.Insert(0, newRow);

        }

        /// <summary>
        /// Unsaved rows (ID 0) are removed. Saved rows go back to read-only mode, but edited values
        /// on them are not restored.
        /// </summary>
        private void CancelRoleTerminalLocation(AdminUserAdditionalRoleListResponse obj)
        {
            if (obj.ID == 0)
                AdminUserAdditionalRoleList.Remove(obj);
            else
                obj.IsReadOnlyModeRow = true;


        }

        /// <summary>
        /// AdminUserId and ClubId are overwritten from view model state, so values already on the
        /// row are not used.
        /// </summary>
        private void SaveAdditionalRoles(AdminUserAdditionalRoleListResponse requestBody)
        {
            requestBody.AdminUserId = AdminUserId;
            requestBody.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // RoleId is taken from the dropdown selection at save time. A null selection is
            // refused with a message.
            if (requestBody.SelectedAdditionalRole == null)
            {
                AlertManager.ShowAlert("Please select a role.");
                return;
            }
            requestBody.RoleId = requestBody.SelectedAdditionalRole.ID;

            POSDataAccess.SaveAdditionalRoles(requestBody, x =>
            {
                IsBusy = false;

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    // Status 1 means success; the server message is shown in both cases, but only
                    // success locks the row and reloads.
                    var result = JsonConvert.DeserializeObject<RoleDepartmentResponse>(x.Content);
                    if (result.Status == 1)
                    {
                        AlertManager.ShowAlert(result.Message);
                        requestBody.IsReadOnlyModeRow = true;
                        // The reload replaces the collection, so other unsaved rows are discarded.
                        GetAdditionalRolesList();
                    }
                    else
                    {
                        AlertManager.ShowAlert(result.Message);
                    }
                }

            });
        }

        /// <summary>
        /// The row is set read-only before the checks, so even a refused delete leaves edit mode.
        /// RoleId 0 or the employee's own RoleId is refused. For example, with employee RoleId "4",
        /// the row for role 4 cannot be deleted.
        /// </summary>
        private void DeleteAdditionalRoles(AdminUserAdditionalRoleListResponse obj)
        {
            obj.IsReadOnlyModeRow = true;
            if (obj.RoleId == 0 || obj.RoleId == Convert.ToInt32(SelectedEmployee.RoleId))
            {
                AlertManager.ShowAlert("Cannot delete default Role");
                return;
            }

            long ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            // Deletes by the row's ID, not by its RoleId.
            POSDataAccess.DeleteAdditionalRoles(obj.ID, x =>
            {
                IsBusy = false;

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<AdditionalRoleResponseBody>(x.Content);
                    if (result.Status == 1)
                    {
                        AlertManager.ShowAlert(result.Message);
                        // Reloads from the start (roles, then additional roles), which also
                        // restores Roles to the full list.
                        LoadUserRoles();
                    }
                }

            });
        }


        /// <summary>
        /// Fetches the user's additional roles and rebuilds the list on the UI dispatcher. It does
        /// nothing unless Status is 1 and Record is present.
        /// </summary>
        private void GetAdditionalRolesList()
        {
            POSDataAccess.GetAdditionalRolesList(ApplicationData.Instance.SelectedCourse.Club.ClubId, AdminUserId, x =>
            {
                IsBusy = false;

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<AdditionalRoleResponseBody>(x.Content);
                    if (response.Status == 1 && response.Record != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (AdminUserAdditionalRoleList == null)
                                AdminUserAdditionalRoleList = new ObservableCollection<AdminUserAdditionalRoleListResponse>();

                            // The new collection replaces any existing one, including rows added
                            // but not yet saved.
                            AdminUserAdditionalRoleList = new ObservableCollection<AdminUserAdditionalRoleListResponse>(response.Record.ToList());

                            // If the server list lacks the employee's default role, a row for it
                            // is appended with ID 0, so the default role is always visible.
                            if (!AdminUserAdditionalRoleList.Any(y => y.RoleId == Convert.ToInt32(SelectedEmployee.RoleId)))
                            {
                                AdminUserAdditionalRoleList.Add(new AdminUserAdditionalRoleListResponse
                                {
                                    AdminUserId = SelectedEmployee.ID,
                                    RoleId = Convert.ToInt64(SelectedEmployee.RoleId)
                                });
                            }

                            // Each row's dropdown selection is looked up by RoleId in RefillRoles,
                            // giving null when no role matches. Roles is reset to the full list so
                            // later adds start unfiltered.
                            foreach (var item in AdminUserAdditionalRoleList)
                            {
                                item.SelectedAdditionalRole = RefillRoles.Where(xy => xy.ID == item.RoleId).FirstOrDefault();
                                Roles = RefillRoles;
                            }
                            IsBusy = false;

                        }));
                    }
                }
            });
        }

        /// <summary>
        /// Looks up the employee's last time log entry before deleting. If that entry has no
        /// clock-out time and its RoleId equals the row's RoleId, the delete is refused. For
        /// example, clocked in under role 5 blocks deleting role 5 but not role 6. A non-OK lookup
        /// shows an error and deletes nothing.
        /// </summary>
        public void CheckValidationForDelete(AdminUserAdditionalRoleListResponse obj)
        {
            var DeleteRoleId = obj.RoleId;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.GetLogLast(SelectedEmployee.ID, clubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var result = JsonConvert.DeserializeObject<ClockTabResponseBody>(xx.Content);
                        // result.Record must be non-null here; only a missing LastTimeLogEntry
                        // skips the check.
                        if (result.Record.LastTimeLogEntry != null)
                        {
                            var clockTab = result.Record.LastTimeLogEntry;
                            if (clockTab?.ClockOutTime == null && clockTab?.RoleId == DeleteRoleId)
                            {
                                AlertManager.ShowAlert("Cannot delete role as Employee is clocked in. Please clockout.");
                                return;
                            }
                        }
                        DeleteAdditionalRoles(obj);
                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(alertUser: true);
                }
            });
        }

        #endregion

    }
}

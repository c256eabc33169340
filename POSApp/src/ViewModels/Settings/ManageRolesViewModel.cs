/*
 * Lists the selected club's roles in a grid and runs the commands that add, rename, delete,
 * duplicate and configure them. ExecuteDataLoad fetches the roles for the club and fills
 * DataSource for the grid. It also keeps SearchUserRoles as the full list for local filtering and
 * writes id/name pairs into the course's user configuration. Most server commands follow the same
 * callback pattern: 401 logs out, 200 parses the body and reloads through ExecuteDataLoad on
 * success, and other statuses go to HandleUnprocessableResponseErrorMessage or an alert. Adding
 * and renaming use popups switched by IsAddRolePopUp and IsEditRolePopUp, and validation text goes
 * to ErrorMessage.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.ViewModels.Report;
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
    [Export(typeof(ManageRolesViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ManageRolesViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Holds the name typed into the add-role popup; OnAddRole and OnSaveDefaults clear it.
        /// </summary>
        private string userRole;

        /// <summary>
        /// Holds the name shown in the rename popup. OnEditAddRolePopUp fills it from the chosen
        /// row, and OnEditRole sends it.
        /// </summary>
        private string editRole;

        private bool isAddRolePopUp;

        private bool isEditRolePopUp;

        private bool isBusy;

        private string errorMessage;

        /// <summary>
        /// Starts true. OnSaveDefaults sets it false while its request runs and back to true in
        /// each completion path that touches it.
        /// </summary>
        private bool _isButtonEnabled= true;

        public ICommand OpenAddRolePopUpCommand { get; set; }

        public ICommand OpenEditRolePopUpCommand { get; set; }

        public ICommand CloseRolePopUpCommand { get; set; }

        public ICommand CloseEditRolePopUpCommand { get; set; }

        public ICommand AddRoleCommand { get; set; }

        public ICommand RoleSettingsCommand { get; set; }

        public ICommand OpenManageModifierCommand { get; set; }

        public ICommand ClearSearchCommand { get; set; }

        public ICommand EditAccessCommand { get; set; }

        public ICommand EditRoleCommand { get; set; }

        public ICommand DeleteRoleCommand { get; set; }

        public ICommand RoleDepartmentCommand { get; set; }

        public ICommand SubDepartmentPermission { get; set; }

        public ICommand RoleTerminalLocationCommand { get; set; }

        public ICommand DuplicateCommand { get; set; }

        public ICommand RoleClubVoucherType { get; set; }

        public ICommand RoleManagementCompanySubGroupCommand { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public string UserRole
        {
            get
            {
                return this.userRole;
            }
            set
            {
                this.userRole = value;
                base.RaisePropertyChanged("UserRole");
            }
        }

        public string EditRole
        {
            get
            {
                return this.editRole;
            }
            set
            {
                this.editRole = value;
                base.RaisePropertyChanged("EditRole");
            }
        }

        public bool IsAddRolePopUp
        {
            get
            {
                return this.isAddRolePopUp;
            }
            set
            {
                this.isAddRolePopUp = value;
                base.RaisePropertyChanged("IsAddRolePopUp");
            }
        }

        public bool IsEditRolePopUp
        {
            get
            {
                return this.isEditRolePopUp;
            }
            set
            {
                this.isEditRolePopUp = value;
                base.RaisePropertyChanged("IsEditRolePopUp");
            }
        }

        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }
            set
            {
                this.isBusy = value;
                base.RaisePropertyChanged("IsBusy");
            }
        }

        public bool IsButtonEnabled
        {
            get
            {
                return this._isButtonEnabled;
            }
            set
            {
                this._isButtonEnabled = value;
                base.RaisePropertyChanged("IsButtonEnabled");
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }
            set
            {
                this.errorMessage = value;
                base.RaisePropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Full role list from the last successful load. OnOpenManageModifier filters from this
        /// list, not from the grid, so a new search term narrows from every loaded role.
        /// </summary>
        private ObservableCollection<RoleResponse> searchUserRoles;

        /// <summary>
        /// Set from the row passed into each row command. OnEditRole reads the ID from it later, so
        /// the rename popup must be opened through OnEditAddRolePopUp first.
        /// </summary>
        private RoleResponse selectedUserRoles;

        private string searchTerm;

        /// <summary>
        /// Set by ShowViewRolesComponents after each load; visible only when the grid holds at most
        /// one role.
        /// </summary>
        private Visibility _SaveDefaultVisibility;

        /// <summary>
        /// Search Result
        /// </summary>
        public ObservableCollection<RoleResponse> SearchUserRoles
        {
            get { return searchUserRoles; }
            set
            {
                searchUserRoles = value;
                RaisePropertyChanged("SearchUserRoles");
            }
        }

        public RoleResponse SelectedUserRoles
        {
            get { return selectedUserRoles; }
            set
            {
                selectedUserRoles = value;
                RaisePropertyChanged("SelectedUserRoles");
            }
        }

        public string SearchTerm
        {
            get { return searchTerm; }
            set
            {
                searchTerm = value;
                RaisePropertyChanged("SearchTerm");
            }
        }

        public Visibility SaveDefaultVisibility
        {
            get { return _SaveDefaultVisibility; }
            set
            {
                _SaveDefaultVisibility = value;
                RaisePropertyChanged("SaveDefaultVisibility");
            }
        }

        /// <summary>
        /// The selection starts as an empty RoleResponse so it is not null before a row is picked.
        /// Typed commands receive the grid row as their parameter.
        /// </summary>
        public ManageRolesViewModel()
        {
            SelectedUserRoles = new RoleResponse();
            OpenAddRolePopUpCommand = new DelegateCommand(OnOpenAddRolePopUp);
            OpenEditRolePopUpCommand = new DelegateCommand<object>(OnEditAddRolePopUp);
            CloseRolePopUpCommand = new DelegateCommand(OnCloseAddRolePopUp);
            CloseEditRolePopUpCommand = new DelegateCommand(OnCloseEditRolePopUp);
            AddRoleCommand = new DelegateCommand(OnAddRole);
            RoleSettingsCommand = new DelegateCommand<RoleResponse>(OnEditAddRoleSettingsPopUp);
            EditAccessCommand = new DelegateCommand<object>(OnEditAccess);
            EditRoleCommand = new DelegateCommand<object>(OnEditRole);
            DeleteRoleCommand = new DelegateCommand<object>(OnDeleteRole);
            OpenManageModifierCommand = new DelegateCommand(OnOpenManageModifier);
            ClearSearchCommand = new DelegateCommand(OnClearSearchCommand);
            RoleDepartmentCommand = new DelegateCommand<RoleResponse>(RoleDepartment);
            SubDepartmentPermission = new DelegateCommand<RoleResponse>(OnSubDepartment);
            DuplicateCommand = new DelegateCommand<object>(OnDuplicateRole);
            RoleTerminalLocationCommand = new DelegateCommand<RoleResponse>(RoleTerminalLocation);
            RoleClubVoucherType = new DelegateCommand<RoleResponse>(OnRoleClubVoucherType);
            RoleManagementCompanySubGroupCommand = new DelegateCommand<RoleResponse>(OnRoleManagementCompanySubGroup);
            // OnSaveDefaultCommand is declared further down but is created here with the rest.
            OnSaveDefaultCommand = new DelegateCommand(OnSaveDefaults);
        }

        /// <summary>
        /// Clears the term and asks the server for the list again, rather than restoring the grid
        /// from SearchUserRoles.
        /// </summary>
        private void OnClearSearchCommand()
        {
            SearchTerm = string.Empty;
            ExecuteDataLoad();
        }

        /// <summary>
        /// Replaces the grid with roles whose name contains the term, ignoring case: the term "man"
        /// keeps "Manager" and "Admin Manager". An empty or null term leaves the grid as it is.
        /// </summary>
        private void OnOpenManageModifier()
        {
            if (!string.IsNullOrEmpty(this.SearchTerm))
            {
                var searchResult = this.SearchUserRoles.Where(x => x.Name.ToLower().Contains(this.SearchTerm.ToLower())).ToList();
                this.DataSource = new ObservableCollection<object>();
                foreach (var user in searchResult)
                {
                    this.DataSource.Add(user);
                }
            }
        }
        /// <summary>
        /// Opens a modal dialog that receives only the role's ID; the list is not reloaded
        /// afterwards.
        /// </summary>
        private void RoleDepartment(RoleResponse obj)
        {
            var dialog = new POSApp.DialogWindows.Settings.RoleDepartment(obj.ID);
            dialog.ShowDialog();
        }
        private void OnSubDepartment(RoleResponse obj)
        {
            // This dialog receives the whole role plus the event aggregator, unlike the ID-only
            // dialogs.
            var dialog = new POSApp.DialogWindows.Settings.DepartmentPermissions(obj, EventAggregator);
            dialog.ShowDialog();
        }
        private void RoleTerminalLocation(RoleResponse obj)
        {
            var dialog = new POSApp.DialogWindows.Settings.RoleTerminalLocation(obj.ID);
            dialog.ShowDialog();
        }
        private void OnCloseEditRolePopUp()
        {
            this.IsEditRolePopUp = false;
        }
        /// <summary>
        /// Stores the row as the selection and asks for confirmation; nothing is sent on Cancel. On
        /// 200, the server message is shown when it is not blank, and the list reloads only when
        /// Status is 1.
        /// </summary>
        private void OnDeleteRole(object obj)
        {
            this.SelectedUserRoles = obj as RoleResponse;
            if (MessageBox.Show("Would you like to Delete role", "Fenvoria", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                IsBusy = true;
                POSDataAccess.DeleteRole(this.SelectedUserRoles.ID, xx =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action
                           (() =>
                           {
                               var responseBody = JsonConvert.DeserializeObject<AddRoleResponseBody>(xx.Content);
                               if (responseBody != null)
                               {
                                   if (!string.IsNullOrWhiteSpace(responseBody.Message))
                                   {
                                       AlertManager.ShowAlert(responseBody.Message);
                                   }
                                   if (responseBody.Status == 1)
                                   {
                                       ExecuteDataLoad();
                                   }
                               }
                           }));
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true, null);
                    }
                });
            }
        }
        /// <summary>
        /// Clears any earlier validation text, copies the row's name into the edit box and opens
        /// the rename popup. The row stays in SelectedUserRoles for OnEditRole.
        /// </summary>
        private void OnEditAddRolePopUp(object obj)
        {
            this.ErrorMessage = string.Empty;
            this.SelectedUserRoles = obj as RoleResponse;
            this.EditRole = this.SelectedUserRoles.Name;
            this.IsEditRolePopUp = true;
        }

        /// <summary>
        /// ShowDialog blocks until the popup closes, so the reload that follows picks up any
        /// changes made inside it.
        /// </summary>
        private void OnEditAddRoleSettingsPopUp(RoleResponse obj)
        {
            new RoleSettingsPopup(obj, EventAggregator)
            {
                Owner = Application.Current.MainWindow
            }.ShowDialog(); ;
            ExecuteDataLoad();
        }

        /// <summary>
        /// A blank or whitespace name sets ErrorMessage and leaves the popup open. Otherwise the
        /// request carries the selected ID, the new name and an empty RecoveryEmail. On 200, the
        /// alert and reload happen only when the body has a Record.
        /// </summary>
        private void OnEditRole(object obj)
        {
            if (string.IsNullOrWhiteSpace(this.EditRole))
            {
                this.ErrorMessage = "Role Name is mandatory";
                return;
            }
            var roleInfo = new
            {
                ID = this.SelectedUserRoles.ID,
                Name = this.EditRole,
                RecoveryEmail = "",
            };
            this.IsBusy = true;
            POSDataAccess.EditRole(roleInfo, xx =>
            {
                this.IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action
                       (() =>
                       {
                           var responseBody = JsonConvert.DeserializeObject<AddRoleResponseBody>(xx.Content);
                           if (responseBody != null)
                           {
                               if (responseBody.Record != null)
                               {
                                   AlertManager.ShowAlert(responseBody.Message);
                                   ExecuteDataLoad();
                               }
                           }
                       }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true, null);
                }
            });
            // These run as soon as the request is issued, so the popup closes and the box empties
            // before the response arrives.
            this.EditRole = string.Empty;
            IsEditRolePopUp = false;
        }

        /// <summary>
        /// Opens the access popup for the row as a modal window owned by the main window; the list
        /// is not reloaded afterwards.
        /// </summary>
        private void OnEditAccess(object obj)
        {
            this.SelectedUserRoles = obj as RoleResponse;
            new ManageRolePopup(this.SelectedUserRoles)
            {
                Owner = Application.Current.MainWindow
            }.ShowDialog();
        }

        /// <summary>
        /// Shows the spinner and clones the role by ID, passing an empty long? as the second
        /// argument. On 200 the body is read as a JObject. The list reloads whatever the Status,
        /// and LoadFirstPageWithCurrentParams also runs when Status is 1. Non-401 failures show a
        /// generic alert and hide the spinner.
        /// </summary>
        private void OnDuplicateRole(
          object obj)
        {
            this.SelectedUserRoles = obj as RoleResponse;
            long id = this.SelectedUserRoles.ID;
            this.SpinnerVisibility = Visibility.Visible;
            POSDataAccess.CloneRole(id, new long?(), xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(  new Action(() =>
                    {
                         JObject jobject = JObject.Parse(xx.Content);
                         // Status is read as the token's text and parsed to a long, so a JSON
                         // value of 1 gives 1L.
                         long result = long.Parse(jobject.SelectToken("Status").Value<JValue>().ToString());
                         AlertManager.ShowAlert(jobject.SelectToken("Message").Value<JValue>().ToString());
                         this.ExecuteDataLoad();
                         if (result == 1L)
                             this.LoadFirstPageWithCurrentParams();
                         this.SpinnerVisibility = Visibility.Collapsed;
                     })
                   );
                }
                else
                {
                    AlertManager.ShowAlert("Something went wrong");
                    this.SpinnerVisibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// A blank name only sets ErrorMessage. On 200, Status 0 puts the server message in the
        /// popup and keeps it open. Any other Status closes the popup, clears the name, and queues
        /// a second dispatcher call that shows the message and reloads. Statuses other than 200 and
        /// 401 are ignored here.
        /// </summary>
        private void OnAddRole()
        {
            if (string.IsNullOrWhiteSpace(this.UserRole))
            {
                this.ErrorMessage = "Role Name is mandatory";
            }
            else
            {
                var data = new { 
                    Name = this.UserRole,
                   ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
                };
                this.IsBusy = true;
                POSDataAccess.AddRole(data, xx =>
                {
                    this.IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (xx.StatusCode != HttpStatusCode.OK)
                            return;
                        Application.Current.Dispatcher.BeginInvoke(  (Action)(() =>
                        {
                            AddRoleResponseBody record = JsonConvert.DeserializeObject<AddRoleResponseBody>(xx.Content);
                            if (record.Status == 0)
                                this.ErrorMessage = record.Message;
                            else
                            {
                                this.IsAddRolePopUp = false;
                                this.UserRole = string.Empty;
                                Application.Current.Dispatcher.BeginInvoke(  (Action)(() =>
                                {
                                    AlertManager.ShowAlert(record.Message);
                                    this.ExecuteDataLoad();
                                }));
                            }
                        }));
                    }
                });
                // Runs right after the request is issued, so when the reply has Status 0 the error
                // shows with the name box already empty.
                UserRole = string.Empty;
            }
        }

        /// <summary>
        /// Clears validation text left from an earlier attempt before the popup is shown.
        /// </summary>
        private void OnOpenAddRolePopUp()
        {
            ErrorMessage = string.Empty;
            IsAddRolePopUp = true;
        }

        private void OnCloseAddRolePopUp()
        {
            IsAddRolePopUp = false;
        }

        /// <summary>
        /// Shows the spinner and stores the request handle in CurrentDataLoadRequestHandle. On 200
        /// the spinner is hidden and the body parsed. A response whose ResponseStatus is Aborted
        /// restores the view without an error message. Anything else goes to the shared error
        /// handler.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            this.SpinnerVisibility = Visibility.Visible;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            this.CurrentDataLoadRequestHandle = POSDataAccess.GetRoles(new long?(clubId), xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK || xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        LogoutonUnAuthorizedAccess();
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(  (Action)(() => this.SpinnerVisibility = Visibility.Collapsed));
                        RoleResponseBody roleResponseBody = JsonConvert.DeserializeObject<RoleResponseBody>(xx.Content);
                        // The grid is reset first, so a body with no records shows an empty grid.
                        // SearchUserRoles and the course's role list then keep their previous
                        // values.
                        this.DataSource = new ObservableCollection<object>();
                        if (roleResponseBody != null && roleResponseBody.Record != null)
                        {
                            this.DataSource = new ObservableCollection<object>(roleResponseBody.Record);
                            this.SearchUserRoles = new ObservableCollection<RoleResponse>(roleResponseBody.Record);
                            // Each role becomes an id/name pair with the id as text: ID 12 named
                            // "Cashier" gives ("12", "Cashier").
                            List<IDNamePair> roles = new List<IDNamePair>();
                            foreach (RoleResponse roleResponse in roleResponseBody.Record)
                            {
                                IDNamePair idNamePair = new IDNamePair(roleResponse.ID.ToString(), roleResponse.Name);
                                roles.Add(idNamePair);
                            }
                            ApplicationData.Instance.SelectedCourse.CourseUserConfiguration.Roles = roles;
                        }
                        // Both view updates run after the collections are replaced, so the Save
                        // Defaults check counts the new DataSource.
                        this.ShowViewComponents();
                        this.ShowViewRolesComponents();
                    }
                }
                else if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                {
                    this.ShowViewComponents();
                    this.ShowViewRolesComponents();
                    this.SpinnerVisibility = Visibility.Collapsed;
                }
                else
                {
                    this.HandleUnprocessableResponseErrorMessage(true, null);
                    this.SpinnerVisibility = Visibility.Collapsed;
                }
            });
        }
        private void OnRoleClubVoucherType(RoleResponse obj)
        {
            var dialog = new POSApp.DialogWindows.Settings.ClubVoucherTypeWindow(obj,EventAggregator);
            dialog.ShowDialog();
        }
        private void OnRoleManagementCompanySubGroup(RoleResponse obj)
        {
            var dialog = new POSApp.DialogWindows.Settings.RoleManagementCompanySubGroup(obj.ID);
            dialog.ShowDialog();
        }

        public ICommand OnSaveDefaultCommand { get; set; }
        /// <summary>
        /// Sends only the club id. Busy is set and the button disabled until the reply. On 200,
        /// Status 0 shows the server message and re-enables the button. Any other Status closes the
        /// add popup, clears the name, then shows the message, reloads, hides the spinner and
        /// re-enables the button. Statuses other than 200 and 401 go to the error handler and
        /// re-enable the button.
        /// </summary>
        private void OnSaveDefaults()
        {
            this.SpinnerVisibility = Visibility.Visible;
            var data = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
            };
            this.IsBusy = true;
            this.IsButtonEnabled= false;
            POSDataAccess.SaveDefaults(data, xx =>
            {
                this.IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.SpinnerVisibility = Visibility.Visible;
                            AddRoleResponseBody record = JsonConvert.DeserializeObject<AddRoleResponseBody>(xx.Content);
                            if (record.Status == 0)
                            {
                                this.ErrorMessage = record.Message;
                                this.SpinnerVisibility = Visibility.Collapsed;
                                this.IsButtonEnabled = true;
                            }
                            else
                            {
                                this.IsAddRolePopUp = false;
                                this.UserRole = string.Empty;
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    AlertManager.ShowAlert(record.Message);
                                    this.ExecuteDataLoad();
                                    this.SpinnerVisibility = Visibility.Collapsed;
                                    this.IsButtonEnabled = true;
                                }));
                            }
                        }));
                        return;
                    }
                    
                    this.HandleUnprocessableResponseErrorMessage(true, null);
                    this.SpinnerVisibility = Visibility.Collapsed;
                    this.IsButtonEnabled = true;
                }
            });
            UserRole = string.Empty;
        }

        /// <summary>
        /// A null or empty grid, or one with a single role, shows the Save Defaults button; two or
        /// more roles hide it.
        /// </summary>
        protected virtual void ShowViewRolesComponents()
        {
            if (this.DataSource != null && this.DataSource.Count > 1)
                this.SaveDefaultVisibility = Visibility.Collapsed;
            else
                this.SaveDefaultVisibility = Visibility.Visible;
        }
    }
}

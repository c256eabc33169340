/*
 * Shows the roles that can be active for one sub-department and sends the edited flags back to the
 * server. The constructor starts the load using the sub-department's id. The load callback
 * replaces Roles on the UI dispatcher. SaveAssignedUserRoles sends the whole Roles list in one
 * call and shows the server's message when the call succeeds. Both server calls take the club id
 * from ApplicationData's selected course and log out on an Unauthorized status.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(UserRolesPopupViewModel))]
    public class UserRolesPopupViewModel : ViewModelBase
    {
        [Import]
        public IEventAggregator eventAggregator { get; set; }
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }
        public bool IsSaveEnable
        {
            get
            {
                return isSaveEnable;
            }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged(nameof(IsSaveEnable));
            }
        }
        private bool isBusy;
        /// <summary>
        /// Starts true, so saving is enabled until something sets it false.
        /// </summary>
        bool isSaveEnable = true;
        private System.Collections.ObjectModel.ObservableCollection<RoleResponse> _roles;
        public System.Collections.ObjectModel.ObservableCollection<RoleResponse> Roles
        {
            get { return _roles; }
            set { _roles = value; RaisePropertyChanged("Roles"); }
        }
        private RoleResponse selectedUserRoles;
        public RoleResponse SelectedUserRoles
        {
            get { return selectedUserRoles; }
            set { selectedUserRoles = value; RaisePropertyChanged("SelectedUserRoles"); }
        }

        NewDepartment subDepartment;
        public NewDepartment SubDepartment
        {
            get { return subDepartment; }
            set { subDepartment = value; RaisePropertyChanged("SubDepartment"); }
        }
        /// <summary>
        /// Roles is set to an empty collection before the load starts, so bindings see an empty
        /// list until the dispatched callback swaps in the loaded one.
        /// </summary>
        [ImportingConstructor]
        public UserRolesPopupViewModel(RoleResponse selectedUserRoles, NewDepartment subDepartment, IEventAggregator eventAggregator)
        {

            Roles = new System.Collections.ObjectModel.ObservableCollection<RoleResponse>();
            // subDepartment.Id is read here, so a null subDepartment throws before
            // SelectedUserRoles, eventAggregator or SubDepartment are assigned.
            ExecuteDataLoad(subDepartment.Id);
            this.SelectedUserRoles = selectedUserRoles;
            this.eventAggregator = eventAggregator;
            SubDepartment = subDepartment;
        }

        private void ExecuteDataLoad(int subDepartmentId)
        {
            POSDataAccess.GetActiveRolesforSubDept(ApplicationData.Instance.SelectedCourse.Club.ClubId, subDepartmentId,
              callback: (xx) =>
              {
                  // Unauthorized is checked first and returns, so it never reaches the generic
                  // error message in the else branch.
                  if (xx.StatusCode == HttpStatusCode.Unauthorized)
                  {
                      LogoutonUnAuthorizedAccess();
                      return;
                  }
                  if (xx.StatusCode == HttpStatusCode.OK)
                  {
                      // Deserializing and assigning Roles run through the dispatcher, so the
                      // collection swap and its change notification happen on the UI thread.
                      Application.Current.Dispatcher.BeginInvoke(
                         new Action(
                              () =>
                              {
                                  var response = JsonConvert.DeserializeObject<RoleResponseBody>(xx.Content);
                                  // A body that deserializes to null or has no Record leaves Roles
                                  // as it was.
                                  if (response != null && response.Record != null)
                                      this.Roles = new System.Collections.ObjectModel.ObservableCollection<RoleResponse>(response.Record);
                                 
                              })
                      );
                  }
                  else
                      HandleUnprocessableResponseErrorMessage(true);
              }
          );
        }

        public void SaveAssignedUserRoles()
        {

            // With no SubDepartment, nothing is built or sent.
            if (SubDepartment != null)
            {
               
                var ClubId    = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                // One entry is built per role, active or not, so the server receives every role's
                // state; for three roles with one flagged, three entries go out and one has
                // IsActive true.
                var list = Roles.Select(item => new {
                            SubDepartmentId=SubDepartment.Id,
                            IsActive = item.isActiveForSubDepartment,
                            RoleId = item.ID,
                            ClubId = ClubId,
                            CourseMenuId = SubDepartment.CourseMenuId
                }).ToList();
                POSDataAccess.SaveSubDepartmentRoleActive(ClubId,list,
                 callback: (xx) =>
                 {
                     if (xx.StatusCode == HttpStatusCode.Unauthorized)
                     {
                         LogoutonUnAuthorizedAccess();
                         return;
                     }
                     if (xx.StatusCode == HttpStatusCode.OK)
                     {
                         // The body is deserialized on the callback's thread, and only the alert
                         // is dispatched to the UI. Statuses other than OK and Unauthorized fall
                         // through without any action in this method.
                         var response = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                         Application.Current.Dispatcher.BeginInvoke(
                            new Action(
                                 () =>
                                 {
                                     // Shows the Message from the server's response.
                                     AlertManager.ShowAlert(response.Message, null, 2000);

                                 }));
                     }
                      
                 }
             );

            }

        }
    }


}

/*
 * Lets a user link a role to management company sub groups through an editable list of rows.
 * Loading runs in a fixed order. The view's load command first fetches the management company's
 * sub groups. Only when that succeeds does it fetch the role's stored rows, because each row's
 * selection is found by matching its ManagementCompanySubGroupId against that sub-group list. Add,
 * Cancel and Save all treat Id 0 as a row not yet stored on the server. After a successful save or
 * delete, the whole role list is fetched again and replaced, so unsaved rows and pending edits
 * elsewhere are dropped.
 */
using log4net;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using MTSCRANET;
using Newtonsoft.Json;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Printing;
using System.Windows;
using System.Windows.Input;
using Application = System.Windows.Application;
using TextBox = System.Windows.Controls.TextBox;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to the MEF container under its own type; the role whose links are shown is fixed by
    /// the constructor argument.
    /// </summary>
    [Export(typeof(RoleManagementCompanySubGroupViewModel))]
    public class RoleManagementCompanySubGroupViewModel : ViewModelBase
    {
        /// <summary>
        /// Id of the role whose sub-group links are listed; sent with every role-list fetch and
        /// stamped on every saved row.
        /// </summary>
        private long _roleId;

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddRoleManagementCompanySubGroupCommand { get; set; }
        public ICommand EditRoleManagementCompanySubGroupCommand { get; set; }
        public ICommand CancelRoleManagementCompanySubGroupCommand { get; set; }
        public ICommand SaveRoleManagementCompanySubGroupCommand { get; set; }
        public ICommand DeleteRoleManagementCompanySubGroupCommand { get; set; }


        public long RoleId
        {
            get
            {
                return _roleId;
            }
            set
            {
                _roleId = value;
                RaisePropertyChanged("RoleId");
            }
        }
        /// <summary>
        /// Cleared when a server response arrives in the save, delete and fetch callbacks.
        /// </summary>
        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        private string title;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        private string _COURSE_NAME;

        public string COURSE_NAME
        {
            get { return _COURSE_NAME; }
            set
            {
                _COURSE_NAME = value;
                RaisePropertyChanged("COURSE_NAME");
            }
        }

        private ObservableCollection<RoleManagementCompanySubGroups> _RoleManagementCompanySubGroupsList;


        /// <summary>
        /// Rows bound to the grid; each role-list fetch replaces this with a new collection rather
        /// than editing the existing one.
        /// </summary>
        public ObservableCollection<RoleManagementCompanySubGroups> RoleManagementCompanySubGroupsList
        {

            get
            {
                return GetPropertyValue<ObservableCollection<RoleManagementCompanySubGroups>>("RoleManagementCompanySubGroupsList");
            }
            set
            {
                SetPropertyValue(value, "RoleManagementCompanySubGroupsList");
            }
        }
        /// <summary>
        /// Sub groups of the current management company; the lookup source for each row's selection
        /// and the default for new rows.
        /// </summary>
        public ObservableCollection<ManagementCompanySubGroup> ManagementCompanySubGroupList
        {

            get
            {
                return GetPropertyValue<ObservableCollection<ManagementCompanySubGroup>>("ManagementCompanySubGroupList");
            }
            set
            {
                SetPropertyValue(value, "ManagementCompanySubGroupList");
            }
        }
        List<ManagementCompanySubGroupClubs> _ManagementCompanySubGroupClubsList;
        public List<ManagementCompanySubGroupClubs> ManagementCompanySubGroupClubsList
        {

            get
            {
                return GetPropertyValue<List<ManagementCompanySubGroupClubs>>("ManagementCompanySubGroupClubsList");
            }
            set
            {
                SetPropertyValue(value, "ManagementCompanySubGroupClubsList");
            }
        }
        public List<ManagementCompanySubGroupClubs> ManagementCompanySubGroupClubsListData
        {

            get
            {
                return GetPropertyValue<List<ManagementCompanySubGroupClubs>>("ManagementCompanySubGroupClubsListData");
            }
            set
            {
                SetPropertyValue(value, "ManagementCompanySubGroupClubsListData");


            }
        }
        private ManagementCompanySubGroup _SelectedManagementCompanySubGroup;
        public ManagementCompanySubGroup SelectedManagementCompanySubGroup
        {
            get
            {
                return _SelectedManagementCompanySubGroup;
            }
            set
            {
                _SelectedManagementCompanySubGroup = value;
                RaisePropertyChanged("SelectedManagementCompanySubGroup");
            }
        }

        private ManagementCompanySubGroupClubs _SelectedManagementCompanySubGroupClub;
        public ManagementCompanySubGroupClubs SelectedManagementCompanySubGroupClub
        {
            get
            {
                return _SelectedManagementCompanySubGroupClub;
            }
            set
            {
                _SelectedManagementCompanySubGroupClub = value;
                RaisePropertyChanged("SelectedManagementCompanySubGroupClub");
            }
        }

        /// <summary>
        /// Starts with an empty row list so Add can insert before any fetch completes; the data
        /// itself loads only when ViewLoadedCommand runs.
        /// </summary>
        public RoleManagementCompanySubGroupViewModel(long roleId)
        {
            RoleId = roleId;
            RoleManagementCompanySubGroupsList = new ObservableCollection<RoleManagementCompanySubGroups>();
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            AddRoleManagementCompanySubGroupCommand = new DelegateCommand(AddRoleManagementCompanySubGroup);
            CancelRoleManagementCompanySubGroupCommand = new DelegateCommand<RoleManagementCompanySubGroups>(CancelRoleManagementCompanySubGroups);
            SaveRoleManagementCompanySubGroupCommand = new DelegateCommand<RoleManagementCompanySubGroups>(SaveRoleManagementCompanySubGroup);
            EditRoleManagementCompanySubGroupCommand = new DelegateCommand<RoleManagementCompanySubGroups>(EditRoleManagementCompanySubGroup);
            DeleteRoleManagementCompanySubGroupCommand = new DelegateCommand<RoleManagementCompanySubGroups>(DeleteRoleManagementCompanySubGroup);

        }

        public void ViewLoaded()
        {
            GetManagementCompanySubGroupList();
        }

        public void AddRoleManagementCompanySubGroup()
        {
            // A new row is editable and has Id 0 to mark it unsaved. Its sub group defaults to the
            // first one, or null if the sub groups have not loaded yet, in which case Save refuses
            // it until one is picked. It needs a selected course with a club, or reading ClubId
            // throws NullReferenceException.
            RoleManagementCompanySubGroups aa = new RoleManagementCompanySubGroups()
            {
                Id = 0,
                SelectedManagementCompanySubGroup = ManagementCompanySubGroupList == null ? null : ManagementCompanySubGroupList.FirstOrDefault(),
                CreatedAt = DateTime.Now.ToUniversalTime(),
                IsReadOnlyModeRow = false,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
            };
            // Inserted at index 0 so the new row appears at the top of the list.
            RoleManagementCompanySubGroupsList.Insert(0, aa);
        }

        private void EditRoleManagementCompanySubGroup(RoleManagementCompanySubGroups roleManagementCompanySubGroup)
        {
            // Finds the row by Id; for a saved row with a unique Id this is the same object that
            // was passed in.
            RoleManagementCompanySubGroups p = RoleManagementCompanySubGroupsList.Where(x => x.Id == roleManagementCompanySubGroup.Id).FirstOrDefault();
            p.IsReadOnlyModeRow = false;
            // Removing and reinserting at the same index raises CollectionChanged, so the bound
            // view redraws the row in its editable mode.
            int index = RoleManagementCompanySubGroupsList.IndexOf(roleManagementCompanySubGroup);
            RoleManagementCompanySubGroupsList.Remove(roleManagementCompanySubGroup);
            RoleManagementCompanySubGroupsList.Insert(index, p);
        }

        private void GetManagementCompanySubGroupList()
        {
            // Fetched by management company Id; the collection updates are posted to the UI
            // dispatcher from the response callback.
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.GetManagementCompanySubGroupList((long)ApplicationData.Instance.ManagementCompany.Id, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<ManagementCompanySubGroupResponce>(xx.Content);
                    // A non-OK status, a Status other than 1 or a null record leaves everything
                    // unchanged, and the role list is then never fetched.
                    if (response.Status == 1 && response.Record != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (ManagementCompanySubGroupList == null)
                            {
                                ManagementCompanySubGroupList = new ObservableCollection<ManagementCompanySubGroup>();
                            }
                            ManagementCompanySubGroupList = new ObservableCollection<ManagementCompanySubGroup>(response.Record.ManagementCompanySubGroup.ToList());
                            // Chaining the role-list fetch here ensures the sub-group list exists
                            // before each row looks up its selection in it.
                            SelectedManagementCompanySubGroup = ManagementCompanySubGroupList.FirstOrDefault();
                            GetRoleManagementCompanySubGroupList();
                            IsBusy = false;
                        }));
                    }
                }


            });
        }

        private void CancelRoleManagementCompanySubGroups(RoleManagementCompanySubGroups obj)
        {
            // Rows with Id 0 exist only locally, so cancelling discards them. Saved rows just
            // return to read-only and keep any values already edited until the next reload.
            if (obj.Id == 0)
            {
                RoleManagementCompanySubGroupsList.Remove(obj);
            }
            else
            {
                obj.IsReadOnlyModeRow = true;
            }             
        }


        private void SaveRoleManagementCompanySubGroup(RoleManagementCompanySubGroups requestBody)
        {
            // A row with no sub group is not sent; the alert returns before any field of the row
            // is changed.
            if (requestBody.SelectedManagementCompanySubGroup == null)
            {
                AlertManager.ShowAlert("Please select a management company sub group.");
                return;
            }
            // Fills the server keys from the current context. The role comes from this view model,
            // the club from the selected course, the MCO from the management company, and the sub
            // group Id from the chosen item.
            requestBody.RoleId = RoleId;
            requestBody.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            requestBody.ManagementCompanySubGroupId = requestBody.SelectedManagementCompanySubGroup.Id;
            requestBody.MCOId = (long)ApplicationData.Instance.ManagementCompany.Id;



            // Id 0 selects the add call; any other Id updates the existing link.
            Boolean isAdd = requestBody.Id == 0 ? true : false;
            POSDataAccess.SaveRoleManagementCompanySubGroupList(requestBody, isAdd, x =>
            {
                IsBusy = false;
                // An unauthorized response logs the user out and skips all further handling.
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // Other non-OK statuses show nothing and leave the row editable.
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<AddRoleManagementCompanySubGroupResponce>(x.Content);
                    // On success the row is locked and the list is reloaded from the server. On
                    // failure the server message is shown and the row stays editable for
                    // correction.
                    if (response.Status == 1)
                    {
                        AlertManager.ShowAlert(response.Message);
                        requestBody.IsReadOnlyModeRow = true;
                        GetRoleManagementCompanySubGroupList();
                    }
                    else
                    {
                        AlertManager.ShowAlert(response.Message);
                    }
                }


            });
        }

        private void DeleteRoleManagementCompanySubGroup(RoleManagementCompanySubGroups obj)
        {
            // The row is locked before the request is sent. If the call fails or returns a Status
            // other than 1, the row stays in the list, locked, and no alert appears.
            obj.IsReadOnlyModeRow = true;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.DeleteRoleManagementCompanySubGroup(obj.Id, x =>
            {
                IsBusy = false;
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The response body is read as a RoleDepartmentResponse, and only its Status
                    // and Message are used here.
                    var response = JsonConvert.DeserializeObject<RoleDepartmentResponse>(x.Content);
                    if (response.Status == 1)
                    {
                        AlertManager.ShowAlert(response.Message);
                        GetRoleManagementCompanySubGroupList();
                    }
                }
            });
        }

        private void GetRoleManagementCompanySubGroupList()
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Fetched by role Id alone; unauthorized responses log out before any parsing.
            POSDataAccess.GetRoleManagementCompanySubGroupList(RoleId, x =>
           {
               IsBusy = false;
               if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
               {
                   LogoutonUnAuthorizedAccess();
                   return;
               }
               if (x.StatusCode == System.Net.HttpStatusCode.OK)
               {
                   var response = JsonConvert.DeserializeObject<RoleManagementCompanySubGroupResponce>(x.Content);
                   if (response.Status == 1 && response.Record != null)
                   {
                       // List replacement and row mapping are posted to the UI dispatcher, like
                       // the sub-group update.
                       Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                       {
                           if (RoleManagementCompanySubGroupsList == null)
                           {
                               RoleManagementCompanySubGroupsList = new ObservableCollection<RoleManagementCompanySubGroups>();
                           }
                           // Replaced with a new collection rather than cleared, so unsaved Id 0
                           // rows and edits not yet saved are discarded.
                           RoleManagementCompanySubGroupsList = new ObservableCollection<RoleManagementCompanySubGroups>(response.Record.RoleManagementCompanySubGroup.ToList());
                           foreach (var item in RoleManagementCompanySubGroupsList)
                           {
                                // Maps the stored sub group Id to the matching object in
                                // ManagementCompanySubGroupList so the row's selector shows it.
                                // With no match the selection is null, and a later save of that
                                // row is refused.
                                item.SelectedManagementCompanySubGroup = ManagementCompanySubGroupList.Where(xy => xy.Id == item.ManagementCompanySubGroupId).FirstOrDefault();
                                // Points each row at the first row in the list with the same Id,
                                // which is the row itself when Ids are unique.
                                item.SelectedRoleManagementCompanySubGroup = RoleManagementCompanySubGroupsList.Where(s => s.Id == item.Id).FirstOrDefault();


                           }

                           IsBusy = false;
                       }));
                   }
               }


           });
        }
    }
}

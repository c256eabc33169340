/*
 * Backs a settings screen that lists, adds, saves and deletes the terminal locations assigned to
 * one role in the currently selected club. The constructor takes the role id and starts a fetch of
 * the club's terminal locations, which later supply the choices for each row. The view's loaded
 * command then fetches the role's assigned rows. Add inserts an unsaved row at the top, while Save
 * and Delete send a row through POSDataAccess and reload the whole list when the server reports
 * Status 1. Each server callback treats HTTP 401 as a lost session and logs the user out.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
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
    [Export(typeof(RoleTerminalLocationViewModel))]
    public class RoleTerminalLocationViewModel : ViewModelBase
    {
        #region Private Properties

        private long _roleId;
        private bool isBusy;

        private ObservableCollection<RoleTerminalLocations> _roleTerminalLocationList;


        #endregion

        /// <summary>
        /// MEF fills imported properties after the constructor has run, so RegionManager and
        /// ServiceLocator cannot be used inside the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        #region Prism Services
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddRoleTerminalLocationCommand { get; set; }
        public ICommand CancelRoleTerminalLocationCommand { get; set; }
        public ICommand SaveRoleTerminalLocationCommand { get; set; }
        public ICommand EditRoleTerminalLocationCommand { get; set; }
        public ICommand DeleteRoleTerminalLocationCommand { get; set; }
        #endregion

        /// <summary>
        /// Role whose assignments are shown; it is copied into every saved row and sent with each
        /// list request.
        /// </summary>
        public long RoleId
        {
            get { return _roleId; }
            set
            {
                _roleId = value;
                RaisePropertyChanged("RoleId");  // Handle property change notification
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


        /// <summary>
        /// Rows shown on screen, each either a read-only stored assignment or a row in edit mode.
        /// Reloads replace the whole collection instead of changing its items, so bindings receive
        /// a new instance.
        /// </summary>
        public ObservableCollection<RoleTerminalLocations> RoleTerminalLocationList
        {
            get { return GetPropertyValue<ObservableCollection<RoleTerminalLocations>>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Club terminal locations offered as choices for a row; stays null until the fetch started
        /// in the constructor succeeds.
        /// </summary>
        public List<TerminalLocation> TerminalLocationNodeList
        {
            get { return GetPropertyValue<List<TerminalLocation>>(); }
            set { SetPropertyValue(value); }
        }

        public RoleTerminalLocationViewModel(long roleId)
        {
            RoleId = roleId;
            // The fetch is asynchronous, so TerminalLocationNodeList may still be null when the
            // constructor returns.
            GetTerminalLocations();

            RoleTerminalLocationList = new ObservableCollection<RoleTerminalLocations>();

            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            AddRoleTerminalLocationCommand = new DelegateCommand(AddRoleTerminalLocation);
            CancelRoleTerminalLocationCommand = new DelegateCommand<RoleTerminalLocations>(CancelRoleTerminalLocation);
            SaveRoleTerminalLocationCommand = new DelegateCommand<RoleTerminalLocations>(SaveRoleTerminalLocation);
            DeleteRoleTerminalLocationCommand = new DelegateCommand<RoleTerminalLocations>(DeleteRoleTerminalLocation);
        }

        /// <summary>
        /// View Loaded
        /// </summary>
        public void ViewLoaded()
        {
            GetRoleTerminalLocationList();            
        }

        /// <summary>
        /// Add new TerminalLocation
        /// </summary>
        public void AddRoleTerminalLocation()
        {
            // A new row starts with Id 0, which is how Cancel tells an unsaved row from a stored
            // one. If the terminal locations have not arrived yet, TerminalLocationNodeList is
            // null and the row starts with no selected terminal location.
            RoleTerminalLocations newRoleTerminalLocation = new RoleTerminalLocations
            {
                Id = 0,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SelectedTerminalLocation = TerminalLocationNodeList != null ? TerminalLocationNodeList.FirstOrDefault() : null,
                CreatedAt = DateTime.UtcNow,                
                IsReadOnlyModeRow = false
            };

            // Index 0 puts the new row at the top. It exists only in memory until saved, and any
            // later reload replaces the collection and drops it.
            RoleTerminalLocationList.Insert(0, newRoleTerminalLocation);
        }


        /// <summary>
        /// Gets TerminalLocation List
        /// </summary>
        private void GetTerminalLocations()
        {
            long _clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Only an HTTP 200 with Status 1 and a non-null Record fills the list; any other
            // result leaves TerminalLocationNodeList as it was and shows no message.
            POSDataAccess.GetLocationsByClub(_clubId, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    TerminalResponseBody terminalResponseBodyResult = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);

                    if (terminalResponseBodyResult.Status == 1)
                    {
                        if (terminalResponseBodyResult.Record != null)
                        {
                            TerminalLocationNodeList = new List<TerminalLocation>();
                            TerminalLocationNodeList.AddRange(terminalResponseBodyResult.Record.TerminalLocations);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Cancel TerminalLocation
        /// </summary>
        /// <param name="obj"></param>
        private void CancelRoleTerminalLocation(RoleTerminalLocations obj)
        {
            // A row with Id 0 was never saved, so cancelling discards it. A stored row is only
            // switched back to read-only mode, and its values are not reloaded from the server.
            if (obj.Id == 0)
            {
                RoleTerminalLocationList.Remove(obj);

            }
            else
            {
                obj.IsReadOnlyModeRow = true;
            }
        }

        /// <summary>
        /// Save TerminalLocation
        /// </summary>
        /// <param name="requestBody"></param>
        private void SaveRoleTerminalLocation(RoleTerminalLocations requestBody)
        {
            // RoleId and ClubId are stamped onto the row here, so any row passed in is saved under
            // this view's role and the current club.
            requestBody.RoleId = RoleId;
            requestBody.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // SelectedTerminalLocation must be set before saving; a null selection is refused with
            // a message before any request is sent.
            if (requestBody.SelectedTerminalLocation == null)
            {
                AlertManager.ShowAlert("Please select a terminal location.");
                return;
            }
            // The request carries the selected location's id rather than the object; for example,
            // a selection with Id 7 is sent as TerminalLocationId 7.
            requestBody.TerminalLocationId = requestBody.SelectedTerminalLocation.Id;
            POSDataAccess.SaveRoleTerminalLocation(requestBody, (x) =>
            {
                IsBusy = false;

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                // On Status 1 the row is locked and the list is reloaded. Any other Status shows
                // the server's message and leaves the row editable, and HTTP codes other than 200
                // and 401 do nothing.
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    RoleDepartmentResponse response = JsonConvert.DeserializeObject<RoleDepartmentResponse>(x.Content);
                    if (response.Status == 1)
                    {
                        AlertManager.ShowAlert(response.Message);
                        requestBody.IsReadOnlyModeRow = true;
                        GetRoleTerminalLocationList();
                    }
                    else
                    {
                        AlertManager.ShowAlert(response.Message);
                    }
                }
            });
        }

        /// <summary>
        /// Delete TerminalLocation
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteRoleTerminalLocation(RoleTerminalLocations obj)
        {
            
            // The row is locked before the request is sent, so it stays read-only even if the
            // delete fails.
            obj.IsReadOnlyModeRow = true;

            long _clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.DeleteRoleTerminalLocationById(obj.Id, (x) =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                // Only a 200 with Status 1 shows a message and reloads. Any other Status or HTTP
                // code leaves the row on screen without notice.
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    RoleDepartmentResponse response = JsonConvert.DeserializeObject<RoleDepartmentResponse>(x.Content);
                    if (response.Status == 1)
                    {
                        AlertManager.ShowAlert(response.Message);
                        GetRoleTerminalLocationList();
                    }
                }
            });
        }

        /// <summary>
        ///  Fetch the List of Role
        /// </summary>
        private void GetRoleTerminalLocationList()
        {
            // The list is requested for both the current club and RoleId.
            POSDataAccess.GetRoleTerminalLocationList(ApplicationData.Instance.SelectedCourse.Club.ClubId, RoleId, (x) =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (x.StatusCode == HttpStatusCode.OK)
                {
                    RoleTerminalLocationResponse response = JsonConvert.DeserializeObject<RoleTerminalLocationResponse>(x.Content);
                    // A failed or empty response leaves the current collection, including any
                    // unsaved rows, untouched.
                    if (response.Status == 1 && response.Record != null)
                    {

                        // The replacement is queued through the application dispatcher so the
                        // collection bound to the view changes on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (RoleTerminalLocationList == null)
                            {
                                RoleTerminalLocationList = new ObservableCollection<RoleTerminalLocations>();
                            }

                            // A new collection is built from the server's records, so rows added
                            // locally and not yet saved disappear on every reload.
                            RoleTerminalLocationList = new ObservableCollection<RoleTerminalLocations>(response.Record.ToList());
                            IsBusy = false;
                        }));
                    }
                }
            });
        }
    }
}

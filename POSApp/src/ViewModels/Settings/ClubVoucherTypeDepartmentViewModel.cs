/*
 * Manages the department links of one club voucher type in an editable grid. The constructor keeps
 * the voucher type's id and name and starts loading the club's departments. The view's loaded
 * command then fetches the existing links and reloads the departments. New rows are added at the
 * top as unsaved entries with Id 0, and save, cancel and delete act on the row passed as the
 * command parameter. Each successful save or delete fetches the whole list again and replaces
 * VoucherDepartmentList, so afterwards the grid shows the server's copy.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Members;
using POSApp.DialogWindows.Settings;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;
using Timer = System.Windows.Threading.DispatcherTimer;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(ClubVoucherTypeDepartmentViewModel))]
    public class ClubVoucherTypeDepartmentViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Departments offered in each row's picker. It stays null until the first department
        /// request succeeds, which is why AddDepartment reads it with a null-conditional.
        /// </summary>
        public List<ManageDepartment> DepartmentNodeList
        {
            get => GetPropertyValue<List<ManageDepartment>>();
            set => SetPropertyValue(value);
        }

        /// <summary>
        /// Rows shown in the grid. A reload puts in a new collection instead of editing this one,
        /// so unsaved rows added by AddDepartment are dropped when another row is saved or deleted.
        /// </summary>
        public ObservableCollection<ClubVoucherTypeDepartment> VoucherDepartmentList
        {
            get => GetPropertyValue<ObservableCollection<ClubVoucherTypeDepartment>>();
            set => SetPropertyValue(value);
        }

        private ClubVoucherType clubVoucherType1;

        private long _voucherTypeId;
        public long VoucherTypeId
        {
            get => _voucherTypeId;
            set
            {
                _voucherTypeId = value;
                RaisePropertyChanged(nameof(VoucherTypeId));
            }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        private string _voucherType;
        public string VoucherType
        {
            get => _voucherType;
            set
            {
                _voucherType = value;
                RaisePropertyChanged(nameof(VoucherType));
            }
        }
        public event EventHandler AfterUpdate;
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddClubVoucherTypeDepartmentCommand { get; set; }
        public ICommand CancelVoucherTypeDepartmentCommand { get; set; }
        public ICommand SaveVoucherTypeDepartmentCommand { get; set; }

        public ICommand DeleteVoucherTypeDepartmentCommand { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Only the id and name of the voucher type are kept, and every save and list request uses
        /// them.
        /// </summary>
        [ImportingConstructor]
        public ClubVoucherTypeDepartmentViewModel(ClubVoucherTypesDepartment clubVoucherTypesDepartment, ClubVoucherType clubVoucherType)
        {
            VoucherTypeId = clubVoucherType.Id;
            VoucherType = clubVoucherType.VoucherType;
            GetDepartments();
            VoucherDepartmentList = new ObservableCollection<ClubVoucherTypeDepartment>();
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            AddClubVoucherTypeDepartmentCommand = new DelegateCommand(AddDepartment);
            CancelVoucherTypeDepartmentCommand = new DelegateCommand<ClubVoucherTypeDepartment>(CancelDepartment);
            SaveVoucherTypeDepartmentCommand = new DelegateCommand<ClubVoucherTypeDepartment>(SaveDepartment);
            DeleteVoucherTypeDepartmentCommand = new DelegateCommand<ClubVoucherTypeDepartment>(DeleteVoucherTypeDepartment);
        }

        /// <summary>
        /// Requests the departments of the selected course's club; the reply is handled in
        /// GetDepartmentsCallBack.
        /// </summary>
        private void GetDepartments()
        {
            POSDataAccess.GetDepartments(ApplicationData.Instance.SelectedCourse.Club.ClubId, GetDepartmentsCallBack);

        }
        /// <summary>
        /// Fills DepartmentNodeList only when the HTTP status is OK, the body's Status is 1 and
        /// Record is present. In any other case the previous list, or null, is kept and the user
        /// sees nothing.
        /// </summary>
        private void GetDepartmentsCallBack(IRestResponse xx)
        {
            if (xx.StatusCode == HttpStatusCode.OK)
            {
                DepartmentResponseBody Response = JsonConvert.DeserializeObject<DepartmentResponseBody>(xx.Content);
                if (Response.Status == 1)
                {
                    if (Response.Record != null)
                    {
                        DepartmentNodeList = new List<ManageDepartment>();
                        DepartmentNodeList.AddRange(Response.Record.DepartmentList);
                    }

                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs when the view loads. It fetches the saved links for this voucher type and refreshes
        /// the department list, which the constructor already requested once.
        /// </summary>
        public void ViewLoaded()
        {
            GetVoucherTypeDepartmentList();
            GetDepartments();

        }
        /// <summary>
        /// Builds a blank editable row for the club and preselects the first department if any are
        /// loaded. Id 0 marks the row as not yet saved, and CancelDepartment relies on that.
        /// </summary>
        public void AddDepartment()
        {

            ClubVoucherTypeDepartment voucherType = new ClubVoucherTypeDepartment
            {
                Id = 0,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SelectedDepartment = DepartmentNodeList?.FirstOrDefault(),
                CreatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false
            };
            // Inserting at index 0 puts the new row at the top of the grid.
            VoucherDepartmentList.Insert(0, voucherType);
        }
        /// <summary>
        /// An unsaved row (Id 0) is removed outright. A saved row only leaves edit mode, and its
        /// edited values stay in the object without being reverted.
        /// </summary>
        private void CancelDepartment(ClubVoucherTypeDepartment obj)
        {
            if (obj.Id == 0)
            {
                VoucherDepartmentList.Remove(obj);
            }
            else obj.IsReadOnlyModeRow = true;
        }
        /// <summary>
        /// Fills in the row's voucher type and club, checks that a department is chosen, and posts
        /// the row. On Status 1 the server message is shown, the row goes read-only and the list is
        /// fetched again. On any other Status only the message is shown and the row stays editable.
        /// A 401 logs the user out, and other non-OK replies show nothing.
        /// </summary>
        private void SaveDepartment(ClubVoucherTypeDepartment requestBody)
        {
            string voucherType = null;
            if (VoucherType != null)
                voucherType = VoucherType;
            requestBody.VoucherTypeId = VoucherTypeId;
            requestBody.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // A row with no department selected is refused with a message.
            if (requestBody.SelectedDepartment == null)
            {
                AlertManager.ShowAlert("Please select a department.");
                return;
            }
            // DepartmentId is taken from the selected department so that it matches the picker
            // choice.
            requestBody.DepartmentId = requestBody.SelectedDepartment.Id;
            requestBody.VoucherType = voucherType;

            POSDataAccess.SaveVoucherTypeDepartment(requestBody, response =>
            {
                IsBusy = false;
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    VoucherTypeDepartmentResponse voucherResponse = JsonConvert.DeserializeObject<VoucherTypeDepartmentResponse>(response.Content);

                    if (voucherResponse.Status == 1)
                    {
                        AlertManager.ShowAlert(voucherResponse.Message);
                        requestBody.IsReadOnlyModeRow = true;
                        GetVoucherTypeDepartmentList();
                    }
                    else
                    {
                        AlertManager.ShowAlert(voucherResponse.Message);
                    }


                }
            });

        }
        /// <summary>
        /// Fetches the saved links for the club, the voucher type id and the voucher type name. On
        /// OK, Status 1 and a non-null Record, the grid is replaced on the UI thread with the
        /// nested voucherTypeDepartments list. A 401 logs the user out, and other failures leave
        /// the current rows as they are.
        /// </summary>
        private void GetVoucherTypeDepartmentList()
        {
            POSDataAccess.GetVoucherTypeDepartmentGetExistingList(ApplicationData.Instance.SelectedCourse.Club.ClubId, VoucherTypeId, VoucherType, response =>
            {
                IsBusy = false;
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var voucherResponse = JsonConvert.DeserializeObject<VoucherTypeDepartmentResponse>(response.Content);
                    if (voucherResponse.Status == 1 && voucherResponse.Record != null)
                    {
                        // The collection is bound to the view, so it is replaced through the
                        // application dispatcher instead of directly in the callback.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {

                            if (VoucherDepartmentList == null)
                            {
                                VoucherDepartmentList = new ObservableCollection<ClubVoucherTypeDepartment>();
                            }
                            VoucherDepartmentList = new ObservableCollection<ClubVoucherTypeDepartment>(voucherResponse.Record.Record.voucherTypeDepartments);
                            IsBusy = false;
                        }));
                    }

                }
            });
        }
        /// <summary>
        /// Puts the row into read-only mode and sends a delete by its Id. When Status is 1 the
        /// message is shown and the list is fetched again, so the deleted row disappears. Otherwise
        /// nothing is shown and the row stays read-only. A 401 logs the user out.
        /// </summary>
        private void DeleteVoucherTypeDepartment(ClubVoucherTypeDepartment obj)
        {
            obj.IsReadOnlyModeRow = true;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.DeleteVoucherTypeDepartmentById(obj.Id, response =>
            {
                IsBusy = false;
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    VoucherTypeDepartmentResponse voucherResponse = JsonConvert.DeserializeObject<VoucherTypeDepartmentResponse>(response.Content);

                    if (voucherResponse.Status == 1)
                    {
                        AlertManager.ShowAlert(voucherResponse.Message);
                        GetVoucherTypeDepartmentList();
                    }

                }
            });
        }
        #endregion
    }
}

/*
 * Edits the links between one voucher type, fixed at construction, and the management company's
 * subgroups, shown as rows in an editable grid. Running ViewLoadedCommand first fetches the
 * subgroup choices. On the UI dispatcher it then fetches the existing links. The order matters
 * because each loaded row finds its selected subgroup by id in the choice list that is already
 * loaded. Add, edit, cancel, save and delete act on one row at a time through its Id and
 * IsReadOnlyModeRow flag, and a successful save or delete reloads the whole link list. Club and
 * management company ids come from ApplicationData.Instance, and a 401 from save, delete or the
 * link load logs the user out.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Row state lives on each VoucherTypeManagementCompanySubGroups item: Id 0 marks a row that
    /// has not been saved yet, and IsReadOnlyModeRow false marks a row that is open for editing.
    /// </summary>
    [Export(typeof(VoucherTypeManagementCompanySubGroupViewModel))]
    public class VoucherTypeManagementCompanySubGroupViewModel : ViewModelBase
    {
        /// <summary>
        /// The voucher type whose links are shown; it is the filter when loading links and is
        /// stamped as ClubVoucherTypeId on every save.
        /// </summary>
        private long _VoucherTypeId;
        private bool isBusy;
        private string title;
        private string _COURSE_NAME;
        private ManagementCompanySubGroup _SelectedManagementCompanySubGroup;
        private ManagementCompanySubGroupClubs _SelectedManagementCompanySubGroupClub;

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand AddVoucherTypeMCOSubGroupCommand { get; set; }
        public ICommand EditVoucherTypeMCOSubGroupCommand { get; set; }
        public ICommand CancelVoucherTypeMCOSubGroupCommand { get; set; }
        public ICommand SaveVoucherTypeMCOSubGroupCommand { get; set; }
        public ICommand DeleteVoucherTypeMCOSubGroupCommand { get; set; }
        public long VoucherTypeId
        {
            get
            {
                return _VoucherTypeId;
            }
            set
            {
                _VoucherTypeId = value;
                this.RaisePropertyChanged(() => VoucherTypeId);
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
                this.RaisePropertyChanged(() => IsBusy);
            }
        }
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
                this.RaisePropertyChanged(() => Title);
            }
        }
        public string COURSE_NAME
        {
            get
            {
                return _COURSE_NAME;
            }
            set
            {
                _COURSE_NAME = value;
                this.RaisePropertyChanged(() => COURSE_NAME);
            }
        }
        /// <summary>
        /// The grid rows. Each reload replaces this with a new collection instead of clearing it,
        /// so unsaved rows inserted by Add are lost when a reload follows a save or delete.
        /// </summary>
        public ObservableCollection<VoucherTypeManagementCompanySubGroups> VoucherTypeManagementCompanySubGroupsList
        {
            get
            {
                return this.GetPropertyValue<ObservableCollection<VoucherTypeManagementCompanySubGroups>>();
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<VoucherTypeManagementCompanySubGroups>>(value);
            }
        }
        /// <summary>
        /// The subgroup choices for each row's picker. It stays null until the first load succeeds,
        /// and Add handles that by leaving the new row with no selection.
        /// </summary>
        public ObservableCollection<ManagementCompanySubGroup> ManagementCompanySubGroupList
        {
            get
            {
                return this.GetPropertyValue<ObservableCollection<ManagementCompanySubGroup>>();
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<ManagementCompanySubGroup>>(value);
            }
        }
        public List<ManagementCompanySubGroupClubs> ManagementCompanySubGroupClubsList
        {
            get
            {
                return this.GetPropertyValue<List<ManagementCompanySubGroupClubs>>();
            }
            set
            {
                this.SetPropertyValue<List<ManagementCompanySubGroupClubs>>(value);
            }
        }
        public List<ManagementCompanySubGroupClubs> ManagementCompanySubGroupClubsListData
        {
            get
            {
                return this.GetPropertyValue<List<ManagementCompanySubGroupClubs>>();
            }
            set
            {
                this.SetPropertyValue<List<ManagementCompanySubGroupClubs>>(value);
            }
        }
        public ManagementCompanySubGroup SelectedManagementCompanySubGroup
        {
            get
            {
                return _SelectedManagementCompanySubGroup;
            }
            set
            {
                _SelectedManagementCompanySubGroup = value;
                this.RaisePropertyChanged(() => SelectedManagementCompanySubGroup);
            }
        }
        public ManagementCompanySubGroupClubs SelectedManagementCompanySubGroupClub
        {
            get
            {
                return _SelectedManagementCompanySubGroupClub;
            }
            set
            {
                _SelectedManagementCompanySubGroupClub = value;
                this.RaisePropertyChanged(() => SelectedManagementCompanySubGroupClub);
            }
        }
        /// <summary>
        /// Only sets up state and commands, and nothing is fetched until ViewLoadedCommand runs.
        /// The edit, cancel, save and delete commands receive the grid row they act on as their
        /// parameter.
        /// </summary>
        public VoucherTypeManagementCompanySubGroupViewModel(long voucherTypeId)
        {
            this.VoucherTypeId = voucherTypeId;
            this.VoucherTypeManagementCompanySubGroupsList = new ObservableCollection<VoucherTypeManagementCompanySubGroups>();
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.AddVoucherTypeMCOSubGroupCommand = new DelegateCommand(this.AddVoucherTypeManagementCompanySubGroup);
            this.CancelVoucherTypeMCOSubGroupCommand = new DelegateCommand<VoucherTypeManagementCompanySubGroups>(CancelVoucherTypeManagementCompanySubGroups);
            this.SaveVoucherTypeMCOSubGroupCommand = new DelegateCommand<VoucherTypeManagementCompanySubGroups>(SaveVoucherTypeManagementCompanySubGroup);

            this.EditVoucherTypeMCOSubGroupCommand = new DelegateCommand<VoucherTypeManagementCompanySubGroups>(EditVoucherTypeManagementCompanySubGroup);
            this.DeleteVoucherTypeMCOSubGroupCommand = new DelegateCommand<VoucherTypeManagementCompanySubGroups>(DeleteVoucherTypeManagementCompanySubGroup);
        }

        /// <summary>
        /// Starts the two-stage load chain: subgroup choices first, then the voucher type's links.
        /// </summary>
        public void ViewLoaded()
        {
            this.GetManagementCompanySubGroupList();
        }

        /// <summary>
        /// The new row gets Id 0, so cancel removes it and save creates it rather than updating.
        /// Its subgroup defaults to the first choice, or null if the choices have not loaded.
        /// </summary>
        public void AddVoucherTypeManagementCompanySubGroup()
        {
            var newVoucherTypeManagementCompanySubGroup = new VoucherTypeManagementCompanySubGroups()
            {
                Id = 0,
                SelectedManagementCompanySubGroup = ManagementCompanySubGroupList == null ? null : ManagementCompanySubGroupList.FirstOrDefault(),
                CreatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
            };
            // Inserting at index 0 puts the new row at the top of the grid.
            this.VoucherTypeManagementCompanySubGroupsList.Insert(0, newVoucherTypeManagementCompanySubGroup);
        }

        /// <summary>
        /// Finds the row by Id and opens it for editing. When the lookup returns the instance that
        /// was passed in, the row is simply removed and put back where it was.
        /// </summary>
        private void EditVoucherTypeManagementCompanySubGroup(VoucherTypeManagementCompanySubGroups voucherTypeManagementCompanySubGroup)
        {
            var updatedVoucherTypeManagementCompanySubGroup = VoucherTypeManagementCompanySubGroupsList.Where(x => x.Id == voucherTypeManagementCompanySubGroup.Id).FirstOrDefault();
            updatedVoucherTypeManagementCompanySubGroup.IsReadOnlyModeRow = false;

            // Removing and re-inserting at the same index, for example index 2 back to index 2,
            // makes the collection raise remove and add notifications so the grid sees the row
            // replaced.
            var index = this.VoucherTypeManagementCompanySubGroupsList.IndexOf(voucherTypeManagementCompanySubGroup);
            this.VoucherTypeManagementCompanySubGroupsList.Remove(voucherTypeManagementCompanySubGroup);
            this.VoucherTypeManagementCompanySubGroupsList.Insert(index, updatedVoucherTypeManagementCompanySubGroup);
        }
        /// <summary>
        /// Loads subgroups for the current management company. Only an OK response whose Status is
        /// 1 with a non-null Record updates anything; on any other outcome the link list is not
        /// loaded either.
        /// </summary>
        private void GetManagementCompanySubGroupList()
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.GetManagementCompanySubGroupList(ApplicationData.Instance.ManagementCompany.Id, x =>
            {
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<ManagementCompanySubGroupResponce>(x.Content);

                    if (response.Status == 1 && response.Record != null)
                    {
                        // The list assignments and the chained link load run on the application
                        // dispatcher, because the collections are bound to the UI.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            if (this.ManagementCompanySubGroupList == null)
                            {
                                this.ManagementCompanySubGroupList = new ObservableCollection<ManagementCompanySubGroup>();
                            }
                            // Selecting the first choice after replacing the list means an empty
                            // result leaves SelectedManagementCompanySubGroup null.
                            this.ManagementCompanySubGroupList = new ObservableCollection<ManagementCompanySubGroup>(response.Record.ManagementCompanySubGroup.ToList());
                            this.SelectedManagementCompanySubGroup = this.ManagementCompanySubGroupList.FirstOrDefault();
                            // Chained here so the choice list exists before the link rows resolve
                            // their selected subgroup.
                            GetVoucherTypeManagementCompanySubGroupList();
                            this.IsBusy = false;
                        }), new object[0]);
                    }
                }
            });
        }
        /// <summary>
        /// A row with Id 0 was never saved, so it is dropped. A saved row only returns to read-only
        /// mode, and any values typed into it stay on the object until the next reload replaces it.
        /// </summary>
        private void CancelVoucherTypeManagementCompanySubGroups(VoucherTypeManagementCompanySubGroups obj)
        {
            if (obj.Id == 0)
            {
                this.VoucherTypeManagementCompanySubGroupsList.Remove(obj);
            }
            else
            {
                obj.IsReadOnlyModeRow = true;
            }
        }
        private void SaveVoucherTypeManagementCompanySubGroup(VoucherTypeManagementCompanySubGroups requestBody)
        {
            // The request is filled from the current voucher type, club and management company,
            // overriding whatever the row held; a row with no selected subgroup is not sent.
            if (requestBody.SelectedManagementCompanySubGroup == null)
            {
                AlertManager.ShowAlert("Please select a management company subgroup.");
                return;
            }
            requestBody.ClubVoucherTypeId = this.VoucherTypeId;
            requestBody.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            requestBody.ManagementCompanySubGroupId = requestBody.SelectedManagementCompanySubGroup.Id;
            requestBody.MCOId = ApplicationData.Instance.ManagementCompany.Id;
            // Id 0 tells the data access call to create a link; any other Id updates the existing
            // one.
            var isCreate = requestBody.Id == 0;
            POSDataAccess.SaveVoucherTypeManagementCompanySubGroupList(requestBody, isCreate, x =>
            {
                // Busy is cleared before the status checks so that every response ends the busy
                // state, including a 401.
                this.IsBusy = false;
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var saveResponse = JsonConvert.DeserializeObject<AddVoucherTypeManagementCompanySubGroupResponce>(x.Content);
                    // On success the row is locked and the list is reloaded from the server,
                    // replacing this row object. On failure the server message is shown and the
                    // row stays editable. Statuses other than 200 and 401 show nothing.
                    if (saveResponse.Status == 1)
                    {
                        AlertManager.ShowAlert(saveResponse.Message);
                        requestBody.IsReadOnlyModeRow = true;
                        GetVoucherTypeManagementCompanySubGroupList();
                    }
                    else
                    {
                        AlertManager.ShowAlert(saveResponse.Message);
                    }
                }
            });
        }
        /// <summary>
        /// The row is locked before the request is sent, whatever its outcome. The response is read
        /// only for Status and Message, and a Status other than 1 shows no alert.
        /// </summary>
        private void DeleteVoucherTypeManagementCompanySubGroup(VoucherTypeManagementCompanySubGroups obj)
        {
            obj.IsReadOnlyModeRow = true;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.DeleteVoucherTypeManagementCompanySubGroup(obj.Id, x =>
            {
                this.IsBusy = false;
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var saveResponse = JsonConvert.DeserializeObject<ClubVoucherTypeResponse>(x.Content);
                    if (saveResponse.Status == 1)
                    {
                        AlertManager.ShowAlert(saveResponse.Message);
                        GetVoucherTypeManagementCompanySubGroupList();
                    }
                }
            });
        }

        /// <summary>
        /// Loads the links for VoucherTypeId. Only an OK response whose Status is 1 with a non-null
        /// Record replaces the list.
        /// </summary>
        private void GetVoucherTypeManagementCompanySubGroupList()
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.GetVoucherTypeManagementCompanySubGroupList(this.VoucherTypeId, x =>
            {
                this.IsBusy = false;
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<VoucherTypeManagementCompanySubGroupResponce>(x.Content);

                    if (response.Status == 1 && response.Record != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            if (this.VoucherTypeManagementCompanySubGroupsList == null)
                            {
                                this.VoucherTypeManagementCompanySubGroupsList = new ObservableCollection<VoucherTypeManagementCompanySubGroups>();
                            }
                            this.VoucherTypeManagementCompanySubGroupsList = new ObservableCollection<VoucherTypeManagementCompanySubGroups>(response.Record.VoucherTypeManagementCompanySubGroups.ToList());

                            foreach (var item in this.VoucherTypeManagementCompanySubGroupsList)
                            {
                                // Links each row's picker to the choice whose Id equals the row's
                                // ManagementCompanySubGroupId, and gives null when there is no
                                // match, which save then rejects. This relies on
                                // ManagementCompanySubGroupList already being set, and the load
                                // order ensures that.
                                item.SelectedManagementCompanySubGroup = this.ManagementCompanySubGroupList.Where(xy => xy.Id == item.ManagementCompanySubGroupId).FirstOrDefault();
                                // Matches on the row's own Id, so when Ids are unique each row
                                // points back to itself.
                                item.SelectedVoucherTypeSubGroup = this.VoucherTypeManagementCompanySubGroupsList.Where(s => s.Id == item.Id).FirstOrDefault();
                            }
                            this.IsBusy = false;
                        }), new object[0]);
                    }
                }
            });
        }
    }
}

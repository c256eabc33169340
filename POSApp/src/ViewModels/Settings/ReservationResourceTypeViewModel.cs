/*
 * Backs an editable grid of reservation resource types for the current club, with loading, adding,
 * editing, saving and deleting done through server calls. Each row switches between read-only and
 * edit mode through IsReadOnlyModeRow. Add puts an unsaved row at the top, Edit snapshots a row's
 * values into its clone, and Cancel either drops an unsaved row or puts the snapshot back. Server
 * replies arrive in callbacks, and OnLoad swaps in a fresh collection on the UI dispatcher.
 * Successful saves and deletes publish ReservationResourseTypeRefresh so other listeners can
 * reload.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Events;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows.Input;
using System.Windows;
using System.Windows.Forms;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF with a non-shared creation policy, so each import gets its own instance with
    /// its own collection and commands.
    /// </summary>
    [Export(typeof(ReservationResourceTypeViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReservationResourceTypeViewModel : ViewModelBase
    {

        #region Property

        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue<bool>(value); }
        }

        /// <summary>
        /// Rows shown in the grid. OnLoad and Delete assign a new collection rather than clearing
        /// the old one, so bindings must follow the property change, not a kept instance.
        /// </summary>
        public ObservableCollection<ReservationResourceType> ReservationResourceTypeCollection
        {
            get { return GetPropertyValue<ObservableCollection<ReservationResourceType>>(); }
            set { SetPropertyValue<ObservableCollection<ReservationResourceType>>(value); }
        }
        #endregion
        #region Command
        public ICommand OnLoadCommand { get; set; }

        public ICommand AddResourceTypeCommand { get; set; }
        public ICommand SaveResourceTypeCommand { get; set; }
        public ICommand EditResourceTypeCommand { get; set; }
        public ICommand CancelResourceTypeCommand { get; set; }
        public ICommand DeleteResourceTypeCommand { get; set; }
        #endregion
        #region Dependency Injection

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator eventAggregator { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The collection exists before the commands are built, so Add can insert rows even before
        /// the first load has finished.
        /// </summary>
        [ImportingConstructor]
        public ReservationResourceTypeViewModel(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            ReservationResourceTypeCollection = new ObservableCollection<ReservationResourceType>();
            this.InitCommand();
        }

        #endregion
        #region Command
        public void InitCommand()
        {
            OnLoadCommand = new DelegateCommand(OnLoad);
            AddResourceTypeCommand = new DelegateCommand(Add);
            SaveResourceTypeCommand = new DelegateCommand<ReservationResourceType>(Save);
            EditResourceTypeCommand = new DelegateCommand<ReservationResourceType>(Edit);
            CancelResourceTypeCommand = new DelegateCommand<ReservationResourceType>(Cancel);
            DeleteResourceTypeCommand = new DelegateCommand<ReservationResourceType>(Delete);
        }
        #endregion
        #region Private Method
        /// <summary>
        /// Snapshots the editable values into CloneReservationResourceType before unlocking the
        /// row, so Cancel can restore them. The ID is not copied, because Cancel reads it from the
        /// row itself.
        /// </summary>
        private void Edit(ReservationResourceType reservationResourceType)
        {
            reservationResourceType.CloneReservationResourceType = new ReservationResourceType
            {
                ClubId = reservationResourceType.ClubId,
                Title = reservationResourceType.Title,
                CreatedAt = reservationResourceType.CreatedAt,
                UpdatedAt = reservationResourceType.UpdatedAt
            };
            reservationResourceType.IsReadOnlyModeRow = false;
        }
        /// <summary>
        /// Deletes the row on the server by ID. Only an OK response is read, and a non-OK response
        /// clears IsBusy and shows nothing.
        /// </summary>
        private void Delete(ReservationResourceType reservationResourceType)
        {
            this.IsBusy = true;
            var clubId = DataAccess.GetClub().ClubId;
            POSDataAccess.DeleteResourceType(reservationResourceType.ID, async (xx) =>
            {
                this.IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var reservationResourceTypeResponse = JsonConvert.DeserializeObject<ReservationResourceTypeSaveResponse>(xx.Content);
                    // Status 1 means the server accepted the delete. Any other status only shows
                    // the server's message and leaves the grid untouched.
                    if (reservationResourceTypeResponse.Status == 1)
                    {
                        // The old list is emptied before reloading, so the grid is empty until
                        // OnLoad's dispatcher callback assigns a new collection.
                        this.ReservationResourceTypeCollection = new ObservableCollection<ReservationResourceType>();
                        this.OnLoad();
                        this.IsBusy = false;
                        this.eventAggregator.GetEvent<ReservationResourseTypeRefresh>().Publish(true);
                        AlertManager.ShowAlert(reservationResourceTypeResponse.Message);
                    }
                    else
                    {
                        AlertManager.ShowAlert(reservationResourceTypeResponse.Message);
                    }
                }
            });

        }
        /// <summary>
        /// Fetches every resource type for the current club. A non-OK response or a Status other
        /// than 1 only clears IsBusy and keeps the rows already shown. A successful result is
        /// applied through Dispatcher.BeginInvoke.
        /// </summary>
        private void OnLoad()
        {
            IsBusy = true;
            POSDataAccess.GetResourceType(DataAccess.GetClub().ClubId, async (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var data = JsonConvert.DeserializeObject<ReservationResourceTypeResponse>(xx.Content);
                    if (data.Status != 1)
                    {
                        this.IsBusy = false;
                        return;
                    }
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A new collection is built on each load, so rows added but not yet saved
                        // disappear when the list reloads.
                        this.ReservationResourceTypeCollection = new ObservableCollection<ReservationResourceType>();
                        foreach (var req in data.Record.ReservationResourceTypes)
                        {
                            this.ReservationResourceTypeCollection.Add(req);
                        }
                        this.IsBusy = false;
                    }));

                }
                else
                {
                    this.IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Inserts an editable row at index 0 with the club and UTC creation time set and ID left
        /// at its default, which Cancel treats as unsaved when it is zero or less.
        /// </summary>
        private void Add()
        {
            var model = new ReservationResourceType
            {
                ClubId = DataAccess.GetClub().ClubId,
                CreatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false
            };
            this.ReservationResourceTypeCollection.Insert(0, model);

        }
        /// <summary>
        /// Checks locally before any server call: a null parameter is ignored, and a blank or
        /// whitespace-only Title is refused with an alert.
        /// </summary>
        private void Save(ReservationResourceType reservationResourceType)
        {
            if (reservationResourceType is null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(reservationResourceType.Title))
            {
                AlertManager.ShowAlert("Reservation Resource Type is invalid");
                return;
            }
            POSDataAccess.SaveResourceType(reservationResourceType, (xx) =>
            {
                try
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var reservationResourceTypeResponse = JsonConvert.DeserializeObject<ReservationResourceTypeSaveResponse>(xx.Content);
                        if (reservationResourceTypeResponse.Status == 1)
                        {
                            // Locking the row and copying the server-assigned ID makes a later
                            // Cancel restore the row instead of removing it. For example, a new
                            // row given ID 7 by the server is no longer dropped by Cancel.
                            reservationResourceType.IsReadOnlyModeRow = true;
                            reservationResourceType.ID = reservationResourceTypeResponse.Record.ReservationResourceTypes.ID;
                            eventAggregator.GetEvent<ReservationResourseTypeRefresh>().Publish(true);
                            AlertManager.ShowAlert(reservationResourceTypeResponse.Message);
                        }
                        else
                        {
                            AlertManager.ShowAlert(reservationResourceTypeResponse.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure while handling the reply, such as a JSON deserialization error, is
                    // shown in a message box and clears IsBusy.
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    IsBusy = false;
                }
            });

        }
        /// <summary>
        /// A row with ID zero or less was never saved and is removed. A saved row gets Title and
        /// both timestamps back from the clone, so Edit must have run on that row first.
        /// </summary>
        private void Cancel(ReservationResourceType reservationResourceType)
        {
            if (reservationResourceType.ID <= 0)
            {
                this.ReservationResourceTypeCollection.Remove(reservationResourceType);
            }
            else
            {
                reservationResourceType.Title = reservationResourceType.CloneReservationResourceType.Title;
                reservationResourceType.UpdatedAt = reservationResourceType.CloneReservationResourceType.UpdatedAt;
                reservationResourceType.CreatedAt = reservationResourceType.CloneReservationResourceType.CreatedAt;
            }
            // Both branches finish in read-only mode. For a removed row this only changes the
            // detached object.
            reservationResourceType.IsReadOnlyModeRow = true;
        }
        #endregion
    }
}

/*
 * Backs a popup that lists and edits the dependent blocks of one reservation resource, which is
 * passed in through the constructor. Loading is a chain of three server calls: resource types,
 * then resources, then the blocks. Each call is started from the dispatcher callback of the one
 * before, and each writes into the shared ApplicationData lists or the bound row collection.
 * BindDataToCurrentObject copies the shared lists into every row so that each row's combo boxes
 * can be filtered on their own. Rows switch between read-only and edit mode through
 * IsReadOnlyModeRow. Save reloads the whole list after any OK reply, while Delete only removes the
 * row when the reply's Status is 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;
using System.Collections.ObjectModel;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Helpers;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;

namespace POSApp.ViewModels.Settings {
    /// <summary>
    /// NonShared gives each import its own instance, so each popup keeps its own rows, rule list
    /// and busy flag.
    /// </summary>
    [Export(typeof(DependentBlocksPopupViewModel)),
PartCreationPolicy(CreationPolicy.NonShared)]
    public class DependentBlocksPopupViewModel : ViewModelBase {

        /// <summary>
        /// Set true when a server call starts and false in each reply branch; between chained load
        /// steps it goes false and then straight back to true for the next request.
        /// </summary>
        public bool IsBusy { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }

        /// <summary>
        /// The resource whose blocks are shown. Its ID selects which blocks are fetched and is
        /// written into every saved block as ReservationResourceId.
        /// </summary>
        public ReservationResource reservationResource { get { return GetPropertyValue<ReservationResource>(); } set { SetPropertyValue(value); } }

        #region Constructor

        /// <summary>
        /// MEF supplies the resource and the event aggregator. Commands are created here, but no
        /// data is loaded until OnLoadCommand runs.
        /// </summary>
        [ImportingConstructor]

        public DependentBlocksPopupViewModel(DependentBlocksPopup dependentBlocksPopup, ReservationResource reservationResource, IEventAggregator eventAggregator) {

            this.EventAggregator = eventAggregator;

            this.reservationResource = reservationResource;
            // Initializing Commands
            InitCommand();

        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Dependent Block List
        /// </summary>
        /// 
        private ObservableCollection<DependentBlocks> dependentBlocks;
        /// <summary>
        /// Replaced rather than cleared on each load, so the setter's change notification is what
        /// makes the view bind to the new list.
        /// </summary>
        public ObservableCollection<DependentBlocks> DependentBlocksCollection { get { return dependentBlocks; } set { dependentBlocks = value; RaisePropertyChanged("DependentBlocksCollection"); } }



        /// <summary>
        /// Block Rule type list
        /// </summary>
        /// 
        private ObservableCollection<BlockRuleOfType> blockRuleTypeList;
        /// <summary>
        /// Rebuilt on every block load with the same two fixed entries. Rows select from it and are
        /// matched to it by the BlockRuleType string.
        /// </summary>
        public ObservableCollection<BlockRuleOfType> BlockRuleTypeList { get { return blockRuleTypeList; } set { blockRuleTypeList = value;RaisePropertyChanged("BlockRuleTypeList"); } }


        /// <summary>
        /// Command to load the data
        /// </summary>
        public ICommand OnLoadCommand { get; set; }

      
        public ICommand GenerateReservationResourceCommand { get; set; }

        /// <summary>
        /// Command to Add New Resource Type Row
        /// </summary>
        public ICommand AddResourceTypeCommand { get; set; }

        /// <summary>
        /// Command to Save Resource Type
        /// </summary>
        public ICommand SaveResourceTypeCommand { get; set; }

        /// <summary>
        /// Command to Edit Resource Type Row
        /// </summary>
        public ICommand EditResourceTypeCommand { get; set; }

        /// <summary>
        /// Command to Cancel Resource Type Edit
        /// </summary>
        public ICommand CancelResourceTypeCommand { get; set; }

        /// <summary>
        /// Command to Delete Resource Type Row
        /// </summary>
        public ICommand DeleteResourceTypeCommand { get; set; }

        [Import]
           public IEventAggregator EventAggregator { get; set; }

        #region Public Methods

        /// <summary>
        /// Initializes Commands
        /// </summary>
        public void InitCommand() {

            CommonFunctions.GetEnvironment();
            this.OnLoadCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnLoad);
            // Add accepts a null parameter and creates a fresh row. The other row commands
            // dereference their parameter, so they need the row object passed in.
            this.AddResourceTypeCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<DependentBlocks>(Add);
            this.SaveResourceTypeCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<DependentBlocks>(Save);
            this.EditResourceTypeCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<DependentBlocks>(Edit);
            this.CancelResourceTypeCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<DependentBlocks>(Cancel);
            this.DeleteResourceTypeCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<DependentBlocks>(Delete);
        }

        /// <summary>
        /// Starts the three-step load chain that begins in LoadReservationResourceTypes.
        /// </summary>
        private void OnLoad() {
             LoadReservationResourceTypes();
        }


        #endregion Public Methods

        /// <summary>
        /// Step one clears the shared type list and the rows, then asks the server for the club's
        /// resource types. The list is filled, and step two is started, only through the
        /// dispatcher, so the shared list and bound properties are changed on the UI thread.
        /// </summary>
        void LoadReservationResourceTypes() {
            // Reset before the request, so during the load and after any failed reply the shared
            // list is empty rather than stale.
            ApplicationData.Instance.ReservationResourceTypes = new List<ReservationResourceType>();
            DependentBlocksCollection = new ObservableCollection<DependentBlocks>();
            IsBusy = true;
            POSDataAccess.GetResourceType(DataAccess.GetClub().ClubId, async (xx) => {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK) {
                    ReservationResourceTypeResponse obj = Newtonsoft.Json.JsonConvert.DeserializeObject<ReservationResourceTypeResponse>(xx.Content);
                    // If the status is not 1, the chain stops here and the blocks list stays
                    // empty. If the HTTP status is not OK, the chain stops as well.
                    if (obj.Status == 1) {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                            foreach (var item in obj.Record.ReservationResourceTypes) {
                                ApplicationData.Instance.ReservationResourceTypes.Add(item);
                            }
                            IsBusy = false;
                            // Called only after all types are added, because binding rows later
                            // reads this list to resolve type titles and selections.
                            LoadReservationResources();
                        }));
                    } else
                    {
                        IsBusy = false;
                    }
                } else {
                    IsBusy = false;
                }

            });
        }

        /// <summary>
        /// Step two follows the same pattern for resources. Its success starts the block load,
        /// since binding rows needs both shared lists.
        /// </summary>
        void LoadReservationResources() {
            ApplicationData.Instance.ReservationResources = new List<ReservationResource>();
            IsBusy = true;
            POSDataAccess.GetResource(DataAccess.GetClub().ClubId, async (xx) => {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK) {
                    ReservationResourceResponse obj = Newtonsoft.Json.JsonConvert.DeserializeObject<ReservationResourceResponse>(xx.Content);
                    if (obj.Status == 1) {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                            foreach (var item in obj.Record.ReservationResources.ToList()) {
                                ApplicationData.Instance.ReservationResources.Add(item);
                            }
                            IsBusy = false;
                            GetReservationDependentBlockLoad();
                        }));
                    } else
                    {
                        IsBusy = false;
                    }
                } else {
                    IsBusy = false;
                }

            });
        }


        /// <summary>
        /// Step three fetches the blocks of reservationResource for the club. Unlike the earlier
        /// steps, it does not check the reply's Status. It deserializes inside a try, so any
        /// exception (for example, a null Record list reaching the foreach) is shown in a message
        /// box and also clears the busy flag.
        /// </summary>
        void GetReservationDependentBlockLoad()
        {
            // Emptied before the request, so no old rows show while the reply is pending or after
            // a non-OK reply.
            DependentBlocksCollection = new ObservableCollection<DependentBlocks>();
            IsBusy = true;
            POSDataAccess.GetDependentBlocks(DataAccess.GetClub().ClubId, reservationResource.ID, async (xx) => {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        try {
                            DependentBlocksResponse obj = Newtonsoft.Json.JsonConvert.DeserializeObject<DependentBlocksResponse>(xx.Content);
                            DependentBlocksCollection = new ObservableCollection<DependentBlocks>();
                            // binding Dependent Block of Selected Club
                            BlockRuleTypeList = new ObservableCollection<BlockRuleOfType>();
                            // The two rule options are fixed here, not fetched. Their IDs 1 and 2
                            // are only labels, since every comparison in this class uses the
                            // BlockRuleType string.
                            BlockRuleOfType BlockRuleSpecific = new BlockRuleOfType();
                            BlockRuleSpecific.ID = 1;
                            BlockRuleSpecific.BlockRuleType = "SpecificResource";
                            BlockRuleOfType BlockRuleResourceType = new BlockRuleOfType();
                            BlockRuleResourceType.ID = 2;
                            BlockRuleResourceType.BlockRuleType = "AnyOfResourceType";
                            BlockRuleTypeList.Add(BlockRuleSpecific);
                            BlockRuleTypeList.Add(BlockRuleResourceType);
                            foreach (DependentBlocks dependentBlocks in obj.Record) {
                                // Loaded rows start read-only; only the Add and Edit paths switch
                                // this off.
                                dependentBlocks.IsReadOnlyModeRow = true;
                                // A block whose rule string matches neither option gets a null
                                // selection. The rule is set before binding, so while the row's
                                // ReservationResources is still null the setter only sets
                                // IsEnabledResource, and BindDataToCurrentObject fills the
                                // resource list next.
                                dependentBlocks.SelectedBlockRuleType = BlockRuleTypeList.Where(x => x.BlockRuleType == dependentBlocks.BlockRuleType).FirstOrDefault();
                                // Fills the row's lists, titles and selections from the shared
                                // lists loaded in steps one and two.
                                BindDataToCurrentObject(dependentBlocks);
                                DependentBlocksCollection.Add(dependentBlocks);
                            }
                            IsBusy = false;
                        }
                        catch (Exception ex) { System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); IsBusy = false; }
                    }));
                }
                else
                {
                    IsBusy = false;
                }
            });
        }


        /// <summary>
        /// Adds New Resource Type Row
        /// </summary>
        /// <param name="dependentBlocks">Dependent Block Object</param>
        private void Add(DependentBlocks dependentBlocks) {
            // Null arrives when the command has no parameter. The new row then has Id 0, which
            // Cancel treats as never saved.
            if (dependentBlocks == null) {
                dependentBlocks = new DependentBlocks();
            }
            // Gives the row its own copies of the shared lists before it is shown in edit mode.
            dependentBlocks = BindDataToCurrentObject(dependentBlocks);
            dependentBlocks.IsReadOnlyModeRow = false;
            // Appended at the end of the list and not sent to the server until Save runs.
            DependentBlocksCollection.Add(dependentBlocks);
        }

        /// <summary>
        /// Edit Resource Type Row
        /// </summary>
        /// <param name="dependentBlocks">Dependent Blocks Object</param>
        private void Edit(DependentBlocks dependentBlocks) {
            // Looks the row up by Id and takes the first match. Rebinding then resets its combo
            // selections and titles from its stored Blocked ids.
            DependentBlocks data = DependentBlocksCollection.Where(x => x.Id == dependentBlocks.Id).FirstOrDefault();
            data = BindDataToCurrentObject(data);
            data.IsReadOnlyModeRow = false;
            // The index comes from the passed row, and the found row goes in its place. Removing
            // and re-inserting raises collection change notifications, so the view re-creates the
            // row in edit mode.
            int index = DependentBlocksCollection.IndexOf(dependentBlocks);
            DependentBlocksCollection.Remove(dependentBlocks);
            DependentBlocksCollection.Insert(index, data);
        }

        /// <summary>
        /// Deletes Resource Type Row
        /// </summary>
        /// <param name="dependentBlocks">Resource Type Object</param>
        private void Delete(DependentBlocks dependentBlocks) {
            IsBusy = true;
            // Sends the row's Id. A 401 reply logs out, and any other non-OK code shows a generic
            // message; only the OK branch updates the list, and it does so on the dispatcher.
            POSDataAccess.DeleteDependentBlocks(dependentBlocks.Id, (xx) => {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK) {
                   Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        string content = xx.Content;
                        JObject jsonData = JObject.Parse(content);
                        // Status is parsed from the token's text, so a JSON Status of 1 and one of
                        // "1" both give 1.
                        Int64 status = Int64.Parse(jsonData.SelectToken("Status").Value<JValue>().ToString());
                        string message = jsonData.SelectToken("Message").Value<JValue>().ToString();
                        // Only Status 1 removes the row locally, and the list is not reloaded. Any
                        // other status passes the server's message to HandleResponseMessage and
                        // leaves the row in place.
                        if (status == 1) {
                            DependentBlocksCollection.Remove(dependentBlocks);
                            AlertManager.ShowAlert(message, null);
                        } else {
                            HandleResponseMessage(message);
                        }
                        IsBusy = false;
                    }));
                } else {
                    MessageBox.Show("Something went wrong");IsBusy = false;
                }
            });

        }


        /// <summary>
        /// Cancels Resource Type Row Edit
        /// </summary>
        /// <param name="dependentBlocks">Resource Type Object</param>
        private void Cancel(DependentBlocks dependentBlocks) {
            // Id 0 or less marks a row that was added but never saved, so it is dropped. A saved
            // row stays, and the values changed while editing are kept on it; only the mode flag
            // is reset.
            if (dependentBlocks.Id <= 0) {
                DependentBlocksCollection.Remove(dependentBlocks);
            }
            dependentBlocks.IsReadOnlyModeRow = true;
        }

        /// <summary>
        /// Save Resource Type
        /// </summary>
        /// <param name="dependentBlocks">Resource Type Object</param>
        private void Save(DependentBlocks dependentBlocks) {
            // Copies the combo selections into the fields sent to the server, using 0 or null for
            // no selection. This happens before validation, so a rejected save still leaves these
            // fields updated on the row.
            dependentBlocks.ReservationResourceId = reservationResource.ID;
            dependentBlocks.BlockedReservationResourceTypeId = dependentBlocks.SelectedReservationResourceType == null ? 0 : dependentBlocks.SelectedReservationResourceType.ID;
            dependentBlocks.BlockedReservationResourceId = dependentBlocks.SelectedReservationResource == null ? 0 : dependentBlocks.SelectedReservationResource.ID;
            dependentBlocks.BlockRuleType = dependentBlocks.SelectedBlockRuleType == null ? null : dependentBlocks.SelectedBlockRuleType.BlockRuleType;
            #region Validation
            if (dependentBlocks.SelectedBlockRuleType == null) {
                MessageBox.Show("Please select rule type");
                return;
            }
            // A resource type is required for both rules.
            if (dependentBlocks.BlockedReservationResourceTypeId <= 0)
            {
                MessageBox.Show("Please select resource type");
                return;
            }

            // Only the SpecificResource rule needs a resource. For example, AnyOfResourceType with
            // type 5 and no resource passes, and is sent with a null resource id.
            if (dependentBlocks.SelectedBlockRuleType.BlockRuleType == "SpecificResource") {
                if (dependentBlocks.BlockedReservationResourceId <= 0) {
                    MessageBox.Show("Please select resource for SpecificResource type");
                    return;
                }
            }

            // 0 becomes null so the request carries no resource id rather than 0.
            if (dependentBlocks.BlockedReservationResourceId == 0) {
                dependentBlocks.BlockedReservationResourceId = null;
            }
            #endregion

            IsBusy = true;
            // Unauthorized logs out. Any other non-OK code shows a generic message and leaves the
            // row in edit mode.
            POSDataAccess.SaveDependentBlocks(dependentBlocks, (xx) => {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK) {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        string content = xx.Content;
                        JObject jsonData = JObject.Parse(content);
                        Int64 status = Int64.Parse(jsonData.SelectToken("Status").Value<JValue>().ToString());
                        string message = jsonData.SelectToken("Message").Value<JValue>().ToString();
                        if (status == 1) {
                           // On success the row takes the server-assigned Id from the typed save
                           // response, so a new row no longer counts as unsaved for Cancel.
                           DependentBlocksPopupViewModel.DependentBlocksSaveResponse obj = Newtonsoft.Json.JsonConvert.DeserializeObject<DependentBlocksPopupViewModel.DependentBlocksSaveResponse>(xx.Content);
                            dependentBlocks.Id = obj.Record.Id;
                            AlertManager.ShowAlert(message, null);
                            dependentBlocks.IsReadOnlyModeRow = true;
                        } else {
                            System.Windows.Forms.MessageBox.Show(message);
                        }
                        // Runs after both a successful and a rejected save. The rows are replaced
                        // with the server's blocks, discarding any other rows still being edited.
                        GetReservationDependentBlockLoad();
                        IsBusy = false;
                    }));
                } else {
                    MessageBox.Show("Something went wrong");IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Binds Data to Current Object
        /// This method will bind the data for combobox because it uses the ApplicationData object attribute
        /// </summary>
        /// <param name="dependentBlocks">Dependent Block Object</param>
        /// <returns>Resource Block Object after binding the combobox's display data</returns>
        private DependentBlocks BindDataToCurrentObject(DependentBlocks dependentBlocks) {
            // ClubId comes from the selected course's club, while the requests in this class use
            // DataAccess.GetClub().
            dependentBlocks.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Each row gets its own copies of the shared lists, so filtering one row's resource
            // list does not affect other rows or ApplicationData.
            dependentBlocks.ReservationResourceTypes = new ObservableCollection<ReservationResourceType>();
            foreach (var item in ApplicationData.Instance.ReservationResourceTypes) {
                dependentBlocks.ReservationResourceTypes.Add(item);
            }
            dependentBlocks.ReservationResources = new ObservableCollection<ReservationResource>();
            foreach(var item in ApplicationData.Instance.ReservationResources) {
                dependentBlocks.ReservationResources.Add(item);
            }
            // Titles for the read-only display. The ?. gives null when no entry has the stored id.
            dependentBlocks.ResourceType = ApplicationData.Instance.ReservationResourceTypes.Where(p => p.ID == dependentBlocks.BlockedReservationResourceTypeId).FirstOrDefault()?.Title;
            dependentBlocks.Resource = ApplicationData.Instance.ReservationResources.Where(p => p.ID == dependentBlocks.BlockedReservationResourceId).FirstOrDefault()?.Title;
           
            // Set after the collections, because the type setter clears ReservationResources and
            // refills it with only that type's resources. For example, with resources A of type 1
            // and B of type 2 and a stored type id of 2, the row's list ends up holding just B.
            dependentBlocks.SelectedReservationResourceType = ApplicationData.Instance.ReservationResourceTypes.Where(p => p.ID == dependentBlocks.BlockedReservationResourceTypeId).FirstOrDefault();
            // Looked up in the full shared list, not the row's filtered one, so it is found even
            // if its type differs from the stored type.
            dependentBlocks.SelectedReservationResource = ApplicationData.Instance.ReservationResources.Where(p => p.ID == dependentBlocks.BlockedReservationResourceId).FirstOrDefault(); 

            return dependentBlocks;
        }



        #endregion

        /// <summary>
        /// Dependent block class to save the data to server
        /// </summary>
        public class DependentBlocks : Bindable, INotifyPropertyChanged
        {
            [JsonIgnore]
            private string resourceType;
            [JsonIgnore]
            private string resource;
            [JsonIgnore]
            private ObservableCollection<ReservationResourceType> reservationResourceTypes;
            [JsonIgnore]
            private ObservableCollection<ReservationResource> reservationResources;
            [JsonIgnore]
            private ReservationResourceType _selectedReservationResourceType;
            [JsonIgnore]
            private ReservationResource _selectedReservationResource;
            [JsonIgnore]
            private bool isEnabledResource;
            [JsonIgnore]
            private BlockRuleOfType _SelectedBlockRuleType;


          

            /// <summary>
            /// Id of Block
            /// </summary>
            public long Id { get; set; }
            /// <summary>
            /// Club Id
            /// </summary>
            public long ClubId { get; set; }
            /// <summary>
            /// Reservation Resources Id
            /// </summary>
            public long? ReservationResourceId { get; set; }

            /// <summary>
            /// Id of the Blocked Resource Type
            /// </summary>
            public long? BlockedReservationResourceTypeId { get { return GetPropertyValue<long?>(); } set { SetPropertyValue(value); } }
            /// <summary>
            /// Id of the Blocked Resource
            /// </summary>
            public long? BlockedReservationResourceId { get; set; }

            /// <summary>
            /// Block Rule Type
            /// </summary>
            public string BlockRuleType { get { return GetPropertyValue<string>(); } set { SetPropertyValue(value); } }

            /// <summary>
            /// Dependent Block Title of Resource Type
            /// </summary>
            public string ResourceType {
                get { return resourceType; }
                set {  resourceType = value; RaisePropertyChanged("ResourceType"); }
            }

            /// <summary>
            /// Dependent Block Title of Resource
            /// </summary>
            public string Resource {
                get { return resource; }
                set { resource = value; RaisePropertyChanged("Resource"); }
            }

            
            /// <summary>
            /// Property to mark the row as in readonly mode or in edit mode
            /// </summary>
            [JsonIgnore]
            [System.ComponentModel.DefaultValue(true)]
            public bool IsReadOnlyModeRow { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }

            /// <summary>
            /// Per-row copy of the shared type list, set by BindDataToCurrentObject.
            /// </summary>
            public ObservableCollection<ReservationResourceType> ReservationResourceTypes
            {
                get { return reservationResourceTypes; }
                set {  reservationResourceTypes = value;RaisePropertyChanged("ReservationResourceTypes"); }
            }

            /// <summary>
            /// Per-row resource list. The type and rule setters clear and refill it in place
            /// instead of replacing it, so a bound combo box sees the changes through the
            /// collection's own notifications.
            /// </summary>
            public ObservableCollection<ReservationResource> ReservationResources
            {
                get { return reservationResources; }
                set { reservationResources = value; RaisePropertyChanged("ReservationResources"); }
            }

            public ReservationResourceType SelectedReservationResourceType
            {
                get { return _selectedReservationResourceType; }
                set
                {
                    _selectedReservationResourceType = value;
                    if (ReservationResources != null) {
                        ReservationResources.Clear();

                    }

                    // Refills the list from the shared ApplicationData list with the resources
                    // whose TypeId equals the new type's ID. Adds run without a null check, so
                    // ReservationResources is assigned before a type is set, as
                    // BindDataToCurrentObject does. SelectedReservationResource is left as it was.
                    foreach (var item in ApplicationData.Instance.ReservationResources.Where(p => p.TypeId == SelectedReservationResourceType?.ID).ToList()) { ReservationResources.Add(item); }
                    RaisePropertyChanged("SelectedReservationResourceType");
                   
                }
            }

            public ReservationResource SelectedReservationResource
            {
                get { return _selectedReservationResource; }
                set
                {
                    _selectedReservationResource = value;
                    RaisePropertyChanged("SelectedReservationResource");
                }
            }

            /// <summary>
            /// True only while the rule is SpecificResource; set from the SelectedBlockRuleType
            /// setter.
            /// </summary>
            public bool IsEnabledResource
            {
                get { return isEnabledResource; }
                set
                {
                    isEnabledResource = value;
                    RaisePropertyChanged("IsEnabledResource");
                }
            }

            public BlockRuleOfType SelectedBlockRuleType
            {
                get { return _SelectedBlockRuleType; }
                set
                {
                    _SelectedBlockRuleType = value;
                    // Choosing SpecificResource enables the resource combo and reassigns the
                    // current type to itself, which refills the list that the other branch may
                    // have cleared. For example, switching from AnyOfResourceType back to
                    // SpecificResource brings back that type's resources. Any other value, null
                    // included, disables the combo and empties the list, provided the list exists.
                    if (_SelectedBlockRuleType != null && _SelectedBlockRuleType.BlockRuleType == "SpecificResource")
                    {
                        IsEnabledResource = true;
                        if (ReservationResources != null)
                        {
                            SelectedReservationResourceType = _selectedReservationResourceType;
                        }
                    }
                    else
                    {
                        IsEnabledResource = false;
                        if (ReservationResources != null)
                        {
                            ReservationResources.Clear();
                        }

                    }
                   
                    RaisePropertyChanged("SelectedBlockRuleType");
                }
            }



        }

        /// <summary>
        /// Dependent Blocks Response Class
        /// </summary>
        public class DependentBlocksResponse : BaseResponseBody {
            /// <summary>
            /// Record in the response
            /// </summary>
            public List<DependentBlocksPopupViewModel.DependentBlocks> Record { get; set; }
        }

        /// <summary>
        /// Dependent Blocks Save Response Class
        /// </summary>
        public class DependentBlocksSaveResponse : BaseResponseBody {
            /// <summary>
            /// Record in the response
            /// </summary>
            public DependentBlocksPopupViewModel.DependentBlocks Record { get; set; }
        }

        /// <summary>
        /// Plain data with no change notification. Instances are created only in
        /// GetReservationDependentBlockLoad.
        /// </summary>
        public class BlockRuleOfType
        {
            public int ID { get; set; }

            public string BlockRuleType { get; set; }
        }
    }
}

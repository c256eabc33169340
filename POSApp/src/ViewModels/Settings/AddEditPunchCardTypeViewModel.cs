/*
 * Drives the add/edit dialog for a punch card type and its two child lists, rates and usage
 * strategies, by calling the server through POSDataAccess callbacks and direct RestSharp requests.
 * The constructor takes the popup view and either an existing card or null, then sets the tab
 * flags and labels and wires the commands. Setting a tab flag to true turns off some of the
 * others, and turning on the rates or usage-strategy flag reloads that list from the server.
 * Before rate rows are mapped, GetRackClassRate is awaited so that RACKRates, ClassRules and
 * ReservationResourceTypeCollection are current. Each rate or usage-strategy save or delete treats
 * 401 as a logout and Status 1 as success, then refreshes TotalAmount from the server's copy of
 * the card, raises AfterUpdate and reloads the affected list. SelectedPunchCardType.Id is the
 * shared key: 0 marks a new card, and the first successful card save copies the server Id back and
 * enables the other tabs.
 */
using POSApp.DialogWindows.Settings;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Config;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using RestSharp;
using POSApp.Data.DataModels.Helpers;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Threading;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its own concrete type. The importing constructor needs the popup view
    /// it controls and the card to edit, or null to create a new one.
    /// </summary>
    [Export(typeof(AddEditPunchCardTypeViewModel))]
    public class AddEditPunchCardTypeViewModel : ViewModelBase
    {
        #region Events
        /// <summary>
        /// Raised with a null sender and default EventArgs after a successful card, rate or
        /// strategy save, after a successful delete, and after the manage-rates popup closes.
        /// Listeners therefore cannot tell which change happened and should refresh broadly.
        /// </summary>
        public event EventHandler AfterUpdate;
        #endregion
        #region ICommand Declaration
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand ViewCloseCommand { get; set; }
        public ICommand SavePunchCardTypeCommand { get; set; }

        public ICommand AddPunchCardTypeRateCommand { get; set; }
        public ICommand EditPunchCardTypeRateCommand { get; set; }
        public ICommand CancelPunchCardTypeRateCommand { get; set; }
        public ICommand RemovePunchCardTypeRateCommand { get; set; }
        public ICommand SavePunchCardTypeRateCommand { get; set; }
        public ICommand SelecetdRackRateItemCommand { get; set; }

        public ICommand AddPunchCardTypeRateUsageStrategyCommand { get; set; }
        public ICommand SavePunchCardTypeRateUsageStrategyCommand { get; set; }
        public ICommand EditPunchCardTypeRateUsageStrategyCommand { get; set; }
        public ICommand ManageRatesUsageStrategyCommand { get; set; }        
        public ICommand RemovePunchCardTypeRateUsageStrategyCommand { get; set; }
        public ICommand CancelPunchCardTypeRateUsageStrategyCommand { get; set; }
        #endregion

        #region Private Members
        /// <summary>
        /// Kept only so OnViewClosed can close the dialog that owns this view model.
        /// </summary>
        private PunchCardTypeAddEditPopupView addEditPunchCardTypeView;
        private bool isPunchCardTypeSelected;
        private bool isPunchCardTypeRateSelected;
        private bool _IsPunchCardusageStrategyTypeSelected;
        private bool isOtherTabsEnable;
        private PunchCardType _SelectedPunchCardType;
        private ActionStatus selectedEmailsType;
        private string _ScreenTitle;
        private string _CustomerName;
        private string _Email;
        private bool isAllDataLoaded;
        /// <summary>
        /// Mirrors the card's total. The constructor seeds it, rate and strategy saves and deletes
        /// overwrite it with the server's figure, and OnSavePunchCardType copies it back onto the
        /// card before sending.
        /// </summary>
        private decimal totalAmount = 0;
        private string _ActivitiesText;
        private string _DGHeadTextResourceType;
        private string _DGHeadTextResource;

        private ObservableCollection<PunchCardTypeRate> punchCardTypeRates;
        private ObservableCollection<PunchCardTypeRateUsageStrategy> punchCardTypeUsageStrategyList;

        /// <summary>
        /// Evaluated once, when the instance is built. It holds the courses of the
        /// ManagementCompany club whose ClubId matches the selected course's club. CourseName
        /// lookups throughout the class match a Course.ID string against CourseID.ToString(), so an
        /// ID of "12" matches CourseID 12.
        /// </summary>
        private List<Course> selectedClubCoursesList = ApplicationData.Instance.ManagementCompany.Clubs.Where(x => x.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId).FirstOrDefault().Courses.ToList();

        private ObservableCollection<string> _UsageStrategyTypes;
        private string _UsageStrategyType;

        #endregion
        #region Public Properties
        /// <summary>
        /// Setting this to true also clears the rates and usage-strategy flags. Those setters only
        /// act on true, so clearing them triggers no reload and cannot call back into this setter.
        /// </summary>
        public bool IsPunchCardTypeSelected
        {
            get { return isPunchCardTypeSelected; }
            set
            {
                isPunchCardTypeSelected = value;
                RaisePropertyChanged("IsPunchCardTypeSelected");
                if (isPunchCardTypeSelected)
                {
                    IsPunchCardTypeRateSelected = false;
                    IsPunchCardusageStrategyTypeSelected = false;
                }
            }
        }

        /// <summary>
        /// Setting this to true clears the details flag and calls GetPunchCardTypeRate. Each switch
        /// to the rates tab, including the one made after a card save, therefore fetches the rates
        /// again. Setting it to false only raises the change notification.
        /// </summary>
        public bool IsPunchCardTypeRateSelected
        {
            get { return isPunchCardTypeRateSelected; }
            set
            {
                isPunchCardTypeRateSelected = value;
                RaisePropertyChanged("IsPunchCardTypeRateSelected");
                if (isPunchCardTypeRateSelected)
                {
                    IsPunchCardTypeSelected = false;
                    GetPunchCardTypeRate();
                }
            }
        }



        /// <summary>
        /// Setting this to true clears both other flags and reloads the usage strategies from the
        /// server. Clearing the rates flag here does not trigger a rate reload.
        /// </summary>
        public bool IsPunchCardusageStrategyTypeSelected
        {
            get { return _IsPunchCardusageStrategyTypeSelected; }
            set
            {
                _IsPunchCardusageStrategyTypeSelected = value;
                RaisePropertyChanged("IsPunchCardusageStrategyTypeSelected");
                if (_IsPunchCardusageStrategyTypeSelected)
                {
                    IsPunchCardTypeSelected = false;
                    IsPunchCardTypeRateSelected = false;                    
                    GetPunchCardusageStrategy();
                }
            }
        }
        

        /// <summary>
        /// Stays false for a new card until OnSavePunchCardType gets a record back. An existing
        /// card enables it in the constructor.
        /// </summary>
        public bool IsOtherTabsEnable
        {
            get { return isOtherTabsEnable; }
            set
            {
                isOtherTabsEnable = value;
                RaisePropertyChanged("IsOtherTabsEnable");
            }
        }

        /// <summary>
        /// Id decides whether a card save is an update (Id &gt; 0) or an add. It is also the key
        /// sent when rates and usage strategies are loaded and is stamped onto new child rows.
        /// </summary>
        public PunchCardType SelectedPunchCardType
        {
            get { return _SelectedPunchCardType; }
            set
            {
                _SelectedPunchCardType = value;
                RaisePropertyChanged("SelectedPunchCardType");
            }
        }

        public ActionStatus SelectedEmailsType
        {
            get { return selectedEmailsType; }
            set
            {
                selectedEmailsType = value;
                RaisePropertyChanged("SelectedEmailsType");
            }
        }

        public string ScreenTitle
        {
            get { return _ScreenTitle; }
            set
            {
                _ScreenTitle = value;
                RaisePropertyChanged("ScreenTitle");
            }
        }

        public string CustomerName
        {
            get { return _CustomerName; }
            set
            {
                _CustomerName = value;
                RaisePropertyChanged("CustomerName");
            }
        }

        public string Email
        {
            get { return _Email; }
            set
            {
                _Email = value;
                RaisePropertyChanged("Email");
            }
        }

        public bool IsAllDataLoaded
        {
            get { return isAllDataLoaded; }
            set
            {
                isAllDataLoaded = value;
                RaisePropertyChanged("IsAllDataLoaded");
            }
        }

        public decimal TotalAmount
        {
            get { return totalAmount; }
            set
            {
                totalAmount = value;
                RaisePropertyChanged("TotalAmount");
            }
        }

        /// <summary>
        /// ActivitiesText and the two DG heading texts are chosen once in the constructor from the
        /// environment check and are not changed afterwards.
        /// </summary>
        public string ActivitiesText
        {
            get
            {
                return _ActivitiesText;
            }
            set
            {
                _ActivitiesText = value;
                RaisePropertyChanged("ActivitiesText");
            }
        }

        public string DGHeadTextResourceType
        {
            get
            {
                return _DGHeadTextResourceType;
            }
            set
            {
                _DGHeadTextResourceType = value;
                RaisePropertyChanged("DGHeadTextResourceType");
            }
        }

        public string DGHeadTextResource
        {
            get
            {
                return _DGHeadTextResource;
            }
            set
            {
                _DGHeadTextResource = value;
                RaisePropertyChanged("DGHeadTextResource");
            }
        }

        #endregion

        #region Collections
        /// <summary>
        /// GetPunchCardTypeRate replaces this with a new empty collection on each successful
        /// response and then fills it on the dispatcher. It stays null until the first successful
        /// load, and OnAddHandler inserts into it.
        /// </summary>
        public ObservableCollection<PunchCardTypeRate> PunchCardTypeRates
        {
            get { return punchCardTypeRates; }
            set
            {
                punchCardTypeRates = value;
                RaisePropertyChanged("PunchCardTypeRates");
            }
        }

        /// <summary>
        /// Replaced and refilled the same way by GetPunchCardusageStrategy.
        /// OnAddPunchCardTypeRateUsageStrategyHandler inserts into whatever instance is current.
        /// </summary>
        public ObservableCollection<PunchCardTypeRateUsageStrategy> PunchCardTypeUsageStrategyList
        {
            get { return punchCardTypeUsageStrategyList; }
            set
            {
                punchCardTypeUsageStrategyList = value;
                RaisePropertyChanged("PunchCardTypeUsageStrategyList");
            }
        }

        /// <summary>
        /// RACKRates
        /// </summary>
        public ObservableCollection<RACKRate> RACKRates
        {
            // Stored in the base class's property bag under the name "RACKRates", not in a backing
            // field. GetRackClassRate assigns a fresh collection on each successful load.
            get { return GetPropertyValue<ObservableCollection<RACKRate>>("RACKRates"); }
            set { SetPropertyValue<ObservableCollection<RACKRate>>(value, "RACKRates"); }
        }

        /// <summary>
        /// GolferClassTypes
        /// </summary>
        public ObservableCollection<ClassType> GolferClassTypes
        {
            get { return GetPropertyValue<ObservableCollection<ClassType>>("GolferClassTypes"); }
            set { SetPropertyValue<ObservableCollection<ClassType>>(value, "GolferClassTypes"); }
        }

        /// <summary>
        /// ClassRules
        /// </summary>
        public ObservableCollection<ClassRuleInfo> ClassRules
        {
            // Both GetRackClassRate and GetClassRate assign a new collection here, so whichever of
            // them finishes last decides the class rules that rows can link to.
            get { return GetPropertyValue<ObservableCollection<ClassRuleInfo>>("ClassRules"); }
            set { SetPropertyValue<ObservableCollection<ClassRuleInfo>>(value, "ClassRules"); }
        }

        /// <summary>
        /// ReservationResourceTypeCollection
        /// </summary>
        public ObservableCollection<ReservationResourceType> ReservationResourceTypeCollection
        {
            // Filled by GetRackClassRate before RACKRates and ClassRules are linked to it. Each
            // loaded rate row receives its own list copy of these types.
            get { return GetPropertyValue<ObservableCollection<ReservationResourceType>>("ReservationResourceTypeCollection"); }
            set { SetPropertyValue<ObservableCollection<ReservationResourceType>>(value, "ReservationResourceTypeCollection"); }
        }

        /// <summary>
        /// UsageStrategyTypes
        /// </summary>
        public ObservableCollection<string> UsageStrategyTypes
        {
            get { return _UsageStrategyTypes; }
            set
            {
                _UsageStrategyTypes = value;
                RaisePropertyChanged("UsageStrategyTypes");
            }
        }

        /// <summary>
        /// UsageStrategyType
        /// </summary>
        public string UsageStrategyType
        {
            get { return _UsageStrategyType; }
            set
            {
                _UsageStrategyType = value;
                RaisePropertyChanged("UsageStrategyType");
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// With an existing card, the card object itself is kept and edited in place, and its total
        /// is converted to decimal (a null total becomes 0). Without one, a new PunchCardType with
        /// default Id 0 is created and the other tabs stay disabled.
        /// </summary>
        [ImportingConstructor]
        public AddEditPunchCardTypeViewModel(PunchCardTypeAddEditPopupView addpunchCardTypeView, PunchCardType existingPunchCardType)
        {
            addEditPunchCardTypeView = addpunchCardTypeView;
            if (existingPunchCardType != null)
            {
                SelectedPunchCardType = existingPunchCardType;

                TotalAmount = Convert.ToDecimal(existingPunchCardType?.TotalAmount);
                IsOtherTabsEnable = true;
            }
            else
            {
                SelectedPunchCardType = new PunchCardType();
                IsOtherTabsEnable = false;
            }
            // Opens on the details tab. This also forces the other two flags to false without
            // loading any list.
            IsPunchCardTypeSelected = true;
            // The environment string picks between two sets of label texts. Nothing else in the
            // class depends on it.
            if (Data.DataModels.Helpers.CommonFunctions.GetEnvironment() == "CC25")
            {
                ActivitiesText = "Schedule";
                DGHeadTextResourceType = "Schedule";
                DGHeadTextResource = "Schedule Resource";
            }
            else
            {
                ActivitiesText = "Activity";
                DGHeadTextResourceType = "Activity";
                DGHeadTextResource = "Activity Resource";
            }


            // Commands are created last, after the card and flags exist, because the handlers read
            // SelectedPunchCardType.
            InitCommand();            
        }
        #endregion

        /// <summary>
        /// Plain commands take no parameter. The generic ones receive the grid row, either a rate
        /// or a usage strategy, as the command parameter, and the handlers change that row object
        /// directly.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SavePunchCardTypeCommand = new DelegateCommand(OnSavePunchCardType);
            ViewCloseCommand = new DelegateCommand(OnViewClosed);
            AddPunchCardTypeRateCommand = new DelegateCommand(OnAddHandler);
            EditPunchCardTypeRateCommand = new DelegateCommand<PunchCardTypeRate>(OnEditHandler);
            CancelPunchCardTypeRateCommand = new DelegateCommand<PunchCardTypeRate>(OnCancelHandler);
            RemovePunchCardTypeRateCommand = new DelegateCommand<PunchCardTypeRate>(OnRemoveHandler);
            SavePunchCardTypeRateCommand = new DelegateCommand<PunchCardTypeRate>(OnSavePunchCardTypeRate);
            SelecetdRackRateItemCommand = new DelegateCommand<PunchCardTypeRate>(OnSelecetdRackRateItem);
            AddPunchCardTypeRateUsageStrategyCommand = new DelegateCommand(OnAddPunchCardTypeRateUsageStrategyHandler);
            SavePunchCardTypeRateUsageStrategyCommand = new DelegateCommand<PunchCardTypeRateUsageStrategy>(OnSavePunchCardTypeRateUsageStrategy);
            EditPunchCardTypeRateUsageStrategyCommand = new DelegateCommand<PunchCardTypeRateUsageStrategy>(OnEditUsageStrategyHandler);
            ManageRatesUsageStrategyCommand = new DelegateCommand<PunchCardTypeRateUsageStrategy>(OnManageRatesforUsageStrategyHandler);
            RemovePunchCardTypeRateUsageStrategyCommand = new DelegateCommand<PunchCardTypeRateUsageStrategy>(OnRemoveUsageStrategyHandler);
            CancelPunchCardTypeRateUsageStrategyCommand = new DelegateCommand<PunchCardTypeRateUsageStrategy>(OnCancelPunchCardTypeRateUsageStrategyHandler);
        }
        #region ICommand Handlers
        public void OnViewLoaded()
        {
            
        }

        /// <summary>
        /// Closes the popup passed to the constructor. It does not undo anything already sent to
        /// the server.
        /// </summary>
        public void OnViewClosed()
        {
			addEditPunchCardTypeView.Close();
        }

        /// <summary>
        /// Stamps the current club and the dialog's TotalAmount onto the card, then calls update
        /// when the card has a server Id and add when it does not. Both branches handle the
        /// response the same way. A 401 logs out. A 200 is parsed on the dispatcher, so bound
        /// properties change on the UI thread. Any other HTTP status falls through with no message.
        /// </summary>
        private void OnSavePunchCardType()
        {
            SelectedPunchCardType.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            SelectedPunchCardType.TotalAmount = TotalAmount;
            if (SelectedPunchCardType.Id > 0)
            {
                POSDataAccess.UpdatePunchCardType(SelectedPunchCardType, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var resposedata = JsonConvert.DeserializeObject<PunchCardTypeResponseBody>(xx.Content);
                            if (resposedata.Status == 1)
                            {
                                if (resposedata.Record != null)
                                {
                                    var record = resposedata.Record;
                                    // Switching to the rates tab through its setter triggers a
                                    // rate load. Enabling the other tabs and storing the returned
                                    // Id mean the next save takes the update branch.
                                    IsPunchCardTypeRateSelected = true;
                                    IsOtherTabsEnable = true;
                                    SelectedPunchCardType.Id = resposedata.Record.Id;
                                    if (AfterUpdate != null)
                                    {
                                        AfterUpdate(null, default(EventArgs));
                                    }
                                }
                            }
                            else
                            {
                                // Status other than 1 shows the server's message, and the card
                                // keeps its previous Id and tab state.
                                MessageBox.Show(resposedata.Message);
                            }
                        }));
                    }

                }));
            }
            else
            {
                POSDataAccess.AddPunchCardType(SelectedPunchCardType, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var resposedata = JsonConvert.DeserializeObject<PunchCardTypeResponseBody>(xx.Content);
                            if (resposedata.Status == 1)
                            {
                                if (resposedata.Record != null)
                                {
                                    var record = resposedata.Record;
                                    IsPunchCardTypeRateSelected = true;
                                    IsOtherTabsEnable = true;
                                    SelectedPunchCardType.Id = resposedata.Record.Id;
                                    if (AfterUpdate != null)
                                    {
                                        AfterUpdate(null, default(EventArgs));
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show(resposedata.Message);
                            }
                        }));
                    }
                }));
            }

        }

        /// <summary>
        /// Loads the card's rate rows for the current club. On 200 the list is replaced at once,
        /// and the rest runs on the dispatcher. Because that lambda is started by the dispatcher,
        /// the await on GetRackClassRate resumes on the UI thread, and the lookup collections are
        /// refreshed before any row is linked. A 401 logs out, and other statuses show the
        /// response's ErrorMessage. A null card skips the call entirely.
        /// </summary>
        public void GetPunchCardTypeRate()
        {
            if (SelectedPunchCardType != null)
            {
                POSDataAccess.GetPunchCardTypeRate(ApplicationData.Instance.SelectedCourse.Club.ClubId, SelectedPunchCardType.Id, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        PunchCardTypeRates = new ObservableCollection<PunchCardTypeRate>();
                        Application.Current.Dispatcher.BeginInvoke((Action)(async() =>
                        {
                            await GetRackClassRate();

                            var resposedata = JsonConvert.DeserializeObject<PunchCardTypeRateListResponseBody>(xx.Content);
                            if (resposedata.Record != null)
                            {
                                if (resposedata.Record?.Count > 0)
                                {


                                    // Each row gets the resource-type list, links to its rack rate
                                    // or class rule by Id, takes its resource type from that
                                    // linked item, and gets its course name. Rows are added to the
                                    // grid one by one.
                                    resposedata.Record.AsEnumerable().ToList().ForEach(s =>
                                    {
                                        

                                        s.ReservationResourcesTypes = new List<ReservationResourceType>();
                                        // ToList gives each row its own list holding the shared
                                        // ReservationResourceType objects, or an empty list when
                                        // no types were loaded.
                                        s.ReservationResourcesTypes = ReservationResourceTypeCollection?.ToList() ?? new List<ReservationResourceType>();

                                        // For example, RackRateID 7 selects the RACKRate whose ID
                                        // is 7, or null if none was loaded, and the resource type
                                        // then follows that item's ReservationResourceTypeId.
                                        if (s.RackRateID != null && s.RackRateID > 0)
                                        {
                                            s.SelectedRackRateItem = RACKRates?.FirstOrDefault(a => a.ID == s.RackRateID);
                                            s.SelectReservationResourceType = ReservationResourceTypeCollection?.FirstOrDefault(a => a.ID == s?.SelectedRackRateItem?.ReservationResourceTypeId);
                                        }
                                        // This is checked after the rack rate, so a row carrying
                                        // both Ids ends up with the class rule's resource type.
                                        if (s.ClassRuleId != null && s.ClassRuleId > 0)
                                        {
                                            s.SelectedClassRateItem = ClassRules?.FirstOrDefault(a => a.ID == s.ClassRuleId);
                                            s.SelectReservationResourceType = ReservationResourceTypeCollection?.FirstOrDefault(a => a.ID == s?.SelectedClassRateItem?.ReservationResourceTypeId);
                                        }

                                        s.CourseName = selectedClubCoursesList.Where(m => m.ID == s.CourseID.ToString()).FirstOrDefault().COURSE_NAME;
                                        
                                        PunchCardTypeRates.Add(s);
                                    });
                                }
                            }
                        }));
                    }
                    else
                    {
                        MessageBox.Show(xx.ErrorMessage);
                    }
                }));
            }
        }

        /// <summary>
        /// Same request-and-refill pattern as GetPunchCardTypeRate, but no lookup data is needed.
        /// Each strategy only gets its course name before being appended.
        /// </summary>
        public void GetPunchCardusageStrategy()
        {
            if (SelectedPunchCardType != null)
            {
                POSDataAccess.GetPunchCardTypeRateUsageStrategy(ApplicationData.Instance.SelectedCourse.Club.ClubId, SelectedPunchCardType.Id, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        PunchCardTypeUsageStrategyList = new ObservableCollection<PunchCardTypeRateUsageStrategy>();
                        Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
                        {
                            var resposedata = JsonConvert.DeserializeObject<PunchCardTypeRateUsageStrategyListResponseBody>(xx.Content);
                            if (resposedata.Record != null)
                            {
                                if (resposedata.Record?.Count > 0)
                                {                                    
                                    resposedata.Record.AsEnumerable().ToList().ForEach(s =>
                                    {
                                        s.CourseName = selectedClubCoursesList.Where(m => m.ID == s.CourseId.ToString()).FirstOrDefault().COURSE_NAME;
                                        PunchCardTypeUsageStrategyList.Add(s);
                                    });
                                }
                            }
                        }));
                    }
                    else
                    {
                        MessageBox.Show(xx.ErrorMessage);
                    }
                }));
            }
        }

        /// <summary>
        /// A new row goes at the top in edit mode. Its Id stays at the default, so cancel removes
        /// it and save takes the add branch. Quantity starts at 0, so it must be changed before
        /// OnSavePunchCardTypeRate accepts it.
        /// </summary>
        private void OnAddHandler()
        {
            PunchCardTypeRate punchCardTypeRate = new PunchCardTypeRate
            {
                PunchCardTypId = SelectedPunchCardType.Id,
                Quantity = 0,
                Rate = 0 
                ,
                IsReadOnlyModeRow = false

            };            
            PunchCardTypeRates.Insert(0, punchCardTypeRate);
        }

        /// <summary>
        /// Backup is taken before the row becomes editable. OnCancelHandler calls Reset on saved
        /// rows, so this pairing must stay in this order.
        /// </summary>
        private void OnEditHandler(PunchCardTypeRate punchCardTypeRate)
        {
            punchCardTypeRate.Backup();
            punchCardTypeRate.IsReadOnlyModeRow = false;
        }

        /// <summary>
        /// Saved rows (Id &gt; 0) are reset and returned to read-only mode. Rows never saved are
        /// simply dropped from the list, with no server call.
        /// </summary>
        private void OnCancelHandler(PunchCardTypeRate punchCardTypeRate)
        {
            if (punchCardTypeRate.Id > 0)
            {
                punchCardTypeRate.Reset();
                punchCardTypeRate.IsReadOnlyModeRow = true;
            }
            else
            {
                PunchCardTypeRates.Remove(punchCardTypeRate);
            }
        }

        /// <summary>
        /// Asks with a WinForms Yes/No box and deletes the row by Id only on Yes. On a 200 with
        /// Status 1, it takes the total from the card returned with the record, shows the server
        /// message, raises AfterUpdate and reloads the rates. A Status other than 1 only shows the
        /// message. A 401 logs out, and other statuses go to the shared error handler.
        /// </summary>
        private void OnRemoveHandler(PunchCardTypeRate punchCardTypeRate)
        {
            var answer = System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the rack? ", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo);
            if (answer == System.Windows.Forms.DialogResult.Yes)
            {
                POSDataAccess.DeletePunchCardTypeRate(punchCardTypeRate.Id, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var data = JsonConvert.DeserializeObject<PunchCardTypeRateResponseBody>(xx.Content);
                        if (data.Status != 1)
                        {
                            AlertManager.ShowAlert(data.Message, null);
                            return;
                        }
                        var punchCardTypeRates = data.Record;
                        TotalAmount = Convert.ToDecimal(punchCardTypeRates?.PunchcardType?.TotalAmount);
                        AlertManager.ShowAlert(data.Message, null);
                        if (AfterUpdate != null)
                        {
                            AfterUpdate(null, default(EventArgs));
                        }
                        GetPunchCardTypeRate();
                    }
                    else if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });
            }
        }

        /// <summary>
        /// Derives the row's course and link from whichever picker holds a value, then validates,
        /// then adds or updates by Id. If both pickers hold values, the class rule block runs
        /// second and wins: for example, rack rate 3 and class rule 5 give ClassRuleId 5 and
        /// RackRateID null. If neither picker is set, the Ids the row already had are kept.
        /// </summary>
        private void OnSavePunchCardTypeRate(PunchCardTypeRate punchCardTypeRateData)
        {
            punchCardTypeRateData.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            if (punchCardTypeRateData.SelectedRackRateItem != null)
            {
                punchCardTypeRateData.CourseID = punchCardTypeRateData.SelectedRackRateItem.CourseID;
                punchCardTypeRateData.CourseName = punchCardTypeRateData.SelectedRackRateItem.CourseName;
                punchCardTypeRateData.RackRateID = punchCardTypeRateData.SelectedRackRateItem.ID;
                punchCardTypeRateData.ClassRuleId = null;
            }

            if (punchCardTypeRateData.SelectedClassRateItem != null)
            {
                punchCardTypeRateData.CourseID = punchCardTypeRateData.SelectedClassRateItem.CourseID;
                punchCardTypeRateData.CourseName = punchCardTypeRateData.SelectedClassRateItem.CourseName;
                punchCardTypeRateData.ClassRuleId = punchCardTypeRateData.SelectedClassRateItem.ID;
                punchCardTypeRateData.RackRateID = null;
            }

            // Rejects a row with neither link before any server call, so the server only receives
            // rows tied to a rack rate or a class rule.
            if (punchCardTypeRateData.RackRateID == null && punchCardTypeRateData.ClassRuleId == null)
            {
                MessageBox.Show("Rack rate OR Class rule is required.");
                return;
            }
            // A null or non-positive quantity is rejected. A row still at its starting Quantity 0
            // stops here.
            if (punchCardTypeRateData.Quantity == null || punchCardTypeRateData.Quantity <= 0)
            {
                MessageBox.Show("Quantity required.");
                return;
            }
            // Both branches handle the response alike. On Status 1 with a record, TotalAmount
            // comes from the server's card, the row returns to read-only, AfterUpdate fires and
            // the list is reloaded, which replaces this row object. Otherwise the server message
            // is shown.
            if (punchCardTypeRateData.Id > 0)
            {
                POSDataAccess.UpdatePunchCardTypeRate(punchCardTypeRateData, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var resposedata = JsonConvert.DeserializeObject<PunchCardTypeRateResponseBody>(xx.Content);
                            if (resposedata.Status == 1)
                            {
                                if (resposedata.Record != null)
                                {
                                    var punchCardTypeRates = resposedata.Record;
                                    TotalAmount = Convert.ToDecimal(punchCardTypeRates?.PunchcardType?.TotalAmount);
                                    punchCardTypeRateData.IsReadOnlyModeRow = true;
                                    if (AfterUpdate != null)
                                    {
                                        AfterUpdate(null, default(EventArgs));
                                    }
                                    GetPunchCardTypeRate();
                                }
                            }
                            else
                            {
                                MessageBox.Show(resposedata.Message);
                            }
                        }));
                    }

                }));
            }
            else
            {
                POSDataAccess.AddPunchCardTypeRate(punchCardTypeRateData, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var resposedata = JsonConvert.DeserializeObject<PunchCardTypeRateResponseBody>(xx.Content);
                            if (resposedata.Status == 1)
                            {
                                if (resposedata.Record != null)
                                {
                                    var punchCardTypeRates = resposedata.Record;
                                    TotalAmount = Convert.ToDecimal(punchCardTypeRates?.PunchcardType?.TotalAmount);
                                    punchCardTypeRateData.IsReadOnlyModeRow = true;
                                    if (AfterUpdate != null)
                                    {
                                        AfterUpdate(null, default(EventArgs));
                                    }
                                    GetPunchCardTypeRate();
                                }
                            }
                            else
                            {
                                MessageBox.Show(resposedata.Message);
                            }
                        }));
                    }

                }));
            }
        }

        /// <summary>
        /// The club and course are always taken from the currently selected course, not from the
        /// row, so a strategy is saved against that course. Validation then runs, and the Id
        /// chooses between update and add. Success reloads the strategy list, not the rates.
        /// </summary>
        private void OnSavePunchCardTypeRateUsageStrategy(PunchCardTypeRateUsageStrategy punchCardTypeRateData)
        {
            punchCardTypeRateData.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            punchCardTypeRateData.CourseId = ApplicationData.Instance.SelectedCourse.ID;

            // Worked cases: Rate null with Quantity 0 shows the first message, and Rate 10 with
            // Quantity 0 passes this check but stops at the next one. A positive quantity is
            // therefore needed in every case.
            if (punchCardTypeRateData.Rate == null && punchCardTypeRateData.Quantity <= 0)
            {
                MessageBox.Show("Rate OR Quantity is required.");
                return;
            }
            if (punchCardTypeRateData.Quantity <= 0)
            {
                MessageBox.Show("Quantity required.");
                return;
            }
            if (punchCardTypeRateData.Id > 0)
            {
                POSDataAccess.UpdatePunchCardTypeRateUsageStrategy(punchCardTypeRateData, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var resposedata = JsonConvert.DeserializeObject<PunchCardTypeRateUsageStrategyResponseBody>(xx.Content);
                            if (resposedata.Status == 1)
                            {
                                if (resposedata.Record != null)
                                {
                                    var punchCardTypeRates = resposedata.Record;
                                    TotalAmount = Convert.ToDecimal(punchCardTypeRates?.PunchcardType?.TotalAmount);
                                    punchCardTypeRateData.IsReadOnlyModeRow = true;
                                    if (AfterUpdate != null)
                                    {
                                        AfterUpdate(null, default(EventArgs));
                                    }
                                    GetPunchCardusageStrategy();
                                }
                            }
                            else
                            {
                                MessageBox.Show(resposedata.Message);
                            }
                        }));
                    }

                }));
            }
            else
            {
                POSDataAccess.AddPunchCardTypeRateUsageStrategy(punchCardTypeRateData, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var resposedata = JsonConvert.DeserializeObject<PunchCardTypeRateUsageStrategyResponseBody>(xx.Content);
                            if (resposedata.Status == 1)
                            {
                                if (resposedata.Record != null)
                                {
                                    var punchCardTypeRates = resposedata.Record;
                                    TotalAmount = Convert.ToDecimal(punchCardTypeRates?.PunchcardType?.TotalAmount);
                                    punchCardTypeRateData.IsReadOnlyModeRow = true;
                                    if (AfterUpdate != null)
                                    {
                                        AfterUpdate(null, default(EventArgs));
                                    }
                                    GetPunchCardusageStrategy();
                                }
                            }
                            else
                            {
                                MessageBox.Show(resposedata.Message);
                            }
                        }));
                    }
                }));
            }
        }

        /// <summary>
        /// Mirrors OnAddHandler for usage strategies: a new row at the top, in edit mode, with the
        /// card's Id, zero rate and quantity, and no server Id.
        /// </summary>
        private void OnAddPunchCardTypeRateUsageStrategyHandler()
        {
            PunchCardTypeRateUsageStrategy punchCardTypeRate = new PunchCardTypeRateUsageStrategy
            {
                PunchCardTypeId = SelectedPunchCardType.Id,
                Quantity = 0,
                Rate = 0,
                IsReadOnlyModeRow = false

            };
            PunchCardTypeUsageStrategyList.Insert(0, punchCardTypeRate);
        }

        /// <summary>
        /// Same rule as OnCancelHandler: saved strategies are reset and locked again, and unsaved
        /// ones are removed from the list.
        /// </summary>
        private void OnCancelPunchCardTypeRateUsageStrategyHandler(PunchCardTypeRateUsageStrategy punchCardTypeRate)
        {
            if (punchCardTypeRate.Id > 0)
            {
                punchCardTypeRate.Reset();
                punchCardTypeRate.IsReadOnlyModeRow = true;
            }
            else
            {
                PunchCardTypeUsageStrategyList.Remove(punchCardTypeRate);
            }
        }

        /// <summary>
        /// Backup comes before unlocking the row so that a later cancel can Reset it.
        /// </summary>
        private void OnEditUsageStrategyHandler(PunchCardTypeRateUsageStrategy punchCardTypeRate)
        {
            punchCardTypeRate.Backup();
            punchCardTypeRate.IsReadOnlyModeRow = false;
        }

        /// <summary>
        /// Opens the rate-management popup for one strategy as a modal dialog owned by the main
        /// window. While it is open, the child's AfterUpdate reloads both lists here through
        /// After_Update. ShowDialog blocks until the popup closes, and this view model then raises
        /// its own AfterUpdate whether or not anything changed.
        /// </summary>
        private void OnManageRatesforUsageStrategyHandler(PunchCardTypeRateUsageStrategy punchCardTypeRate)
        {            
            ManageRatesforUsageStrategyPopup view = new ManageRatesforUsageStrategyPopup(punchCardTypeRate)
            {
                Owner = Application.Current.MainWindow
            };
            view.viewModel.AfterUpdate += new EventHandler(After_Update);
            view.ShowDialog();
            if (AfterUpdate != null)
            {
                AfterUpdate(null, default(EventArgs));
            }
        }

        /// <summary>
        /// Same confirm, delete and refresh flow as OnRemoveHandler, keyed by the strategy Id.
        /// Success updates TotalAmount and reloads the usage-strategy list.
        /// </summary>
        private void OnRemoveUsageStrategyHandler(PunchCardTypeRateUsageStrategy punchCardTypeRate)
        {
            var answer = System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the UsageStrategy? ", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo);
            if (answer == System.Windows.Forms.DialogResult.Yes)
            {
                POSDataAccess.DeletePunchCardTypeRateUsageStrategy(punchCardTypeRate.Id, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var data = JsonConvert.DeserializeObject<PunchCardTypeRateResponseBody>(xx.Content);
                        if (data.Status != 1)
                        {
                            AlertManager.ShowAlert(data.Message, null);
                            return;
                        }
                        var punchCardTypeRates = data.Record;
                        TotalAmount = Convert.ToDecimal(punchCardTypeRates?.PunchcardType?.TotalAmount);
                        AlertManager.ShowAlert(data.Message, null);
                        if (AfterUpdate != null)
                        {
                            AfterUpdate(null, default(EventArgs));
                        }
                        GetPunchCardusageStrategy();
                    }
                    else if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// Handler for the manage-rates popup's AfterUpdate. It reloads both lists, because
        /// changing a strategy's rates can affect either grid.
        /// </summary>
        private void After_Update(object sender, EventArgs e)
        {
            GetPunchCardTypeRate();
            GetPunchCardusageStrategy();
        }

        /// <summary>
        /// GETs the club's rack rates, class rules and reservation resource types in one call, with
        /// the configured key, version and token headers. A non-200 status, or a body without a
        /// Record, leaves the existing collections unchanged. Status 0 shows the server message.
        /// Status 1 replaces all three collections with new instances, then enriches the items.
        /// Exceptions thrown while building them are shown in a message box and not rethrown.
        /// </summary>
        public async Task GetRackClassRate()
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            var request = new RestSharp.RestRequest(RestConfig.GetRateForPunchCardTypeRate)
            {

                Method = RestSharp.Method.GET
            };
            request.AddParameter("ClubId", ApplicationData.Instance.SelectedCourse.Club.ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource source = new CancellationTokenSource();
            var res = await client.ExecuteTaskAsync(request, source.Token);
            var dataResponseBody = res.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<PunchCardRackClassRateResponseBody>(res.Content) : null;
            if (dataResponseBody?.Record != null)
            {
                try
                {
                    if (dataResponseBody.Status == 0)
                    {
                        AlertManager.ShowAlert(dataResponseBody.Message, null);
                        return;
                    }
                    else if (dataResponseBody.Status == 1)
                    {
                        // Resource types are filled first because the loops below look up each
                        // rack rate's and class rule's resource type in this collection.
                        ReservationResourceTypeCollection = new ObservableCollection<ReservationResourceType>();
                        ReservationResourceTypeCollection.AddRange(dataResponseBody.Record.ReservationResourceTypes);

                        RACKRates = new ObservableCollection<RACKRate>();
                        RACKRates.AddRange(dataResponseBody.Record.RackRate);

                        ClassRules = new ObservableCollection<ClassRuleInfo>();
                        ClassRules.AddRange(dataResponseBody.Record.ClassRule);

                        foreach (var item in ClassRules)
                        {
                            item.ReservationResourceType = ReservationResourceTypeCollection?.FirstOrDefault(a => a.ID == item.ReservationResourceTypeId);
                            // Display text for a class rule: with ClassTypeName "Junior" and Title
                            // "Weekend" it is "Junior | Weekend". A blank or whitespace Title
                            // gives just "Junior".
                            item.SelectedClassTypeNameOrTitle = string.IsNullOrWhiteSpace(item.Title) ? item.ClassTypeName : $"{item.ClassTypeName} | {item.Title}";
                            item.CourseName = selectedClubCoursesList.Where(m => m.ID == item.CourseID.ToString()).FirstOrDefault().COURSE_NAME;
                        }
                        foreach (var item in RACKRates)
                        {
                            item.ReservationResourceType = ReservationResourceTypeCollection?.FirstOrDefault(a => a.ID == item.ReservationResourceTypeId);
                            item.CourseName = selectedClubCoursesList.Where(m => m.ID == item.CourseID.ToString()).FirstOrDefault().COURSE_NAME;
                        }

                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }

            }

        }

        /// <summary>
        /// GETs class-rule settings for the selected course and rebuilds ClassRules from
        /// Record.Settings. Each setting gets its class type from GolferClassTypes by ClassTypeID.
        /// SingleOrDefault throws when more than one type matches, and that exception, like any
        /// other in the block, is shown in a message box. The body is deserialized whatever the
        /// HTTP status is.
        /// </summary>
        public async Task GetClassRate()
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            var request = new RestSharp.RestRequest(RestConfig.GetClassRuleSettings)
            {

                Method = RestSharp.Method.GET
            };
            request.AddParameter("courseId", ApplicationData.Instance.SelectedCourse.ID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource source = new CancellationTokenSource();
            var res = await client.ExecuteTaskAsync(request, source.Token);
            var dataResponseBody = JsonConvert.DeserializeObject<GetClassRuleSettingsResModel>(res.Content);
            if (dataResponseBody.Record != null)
            {
                try
                {
                    if (dataResponseBody.Status == 0)
                    {
                        AlertManager.ShowAlert(dataResponseBody.Message, null);
                        return;
                    }
                    else if (dataResponseBody.Status == 1)
                    {
                        ClassRules = new ObservableCollection<ClassRuleInfo>();
                        dataResponseBody.Record.Settings.AsEnumerable().ToList().ForEach(item =>
                        {
                            item.SelectClassType = GolferClassTypes.SingleOrDefault(t => t.ID == item.ClassTypeID);
                            ClassRules.Add(item);
                        });
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }

            }

        }

        /// <summary>
        /// Queues the action on the WPF dispatcher and returns at once, without waiting for it to
        /// run.
        /// </summary>
        private void RunOnMainThread(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Adds each row's Rate × Quantity to the card's current TotalAmount. Rows with rates 10×2
        /// and 5×3 add 35 to whatever total the card already holds.
        /// </summary>
        public void UpdatePunchCardTypeAmount()
        {
            foreach (PunchCardTypeRate item in PunchCardTypeRates)
            {
                SelectedPunchCardType.TotalAmount += Convert.ToDecimal((item.Rate * item.Quantity));
            }
        }
        #region Event Handlers        
        private void OnSelecetdRackRateItem(PunchCardTypeRate punchCardTypeRate)
        {
            var st = punchCardTypeRate.Id;
        }
        #endregion
        #region Helper Methods

        /// <summary>
        /// Does the same work as the per-row step in GetPunchCardusageStrategy: it fills CourseName
        /// from the club's courses by matching the string ID, then appends the row to the current
        /// list.
        /// </summary>
        private void AddUsageStrategyWithCourseName(PunchCardTypeRateUsageStrategy s)
        {
            s.CourseName = selectedClubCoursesList.Where(m => m.ID == s.CourseId.ToString()).FirstOrDefault().COURSE_NAME;
            PunchCardTypeUsageStrategyList.Add(s);
        }
        #endregion 
    }
}

/*
 * Holds the bindable state and start-up wiring for the golf league popup. This includes
 * change-notifying properties for its tabs, lists, paging and totals, the command objects the view
 * binds to, and the constructor that builds them. Construction runs in a fixed order: it publishes
 * the selected event id, calls GetTeeSheetRecourseSettings, loads an existing event that has
 * customers, creates the commands, calls GetRackRateClassRateForLeague, then builds the hole group
 * lists from the course settings. Several tab flags start a data load when set to true, so
 * selecting a tab is what fills its list. The customer pickers copy a chosen customer into slot 1
 * or slot 2, and LoadCustomers turns both slots into a two-entry CustomerList.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Reflection.Emit;
using System.Runtime.Remoting.Contexts;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Microsoft.Win32;
using POSApp.Common;
using POSApp.DialogWindows.Customers;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.DialogWindows.SpecialEvent;
using Microsoft.Practices.Prism.Events;
using POSApp.DialogWindows;
using System.Timers;
using static iTextSharp.text.pdf.events.IndexEvents;
using Microsoft.Practices.Prism.Commands;
using RestSharp;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
using System.Security.Principal;

namespace POSApp.ViewModels.EventManager
{
    public partial class AddGolfLeaguePopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Private Fields
        /// <summary>
        /// These are public fields for a second paged list, kept apart from CurrentPage. The
        /// constructor sets currentPage1 back to 1, and pageSize1 starts at 25 rows.
        /// </summary>
        public int? pageSize1 = 25;
        public int? currentPage1 = 1;
        /// <summary>
        /// These are nullable page counts that start at 0 rather than null.
        /// </summary>
        private int? totalPages1 = 0;
        private int? totalPages2 = 0;
        /// <summary>
        /// Both flags start true, so whatever binds to them starts enabled until code sets them
        /// false.
        /// </summary>
        private bool isSendEnable = true;
        private bool isSaveEnable = true;
        /// <summary>
        /// Starts collapsed, so no spinner shows until it is set to Visible.
        /// </summary>
        private Visibility _SpinnerVisibility = Visibility.Collapsed;
        private int _currentPage = 1;
        /// <summary>
        /// Backing value for TypeOfGolfers. It starts at 0, not null.
        /// </summary>
        private int? typeOfGolfers = 0;
        /// <summary>
        /// Starts as an empty instance rather than null, so it can be read before anything replaces
        /// it.
        /// </summary>
        private TeeSheetCourseResourceResponce teeSheetCourseResourceResponce = new TeeSheetCourseResourceResponce();
        #endregion Private Fields

        #region Properties
        /// <summary>
        /// Plain notifying flag. Like most setters here, it raises PropertyChanged on every
        /// assignment, even when the new value equals the old one.
        /// </summary>
        public bool IsOtherTabsEnable
        {
            get
            {
                return isOtherTabsEnable;
            }
            set
            {
                isOtherTabsEnable = value;
                RaisePropertyChanged("IsOtherTabsEnable");
            }
        }

        public string CommentForCommunication
        {
            get
            {
                return commentForCommunication;
            }
            set
            {
                commentForCommunication = value;
                RaisePropertyChanged("CommentForCommunication");
            }
        }

        /// <summary>
        /// Setting this to true restarts paging at page 1 and swaps in a new empty
        /// CommunicationList before CommunicationListPopulate runs, so messages from an earlier
        /// visit are not mixed into the fresh load. Every true assignment reloads. Setting it to
        /// false only raises the notification and keeps the current list.
        /// </summary>
        public bool IsCommunicationSelected
        {
            get
            {
                return isCommunicationSelected;
            }
            set
            {
                isCommunicationSelected = value;
                if (isCommunicationSelected)
                {
                    CurrentPage = 1;
                    // A new instance is assigned rather than calling Clear, so the
                    // CommunicationList setter raises its own change notification and the view
                    // rebinds to the empty list.
                    CommunicationList = new ObservableCollection<EventMessages>();
                    CommunicationListPopulate();
                }
                RaisePropertyChanged("IsCommunicationSelected");
            }
        }

        public ObservableCollection<EventMessages> CommunicationList
        {
            get
            {
                return communicationList;
            }
            set
            {
                communicationList = value;
                RaisePropertyChanged("CommunicationList");
            }
        }

        /// <summary>
        /// The setter has no bounds check. Any int, including 0 or a negative number, is stored and
        /// announced, and nothing here keeps it within 1 to TotalPages.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }

        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }
        
        public bool IsEnabledAdd
        {
            get
            {
                return isEnabledAdd;
            }
            set
            {
                isEnabledAdd = value;
                RaisePropertyChanged("IsEnabledAdd");
            }
        }

        public string SelectedPath
        {
            get
            {
                return _selectedPath;
            }
            set
            {
                _selectedPath = value;
                RaisePropertyChanged("SelectedPath");
            }
        }

        public ObservableCollection<EventAttachment> EventAttachmentList
        {
            get
            {
                return eventAttachmentList;
            }
            set
            {
                eventAttachmentList = value;
                RaisePropertyChanged("EventAttachmentList");
            }
        }

        /// <summary>
        /// Each true assignment turns IsEnabledAdd on and reloads the attachments through
        /// LoadAttachmentsCollection. A false assignment leaves IsEnabledAdd as it was and loads
        /// nothing.
        /// </summary>
        public bool IsAttachmentSelected
        {
            get
            {
                return isAttachmentSelected;
            }
            set
            {
                isAttachmentSelected = value;
                if (isAttachmentSelected)
                {
                    IsEnabledAdd = true;
                    LoadAttachmentsCollection();
                }
                RaisePropertyChanged("IsAttachmentSelected");
            }
        }

        public ObservableCollection<GolferDetail> GolferList
        {
            get
            {
                return golferList;
            }
            set
            {
                golferList = value;
                RaisePropertyChanged("GolferList");
            }
        }

        /// <summary>
        /// Nullable, so null is a value it can hold alongside the initial 0.
        /// </summary>
        public int? TypeOfGolfers
        {
            get
            {
                return typeOfGolfers;
            }
            set
            {
                typeOfGolfers = value;
                RaisePropertyChanged("TypeOfGolfers");
            }
        }

        public ObservableCollection<GolfleagueFeeType> GolfleagueFeeTypesList
        {
            get
            {
                return golfleagueFeeTypesList;
            }
            set
            {
                golfleagueFeeTypesList = value;
                RaisePropertyChanged("GolfleagueFeeTypesList");
            }
        }
        /// <summary>
        /// The constructor sets this to false, so the popup always opens outside payment mode.
        /// </summary>
        public bool IsPaymentMode
        {
            get { return isPaymentMode; }
            set
            {
                isPaymentMode = value;
                RaisePropertyChanged("IsPaymentMode");
            }
        }
        public decimal Applied
        {
            get
            {
                return _Applied;
            }
            set
            {
                _Applied = value;
                RaisePropertyChanged("Applied");
            }
        }
        public decimal Liability
        {
            get
            {
                return _Liability;
            }
            set
            {
                _Liability = value;
                RaisePropertyChanged("Liability");
            }
        }
        public event EventHandler AfterEditGolferDetails;
        public ObservableCollection<EventGolfer> EventGolfersData
        {
            get
            {
                return _EventGolfersData;
            }
            set
            {
                _EventGolfersData = value;
                RaisePropertyChanged("EventGolfersData");
            }
        }
        /// <summary>
        /// Unlike the other tab flags, this one raises its notification before loading. Bindings
        /// therefore already see the tab as selected while LoadEventGolfers runs. Every true
        /// assignment reloads the golfers.
        /// </summary>
        public bool IsEventGolfersSelected
        {
            get
            {
                return _isEventGolfersSelected;
            }
            set
            {
                _isEventGolfersSelected = value;
                RaisePropertyChanged("IsEventGolfersSelected");
                if (IsEventGolfersSelected)
                {
                    LoadEventGolfers();
                }
            }
        }
        public string EventGolfersDataStatus
        {
            get
            {
                return _EventGolfersDataStatus;
            }
            set
            {
                _EventGolfersDataStatus = value;
                RaisePropertyChanged("EventGolfersDataStatus");
            }
        }
        public string EventGolfersCount
        {
            get
            {
                return _EventGolfersCount;
            }
            set
            {
                _EventGolfersCount = value;
                RaisePropertyChanged("EventGolfersCount");
            }
        }

        /// <summary>
        /// Each true assignment calls LoadEventLedgers before the change is announced. Setting it
        /// to false only notifies.
        /// </summary>
        public bool IsLedgerSelected
        {
            get
            {
                return isLedgerSelected;
            }
            set
            {
                isLedgerSelected = value;
                if (isLedgerSelected)
                {
                    LoadEventLedgers();
                }
                RaisePropertyChanged("IsLedgerSelected");
            }
        }
        public ObservableCollection<EventLedgerData> EventLedgerList
        {
            get
            {
                return eventLedgerList;
            }
            set
            {
                eventLedgerList = value;
                RaisePropertyChanged("EventLedgerList");
            }
        }

        /// <summary>
        /// These three lists have no named backing field. Their values are read and written through
        /// GetPropertyValue and SetPropertyValue, with the value type given explicitly.
        /// </summary>
        public ObservableCollection<RACKRate> LeagueRackRates
        {
            get { return GetPropertyValue<ObservableCollection<RACKRate>>(); }
            set { SetPropertyValue<ObservableCollection<RACKRate>>(value); }
        }
        public ObservableCollection<RACKRate> SearchRackLeagueRates
        {
            get { return GetPropertyValue<ObservableCollection<RACKRate>>(); }
            set { SetPropertyValue<ObservableCollection<RACKRate>>(value); }
        }
        public ObservableCollection<ClassRuleInfo> ClassRules
        {
            get { return GetPropertyValue<ObservableCollection<ClassRuleInfo>>(); }
            set { SetPropertyValue<ObservableCollection<ClassRuleInfo>>(value); }
        }

        /// <summary>
        /// The two resource lists below are plain notifying collections. Replacing either list
        /// raises its notification; changes inside a collection are reported by
        /// ObservableCollection itself.
        /// </summary>
        public ObservableCollection<ResourceList> FirstInstanceResourceList
        {
            get { return firstInstanceResourceList; }
            set
            {
                firstInstanceResourceList = value;
                RaisePropertyChanged("FirstInstanceResourceList");
            }
        }

        public ObservableCollection<ResourceList> RotateResourceList
        {
            get { return rotateResourceList; }
            set
            {
                rotateResourceList = value;
                RaisePropertyChanged("RotateResourceList");
            }
        }
        #endregion Properties

        #region Commands
        /// <summary>
        /// Every command is assigned in InitCommand, which the constructor calls after LoadOnEdit.
        /// Code that runs earlier in construction therefore sees these properties as null.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveGolfLeagueCommand { get; set; }
        public ICommand EventPaymentCommand { get; set; }
        public ICommand FinalPaymentCommand { get; set; }
        public ICommand AddNewDepartmentCommand { get; set; }
        public ICommand OpenManageDepartmentCommand { get; set; }
        public ICommand RemoveDepartmentCommand { get; set; }
        public ICommand SaveInstructionCommand { get; set; }
        public ICommand SaveGolflerDetailCommand { get; set; }
        public ICommand AddCommentCommand { get; set; }
        public ICommand AddAttachmentCommand { get; set; }
        public ICommand DeleteAttachmentCommand { get; set; }
        public ICommand DownloadAttachmentCommand { get; set; }
        public ICommand SubmitCommand { get; set; }
        public ICommand ClearCommand { get; set; }
        public ICommand OpenSearchFirstCustomerPopupCommand { get; set; }
        public ICommand OpenSearchSecondCustomerPopupCommand { get; set; }
        public ICommand DeletedSecondCustomerCommand { get; set; }
        public ICommand OpenAddFirstCustomerPopupCommand { get; set; }
        public ICommand OpenAddSecondCustomerPopupCommand { get; set; }
        public ICommand EditEventScheduleCommand { get; set; }
        public ICommand SaveEventScheduleCommand { get; set; }
        public ICommand CancelEventScheduleCommand { get; set; }
        public ICommand RestcEventScheduleCommand { get; set; }
        public ICommand ViewCustomerProfileCommand { get; set; }
        public ICommand ViewCustomerProfileCommandSecond { get; set; }
        public ICommand AddNewEventGolferCommand { get; set; }
        public ICommand EditEventGolferCommand { get; set; }
        public ICommand DeleteEventGolferCommand { get; set; }
        public ICommand EventGolferPaymentCommand { get; set; }
        public ICommand ExcelExportAll { get; set; }
        public ICommand EventGolferPaymentLinkCommand { get; set; }
        public ICommand LoadEventLedgerCommand { get; set; }
        public ICommand OpenLedgerReceiptCommand { get; set; }
        public ICommand MakeAdjustmentCommand { get; set; }
        public ICommand OpenManageGolfLeagueResourcesCommand { get; set; }
        public ICommand CheckedFirstInstanceSelectionCommand { get; set; }
        public ICommand CheckedRotateSelectionCommand { get; set; }
        #endregion Commands

        #region Constructor
        public AddGolfLeaguePopupViewModel(BanquetEvent eventobj, AddGolfLeague addgolfleaguepopup, IEventAggregator EventAggregator)
        {
            // The event id is set first so later construction steps can read it. A null event
            // stores 0.
            ApplicationData.Instance.CurrentSelectedEventId = eventobj?.ID ?? 0;
            this.EventAggregator = EventAggregator;
            addgolfleaguepopview = addgolfleaguepopup;
            // Runs before the edit load, so whatever it sets up is already in place when
            // LoadOnEdit runs.
            GetTeeSheetRecourseSettings();
            // An existing event is loaded for editing only when it is non-null and has a Customers
            // collection. A null event leaves Eventobj unassigned and starts an empty form.
            if (eventobj != null)
            {
                this.Eventobj = eventobj;
                if (Eventobj.Customers != null)
                {
                    LoadOnEdit(this.Eventobj);
                }
            }
            // OnImportsSatisfied is called directly here, and is skipped entirely when no
            // aggregator was passed.
            if (EventAggregator != null)
            {
                this.OnImportsSatisfied();
            }
            // Commands are created after any edit load, so LoadOnEdit cannot rely on them.
            InitCommand();
            GetRackRateClassRateForLeague();
            // LoadCustomers calls Clear on this list, so it depends on the list having been
            // created here.
            this.CustomerList = new ObservableCollection<GF_Customer>();
            InitializeWeekHoleGroups();
            // When nothing has chosen a hole group yet, as with a new league, the course's
            // configured Front name becomes the default.
            if (this.SelectedWeekHoleGroup == null)
            {
                this.SelectedWeekHoleGroup = ApplicationData.Instance.Settings.Front;
            }
            ScreenTitle = "ADD GOLF LEAGUE";
            IsPaymentMode = false;
            // The chained assignment sets the CurrentPage1 property to 1 and then copies that same
            // 1 into the currentPage1 field.
            currentPage1 = CurrentPage1 = 1;
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Builds three hole group lists from Settings.TeeSheetResource. FirstWeekHoleGroups and
        /// FirstWeekAllHoleGroup get the same display names in separate collection instances.
        /// HoleGroupResources gets key/value pairs. For example, "Front and Back" with Front
        /// "North" and Back "South" gives the names North and South, and the pairs front/north and
        /// back/south.
        /// </summary>
        private void InitializeWeekHoleGroups()
        {
            FirstWeekHoleGroups = new ObservableCollection<string>();
            // A null TeeSheetResource falls back to Front and Back.
            if (ApplicationData.Instance.Settings.TeeSheetResource != null)
            {
                // The comparisons are exact and case-sensitive. A non-null value that matches none
                // of the three texts leaves all three lists empty.
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front")
                {
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Front);
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front and Back")
                {
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Front);
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Back);
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front Middle and Back")
                {
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Front);
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Middle);
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Back);
                }
            }
            else
            {
                FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Front);
                FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Back);
            }

            // Filled by the same rules as FirstWeekHoleGroups, so the two collections always end
            // up with the same entries.
            FirstWeekAllHoleGroup = new ObservableCollection<string>();
            if (ApplicationData.Instance.Settings.TeeSheetResource != null)
            {
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front")
                {
                    FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Front);
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front and Back")
                {
                    FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Front);
                    FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Back);
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front Middle and Back")
                {
                    FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Front);
                    FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Middle);
                    FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Back);
                }
            }
            else
            {
                FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Front);
                FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Back);
            }

            // Each Key is a fixed lowercase word, while Value is the configured name lowercased.
            // Because ToLower is called on them, every setting a branch uses must be non-null, or
            // a NullReferenceException is thrown. For example, Middle must be set for the
            // three-group case.
            HoleGroupResources = new ObservableCollection<TeesheetResourceTypes>();
            if (ApplicationData.Instance.Settings.TeeSheetResource != null)
            {
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes
                    {
                        Key = "front",
                        Value = ApplicationData.Instance.Settings.Front.ToLower()
                    });
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front and Back")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes
                    {
                        Key = "front",
                        Value = ApplicationData.Instance.Settings.Front.ToLower()
                    });
                    HoleGroupResources.Add(new TeesheetResourceTypes
                    {
                        Key = "back",
                        Value = ApplicationData.Instance.Settings.Back.ToLower()
                    });
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front Middle and Back")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes
                    {
                        Key = "front",
                        Value = ApplicationData.Instance.Settings.Front.ToLower()
                    });
                    HoleGroupResources.Add(new TeesheetResourceTypes
                    {
                        Key = "middle",
                        Value = ApplicationData.Instance.Settings.Middle.ToLower()
                    });
                    HoleGroupResources.Add(new TeesheetResourceTypes
                    {
                        Key = "back",
                        Value = ApplicationData.Instance.Settings.Back.ToLower()
                    });
                }
            }
            else
            {
                HoleGroupResources.Add(new TeesheetResourceTypes
                {
                    Key = "front",
                    Value = ApplicationData.Instance.Settings.Front.ToLower()
                });
                HoleGroupResources.Add(new TeesheetResourceTypes
                {
                    Key = "back",
                    Value = ApplicationData.Instance.Settings.Back.ToLower()
                });
            }
        }
        /// <summary>
        /// ViewLoadedCommand and SaveGolfLeagueCommand use Telerik's DelegateCommand, and the rest
        /// use Prism's. The generic commands pass the binding's CommandParameter to their handler
        /// as the given type, such as EventGolfer or GolfLeagueScheduleData.
        /// </summary>
        private void InitCommand()
        {
            this.ViewLoadedCommand = new Telerik.Windows.Controls.DelegateCommand(this.ViewLoaded);
            this.SaveGolfLeagueCommand = new Telerik.Windows.Controls.DelegateCommand(this.OnSaveGolfLeague);
            this.EventPaymentCommand = new DelegateCommand(this.OnEventPayment);
            this.FinalPaymentCommand = new DelegateCommand(this.OnFinalPayment);
            this.AddNewDepartmentCommand = new DelegateCommand(this.OnAddNewDepartment);
            this.OpenManageDepartmentCommand = new DelegateCommand(this.OpenManageDepartment);
            this.RemoveDepartmentCommand = new DelegateCommand(this.OnRemoveDepartment);
            this.SaveInstructionCommand = new DelegateCommand(this.OnSaveInstruction);
            this.SaveGolflerDetailCommand = new DelegateCommand(this.OnSaveGolflerDetail);
            this.AddCommentCommand = new DelegateCommand(this.OnAddComment);
            this.AddAttachmentCommand = new DelegateCommand(this.OnAddAttachment);
            this.DeleteAttachmentCommand = new DelegateCommand<object>(this.OnDeleteAttachment);
            this.DownloadAttachmentCommand = new DelegateCommand<object>(this.OnDownloadAttachment);
            this.SubmitCommand = new DelegateCommand(this.OnSubmit);
            this.ClearCommand = new DelegateCommand<object>(this.OnClear);
            this.OpenSearchFirstCustomerPopupCommand = new DelegateCommand(this.OpenFirstSearchCustomerPopup);
            this.OpenSearchSecondCustomerPopupCommand = new DelegateCommand(this.OpenSecondSearchCustomerPopup);
            this.DeletedSecondCustomerCommand = new DelegateCommand(this.DeletedSecondCustomer);
            this.OpenAddFirstCustomerPopupCommand = new DelegateCommand(this.OpenFirstAddCustomer);
            this.OpenAddSecondCustomerPopupCommand = new DelegateCommand(this.OpenSecondAddCustomer);
            this.EditEventScheduleCommand = new DelegateCommand<GolfLeagueScheduleData>(this.OnEditEventSchedule);
            this.SaveEventScheduleCommand = new DelegateCommand<object>(this.OnSaveEventSchedule);
            this.CancelEventScheduleCommand = new DelegateCommand<GolfLeagueScheduleData>(this.OnCancelEventSchedule);
            this.RestcEventScheduleCommand = new DelegateCommand(this.OnResetEventSchedule);
            this.ViewCustomerProfileCommand = new DelegateCommand<object>(this.ViewCustomerProfile);
            this.ViewCustomerProfileCommandSecond = new DelegateCommand<object>(this.ViewCustomerProfileSecond);
            this.AddNewEventGolferCommand = new DelegateCommand<EventGolfer>(this.OnAddNewEventGolfer);
            this.EditEventGolferCommand = new DelegateCommand<EventGolfer>(this.OnEditEventGolfer);
            this.DeleteEventGolferCommand = new DelegateCommand<EventGolfer>(this.OnDeleteEventGolfer);
            this.EventGolferPaymentCommand = new DelegateCommand<EventGolfer>(this.OnEventGolferPayment);
            this.ExcelExportAll = new DelegateCommand(this.OnLeagueRosterExport);
            this.EventGolferPaymentLinkCommand = new DelegateCommand<EventGolfer>(this.SendPaymentLinkCommand);
            this.LoadEventLedgerCommand = new DelegateCommand(this.LoadEventLedgers);
            this.OpenLedgerReceiptCommand = new DelegateCommand<EventLedgerData>(this.OpenLedgerReceiptDetails);
            this.MakeAdjustmentCommand = new DelegateCommand<object>(OnMakeVoucherAdjustment);
            this.LoadEventOrderTrackingCommand = new DelegateCommand(this.LoadEventOrderTracking);
            this.CheckedEventTrackingSelectionCommand = new DelegateCommand<EventTrackingTerminalLocation>(CheckedEventTrackingSelection);
            this.OpenEventTrackingOrderReceiptCommand = new DelegateCommand<EventTrackingOrderData>(OpenEventTrackingOrderReceiptDetails);
            this.OpenManageGolfLeagueResourcesCommand = new DelegateCommand<GolfLeagueScheduleData>(this.OpenManageGolfLeagueResources);
            this.CheckedFirstInstanceSelectionCommand = new DelegateCommand<object>(this.CheckedFirstInstanceSelection);
            this.CheckedRotateSelectionCommand = new DelegateCommand<object>(this.CheckedRotateSelection);
        }

        /// <summary>
        /// Opens the add-customer dialog modally and copies the new customer into slot 1. Any
        /// exception, from the dialog or from reading its view model, is reported through
        /// HandleExceptionErrorMessage and does not propagate.
        /// </summary>
        private void OpenFirstAddCustomer()
        {
            try
            {
                var popUp = new AddCustomerPopUp(EventAggregator);
                popUp.viewModel.ModalTitle = "ADD CUSTOMER";
                popUp.viewModel.IsGeneralTabSelected = true;
                bool? result = popUp.ShowDialog();
                // Slot 1 is filled only when ShowDialog returns false and the dialog's view model
                // holds a CustomerId above 0. A CustomerId of 0 or less, or any other dialog
                // result, leaves the slot untouched.
                if (result == false && popUp.viewModel.CustomerId > 0)
                {
                    CustomerName1 = popUp.viewModel.Customer.FirstName + " " + popUp.viewModel.Customer.LastName;
                    // The id is narrowed to int here.
                    CustomerId1 = (int)popUp.viewModel.CustomerId;
                    // FirstName and LastName are single properties shared by both slots, so they
                    // hold whichever customer was picked last.
                    FirstName = popUp.viewModel.Customer.FirstName;
                    LastName = popUp.viewModel.Customer.LastName;
                    MobileNo1 = popUp.viewModel.Customer.MobileNo;
                    Email1 = popUp.viewModel.Customer.Email;
                    // The address is stored as one string built by GetFullAddress, not as separate
                    // parts.
                    Address1 = popUp.viewModel.Address.GetFullAddress().ToString();
                    // Sequence 1 marks this customer as the first slot. LoadCustomers passes it on
                    // to the first entry.
                    Sequence1 = 1;
                }
            
        }
        catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
}

        /// <summary>
        /// Mirrors OpenFirstAddCustomer for slot 2, with the same dialog-result and CustomerId
        /// check, and sets Sequence2 to 2.
        /// </summary>
        private void OpenSecondAddCustomer()
        {
            try
            {
                var popUp = new AddCustomerPopUp(EventAggregator);
                popUp.viewModel.ModalTitle = "ADD CUSTOMER";
                popUp.viewModel.IsGeneralTabSelected = true;
                bool? result = popUp.ShowDialog();
                if (result == false && popUp.viewModel.CustomerId > 0)
                {
                    CustomerName2 = popUp.viewModel.Customer.FirstName + " " + popUp.viewModel.Customer.LastName;
                    CustomerId2 = (int)popUp.viewModel.CustomerId;
                    FirstName = popUp.viewModel.Customer.FirstName;
                    LastName = popUp.viewModel.Customer.LastName;
                    MobileNo2 = popUp.viewModel.Customer.MobileNo;
                    Email2 = popUp.viewModel.Customer.Email;
                    Address2 = popUp.viewModel.Address.GetFullAddress().ToString();
                    Sequence2 = 2;
                }

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Opens the customer search dialog and ignores its ShowDialog result. Slot 1 is filled
        /// only when popUp.Customer is non-null, but the values are read from popUp.NewCustomer.
        /// After filling the slot it calls refreshCustomers.
        /// </summary>
        private void OpenFirstSearchCustomerPopup()
        {
            var popUp = new AddSelectCustomerPopupView(null, null, EventAggregator);
            popUp.ShowDialog();
            if (popUp.Customer != null)
            {
                CustomerName1 = popUp.NewCustomer.FirstName + " " + popUp.NewCustomer.LastName;
                // A null CustomerId stays null instead of becoming 0.
                CustomerId1 = popUp.NewCustomer.CustomerId != null ? (long)popUp.NewCustomer.CustomerId : (long?)null;
                FirstName = popUp.NewCustomer.FirstName;
                LastName = popUp.NewCustomer.LastName;
                MobileNo1 = popUp.NewCustomer.MobileNo;
                Email1 = popUp.NewCustomer.Email;
                Address1 = popUp.NewCustomer.Address;
                Sequence1 = 1;
                refreshCustomers();
            }
        }

        /// <summary>
        /// Mirrors OpenFirstSearchCustomerPopup for slot 2, including the refreshCustomers call.
        /// </summary>
        private void OpenSecondSearchCustomerPopup()
        {
            var popUp = new AddSelectCustomerPopupView(null, null, EventAggregator);
            popUp.ShowDialog();
            if (popUp.Customer != null)
            {
                CustomerName2 = popUp.NewCustomer.FirstName + " " + popUp.NewCustomer.LastName;
                CustomerId2 = popUp.NewCustomer.CustomerId != null ? (long)popUp.NewCustomer.CustomerId : (long?)null;
                FirstName = popUp.NewCustomer.FirstName;
                LastName = popUp.NewCustomer.LastName;
                MobileNo2 = popUp.NewCustomer.MobileNo;
                Email2 = popUp.NewCustomer.Email;
                Address2 = popUp.NewCustomer.Address;
                Sequence2 = 2;
                refreshCustomers();
            }
        }
        /// <summary>
        /// Puts slot 2 back to its empty state. CustomerId2 and Sequence2 become null, and the text
        /// fields become empty strings. The shared FirstName and LastName are cleared too.
        /// </summary>
        public void DeletedSecondCustomer()
        {
            CustomerId2 = null;
            CustomerName2 = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            MobileNo2 = string.Empty;
            Email2 = string.Empty;
            Address2 = string.Empty;
            Sequence2 = null;
        }
        /// <summary>
        /// Clears and refills the same CustomerList instance, so bindings to that collection keep
        /// working, and returns it. It always adds exactly two entries, in slot order, even when
        /// slot 2 is empty. FirstName, LastName and Gender are left null, and the display name goes
        /// in Name.
        /// </summary>
        private ObservableCollection<GF_Customer> LoadCustomers()
        {
            CustomerList.Clear();
            // ID uses Convert.ToInt32. A null id becomes 0, so an empty slot 2 gives ID 0 with a
            // null Sequence, and 42 stays 42. An id above int.MaxValue throws an
            // OverflowException.
            CustomerList.Add(new GF_Customer
            {
                ID = Convert.ToInt32(CustomerId1),
                FirstName = null,
                LastName = null,
                Email = Email1,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                MobileNo = MobileNo1,
                Gender = null,
                Address = Address1,
                Name = CustomerName1,
                Sequence = Sequence1
            });
            // The second entry is built the same way from the slot 2 fields. CourseId is read from
            // SelectedCourse, which must be non-null when this runs.
            CustomerList.Add(new GF_Customer
            {
                ID = Convert.ToInt32(CustomerId2),
                FirstName = null,
                LastName = null,
                Email = Email2,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                MobileNo = MobileNo2,
                Gender = null,
                Address = Address2,
                Name = CustomerName2,
                Sequence = Sequence2
            });

            return CustomerList;
        }
        #endregion Methods
    }
}

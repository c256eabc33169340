/*
 * Backs a popup that creates or edits a discount rule linking the class type in Discountobj to an
 * inventory department, an optional sub-department and a percentage. Construction loads the club's
 * departments from the server. When a rule is passed in, it also fetches that rule's stored
 * values. The department load selects the department whose Id equals DepartmentId and then
 * rebuilds SubDepartments from it. Save posts the selected ids and the percentage, and on a Status
 * of 1 raises AfterAddDepartmentRule with the returned rule list. Server replies arrive in
 * callbacks and are applied to bound properties through the WPF dispatcher, so dropdown selection
 * depends on DepartmentId and SubDepartmentId holding their values when a department load
 * completes.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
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
    /// <summary>
    /// The popup edits one discount rule for the class type held in Discountobj.
    /// </summary>
    [Export(typeof(AddDiscountRulePopupViewModel))]
    public class AddDiscountRulePopupViewModel : ViewModelBase
    {
        #region --Member variables--

        /// <summary>
        /// Bound busy flag. It is set when a request starts and cleared by most reply paths; an
        /// Unauthorized reply leaves it set.
        /// </summary>
        private bool isBusy = false;
        /// <summary>
        /// Class type the rule belongs to. Its ID is sent as classTypeId and must be above 0 for a
        /// save to be posted.
        /// </summary>
        private ClassType discountobj;
        /// <summary>
        /// Rule being edited, or null when adding. Save sends its Id as discountRuleId, or 0 when
        /// it is null.
        /// </summary>
        private DiscountRule _DiscountRuleobj;
        /// <summary>
        /// Every rule record returned by the edit fetch in LoadOnEdit.
        /// </summary>
        private ObservableCollection<DiscountRule> _DiscountRuleLists;

        #endregion --Member varables--

        #region Public Properties

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SaveCommand { get; set; }

        public AppSettingsInfo Settings { get; set; }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// Starts true. OnSaveCommand sets it false as soon as Save runs, and the department,
        /// reply-failure and non-1 status paths set it back to true. The invalid class type branch
        /// leaves it false.
        /// </summary>
        private bool isSaveEnable = true;

        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set { isSaveEnable = value; RaisePropertyChanged("IsSaveEnable"); }
        }

        public ClassType Discountobj
        {
            get { return discountobj; }
            set { discountobj = value; RaisePropertyChanged("Discountobj"); }
        }

        public DiscountRule DiscountRuleobj
        {
            get { return _DiscountRuleobj; }
            set { _DiscountRuleobj = value; RaisePropertyChanged("DiscountRuleobj"); }
        }

        public ObservableCollection<DiscountRule> DiscountRuleLists
        {
            get { return _DiscountRuleLists; }
            set { _DiscountRuleLists = value; RaisePropertyChanged("DiscountRuleLists"); }
        }

        /// <summary>
        /// Raw rule list from the edit reply. Only its first entry is copied into the edit fields.
        /// </summary>
        private List<DiscountRule> golfEvent;
        public List<DiscountRule> GolfEvent
        {
            get { return golfEvent; }
            set { golfEvent = value; RaisePropertyChanged("GolfEvent"); }
        }

        private string screenTitle;
        public string ScreenTitle
        {
            get { return screenTitle; }
            set { screenTitle = value; RaisePropertyChanged("ScreenTitle"); }
        }

        /// <summary>
        /// Setting this also queues a ScreenTitle change on the dispatcher, so the title updates
        /// after the IsEditMode notification, not together with it.
        /// </summary>
        private bool isEditMode;
        public bool IsEditMode
        {
            get { return isEditMode; }
            set
            {
                isEditMode = value;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (isEditMode)
                    {
                        this.ScreenTitle = "EDIT DISCOUNT RULE";
                    }
                    else
                    {
                        this.ScreenTitle = "ADD DISCOUNT RULE";
                    }
                }));
                RaisePropertyChanged("IsEditMode");
            }
        }

        //Discounts
        private long departmentId;
        /// <summary>
        /// Department to preselect when the department list arrives. 0 matches the "-- Select
        /// Department --" placeholder.
        /// </summary>
        public long DepartmentId
        {
            get { return departmentId; }
            set { departmentId = value; RaisePropertyChanged("DepartmentId"); }
        }

        private long? subDepartmentId;
        /// <summary>
        /// Sub-department to preselect in DepartmentSelectionChange. If null or unmatched, the
        /// placeholder at index 0 is selected.
        /// </summary>
        public long? SubDepartmentId
        {
            get { return subDepartmentId; }
            set { subDepartmentId = value; RaisePropertyChanged("SubDepartmentId"); }
        }

        /// <summary>
        /// Sent unchanged as discountPercentage on save, including when null.
        /// </summary>
        private decimal? discountPercentage;
        public decimal? DiscountPercentage
        {
            get { return discountPercentage; }
            set { discountPercentage = value; RaisePropertyChanged("DiscountPercentage"); }
        }


        private InventoryDepartment selectedDepartment;
        public InventoryDepartment SelectedDepartment
        {
            get { return selectedDepartment; }
            set { selectedDepartment = value; RaisePropertyChanged("SelectedDepartment"); }
        }


        /// <summary>
        /// After a load, index 0 always holds the placeholder with Id 0. Save rejects that entry.
        /// </summary>
        private ObservableCollection<InventoryDepartment> departments;

        public ObservableCollection<InventoryDepartment> Departments
        {
            get { return departments; }
            set { departments = value; RaisePropertyChanged("Departments"); }
        }

        /// <summary>
        /// Rebuilt by DepartmentSelectionChange. Index 0 is always the placeholder with ID 0, which
        /// save sends as no sub-department.
        /// </summary>
        private ObservableCollection<InventorySubDepartment> subDepartments;

        public ObservableCollection<InventorySubDepartment> SubDepartments
        {
            get { return subDepartments; }
            set { subDepartments = value; RaisePropertyChanged("SubDepartments"); }
        }

        private InventorySubDepartment selectedSubDepartment;

        public InventorySubDepartment SelectedSubDepartment
        {
            get { return selectedSubDepartment; }
            set { selectedSubDepartment = value; this.RaisePropertyChanged("SelectedSubDepartment"); }
        }

        /// <summary>
        /// Gets or sets Event Aggregator.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }



        #endregion Public Properties

        #region --Constructor --
        /// <summary>
        /// Add path: DiscountRuleobj stays null, so save sends discountRuleId 0 and IsEditMode is
        /// never set.
        /// </summary>
        [ImportingConstructor]
        public AddDiscountRulePopupViewModel(AddDiscountRulePopupView addDepartmentRulePopupView, IEventAggregator eventAggregator, ClassType Discounts)
        {
            this.EventAggregator = eventAggregator;
            LoadDepartments();
            this.Discountobj = Discounts;
            this.InitCommand();
        }

        /// <summary>
        /// Edit path. The department request is sent before the rule fetch in LoadOnEdit, but both
        /// complete asynchronously in either order.
        /// </summary>
        [ImportingConstructor]
        public AddDiscountRulePopupViewModel(DiscountRule discountRule, IEventAggregator eventAggregator, ClassType Discounts)
        {
            LoadDepartments();
            this.EventAggregator = eventAggregator;
            this.Discountobj = Discounts;
            // A null rule takes the same path as adding.
            if (discountRule != null)
            {
                this.DiscountRuleobj = discountRule;
                if (this.DiscountRuleobj != null)
                {
                    this.LoadOnEdit(this.DiscountRuleobj);
                }
            }
            this.InitCommand();
        }

        #endregion --Constructor--

        #region Events
        public event EventHandler AfterUpdate;
        /// <summary>
        /// Raised after a successful save. The sender is the List&lt;DiscountRule&gt; from the
        /// reply (empty if the reply has no Record), and the event args are null.
        /// </summary>
        public event EventHandler AfterAddDepartmentRule;
        #endregion Event

        #region --Methods--

        #region PublicMethods
        /// <summary>
        /// ViewLoaded uses Telerik's DelegateCommand, which passes an object parameter. Save uses
        /// Prism's typed DelegateCommand&lt;DiscountRule&gt;.
        /// </summary>
        private void InitCommand()
        {
            this.ViewLoadedCommand = new Telerik.Windows.Controls.DelegateCommand(this.OnViewLoaded);
            this.SaveCommand = new DelegateCommand<DiscountRule>(this.OnSaveCommand);
        }

        /// <summary>
        /// Loads the departments again when the view loads. This load reads DepartmentId and
        /// SubDepartmentId as they stand at that point, which can include values applied by
        /// LoadOnEdit after the constructor's load.
        /// </summary>
        private void OnViewLoaded(object obj)
        {
            LoadDepartments();

            this.Settings = ApplicationData.Instance.Settings;
        }

        #region DropDownListItemSourceSelectionChange
        /// <summary>
        /// Fills SubDepartments with the sub-departments of the department whose Id equals
        /// SelectedDepartment.Id, then selects the entry matching SubDepartmentId. Example:
        /// department 5 with sub-departments 7 and 9 and SubDepartmentId 9 gives the list
        /// [placeholder, 7, 9] with 9 selected. If SubDepartmentId is null, the placeholder is
        /// selected. For the department placeholder, whose SubDepartments is null, the list holds
        /// only the sub-department placeholder.
        /// </summary>
        public void DepartmentSelectionChange()
        {
            SubDepartments = new ObservableCollection<InventorySubDepartment>();
            // Departments must already be assigned. LoadDepartments calls this only after filling
            // it.
            foreach (var item in Departments)
            {
                if (item.SubDepartments != null && this.SelectedDepartment != null)
                {
                    if (item.Id == SelectedDepartment.Id)
                    {
                        Telerik.Windows.Controls.CollectionExtensions.AddRange(SubDepartments, item.SubDepartments);
                    }
                }
            }
            // The placeholder is inserted after the loop, so it always ends up at index 0 whatever
            // the loop added.
            SubDepartments.Insert(0, new InventorySubDepartment() { ID = 0, Name = "-- Select SubDepartment --" });
            SelectedSubDepartment = SubDepartments?.FirstOrDefault(x => x.ID == this.SubDepartmentId);

            if (this.SelectedSubDepartment == null)
            {
                SelectedSubDepartment = SubDepartments.FirstOrDefault();
            }
        }

        /// <summary>
        /// Requests the club's departments for the dropdown. On an OK reply it builds Departments
        /// with a placeholder first, selects by DepartmentId and refreshes the sub-departments.
        /// </summary>
        public void LoadDepartments()
        {
            IsBusy = true;
            long eventMenuDept = Convert.ToInt64(ApplicationData.Instance.Settings.DefaultDepartmentForEventMenu);

            // An Unauthorized reply logs out and leaves IsBusy set. An OK reply is handled on the
            // dispatcher. Any other status shows an error and clears IsBusy.
            POSDataAccess.GetDapartmentListForDropDown(ApplicationData.Instance.SelectedCourse.Club.ClubId, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized) { LogoutonUnAuthorizedAccess(); }
                else if (response.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Deserialisation runs inside the dispatched action, so the reply is
                        // parsed on the UI thread.
                        var responseRecord = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(response.Content);
                        if (responseRecord.Record != null)
                        {
                            Departments = new ObservableCollection<InventoryDepartment>(responseRecord.Record.Departments);
                            Departments.Insert(0, new InventoryDepartment() { Id = 0, Name = "-- Select Department --" });
                            // Example: in add mode DepartmentId is 0, so the placeholder matches.
                            // In edit mode a real Id matches only if LoadOnEdit has already
                            // applied it.
                            SelectedDepartment = Departments?.FirstOrDefault(x => x.Id == this.DepartmentId);

                            // Falls back to the placeholder when the stored Id is not in the list.
                            if (this.SelectedDepartment == null)
                            {
                                SelectedDepartment = Departments.FirstOrDefault();
                            }

                            if (Departments != null)
                            {
                                DepartmentSelectionChange();
                            }
                            IsBusy = false;
                        }
                        // Clears IsBusy even when the reply has no Record and the dropdowns are
                        // left unchanged.
                        IsBusy = false;

                    }));
                }
                else { HandleUnprocessableResponseErrorMessage(true, null); IsBusy = false; }
            });
        }

        #endregion

        /// <summary>
        /// Save is skipped without any message when no real department (Id 0 or null) is selected,
        /// and IsSaveEnable is restored in that case.
        /// </summary>
        private void OnSaveCommand(DiscountRule discountRule)
        {
            this.IsSaveEnable = false;
            if (SelectedDepartment != null && SelectedDepartment.Id > 0)
            {
                // A department has been chosen. The class type must also have a positive ID before
                // anything is posted.
                if (this.Discountobj.ID > 0)
                {
                    IsBusy = true;
                    // subDepartmentId is sent as a string only for a real sub-department. Example:
                    // ID 12 sends "12", and the placeholder's ID 0 sends null. A
                    // SelectedSubDepartment is expected here because a completed department load
                    // always selects one.
                    POSDataAccess.PostDiscountRule(new { discountRuleId = this.DiscountRuleobj != null ? this.DiscountRuleobj.Id : 0, clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, departmentId = SelectedDepartment.Id, classTypeId = this.Discountobj.ID, discountPercentage = DiscountPercentage, subDepartmentId = SelectedSubDepartment.ID > 0 ? SelectedSubDepartment.ID.ToString() : null },
                    (response) =>
                    {
                        // An unauthorised reply logs out and leaves IsBusy true; a status other
                        // than OK or Unauthorized shows an error, clears IsBusy and re-enables
                        // Save.
                        if (response.StatusCode == HttpStatusCode.Unauthorized) { LogoutonUnAuthorizedAccess(); return; }
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsBusy = false;
                                // Reads the numeric Status and the Message text from the reply's
                                // top-level tokens.
                                JObject EmployeeResult = JObject.Parse(response.Content);
                                long Status = long.Parse(((JValue)EmployeeResult.SelectToken("Status")).Value.ToString());
                                string Message = ((JValue)EmployeeResult.SelectToken("Message")).Value.ToString();
                                // Status 1 shows Message as a plain alert. Any other status passes
                                // it to HandleResponseMessage.
                                if (Status == 1)
                                {
                                    AlertManager.ShowAlert(Message);
                                }
                                else
                                {
                                    HandleResponseMessage(Message, null);
                                }
                                if (Status == 1)
                                {
                                    // Parses the same content a second time as a rule list
                                    // response. A null Record leaves an empty list for the event.
                                    var discountRuleResponse = JsonConvert.DeserializeObject<DiscountRuleListResponse>(response.Content);
                                    List<DiscountRule> _GolfEvent = new List<DiscountRule>(); ;
                                    if (discountRuleResponse.Record != null)
                                    {
                                        _GolfEvent = discountRuleResponse.Record;
                                    }
                                    if (this.AfterAddDepartmentRule != null)
                                    {
                                        this.AfterAddDepartmentRule(_GolfEvent, null);
                                    }
                                    IsBusy = false;
                                }
                                else { IsSaveEnable = true; IsBusy = false; }
                            }));
                        }
                        else { HandleUnprocessableResponseErrorMessage(true, null); IsBusy = false; IsSaveEnable = true; }
                    });
                }
                else
                {
                    // Shows an alert only; IsSaveEnable remains false and nothing is posted.
                    AlertManager.ShowAlert("ClassTypeID is invalid");
                }
            }
            else { this.IsSaveEnable = true; }
        }

        /// <summary>
        /// Switches to edit mode and fetches the rule by Id. The reply's first DiscountRuleRecord
        /// entry supplies the percentage and the department and sub-department ids, which steer the
        /// dropdown selection on the next department load.
        /// </summary>
        private void LoadOnEdit(DiscountRule obj)
        {
            this.IsEditMode = true;
            this.IsSaveEnable = true;
            // The try covers only issuing the request. The dispatched action runs later, outside
            // it.
            try
            {
                POSDataAccess.EditDiscountRuleClassType(obj.Id, (response) =>
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized) { LogoutonUnAuthorizedAccess(); return; }
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            var EditResponse = JObject.Parse(response.Content);
                            var TimeEntryResponse = JsonConvert.DeserializeObject<DiscountRuleResponseBody>(response.Content);
                            // Load Data
                            GolfEvent = TimeEntryResponse.Record.DiscountRuleRecord;
                            // The bound list gets its own copy of the reply records, while
                            // GolfEvent keeps the reply's list itself.
                            DiscountRuleLists = new ObservableCollection<DiscountRule>(TimeEntryResponse.Record.DiscountRuleRecord);

                            DiscountPercentage = GolfEvent.FirstOrDefault().DiscountPercentage;
                            DepartmentId = GolfEvent.FirstOrDefault().DepartmentId;
                            SubDepartmentId = GolfEvent.FirstOrDefault().SubDepartmentId;
                            DiscountPercentage = GolfEvent.FirstOrDefault().DiscountPercentage;

                        }));
                    }
                    else { HandleUnprocessableResponseErrorMessage(true, null); IsBusy = false; IsSaveEnable = true; }
                });
            }
            catch (Exception exception)
            {
                // Shows the exception text and re-enables Save so the popup stays usable.
                System.Windows.MessageBox.Show(exception.Message, "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                this.IsSaveEnable = true;
            }
        }
        #endregion Internal Methods
        #endregion Methods
    }
}

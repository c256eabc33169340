/*
 * Drives a popup for adding or editing a rule that links a discount to an inventory department,
 * and optionally a sub-department, with a percentage or amount value. Each constructor requests
 * the club's department list from the server. The edit constructor also fetches the existing rule
 * and copies its fields into the bound properties. Server callbacks are marshalled onto the WPF
 * dispatcher before they touch bound state, and a 401 response logs the user out. Save checks the
 * value for the chosen type, posts the rule, and on success raises AfterAddDepartmentRule with the
 * rule list the server returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using POSApp.DialogWindows.Settings;
using Telerik.Windows.Controls;
using POSApp.Data.Repository;
using POSApp.Data.DataModels.Settings;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using System.Net;
using Newtonsoft.Json;
using POSApp.DialogWindows;
using static POSApp.Data.Repository.POSDataAccess;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported through MEF so the container can build it. Both constructors carry
    /// ImportingConstructor, and callers pass their arguments to whichever one fits add or edit
    /// mode.
    /// </summary>
    [Export(typeof(AddDepartmentRulePopupViewModel))]
    public class AddDepartmentRulePopupViewModel : ViewModelBase
    {
        #region member  fields
        private bool isBusy;
        private string title;
        private string selectedDiscountType;
        private ObservableCollection<string> listDiscountTypes;
        private Discount discount;
        private Discount discountobj;
        /// <summary>
        /// Holds the rule being edited. It stays null in add mode, which makes OnSaveCommand post
        /// Id 0.
        /// </summary>
        private DiscountDepartmentRule _DiscountDepartmentRuleobj;
        private ObservableCollection<DiscountDepartmentRule> _DiscountDepartmentRuleLists;
        private ObservableCollection<GF_Discount> editCustomerList;
        /// <summary>
        /// Receives the rule records from the edit response. LoadOnEdit copies only the first
        /// record into the form.
        /// </summary>
        private List<DiscountDepartmentRule> golfEvent;
        private string screenTitle;
        private bool isEditMode;
        private ObservableCollection<Discount> discountList1;
        private ObservableCollection<Discount> discountList;
        private DiscountDepartmentRule discountDepartmentRule;
        /// <summary>
        /// DiscountId through ValueAmount are filled only by LoadOnEdit. DepartmentId and
        /// SubDepartmentId are the ids the dropdowns try to reselect whenever their lists are
        /// rebuilt.
        /// </summary>
        private long discountId;
        private long departmentId;
        private long? subDepartmentId;
        private string valueType;
        private decimal? valuePercentage;
        private decimal? valueAmount;

        /// <summary>
        /// The selected department supplies the DepartmentId posted on Save and decides which
        /// sub-departments are listed. The placeholder entry has Id 0, and Save treats it as no
        /// department chosen.
        /// </summary>
        private InventoryDepartment selectedDepartment;
        private ObservableCollection<InventoryDepartment> departments;
        private ObservableCollection<InventorySubDepartment> subDepartments;
        private InventorySubDepartment selectedSubDepartment;

        #endregion member  fields
        #region Commands

        /// <summary>
        /// Bound to the view's load event. Its handler reloads departments and resets the discount
        /// type list.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        /// <summary>
        /// Typed to DiscountDepartmentRule, but OnSaveCommand ignores its argument and reads only
        /// the bound properties.
        /// </summary>
        public ICommand SaveCommand { get; set; }

        #endregion
        #region Properties

        /// <summary>
        /// Null until OnViewLoaded copies it from ApplicationData.
        /// </summary>
        public AppSettingsInfo Settings { get; set; }
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {

                isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                this.RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Starts true. OnSaveCommand clears it on entry and every failure path sets it back, so
        /// only a successful save leaves the button disabled.
        /// </summary>
        private bool isSaveEnable = true;
        public bool IsSaveEnable
        {
            get
            {
                return isSaveEnable;
            }
            set
            {
                isSaveEnable = value;
                this.RaisePropertyChanged("IsSaveEnable");
            }
        }
        /// <summary>
        /// These visibility flags are plain strings ("Visible" or "Collapsed") for binding to
        /// Visibility. Only OnViewLoaded changes one of them.
        /// </summary>
        private string isPercentTxtVisible = "Visible";
        public string IsPercentTxtVisible
        {
            get
            {
                return isPercentTxtVisible;
            }
            set
            {
                isPercentTxtVisible = value;
                this.RaisePropertyChanged("IsPercentTxtVisible");
            }
        }
        private string isFixedTxtVisible = "Visible";
        public string IsFixedTxtVisible
        {
            get
            {
                return isFixedTxtVisible;
            }
            set
            {
                isFixedTxtVisible = value;
                this.RaisePropertyChanged("IsFixedTxtVisible");
            }
        }
        private string isCostPlusPercentTxtVisible = "Visible";
        public string IsCostPlusPercentTxtVisible
        {
            get
            {
                return isCostPlusPercentTxtVisible;
            }
            set
            {
                isCostPlusPercentTxtVisible = value;
                this.RaisePropertyChanged("IsCostPlusPercentTxtVisible");
            }
        }

        /// <summary> 
        /// Holds the selected discount type
        /// </summary>
        public string SelectedDiscountType
        {
            get
            {
                return selectedDiscountType;
            }
            set
            {
                // The value must equal "Percent" or "CostPlusPercent" exactly for OnSaveCommand to
                // validate ValuePercentage. It is posted unchanged as the rule's ValueType.
                selectedDiscountType = value;
                this.RaisePropertyChanged("SelectedDiscountType");
            }
        }
        public ObservableCollection<string> ListDiscountTypes
        {
            get
            {
                return listDiscountTypes;
            }
            set
            {
                listDiscountTypes = value;
                this.RaisePropertyChanged("ListDiscountTypes");
            }
        }



        /// <summary>
        /// Holds the the Discount
        /// </summary>
        public Discount Discount
        {
            get
            {
                return discount;
            }
            set
            {
                discount = value;
                this.RaisePropertyChanged("Discount");
            }
        }

        /// <summary>
        /// Holds the the Discount
        /// </summary>
        public Discount Discountobj
        {
            get
            {
                return discountobj;
            }
            set
            {
                discountobj = value;
                this.RaisePropertyChanged("Discountobj");
            }
        }
        /// <summary>
        /// Holds the the DiscountDepartmentRule
        /// </summary>
        public DiscountDepartmentRule DiscountDepartmentRuleobj
        {
            get
            {
                return _DiscountDepartmentRuleobj;
            }
            set
            {
                _DiscountDepartmentRuleobj = value;
                this.RaisePropertyChanged("DiscountDepartmentRuleobj");
            }
        }

        /// <summary>
        /// Holds the the Discount
        /// </summary>
        public DiscountDepartmentRule Discounts
        {
            get
            {
                // Unlike the other properties, this one is stored through the base class's
                // GetPropertyValue/SetPropertyValue rather than a backing field.
                return this.GetPropertyValue<DiscountDepartmentRule>("Discounts");
            }
            set
            {
                this.SetPropertyValue<DiscountDepartmentRule>(value, "Discounts");
            }
        }

        /// <summary>
        /// Holds the the collection of Discounts
        /// </summary>
        public ObservableCollection<DiscountDepartmentRule> DiscountDepartmentRuleLists
        {
            get
            {
                return _DiscountDepartmentRuleLists;
            }
            set
            {
                _DiscountDepartmentRuleLists = value;
                this.RaisePropertyChanged("DiscountDepartmentRuleLists");
            }
        }

        /// <summary>
        /// Holds the the collection of customers
        /// </summary>
        public ObservableCollection<GF_Discount> EditCustomerList
        {
            get
            {
                return editCustomerList;
            }
            set
            {
                editCustomerList = value;
                this.RaisePropertyChanged("EditCustomerList");
            }
        }

        public List<DiscountDepartmentRule> GolfEvent
        {
            get
            {
                return golfEvent;
            }
            set
            {
                golfEvent = value;
                this.RaisePropertyChanged("GolfEvent");
            }
        }

        /// <summary>
        /// Holds the the Header
        /// </summary>
        public string ScreenTitle
        {
            get
            {
                return screenTitle;
            }
            set
            {
                screenTitle = value;
                this.RaisePropertyChanged("ScreenTitle");
            }
        }
        /// <summary>
        /// Holds the value of IsEditMode
        /// </summary>
        public bool IsEditMode
        {
            get
            {
                return isEditMode;
            }
            set
            {
                isEditMode = value;
                // The title change is queued on the UI dispatcher, so ScreenTitle updates after
                // the current dispatcher work finishes, not at the moment IsEditMode changes.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (isEditMode)
                        ScreenTitle = "EDIT DISCOUNT";
                    else
                        ScreenTitle = "ADD DISCOUNT";
                }));
                this.RaisePropertyChanged("IsEditMode");

            }
        }
        /// <summary>
        /// Holds the the collection of Discounts
        /// </summary>
        public ObservableCollection<Discount> DiscountList1
        {
            get
            {
                return discountList1;
            }
            set
            {
                discountList1 = value;
                this.RaisePropertyChanged("DiscountList1");
            }
        }
        /// <summary>
        /// Holds the the collection of Discounts
        /// </summary>
        public ObservableCollection<Discount> DiscountList
        {
            get
            {
                return discountList;
            }
            set
            {
                discountList = value;
                this.RaisePropertyChanged("DiscountList");
            }
        }

        /// <summary>
        /// Holds the the Discount
        /// </summary>
        public DiscountDepartmentRule DiscountDepartmentRule
        {
            get
            {
                return discountDepartmentRule;
            }
            set
            {
                discountDepartmentRule = value;
                this.RaisePropertyChanged("DiscountDepartmentRule");
            }
        }

        /// <summary>
        /// Copied from the edit record for display only. Save takes the discount id from
        /// Discountobj instead.
        /// </summary>
        public long DiscountId
        {
            get
            {
                return discountId;
            }
            set
            {
                discountId = value;
                this.RaisePropertyChanged("DiscountId");
            }
        }

        public long DepartmentId
        {
            get
            {
                return departmentId;
            }
            set
            {
                departmentId = value;
                this.RaisePropertyChanged("DepartmentId");
            }
        }

        public long? SubDepartmentId
        {
            get
            {
                return subDepartmentId;
            }
            set
            {
                subDepartmentId = value;
                this.RaisePropertyChanged("SubDepartmentId");
            }
        }

        public string ValueType
        {
            get
            {
                return valueType;
            }
            set
            {
                valueType = value;
                this.RaisePropertyChanged("ValueType");
            }
        }

        public decimal? ValuePercentage
        {
            get
            {
                return valuePercentage;
            }
            set
            {
                valuePercentage = value;
                this.RaisePropertyChanged("ValuePercentage");
            }
        }

        public decimal? ValueAmount
        {
            get
            {
                return valueAmount;
            }
            set
            {
                valueAmount = value;
                this.RaisePropertyChanged("ValueAmount");
            }
        }

        public InventoryDepartment SelectedDepartment
        {
            get
            {
                return selectedDepartment;
            }
            set
            {
                selectedDepartment = value;
                this.RaisePropertyChanged("SelectedDepartment");
            }
        }

        public ObservableCollection<InventoryDepartment> Departments
        {
            get
            {
                return departments;
            }
            set
            {
                departments = value;
                this.RaisePropertyChanged("Departments");
            }
        }

        public ObservableCollection<InventorySubDepartment> SubDepartments
        {
            get
            {
                return subDepartments;
            }
            set
            {
                subDepartments = value;
                this.RaisePropertyChanged("SubDepartments");
            }
        }

        public InventorySubDepartment SelectedSubDepartment
        {
            get
            {
                return selectedSubDepartment;
            }
            set
            {
                selectedSubDepartment = value;
                this.RaisePropertyChanged("SelectedSubDepartment");
            }
        }
        #endregion Properties
        #region publich properties
        /// <summary>
        /// Also assigned directly by both constructors, so the value is set even when MEF property
        /// injection does not run.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion


        #region Constructors

        /// <summary>
        /// View model initializer.
        /// </summary>
        /// <param name="addDepartmentRulePopupView"> add popup</param>
        /// <param name="eventAggregator">Event Aggregator</param>
        /// <param name="Discounts">discount the rule belongs to</param>
        [ImportingConstructor]
        public AddDepartmentRulePopupViewModel(AddDepartmentRulePopupView addDepartmentRulePopupView, IEventAggregator eventAggregator,Discount Discounts)
        {
            // Add-mode constructor. The view argument is not kept, and with no rule loaded, Save
            // posts a new rule with Id 0.
            this.EventAggregator = eventAggregator;
           
            // Starts an asynchronous request. DepartmentId is 0 here, so when the list arrives the
            // placeholder (Id 0) is the entry that matches and gets selected.
            LoadDepartments();
            // Supplies the Discountid posted on Save. OnSaveCommand dereferences it, so it must
            // not be null when Save runs.
            Discountobj = Discounts;
           
            this.InitCommand();
        }

        /// <summary>
        /// View model initializer.
        /// </summary>
        /// <param name="departmentRule"> data to edit</param>
        /// <param name="eventAggregator">Event Aggregator</param>
        /// <param name="Discounts">discount the rule belongs to</param>
        [ImportingConstructor]
        public AddDepartmentRulePopupViewModel(DiscountDepartmentRule departmentRule, IEventAggregator eventAggregator,Discount Discounts)
        {
            // In the edit path the department request and the LoadOnEdit request run in parallel;
            // whichever arrives second matches DepartmentId against the department list.
            this.LoadDepartments();
            this.EventAggregator = eventAggregator;
            Discountobj = Discounts;
            
            

            // A null rule leaves the popup in add mode, just like the other constructor.
            if (departmentRule != null)
            {
                DiscountDepartmentRuleobj = departmentRule;

                if (this.DiscountDepartmentRuleobj != null)
                {
                    this.LoadOnEdit(this.DiscountDepartmentRuleobj);
                }
            }
            this.InitCommand();
        }
        public event EventHandler AfterUpdate;
        /// <summary>
        /// Raised after a successful save. The sender is the List&lt;DiscountDepartmentRule&gt;
        /// from the response, or an empty list when Record is null, and the event args are null, so
        /// subscribers must cast the sender.
        /// </summary>
        public event EventHandler AfterAddDepartmentRule;
        #endregion Constructors
       

        #region PublicMethods

        /// <summary>
        /// Called last in both constructors. Both commands are null until it runs.
        /// </summary>
        private void InitCommand()
        {
            this.ViewLoadedCommand = new Telerik.Windows.Controls.DelegateCommand(this.OnViewLoaded);
            SaveCommand = new DelegateCommand<DiscountDepartmentRule>(OnSaveCommand);
        }

        /// <summary>
        /// call aon the view loaded.
        /// </summary>
        /// <param name="obj"> data</param>
        private void OnViewLoaded(object obj)
        {
            // Requests departments again. When this response arrives it replaces Departments and
            // reselects by the current DepartmentId.
            this.LoadDepartments();
            this.ListTypes();
            this.Settings = ApplicationData.Instance.Settings;
            // Sets the type to the first list entry, "Percent", replacing whatever type is set at
            // this moment.
            this.SelectedDiscountType = ListDiscountTypes.FirstOrDefault();
            // Hides the fixed-amount box, since the type list offers only percentage-based types.
            this.IsFixedTxtVisible = "Collapsed";
        }

        /// <summary>
        /// Binds the discount  types
        /// </summary>
        private void ListTypes()
        {
            // Entry order matters: OnViewLoaded selects the first entry as the default.
            this.ListDiscountTypes = new ObservableCollection<string> { "Percent",  "CostPlusPercent" };
        }

        /// <summary>
        /// Rebuilds the sub-department list for SelectedDepartment, then reselects SubDepartmentId
        /// or falls back to the placeholder. Called after departments load and after an edit record
        /// arrives.
        /// </summary>
        public void DepartmentSelectionChange()
        {
            // Builds a fresh collection on every call, so sub-departments from an earlier
            // department never remain in the list.
            this.SubDepartments = new ObservableCollection<InventorySubDepartment>();
            foreach (var item in this.Departments)
            {
                // Matches on department Id. With no selection, or a department without
                // sub-departments, the list ends up holding only the placeholder.
                if (item.SubDepartments != null && this.SelectedDepartment != null &&  item.Id == this.SelectedDepartment.Id)
                {
                    this.SubDepartments.AddRange(item.SubDepartments);
                }
            }
            // The placeholder has ID 0 at index 0. Save posts a null Subdepartmentid when the
            // selected ID is not greater than 0.
            this.SubDepartments.Insert(0, new InventorySubDepartment() { ID = 0, Name = "-- Select SubDepartment --" });
            // Example: with SubDepartmentId 12 and a department whose sub-departments are 12 and
            // 15, the list becomes [placeholder, 12, 15] and 12 is selected. Without a match, the
            // next lines select the placeholder.
            SelectedSubDepartment = this.SubDepartments?.FirstOrDefault(x => x.ID == this.SubDepartmentId);
            if (this.SelectedSubDepartment == null)
            {
                this.SelectedSubDepartment = this.SubDepartments.FirstOrDefault();
            }
        }
        /// <summary>
        /// Binds the DepartmentS 
        /// </summary>
        public void LoadDepartments()
        {
            this.IsBusy = true;
            var selectedDepartment = Convert.ToInt64(ApplicationData.Instance.Settings.DefaultDepartmentForEventMenu);
            // The data-access callback may run off the UI thread, which is why the OK branch hands
            // its work to the dispatcher.
            POSDataAccess.GetDapartmentListForDropDown(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Returns without clearing IsBusy. The logout is left to handle the rest.
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Deserialized inside the dispatcher action. When Record is null,
                        // Departments keeps its previous value and only IsBusy is cleared.
                        InventoryManagementResponseBody soNumber = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
                        if (soNumber.Record != null)
                        {
                            this.Departments = new ObservableCollection<InventoryDepartment>(soNumber.Record.Departments);
                            // The placeholder goes in after the server list so it sits at index 0
                            // and acts as the fallback selection.
                            this.Departments.Insert(0, new InventoryDepartment() { Id = 0, Name = "-- Select Department --" });
                            // Example: in edit mode, if the rule response has already set
                            // DepartmentId to 7, department 7 is selected here. If no entry has
                            // that id, the placeholder is selected.
                            SelectedDepartment = this.Departments?.FirstOrDefault(x => x.Id == this.DepartmentId);
                            if (this.SelectedDepartment == null)
                            {
                                this.SelectedDepartment = this.Departments.FirstOrDefault();
                            }
                            if (this.Departments != null)
                            {
                                // Refreshes sub-departments so the dropdown matches the department
                                // just selected.
                                DepartmentSelectionChange();
                            }
                           
                            this.IsBusy = false;
                        }
                        this.IsBusy = false;
                    }));
                }
                else
                {
                    // Any status other than 401 or OK shows an error and clears IsBusy.
                    this.HandleUnprocessableResponseErrorMessage(true);
                    this.IsBusy = false;
                    return;
                }
            });
            
        }



        /// <summary>
        ///To save or update the record
        /// </summary>
        /// <param name="obj">data to save</param>
        private void OnSaveCommand(object obj)
        {
            // Disabled before validation so repeated clicks cannot start a second post while one
            // is pending.
            this.IsSaveEnable = false;
           
            // With no real department chosen the method returns silently and re-enables Save.
            if (SelectedDepartment != null && SelectedDepartment.Id > 0)
            {
                if (SelectedDiscountType == "Percent")
                {
                    // With a null value, the lifted comparison "null < 0" is false, so the "==
                    // null" check is what rejects an empty field. Zero passes, and so does any
                    // positive value.
                    if (ValuePercentage < 0 || ValuePercentage == null)
                    {
                        MessageBox.Show("Percentage % Off Must be a valid value", "Fenvoria");
                        this.IsSaveEnable = true;
                        return;
                    }
                }
                else if (SelectedDiscountType == "CostPlusPercent")
                {
                    if (ValuePercentage < 0 || ValuePercentage == null)
                    {
                        MessageBox.Show("CostPlusPercent Off Must be a valid value", "Fenvoria");
                        this.IsSaveEnable = true;
                        return;
                    }
                }
                else if (ValueAmount < 0 || ValueAmount == null)
                {
                    MessageBox.Show("Fixed % Off Must be a valid value", "Fenvoria"); this.IsSaveEnable = true;
                    return;
                }

                this.IsBusy = true;

                // Both value fields are sent whatever the type. Department and sub-department ids
                // go as strings. SelectedSubDepartment is non-null once DepartmentSelectionChange
                // has run, because it falls back to the placeholder.
                POSDataAccess.PostDiscountDepartmentRule(new
                {
                    Id = this.DiscountDepartmentRuleobj != null ? this.DiscountDepartmentRuleobj.Id : 0,
                    Discountid = this.Discountobj.Id,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    ValueType = this.SelectedDiscountType,
                    valuePercentage = this.ValuePercentage,
                    valueAmount = this.ValueAmount,
                    DepartmentId = this.SelectedDepartment.Id.ToString(),
                    Subdepartmentid = this.SelectedSubDepartment.ID > 0 ? this.SelectedSubDepartment.ID.ToString() : null
                }, (xx) =>
                {
                    // A non-OK, non-401 response shows an error, clears IsBusy and re-enables
                    // Save.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.IsBusy = false;
                            var jObject = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);

                            // Reads Status and Message from the response root. A status of 1
                            // counts as success, and any other value is reported through
                            // HandleResponseMessage.
                            long status = long.Parse(((Newtonsoft.Json.Linq.JValue)jObject.SelectToken("Status")).ToString());

                            var message = ((Newtonsoft.Json.Linq.JValue)jObject.SelectToken("Message")).ToString();

                            if (status == 1)
                            {
                                AlertManager.ShowAlert(message, null, 2000);
                            }
                            else
                            {
                                this.HandleResponseMessage(message);
                            }
                            if (status == 1)
                            {
                                // Reads the body a second time as a rule list, which is handed to
                                // AfterAddDepartmentRule subscribers.
                                DiscountDepartmentRuleListResponse response = JsonConvert.DeserializeObject<DiscountDepartmentRuleListResponse>(xx.Content);
                                var DiscountDepartmentRuleListingData = new List<DiscountDepartmentRule>();
                                if (response.Record != null)
                                {
                                    DiscountDepartmentRuleListingData = response.Record;
                                }
                                if (this.AfterAddDepartmentRule != null)
                                {
                                    this.AfterAddDepartmentRule.Invoke(DiscountDepartmentRuleListingData, null);
                                }

                                // IsSaveEnable is deliberately left false here, so a saved rule
                                // cannot be posted again from the same popup.
                                this.IsBusy = false;
                            }
                            else
                            {
                                // A non-success status lets the user correct the input and save
                                // again.
                                this.IsSaveEnable = true;
                                this.IsBusy = false;
                            }
                        }));
                    }
                    else
                    {
                        this.HandleUnprocessableResponseErrorMessage(true);
                        this.IsBusy = false;
                        this.IsSaveEnable = true;
                    }
                });
            }
            else
            {
                this.IsSaveEnable = true;
            }
        }

        /// <summary>
        /// To be called on edit
        /// </summary>
        /// <param name="obj">discount data to edit</param>
        private void LoadOnEdit(DiscountDepartmentRule obj)
        {
            // Setting edit mode queues the "EDIT DISCOUNT" title. IsBusy is never set true here,
            // but the callback clears it.
            this.IsEditMode = true;
            this.IsSaveEnable = true;
            try
            {
                // Fetches the rule by Id while the constructor's department request is still in
                // flight, so the two responses can arrive in either order.
                POSDataAccess.EditDiscountDepartmentRuleInRegister(obj.Id, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.IsBusy = false;
                            Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                            DiscountDepartmentRuleResponseBody soNumber = JsonConvert.DeserializeObject<DiscountDepartmentRuleResponseBody>(xx.Content);
                            var response = soNumber.Record;
                            this.GolfEvent = soNumber.Record.DiscountDepartmentRuleRecord;
                            this.DiscountDepartmentRuleLists = new ObservableCollection<DiscountDepartmentRule>(soNumber.Record.DiscountDepartmentRuleRecord);
                            // Copies the first record into the form. DepartmentId and
                            // SubDepartmentId become the ids that later dropdown rebuilds try to
                            // reselect.
                            this.DiscountId = this.GolfEvent.FirstOrDefault().DiscountId;
                            this.DepartmentId = this.GolfEvent.FirstOrDefault().DepartmentId;
                            this.SubDepartmentId = this.GolfEvent.FirstOrDefault().SubDepartmentId;
                            this.ValueAmount = this.GolfEvent.FirstOrDefault().ValueAmount;
                            this.ValueAmount = this.GolfEvent.FirstOrDefault().ValueAmount;
                            this.ValuePercentage = this.GolfEvent.FirstOrDefault().ValuePercentage;
                            // Overwrites the type chosen so far with the stored one. If that value
                            // is not "Percent" or "CostPlusPercent", Save validates ValueAmount
                            // instead.
                            this.SelectedDiscountType = this.GolfEvent.FirstOrDefault().ValueType;
                            // Handles the case where departments arrived first. The "??" keeps the
                            // current selection when DepartmentId is not in the list.
                            if (this.Departments != null)
                            {
                                this.SelectedDepartment = this.Departments.FirstOrDefault(x => x.Id == this.DepartmentId) ?? this.SelectedDepartment;
                                DepartmentSelectionChange();
                            }
                        }));
                    }
                    else
                    {


                        this.HandleUnprocessableResponseErrorMessage(true);
                        this.IsBusy = false;
                        this.IsSaveEnable = true;
                        return;
                    }
                });
            }

            catch (Exception ex)
            {
                // An exception from the request call is shown in a message box, and Save is
                // re-enabled.
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                this.IsSaveEnable = true;
            }

        }

        /// <summary>
        /// Requests the club's discounts and puts Record.DiscountRecord into DiscountList1.
        /// DiscountList is reset to an empty collection only when Status is not 1.
        /// </summary>
        public void LoadDiscounts()
        {
            var clubid = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // The request uses DataAccess.GetClub().ClubId rather than the selected course's club
            // id read on the line above.
            POSDataAccess.GetDiscounts(DataAccess.GetClub().ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        DiscountResponseBody soNumber = JsonConvert.DeserializeObject<DiscountResponseBody>(xx.Content);
                        SaveDiscountResoponseBody response = JsonConvert.DeserializeObject<SaveDiscountResoponseBody>(xx.Content); 
                        if ( soNumber.Record != null)
                        {
                           
                            this.DiscountList1 = new ObservableCollection<Discount>(soNumber.Record.DiscountRecord);
                            if (soNumber.Status != 1)
                            {
                                this.DiscountList = new ObservableCollection<Discount>();
                            }
                        }
                    }));
                }

                else
                {
                    // No IsBusy reset is needed, because this method never sets it.
                    this.HandleUnprocessableResponseErrorMessage(true);
                    return;
                }
            });
        }
        #endregion
    }

}

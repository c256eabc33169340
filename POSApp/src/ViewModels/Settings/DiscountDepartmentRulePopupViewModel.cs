/*
 * Backs a popup that lists the department rules of one discount and lets the user add, edit,
 * cancel and delete them. The constructor starts server requests for departments and
 * sub-departments, fills the discount type choices, stores the discount it is given, and requests
 * the rule list. Each successful department or sub-department response calls Load again, so that
 * rules already loaded get matched to department and sub-department objects. Add and edit open
 * AddDepartmentRulePopupView as a modal dialog and listen for its AfterAddDepartmentRule event,
 * which closes the dialog and reloads the rules. IsBusy is raised while a load or delete request
 * is pending.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// MEF creates a new instance for every import instead of sharing one, so each popup gets its
    /// own rule list and dialog reference.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(DiscountDepartmentRulePopupViewModel))]
    class DiscountDepartmentRulePopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region [Properties]

        private ObservableCollection<DiscountDepartmentRule> _DepartmentRulesList;

        /// <summary>
        /// Rows shown in the popup. Load assigns a new collection on each successful response
        /// rather than clearing this one, so bindings are notified through the property setter.
        /// </summary>
        public ObservableCollection<DiscountDepartmentRule> DepartmentRulesList
        {
            get { return _DepartmentRulesList; }
            set
            {
                _DepartmentRulesList = value;
                RaisePropertyChanged("DepartmentRulesList");
            }
        }

        /// <summary>
        /// Filled by LoadDepartments with a placeholder entry of Id 0 first, followed by the
        /// server's departments.
        /// </summary>
        private ObservableCollection<ManageDepartment> departmentsList;

        public ObservableCollection<ManageDepartment> DepartmentsList
        {
            get
            {
                return departmentsList;
            }
            set
            {
                departmentsList = value;
                RaisePropertyChanged("DepartmentsList");
            }
        }

        /// <summary>
        /// One flat list of the sub-departments of every department, built by LoadSubDepartments.
        /// </summary>
        private ObservableCollection<SubDepartment> subDepartmentsList;

        public ObservableCollection<SubDepartment> SubDepartmentsList
        {
            get
            {
                return subDepartmentsList;
            }
            set
            {
                subDepartmentsList = value;
                RaisePropertyChanged("SubDepartmentsList");
            }
        }

        private InventoryDepartment selectedDepartment;

        public InventoryDepartment SelectedDepartment
        {
            get
            {
                return selectedDepartment;
            }
            set
            {
                selectedDepartment = value;
                RaisePropertyChanged("SelectedDepartment");
            }
        }

        private ObservableCollection<string> listDiscountTypes;

        /// <summary>
        /// Holds "Percent" and "Amount"; the constructor selects the first of these as the default.
        /// </summary>
        public ObservableCollection<string> ListDiscountTypes
        {
            get
            {
                return listDiscountTypes;
            }
            set
            {
                listDiscountTypes = value;
                RaisePropertyChanged("ListDiscountTypes");
            }
        }

        private string selectedDiscountType;

        public string SelectedDiscountType
        {
            get
            {
                return selectedDiscountType;
            }
            set
            {
                selectedDiscountType = value;
                RaisePropertyChanged("SelectedDiscountType");
            }
        }

        /// <summary>
        /// The discount whose rules are shown. Load reads Discounts.Id.Value, so this must be a
        /// Discount with an Id before any load runs.
        /// </summary>
        public Discount Discounts
        {
            get
            {
                return GetPropertyValue<Discount>("Discounts");
            }
            set
            {
                SetPropertyValue(value, "Discounts");
            }
        }

        private string valueType;
        /// <summary>
        /// Set from SelectedDiscountType when a rule is opened for editing.
        /// </summary>
        public string ValueType
        {
            get { return valueType; }
            set
            {
                valueType = value;
                RaisePropertyChanged("ValueType");
            }
        }

        private decimal? valuePercentage;
        public decimal? ValuePercentage
        {
            get { return valuePercentage; }
            set
            {
                valuePercentage = value;
                RaisePropertyChanged("ValuePercentage");
            }
        }

        private decimal? valueAmount;
        public decimal? ValueAmount
        {
            get { return valueAmount; }
            set
            {
                valueAmount = value;
                RaisePropertyChanged("ValueAmount");
            }
        }

        public bool IsBusy
        {
            get { return GetPropertyValue<bool>("IsBusy"); }
            set
            {
                SetPropertyValue(value, "IsBusy");
            }
        }
        /// <summary>
        /// Starts as true.
        /// </summary>
        private bool isSaveEnable = true;
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged("IsSaveEnable");
            }
        }

        /// <summary>
        /// Set by MEF after the importing constructor has run, so it is available to the commands
        /// but not during construction. It is passed on to each add or edit dialog.
        /// </summary>
        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddDepartmentRuleCommand { get; set; }
        public ICommand SaveDepartmentRuleCommand { get; set; }
        public ICommand CancelDepartmentRuleCommand { get; set; }
        public ICommand DeleteDepartmentRuleCommand { get; set; }
        public ICommand ViewEditDepartmentRuleCommand { get; set; }

        #endregion

        /// <summary>
        /// Creates an instance that loads no data and assigns no commands.
        /// </summary>
        public DiscountDepartmentRulePopupViewModel()
        {
        }

        /// <summary>
        /// The argument is expected to be a Discount; if the cast fails, Discounts is null and the
        /// exception raised when Load reads its Id is caught there and shown as a message.
        /// </summary>
        [ImportingConstructor]
        public DiscountDepartmentRulePopupViewModel(object discountDepartmentRulePopupViewModel)
        {
            // These calls only start requests; their callbacks run when the responses arrive and
            // may call Load again.
            LoadDepartments();
            LoadSubDepartments();
            ListTypes();
            SelectedDiscountType = ListDiscountTypes.FirstOrDefault();
            Discounts = discountDepartmentRulePopupViewModel as Discount;
            Load();
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnViewLoaded);
            AddDepartmentRuleCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(Add1);
            CancelDepartmentRuleCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<DiscountDepartmentRule>(Cancel);
            DeleteDepartmentRuleCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<DiscountDepartmentRule>(Delete);
            ViewEditDepartmentRuleCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<DiscountDepartmentRule>(ViewEdit);
            // Gives the grid an empty collection until a load response supplies the rules.
            DepartmentRulesList = new ObservableCollection<DiscountDepartmentRule>();
        }

        /// <summary>
        /// Holds the dialog that is currently open so ViewModel_AfterAddDepartmentRule can close
        /// it.
        /// </summary>
        public AddDepartmentRulePopupView objAddDepartmentRulePopupView;
        #region [Functions]

        /// <summary>
        /// Bound to ViewLoadedCommand and does nothing.
        /// </summary>
        private void OnViewLoaded()
        {

        }

        private void ListTypes()
        {
            ListDiscountTypes = new ObservableCollection<string>
            {
                "Percent",
                "Amount"
            };
        }

        /// <summary>
        /// Opens the dialog for a new rule of the current discount. ShowDialog blocks until the
        /// dialog closes, so the handler is attached before that call.
        /// </summary>
        private void Add1()
        {
            try
            {
                objAddDepartmentRulePopupView = new AddDepartmentRulePopupView(this.EventAggregator, Discounts);
                this.objAddDepartmentRulePopupView.Owner = Application.Current.MainWindow;
                // Each dialog is a new instance, so the handler is attached to a new view model
                // every time.
                objAddDepartmentRulePopupView.viewModel.AfterAddDepartmentRule += ViewModel_AfterAddDepartmentRule;
                objAddDepartmentRulePopupView.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any failure while creating or showing the dialog is reported through the base
                // class instead of propagating to the command.
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Raised by the dialog's view model after a save. It closes the dialog and fetches the
        /// rule list again so the saved rule appears; if no dialog was opened, nothing happens.
        /// </summary>
        private void ViewModel_AfterAddDepartmentRule(object sender, EventArgs e)
        {
            if (objAddDepartmentRulePopupView != null)
            {
                objAddDepartmentRulePopupView.Close();
                Load();
            }
        }


        /// <summary>
        /// Requests the rules for the current discount and the selected club. On OK the response is
        /// deserialized and the list is rebuilt on the UI thread; an Unauthorized response logs the
        /// user out; any other status only clears IsBusy. Exceptions raised while starting the
        /// request are shown as a message.
        /// </summary>
        public void Load()
        {
            this.IsBusy = true;
            try
            {
                // The callback is async so it can await the dispatcher operation before clearing
                // IsBusy.
                POSDataAccess.GetDiscountDepartmentRule(Discounts.Id.Value, ApplicationData.Instance.SelectedCourse.Club.ClubId,
                 async (IRestResponse xx) =>
                 {
                     if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                     {
                         this.LogoutonUnAuthorizedAccess();
                         this.IsBusy = false;
                         return;
                     }
                     if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                     {
                         DiscountDepartmentRuleListResponse Apiresponse = JsonConvert.DeserializeObject<DiscountDepartmentRuleListResponse>(xx.Content);
                         // The collection bound to the grid is replaced on the UI thread.
                         await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             if (Apiresponse.Record != null)
                             {
                                 DepartmentRulesList = new ObservableCollection<DiscountDepartmentRule>();
                                 foreach (DiscountDepartmentRule rule in Apiresponse.Record)
                                 {
                                     // Example: a rule with DepartmentId 5 and SubDepartmentId 12
                                     // gets the department whose Id is 5 and the sub-department
                                     // whose ID is 12. If either list has not arrived yet, the
                                     // null-conditional lookup leaves the reference null, and the
                                     // later Load call made by LoadDepartments or
                                     // LoadSubDepartments fills it in. Rules with DepartmentId 0
                                     // or less are added without a match.
                                     if (rule.DepartmentId > 0)
                                     {
                                         rule.SelectedDepartment = DepartmentsList?.FirstOrDefault(x => x.Id == rule.DepartmentId);
                                         rule.SelectedSubDepartment = SubDepartmentsList?.FirstOrDefault(x => x.ID == rule.SubDepartmentId);
                                     }
                                     DepartmentRulesList.Add(rule);
                                 }
                             }
                             else
                             {
                                 // A response without a Record keeps the previous list and shows
                                 // the server's message.
                                 this.HandleResponseMessage(Apiresponse.Message);
                                 this.IsBusy = false;
                             }
                         }));
                         // IsBusy is cleared after the dispatcher work has been awaited; other
                         // responses clear it below.
                         this.IsBusy = false;
                     }
                     else
                     {
                         this.IsBusy = false;
                     }
                 });
            }
            catch (Exception ex)
            {
                this.HandleResponseMessage(ex.Message);
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Fetches the club's departments. Only an OK response with a Record changes anything;
        /// other statuses are ignored, and there is no Unauthorized handling here.
        /// </summary>
        public void LoadDepartments()
        {
                POSDataAccess.GetDepartments(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                (IRestResponse xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        DepartmentResponseBody Apiresponse = JsonConvert.DeserializeObject<DepartmentResponseBody>(xx.Content);
                        if (Apiresponse.Record != null)
                        {
                            // Example: if the server returns two departments, the list holds three
                            // entries, with the placeholder at index 0. Its Id of 0 never matches
                            // a rule, because Load only looks up departments for DepartmentId
                            // above 0.
                            DepartmentsList = new ObservableCollection<ManageDepartment>();
                            DepartmentsList.Add(new ManageDepartment()
                            {
                                Id = 0,
                                Name = "-- Select Department --"
                            });

                            DepartmentsList.AddRange(Apiresponse.Record.Departments);
                            // Reloads the rules so that they are matched against the new
                            // department list.
                            this.Load();
                        }
                    }
                   
                });

        }

        /// <summary>
        /// Fetches every department together with its sub-departments and flattens them into
        /// SubDepartmentsList. Unauthorized logs the user out, any other non-OK status shows an
        /// error, and exceptions raised while starting the request are shown as a message.
        /// </summary>
        public void LoadSubDepartments()
        {
            try
            {
                POSDataAccess.GetSubDepartment(ApplicationData.Instance.SelectedCourse.Club.ClubId, (IRestResponse xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        this.IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (xx.Content != null)
                            {
                                SubDepartmentResponseBody Apiresponse = JsonConvert.DeserializeObject<SubDepartmentResponseBody>(xx.Content);
                                if (Apiresponse.Record != null && Apiresponse.Record.SubDepartments != null)
                                {
                                    SubDepartmentsList = new ObservableCollection<SubDepartment>();
                                    // Sub-departments are appended in department order; for
                                    // example, departments with three and two sub-departments give
                                    // five entries.
                                    foreach (Department dept in new ObservableCollection<Department>(Apiresponse.Record.Departments))
                                    {
                                        SubDepartmentsList.AddRange(dept.SubDepartments);
                                    }
                                    // Reloads the rules so that their sub-departments are resolved
                                    // against this list.
                                    this.Load();
                                }
                            }
                        }));
                        return;
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                        return;
                    }
                });
            }
            catch (Exception ex)
            {
                this.HandleResponseMessage(ex.Message);
            }
        }

        /// <summary>
        /// Opens the dialog on a separate copy of the row, so edits made in the dialog do not
        /// change the row in the grid; the grid only changes when the list is reloaded after a
        /// save. The row is serialized to JSON, and each field present in the JSON is copied into a
        /// new rule. Fields not listed here, such as the selected department objects, are not
        /// copied.
        /// </summary>
        private void ViewEdit(DiscountDepartmentRule departmentRule)
        {
            try
            {
                var ruleObj = JObject.Parse(JsonConvert.SerializeObject(departmentRule));

                // The dialog's value type comes from the current SelectedDiscountType, not from
                // the rule being edited.
                this.ValueType = SelectedDiscountType;
                DiscountDepartmentRule localDiscountDepartmentRule = new DiscountDepartmentRule();
                // SelectToken returns null when the property is absent, so missing fields keep the
                // new object's defaults.
                if (ruleObj.SelectToken("Id") != null)
                {
                    localDiscountDepartmentRule.Id = (int)ruleObj.SelectToken("Id");
                }
                if (ruleObj.SelectToken("ClubId") != null)
                {
                    // ClubId is read as an int and then widened, so it must fit in 32 bits; the
                    // other ids are read directly as long.
                    localDiscountDepartmentRule.ClubId = (long)(int)ruleObj.SelectToken("ClubId");
                }
                if (ruleObj.SelectToken("DiscountId") != null)
                {
                    localDiscountDepartmentRule.DiscountId = (long)ruleObj.SelectToken("DiscountId");
                }
                if (ruleObj.SelectToken("DepartmentId") != null)
                {
                    localDiscountDepartmentRule.DepartmentId = (long)ruleObj.SelectToken("DepartmentId");
                }
                if (ruleObj.SelectToken("SubDepartmentId") != null)
                {
                    localDiscountDepartmentRule.SubDepartmentId = (long?)ruleObj.SelectToken("SubDepartmentId");
                }
                if (ruleObj.SelectToken("ValueType") != null)
                {
                    localDiscountDepartmentRule.ValueType = (string)ruleObj.SelectToken("ValueType");
                }
                if (ruleObj.SelectToken("ValuePercentage") != null)
                {
                    localDiscountDepartmentRule.ValuePercentage = (decimal?)ruleObj.SelectToken("ValuePercentage");
                }
                if (ruleObj.SelectToken("ValueAmount") != null)
                {
                    localDiscountDepartmentRule.ValueAmount = (decimal?)ruleObj.SelectToken("ValueAmount");
                }
                if (ruleObj.SelectToken("CreatedAt") != null)
                {
                    localDiscountDepartmentRule.CreatedAt = (DateTime)ruleObj.SelectToken("CreatedAt");
                }
                if (ruleObj.SelectToken("UpdatedAt") != null)
                {
                    localDiscountDepartmentRule.UpdatedAt = (DateTime)ruleObj.SelectToken("UpdatedAt");
                }
                objAddDepartmentRulePopupView = new AddDepartmentRulePopupView(localDiscountDepartmentRule, this.EventAggregator, Discounts);
                this.objAddDepartmentRulePopupView.Owner = Application.Current.MainWindow;
                objAddDepartmentRulePopupView.viewModel.AfterAddDepartmentRule += ViewModel_AfterAddDepartmentRule;
                objAddDepartmentRulePopupView.ShowDialog();

            }
            catch (Exception ex)
            {
                // Handle exceptions
                MessageBox.Show(ex.Message, "Pro Shop", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// For a row that has never been saved (Id 0 or below), the row is removed. For a saved
        /// row, the editable fields are restored from the CloneDiscountDepartmentRule snapshot,
        /// which must therefore be set for saved rows.
        /// </summary>
        private void Cancel(DiscountDepartmentRule departmentRule)
        {
            if (departmentRule.Id <= 0)
            {
                DepartmentRulesList.Remove(departmentRule);
            }
            else
            {
                departmentRule.DiscountId = departmentRule.CloneDiscountDepartmentRule.DiscountId;
                departmentRule.ValueType = departmentRule.CloneDiscountDepartmentRule.ValueType;
                departmentRule.ValuePercentage = departmentRule.CloneDiscountDepartmentRule.ValuePercentage;
                departmentRule.ValueAmount = departmentRule.CloneDiscountDepartmentRule.ValueAmount;
                departmentRule.DepartmentId = departmentRule.CloneDiscountDepartmentRule.DepartmentId;
                departmentRule.SelectedDepartment = departmentRule.CloneDiscountDepartmentRule.SelectedDepartment;
            }
            // Returns the row to display mode before the list is fetched again from the server.
            departmentRule.IsReadOnlyModeRow = true;
            Load();
        }
        /// <summary>
        /// Asks for confirmation with No as the default button, then deletes the rule on the server
        /// by its Id.
        /// </summary>
        public void Delete(DiscountDepartmentRule departmentRule)
        {
            if (MessageBox.Show("Are you sure you want to Delete this rule ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                var ruleObj = JObject.Parse(JsonConvert.SerializeObject(departmentRule));
                long Id = (long)ruleObj.SelectToken("Id");
                this.IsBusy = true;
                POSDataAccess.DeleteDiscountDepartmentRule(departmentRule.Id, (IRestResponse xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        DiscountDepartmentRuleResponse Apiresponse = JsonConvert.DeserializeObject<DiscountDepartmentRuleResponse>(xx.Content);
                        // Any Status other than 1 is treated as a failure, and the server's
                        // message is shown for two seconds.
                        if (Apiresponse.Status != 1)
                        {
                            IsBusy = false;
                            AlertManager.ShowAlert(Apiresponse.Message, null, 2000);
                            return;
                        }
                        // The list is refreshed from the server instead of removing the row
                        // locally.
                        Load();
                        AlertManager.ShowAlert("Discount Department Rule Deleted Successfully", null, 2000);
                        IsBusy = false;
                    }
                    else
                    {
                        // Unauthorized logs the user out; every other failing status shows the
                        // generic error.
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            this.LogoutonUnAuthorizedAccess();
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                        IsBusy = false;
                    }
                });
            }
        }
        #endregion
        /// <summary>
        /// MEF calls this after it sets the imported properties; no extra setup is needed here.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}

/*
 * Shows and edits the discount rules for one class type in a popup. The constructor starts three
 * REST requests through POSDataAccess, for departments, rules and sub-departments, and each
 * callback fills a bound collection. The department and sub-department callbacks reload the rules
 * once their list is filled, so each rule's SelectedDepartment and SelectedSubDepartment can be
 * matched against the lookups that have arrived. Add and Edit open a modal
 * AddDiscountRulePopupView whose view model raises AfterAddDepartmentRule, which closes the dialog
 * and reloads the list. Delete asks for confirmation, calls the delete endpoint and then reloads.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using POSApp.Common;
using POSApp.DialogWindows.Settings;
using System.Collections.ObjectModel;
using MahApps.Metro.Controls;
using Telerik.Windows.Controls;
using System.Net;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// MEF exports this view model as NonShared, so every import builds its own instance for the
    /// ClassType supplied to the importing constructor.
    /// </summary>
    [Export(typeof(DiscountRulePopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DiscountRulePopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The collection properties use plain backing fields and raise their change notice by
        /// hand, unlike the scalar properties stored through GetPropertyValue and SetPropertyValue.
        /// </summary>
        private ObservableCollection<DiscountRule> _DiscountRulesList;
        private ObservableCollection<ManageDepartment> departmentsList;
        private ObservableCollection<SubDepartment> subDepartmentsList;
        private SubDepartment selectedSubDepartment;

        /// <summary>
        /// Holds the dialog opened most recently by Add1 or Edit, so that
        /// ViewModel_AfterAddDepartmentRule can close it.
        /// </summary>
        public AddDiscountRulePopupView objAddDiscountRulePopupView;

        /// <summary>
        /// MEF sets this property import after the constructor has run, so it is read only later,
        /// when Add1 or Edit passes it to a dialog.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddDiscountRuleCommand { get; set; }        
        public ICommand EditDiscountRuleCommand { get; set; }
        public ICommand SaveDiscountRuleCommand { get; set; }        
        public ICommand CancelDiscountRuleCommand { get; set; }
        public ICommand DeleteDiscountRuleCommand { get; set; }
        public ICommand SubDepartmentChangedCommand { get; set; }

        /// <summary>
        /// Its ID filters the rules request, and it is handed to every add or edit dialog.
        /// </summary>
        public ClassType ClassType
        {
            get { return GetPropertyValue<ClassType>(); }
            set { SetPropertyValue(value); }
        }

        public ClassType SelectedClassType
        {
            get { return GetPropertyValue<ClassType>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Set when a rule load or a delete starts, and cleared when its response is handled.
        /// </summary>
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Built once in the constructor, e.g. a ClassTypeName of "Junior" gives "Discount Rule For
        /// Junior".
        /// </summary>
        public string DiscountRuleTitle
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Each successful load assigns a new collection rather than clearing the old one, so
        /// bindings pick it up through the raised change.
        /// </summary>
        public ObservableCollection<DiscountRule> DiscountRulesList
        {
            get
            {
                return _DiscountRulesList;
            }

            set
            {
                _DiscountRulesList = value;
                RaisePropertyChanged("DiscountRulesList");
            }
        }
        /// <summary>
        /// Its first entry is a placeholder with Id 0, followed by the departments from the server.
        /// </summary>
        public ObservableCollection<ManageDepartment> DepartmentsList
        {
            get { return departmentsList; }
            set { departmentsList = value; RaisePropertyChanged("DepartmentsList"); }
        }
        /// <summary>
        /// Holds the sub-departments of all departments in one flat list, so a rule's
        /// SubDepartmentId is looked up across every department.
        /// </summary>
        public ObservableCollection<SubDepartment> SubDepartmentsList
        {
            get { return subDepartmentsList; }
            set { subDepartmentsList = value; RaisePropertyChanged("SubDepartmentsList"); }
        }
        public SubDepartment SelectedSubDepartment
        {
            get { return selectedSubDepartment; }
            set { selectedSubDepartment = value; RaisePropertyChanged("SelectedSubDepartment"); }
        }

        /// <summary>
        /// The three loads start one after another, but their callbacks can arrive in any order,
        /// which is why the department and sub-department callbacks each trigger another rule load.
        /// </summary>
        [ImportingConstructor]
        public DiscountRulePopupViewModel(ClassType classType)
        {
            ClassType = classType;
            DiscountRuleTitle = "Discount Rule For " + classType.ClassTypeName;
            LoadDepartments();
            LoadDiscountRule();
            LoadSubDepartments();
            InitCommand();
        }

        /// <summary>
        /// Edit, Cancel and Delete receive the row's DiscountRule as their command parameter.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            AddDiscountRuleCommand = new DelegateCommand(Add1);
            EditDiscountRuleCommand = new DelegateCommand<DiscountRule>(Edit);            
            CancelDiscountRuleCommand = new DelegateCommand<DiscountRule>(Cancel);
            DeleteDiscountRuleCommand = new DelegateCommand<DiscountRule>(Delete);
        }

        private void ViewLoaded()
        {
            
        }

        /// <summary>
        /// Requests the rules for ClassType.ID and the selected course's club; an Unauthorized
        /// response logs out, and any other status besides OK shows the generic error.
        /// </summary>
        public void LoadDiscountRule()
        {
            IsBusy = true;
            try
            {
                POSDataAccess.GetDiscountRules(ClassType.ID, ApplicationData.Instance.SelectedCourse.Club.ClubId, new Action<IRestResponse>(async xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        DiscountRuleListResponse response = JsonConvert.DeserializeObject<DiscountRuleListResponse>(xx.Content);
                        // The bound collection is rebuilt on the UI thread, and awaiting the
                        // dispatcher operation keeps IsBusy set until that rebuild has finished.
                        await App.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A null Record means the server sent no list, so its message is shown
                            // and the current list is kept.
                            if (response.Record != null)
                            {
                                DiscountRulesList = new ObservableCollection<DiscountRule>();
                                foreach (var rule in response.Record)
                                {
                                    // Only rules with a positive DepartmentId get lookups; e.g.
                                    // DepartmentId 3 picks the department with Id 3, while
                                    // DepartmentId 0 leaves both selections null.
                                    if (rule.DepartmentId > 0)
                                    {
                                        //  Selected Department
                                        rule.SelectedDepartment = DepartmentsList?.FirstOrDefault(x => x.Id == rule.DepartmentId);
                                        // The null-conditional lookups leave a selection null if
                                        // its list has not arrived yet; the reload fired by that
                                        // list's callback fills it in later.
                                        rule.SelectedSubDepartment = SubDepartmentsList?.FirstOrDefault(x => x.ID == rule.SubDepartmentId);

                                    }
                                    DiscountRulesList.Add(rule);
                                }
                            }
                            else
                            {
                                HandleResponseMessage(response.Message);
                                IsBusy = false;
                            }
                        }));
                        IsBusy = false;
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                    }
                }));
            }
            catch (Exception ex)
            {
                // Catches only what is thrown while the request call itself runs, not errors
                // raised inside the callback.
                HandleResponseMessage(ex.Message);
                IsBusy = false;
            }
        }
        /// <summary>
        /// Loads the club's departments; a status other than OK, or a null Record, leaves
        /// DepartmentsList as it was.
        /// </summary>
        public void LoadDepartments()
        {
            POSDataAccess.GetDepartments(ApplicationData.Instance.SelectedCourse.Club.ClubId, new Action<IRestResponse>(xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    DepartmentResponseBody Response = JsonConvert.DeserializeObject<DepartmentResponseBody>(xx.Content);
                    if (Response.Record != null)
                    {

                        DepartmentsList = new ObservableCollection<ManageDepartment>();
                        // The Id 0 placeholder gives the department picker a "none" choice, and
                        // the DepartmentId > 0 check in LoadDiscountRule means rules never resolve
                        // to it.
                        DepartmentsList.Add(new ManageDepartment()
                        {
                            Id = 0,
                            Name = "-- Select Department --"
                        });
                        DepartmentsList.AddRange(Response.Record.Departments);

                        // Reloads the rules so that each rule's SelectedDepartment is matched
                        // against the list just filled.
                        LoadDiscountRule();
                    }
                }
            }));
        }

         /// <summary>
         /// Loads the club's sub-departments, handling Unauthorized and other non-OK statuses the
         /// same way LoadDiscountRule does.
         /// </summary>
         public void LoadSubDepartments()
        {
            try
            {
                POSDataAccess.GetSubDepartment(ApplicationData.Instance.SelectedCourse.Club.ClubId, new System.Action<IRestResponse>(xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        App.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (xx.Content != null)
                            {
                                SubDepartmentResponseBody Response = JsonConvert.DeserializeObject<SubDepartmentResponseBody>(xx.Content);
                                if (Response.Record != null && Response.Record.SubDepartments != null)
                                {
                                    SubDepartmentsList = new ObservableCollection<SubDepartment>();
                                    // Flattens the sub-departments of every department, e.g. two
                                    // departments with two and three sub-departments give five
                                    // entries.
                                    foreach (Department item in new ObservableCollection<Department>(Response.Record.Departments))
                                    {
                                        SubDepartmentsList.AddRange(item.SubDepartments);
                                    }

                                    // Reloads the rules so SelectedSubDepartment can be matched
                                    // against the new list.
                                    LoadDiscountRule(); ;
                                }

                            }
                        }));
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }));
            }
            catch (Exception ex)
            {
                HandleResponseMessage(ex.Message);
            }
        }

        /// <summary>
        /// Opens an empty dialog to add a rule for this class type; ShowDialog blocks until the
        /// dialog closes.
        /// </summary>
        private void Add1()
        {
            try
            {
                objAddDiscountRulePopupView = new AddDiscountRulePopupView(EventAggregator, ClassType);
                objAddDiscountRulePopupView.Owner = App.Current.MainWindow;
                // The handler has to be attached before ShowDialog, because ShowDialog blocks
                // until the dialog is closed.
                objAddDiscountRulePopupView.viewModel.AfterAddDepartmentRule += ViewModel_AfterAddDepartmentRule;
                objAddDiscountRulePopupView.viewModel.ScreenTitle = "ADD DISCOUNT RULE";
                objAddDiscountRulePopupView.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Runs when the dialog's view model reports a save; it closes the dialog and fetches the
        /// list again from the server.
        /// </summary>
        private void ViewModel_AfterAddDepartmentRule(object sender, EventArgs e)
        {
            if (objAddDiscountRulePopupView != null)
            {
                objAddDiscountRulePopupView.Close();
                LoadDiscountRule();
            }
        }
        /// <summary>
        /// A row never saved (Id &lt;= 0) is dropped from the list; a saved row gets its class
        /// type, percentage and department back from its CloneDiscountRule snapshot.
        /// </summary>
        private void Cancel(DiscountRule discountRule)
        {
            if (discountRule.Id <= 0)
            {
                DiscountRulesList.Remove(discountRule);
            }
            else
            {
                discountRule.ClassTypeId = discountRule.CloneDiscountRule.ClassTypeId;
                discountRule.DiscountPercentage = discountRule.CloneDiscountRule.DiscountPercentage;
                discountRule.DepartmentId = discountRule.CloneDiscountRule.DepartmentId;
                discountRule.SelectedDepartment = discountRule.CloneDiscountRule.SelectedDepartment;
            }
            discountRule.IsReadOnlyModeRow = true;

            // The reload then replaces the whole list with the server's copy.
            LoadDiscountRule();
        }

        /// <summary>
        /// Copies the row through a JSON round trip into a new DiscountRule, so the dialog edits a
        /// separate object and the grid row stays untouched until the reload.
        /// </summary>
        private void Edit(DiscountRule discountRule)
        {
            try
            {
                JObject discountObject = JObject.Parse(JsonConvert.SerializeObject(discountRule));
                DiscountRule discountRuleOb = new DiscountRule();
                // SelectToken returns null for a missing property, so each field is copied only
                // when the serialized rule contains it.
                if (discountObject.SelectToken("Id") != null)
                    discountRuleOb.Id = (int)discountObject.SelectToken("Id");
                if (discountObject.SelectToken("ClubId") != null)
                    discountRuleOb.ClubId = (int)discountObject.SelectToken("ClubId");
                if (discountObject.SelectToken("DiscountPercentage") != null)
                    discountRuleOb.DiscountPercentage = (decimal)discountObject.SelectToken("DiscountPercentage");
                if (discountObject.SelectToken("ClassTypeId") != null)
                    discountRuleOb.ClassTypeId = (long)discountObject.SelectToken("ClassTypeId");
                if (discountObject.SelectToken("DepartmentId") != null)
                    discountRuleOb.DepartmentId = (long)discountObject.SelectToken("DepartmentId");
                if (discountObject.SelectToken("SubDepartmentId") != null)
                    discountRuleOb.SubDepartmentId = (long?)discountObject.SelectToken("SubDepartmentId");

                objAddDiscountRulePopupView = new AddDiscountRulePopupView(discountRuleOb, EventAggregator, ClassType);
                objAddDiscountRulePopupView.Owner = App.Current.MainWindow;
                objAddDiscountRulePopupView.viewModel.AfterAddDepartmentRule += ViewModel_AfterAddDepartmentRule;
                objAddDiscountRulePopupView.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any failure while copying the rule or opening the dialog is shown in an error
                // box instead of being passed up.
                System.Windows.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void Delete(DiscountRule discountRule)
        {
            // The default button is No, so pressing Enter on the prompt does not delete.
            if (MessageBox.Show("Are you sure you want to Delete this rule ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                JObject discountObject = JObject.Parse(JsonConvert.SerializeObject(discountRule));
                var id = (long)discountObject.SelectToken("Id");
                IsBusy = true;
                // The request sends discountRule.Id, and IsBusy is cleared on every response path.
                POSDataAccess.DeleteDiscountRules(discountRule.Id, new Action<IRestResponse>(xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        DiscountRuleResponse discountruleResponse = JsonConvert.DeserializeObject<DiscountRuleResponse>(xx.Content);

                        // Any Status other than 1 counts as a refusal; the server's message is
                        // shown for 2000 ms and the list is not reloaded.
                        if (discountruleResponse.Status != 1)
                        {
                            AlertManager.ShowAlert(discountruleResponse.Message, null, 2000);
                            IsBusy = false;
                            return;
                        }
                        // On success the list is reloaded from the server before the confirmation
                        // alert is shown.
                        LoadDiscountRule();
                        POSApp.Common.AlertManager.ShowAlert("Discount Rule Deleted Successfully", null, 2000);
                        IsBusy = false;
                    }
                    else
                    {
                        // A non-OK response logs out on Unauthorized and shows the generic error
                        // otherwise.
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                            LogoutonUnAuthorizedAccess();
                        else
                            HandleUnprocessableResponseErrorMessage(true);
                        IsBusy = false;
                    }
                }));
            }
        }

        /// <summary>
        /// MEF calls this once all imports are set; it does nothing here.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}

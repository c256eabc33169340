/*
 * Backs a settings screen that lists class types for the selected course and lets each row be
 * edited, saved, cancelled or sent to one of several dialogs. OnLoad builds the action menu and
 * the fee-type list, starts the frequency and tax-group requests, and fetches the class settings
 * through the overridable GetClassTypeSettings. The results are mapped into ClassTypes on the UI
 * thread. Edit snapshots a row into CloneClassType, Cancel restores from that snapshot, and Save
 * validates the row, derives the fee fields and posts it. Picking an item in the action menu runs
 * the matching command against SelectedClassType.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    public class ArchiveClassViewModel : ViewModelBase
    {

        /// <summary>
        /// Holds the last frequency record returned by the server with Status 1. FrequencyList is
        /// built as a new collection over it, so the two lists share the same elements but not the
        /// same collection.
        /// </summary>
        List<FrequencyStatus> DefaultFrequencyList;

        private List<ActionStatus> _ActionStatusList;
        /// <summary>
        /// The whole list is replaced at once rather than changed in place, so the setter's change
        /// notification is enough for the menu to refresh.
        /// </summary>
        public List<ActionStatus> ActionStatusList
        {
            get { return _ActionStatusList; }
            set
            {
                _ActionStatusList = value;
                RaisePropertyChanged("ActionStatusList");
            }
        }

        private ActionStatus _SelectedActionItem;
        /// <summary>
        /// The setter does not compare the old and new values, so every assignment runs the action
        /// again. Setting it to null, or setting it while no class type is selected, only raises
        /// the notification.
        /// </summary>
        public ActionStatus SelectedActionItem
        {
            get { return _SelectedActionItem; }
            set
            {
                _SelectedActionItem = value;
                RaisePropertyChanged("SelectedActionItem");

                if (value != null && SelectedClassType != null)
                {
                    DoOnActionSelection();
                }
            }
        }

        /// <summary>
        /// The Ids match the ones PopulateStatusData assigns. For example, choosing "Set Chart of
        /// Account" (Id 4) opens the QB setup dialog for the selected row. Any other Id does
        /// nothing, so a subclass that changes the menu must override this as well.
        /// </summary>
        protected virtual void DoOnActionSelection()
        {
            switch (SelectedActionItem.Id)
            {
                case 1://Update
                    EditClassTypeCommand.Execute(SelectedClassType);
                    break;
                case 2://MinimumSpendRule
                    MinimumSpendRuleCommand.Execute(SelectedClassType);
                    break;
                case 3://Discount Rule
                    DiscountRuleCommand.Execute(SelectedClassType);
                    break;
                case 4://QB Setup
                    QbSetupCommand.Execute(SelectedClassType);
                    break;
                case 5://UnArchive
                    UnArchiveClassCommand.Execute(SelectedClassType);
                    break;
            }
        }

        /// <summary>
        /// ClassTypes starts as an empty collection so bindings have something to show before
        /// OnLoad fills it.
        /// </summary>
        public ArchiveClassViewModel()
        {
            this.ClassTypes = new ObservableCollection<ClassType>();
            this.InitCommand();
        }

        /// <summary>
        /// Set to true when a load or save starts and cleared in the response callbacks.
        /// </summary>
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(nameof(IsBusy)); }
            set { SetPropertyValue(value, nameof(IsBusy)); }
        }

        public ObservableCollection<ClassType> ClassTypes
        {
            get { return GetPropertyValue<ObservableCollection<ClassType>>(nameof(ClassTypes)); }
            set { SetPropertyValue(value, nameof(ClassTypes)); }
        }
        public ObservableCollection<FrequencyStatus> FrequencyList
        {
            get { return GetPropertyValue<ObservableCollection<FrequencyStatus>>(nameof(FrequencyList)); }
            set { SetPropertyValue(value, nameof(FrequencyList)); }
        }
        public ObservableCollection<TaxGroupStatus> TaxesGroupList
        {
            get { return GetPropertyValue<ObservableCollection<TaxGroupStatus>>(nameof(TaxesGroupList)); }
            set { SetPropertyValue(value, nameof(TaxesGroupList)); }
        }
        public ObservableCollection<AccountTypeStatus> AccountTypeList
        {
            get { return GetPropertyValue<ObservableCollection<AccountTypeStatus>>(nameof(AccountTypeList)); }
            set { SetPropertyValue(value, nameof(AccountTypeList)); }
        }
        public ObservableCollection<ProcessFeeStatus> ProcessFeeTypeList
        {
            get { return GetPropertyValue<ObservableCollection<ProcessFeeStatus>>(nameof(ProcessFeeTypeList)); }
            set { SetPropertyValue(value, nameof(ProcessFeeTypeList)); }
        }
        public ClassType SelectedClassType
        {
            get { return GetPropertyValue<ClassType>(nameof(SelectedClassType)); }
            set { SetPropertyValue(value, nameof(SelectedClassType)); }
        }

        /// <summary>
        /// These two instances are the only entries in ProcessFeeTypeList. Save's fee-value check
        /// compares a row's SelectedProcessFeeType to percentMark by reference, while the other
        /// checks compare by Title, so rows must hold these exact objects for the percent limit to
        /// apply.
        /// </summary>
        public ProcessFeeStatus percentMark = new ProcessFeeStatus()
        {
            ID = 1,
            Title = "%"
        };
        public ProcessFeeStatus dollarMark = new ProcessFeeStatus()
        {
            ID = 2,
            Title = "$"
        };
        public ICommand OnLoadCommand { get; set; }
        public ICommand SaveClassTypeCommand { get; set; }
        public ICommand EditClassTypeCommand { get; set; }
        public ICommand CancelClassTypeCommand { get; set; }
        public ICommand IsMemberChangeCommand { get; set; }
        public ICommand MinimumSpendRuleCommand { get; set; }
        public ICommand DiscountRuleCommand { get; set; }
        public ICommand QbSetupCommand { get; set; }
        public ICommand UnArchiveClassCommand { get; set; }
        /// <summary>
        /// Each command except OnLoadCommand takes the row's ClassType as its parameter.
        /// DoOnActionSelection calls five of them directly with SelectedClassType.
        /// </summary>
        public void InitCommand()
        {
            this.OnLoadCommand = new DelegateCommand(OnLoad);
            this.SaveClassTypeCommand = new DelegateCommand<ClassType>(this.Save);
            this.EditClassTypeCommand = new DelegateCommand<ClassType>(this.Edit);
            this.CancelClassTypeCommand = new DelegateCommand<ClassType>(this.Cancel);
            this.IsMemberChangeCommand = new DelegateCommand<ClassType>(this.IsMemberChange);
            this.MinimumSpendRuleCommand = new DelegateCommand<ClassType>(this.MinimumSpendRulePopup);
            this.DiscountRuleCommand = new DelegateCommand<ClassType>(this.DiscountRulePopup);
            this.QbSetupCommand = new DelegateCommand<ClassType>(this.ClassTypeQbSetupPopup);
            this.UnArchiveClassCommand = new DelegateCommand<ClassType>(this.OnUnArchiveClass);

        }

        /// <summary>
        /// Runs when the member flag is toggled and clears every membership and fee field.
        /// CloneClassType is left alone, so Cancel can still bring back the values from before the
        /// edit.
        /// </summary>
        private void IsMemberChange(ClassType classType)
        {
            classType.DueAmount = null;
            classType.SelectedFrequency = null;
            classType.SelectedTaxGroup = null;
            classType.SelectedAccountType = null;
            classType.SelectedProcessFeeType = null;
            classType.ProcessFeeInputValue = null;
            classType.ProcessFeeDisplayAmount = null;
            classType.ProcessFeeAmount = null;
            classType.ProcessFeeRate = null;
        }
        /// <summary>
        /// For member rows, each selected lookup value is replaced by the list entry with the same
        /// ID, so the bound selectors hold an item that is actually in their lists. When no entry
        /// matches, FirstOrDefault sets the value to null.
        /// </summary>
        private void Edit(ClassType classType)
        {
            if (classType.IsMember)
            {
                classType.SelectedFrequency = this.FrequencyList.FirstOrDefault(t => t.ID == classType?.SelectedFrequency?.ID);
                classType.SelectedTaxGroup = this.TaxesGroupList.FirstOrDefault(t => t.ID == classType?.SelectedTaxGroup?.ID);
                classType.SelectedAccountType = this.AccountTypeList.FirstOrDefault(t => t.ID == classType?.SelectedAccountType?.ID);
                classType.SelectedProcessFeeType = this.ProcessFeeTypeList.FirstOrDefault(t => t.ID == classType?.SelectedProcessFeeType?.ID);
            }
            // The snapshot copies references, so the lookup objects are shared with the row and
            // not duplicated. ID is not copied because Cancel reads it from the row itself.
            classType.CloneClassType = new ClassType
            {
                ClassTypeName = classType.ClassTypeName,
                Description = classType.Description,
                DueAmount = classType.DueAmount,
                IsMember = classType.IsMember,
                EnableOnlineSale = classType.EnableOnlineSale,
                IsThirdParty = classType.IsThirdParty,
                SelectedFrequency = classType.SelectedFrequency,
                SelectedTaxGroup = classType.SelectedTaxGroup,
                SelectedAccountType = classType.SelectedAccountType,
                SelectedProcessFeeType = classType.SelectedProcessFeeType,
                ProcessFeeInputValue = classType.ProcessFeeInputValue,
                ProcessFeeDisplayAmount = classType.ProcessFeeDisplayAmount,
                ProcessFeeAmount = classType.ProcessFeeAmount,
                ProcessFeeRate = classType.ProcessFeeRate
            };
            classType.IsReadOnlyModeRow = false;
        }

        /// <summary>
        /// The lookup requests are started but not awaited, so their lists may arrive before or
        /// after the class settings. The class request uses the course ID, while GetTaxGroup uses
        /// the club ID.
        /// </summary>
        private void OnLoad()
        {
            PopulateStatusData();
            this.IsBusy = true;
            long cId = ApplicationData.Instance.SelectedCourse.ID;
            bool isActive = false;
            GetFrequency();
            GetTaxGroup();
            GetAccountType();
            InitialProcessFeeType();
            GetClassTypeSettings(cId, isActive, async xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<ClassTypeResponse>(xx.Content);
                    // A Status other than 1 clears the busy flag and leaves ClassTypes as it was.
                    if (response.Status != 1)
                    {
                        this.IsBusy = false;
                        return;
                    }
                    // ClassTypes is replaced and filled inside the dispatcher call because it is a
                    // bound ObservableCollection that belongs to the UI thread.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                     {
                         this.ClassTypes = new ObservableCollection<ClassType>();
                         // IsListed lets a subclass drop settings before they are added to the
                         // list.
                         foreach (var setting in response.Record.Settings.Where(IsListed))
                         {
                             if (setting.IsMember)
                             {
                                 // Only member rows get their stored AccountType ID resolved to
                                 // one of the two entries in AccountTypeList.
                                 setting.SelectedAccountType = this.AccountTypeList
                                 .FirstOrDefault(x => x.ID == setting?.AccountType);
                             }
                             // The rate wins when both values are present. For example, rate 3.5
                             // gives type "%" and display "3.5%", a null rate with amount 2 gives
                             // "$2", and both null give no type and an empty display.
                             setting.SelectedProcessFeeType = setting.ProcessFeeRate != null ? percentMark : (setting.ProcessFeeAmount != null ? dollarMark : null);
                             setting.ProcessFeeInputValue = setting.ProcessFeeRate != null ? setting.ProcessFeeRate : setting.ProcessFeeAmount;
                             setting.ProcessFeeDisplayAmount = setting.SelectedProcessFeeType != null ?
                                    (setting.SelectedProcessFeeType.Title == percentMark.Title ?
                                    setting.ProcessFeeInputValue + percentMark.Title :
                                    dollarMark.Title + setting.ProcessFeeInputValue) : "";
                             this.ClassTypes.Add(setting);
                         }
                         this.IsBusy = false;
                     }), new object[0]);
                }
            });
        }
        /// <summary>
        /// Fetches the classes this list shows: here the archived ones.
        /// </summary>
        protected virtual void GetClassTypeSettings(long courseId, bool isActive, Action<IRestResponse> callback)
        {
            // The course ID and the isActive flag are passed unchanged, and the raw response goes
            // to OnLoad's callback.
            POSDataAccess.GetArchiveClassTypeSettings(courseId, isActive, callback);
        }
        /// <summary>
        /// The base version keeps every setting returned by the server.
        /// </summary>
        protected virtual bool IsListed(ClassType setting)
        {
            return true;
        }
        /// <summary>
        /// The lists are replaced only on an OK response with Status 1. Any other result keeps the
        /// previous lists, which are still null if no request has succeeded yet.
        /// </summary>
        public void GetFrequency()
        {
            POSDataAccess.GetFrequency(xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<GetFrequencyResponse>(xx.Content);
                    if (response.Status == 1)
                    {
                        DefaultFrequencyList = response.Record;
                        FrequencyList = new ObservableCollection<FrequencyStatus>(DefaultFrequencyList);
                    }
                }
            });
        }
        /// <summary>
        /// Tax groups are requested by the club ID of the selected course, not by the course ID.
        /// </summary>
        public void GetTaxGroup()
        {
            POSDataAccess.GetTaxGroup(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<GetTaxGroupResponse>(xx.Content);
                    if (response.Status == 1)
                    {
                        TaxesGroupList = new ObservableCollection<TaxGroupStatus>(response.Record);
                    }
                }
            });
        }
        /// <summary>
        /// These are fixed local entries whose IDs come from the AccountType enum. OnLoad and Edit
        /// resolve stored IDs against them.
        /// </summary>
        public void GetAccountType()
        {
            AccountTypeList = new ObservableCollection<AccountTypeStatus>(new List<AccountTypeStatus>()
            {
                new AccountTypeStatus{ID=(long)AccountType.Accrual, Name="Accrual"},
                new AccountTypeStatus{ID=(long)AccountType.Cash, Name="Cash"}
            });
        }
        /// <summary>
        /// This list holds the percentMark and dollarMark instances themselves, so a selection
        /// taken from it passes Save's reference check.
        /// </summary>
        public void InitialProcessFeeType()
        {
            this.ProcessFeeTypeList = new ObservableCollection<ProcessFeeStatus>
            {
                percentMark,
                dollarMark
            };
        }
        /// <summary>
        /// A row with an ID of 0 or less has never been saved, so cancelling removes it. Other rows
        /// are restored from CloneClassType, which means Edit must have run first to set that
        /// snapshot.
        /// </summary>
        private void Cancel(ClassType classType)
        {
            if (classType.ID <= 0)
            {
                this.ClassTypes.Remove(classType);
            }
            else
            {
                classType.IsMember = classType.CloneClassType.IsMember;
                classType.EnableOnlineSale = classType.CloneClassType.EnableOnlineSale;
                classType.Description = classType.CloneClassType.Description;
                classType.DueAmount = classType.CloneClassType.DueAmount;
                classType.ClassTypeName = classType.CloneClassType.ClassTypeName;
                classType.SelectedFrequency = classType.CloneClassType.SelectedFrequency;
                classType.SelectedTaxGroup = classType.CloneClassType.SelectedTaxGroup;
                classType.SelectedAccountType = classType.CloneClassType.SelectedAccountType;
                classType.ProcessFeeInputValue = classType.CloneClassType.ProcessFeeInputValue;
                classType.SelectedProcessFeeType = classType.CloneClassType.SelectedProcessFeeType;
                classType.ProcessFeeRate = classType.CloneClassType.ProcessFeeRate;
                classType.ProcessFeeAmount = classType.CloneClassType.ProcessFeeAmount;
                classType.ProcessFeeDisplayAmount = classType.CloneClassType.ProcessFeeDisplayAmount;
                classType.IsThirdParty = classType.CloneClassType.IsThirdParty;
            }
            classType.IsReadOnlyModeRow = true;
        }

        /// <summary>
        /// The checks run in order, and the first failure shows an alert and stops the save. Only
        /// the name check and the duplicate-name check apply to non-member rows.
        /// </summary>
        private void Save(ClassType classType)
        {
            int maxisPercent = 100;
            if (classType is null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(classType.ClassTypeName))
            {
                AlertManager.ShowAlert("Class Name is invalid");
                return;
            }
            if (classType.IsMember && classType.SelectedFrequency is null)
            {
                AlertManager.ShowAlert("DueType is invalid");
                return;
            }
            if (classType.IsMember && classType.SelectedTaxGroup is null)
            {
                AlertManager.ShowAlert("TaxGroup is invalid");
                return;
            }
            // A null DueAmount counts as 0 here, so it passes this check.
            if (classType.IsMember && classType.DueAmount.GetValueOrDefault() < 0)
            {
                AlertManager.ShowAlert("Due Amount is invalid");
                return;
            }
            if (classType.IsMember && classType.SelectedProcessFeeType is null)
            {
                AlertManager.ShowAlert("Processing Fee Type is invalid");
                return;
            }
            // The fee value must be set and not negative. A percent fee may also not exceed 100.
            // For example, 150 is rejected with "%" but accepted with "$".
            if (classType.IsMember && !(classType.ProcessFeeInputValue != null && classType.ProcessFeeInputValue >= 0 && !(classType.SelectedProcessFeeType == percentMark && classType.ProcessFeeInputValue > maxisPercent)))
            {
                AlertManager.ShowAlert("Processing Fee value is invalid");
                return;
            }
            // Names are compared with exact, case-sensitive string equality. Rows with the same ID
            // as this one are skipped, so a row never matches itself.
            var existingClassType = this.ClassTypes.FirstOrDefault(c => c.ClassTypeName == classType.ClassTypeName && c.ID != classType.ID);
            if (existingClassType != null)
            {
                AlertManager.ShowAlert("Class Name already exists");
                return;
            };
            // For non-members, all membership and fee fields are cleared before the save so none
            // of them are sent.
            if (!classType.IsMember)
            {
                classType.DueAmount = null;
                classType.SelectedFrequency = null;
                classType.SelectedTaxGroup = null;
                classType.SelectedAccountType = null;
                classType.SelectedProcessFeeType = null;
                classType.ProcessFeeInputValue = null;
                classType.ProcessFeeDisplayAmount = null;
                classType.ProcessFeeAmount = null;
                classType.ProcessFeeRate = null;
            }
            this.IsBusy = true;
            // The current user's Id is converted to a long. The timestamp is in UTC.
            classType.ModifiedBy = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id);
            classType.ModifiedDate = DateTime.UtcNow;
            // A member class is saved with the selected account type, or Cash when none is
            // selected. A non-member class sends no account type.
            if (classType.IsMember)
            {
                classType.AccountType = classType.SelectedAccountType?.ID ?? Convert.ToInt64(AccountType.Cash);
            }
            else
            {
                classType.AccountType = null;
            }
            // The rate is the entered value rounded to 2 places. The amount is computed from the
            // unrounded value: a due amount of 200 with 3.456 entered gives a rate of 3.46 and an
            // amount of 200 × 3.456 × 0.01 = 6.912, which rounds to 6.91. Midpoints round away
            // from zero.
            if (classType.SelectedProcessFeeType?.Title == percentMark.Title)
            {
                decimal convert = new decimal(0.01);
                classType.ProcessFeeRate = Math.Round(classType.ProcessFeeInputValue.Value, 2, MidpointRounding.AwayFromZero);
                classType.ProcessFeeAmount = Math.Round(((classType.DueAmount.GetValueOrDefault() * classType.ProcessFeeInputValue) * convert).Value, 2, MidpointRounding.AwayFromZero);
            }
            // For a fixed fee, the rate is cleared and the amount is the entered value rounded to
            // 2 places. Non-member rows have no fee type, so neither branch runs for them.
            if (classType.SelectedProcessFeeType?.Title == dollarMark.Title)
            {
                classType.ProcessFeeRate = null;
                classType.ProcessFeeAmount = Math.Round(classType.ProcessFeeInputValue.Value, 2, MidpointRounding.AwayFromZero);
            }
            POSDataAccess.SaveClassType(classType, xx =>
            {
                try
                {
                    // The busy flag is cleared before the status is checked, so every response
                    // path leaves it off, including a non-OK status that shows no alert.
                    this.IsBusy = false;
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<UpdateClassTypeResponse>(xx.Content);
                        if (response.Status != 1)
                        {
                            AlertManager.ShowAlert(response.Message);
                            return;
                        }
                        classType.IsReadOnlyModeRow = true;
                        // Storing the server ID turns a new row into a saved one, so a later
                        // Cancel restores it from its snapshot instead of removing it.
                        classType.ID = response.Record.Settings.ID;

                        // The display text is rebuilt from the rounded values computed above, in
                        // the same "3.46%" or "$6.91" form that OnLoad produces.
                        if (classType.SelectedProcessFeeType?.Title == percentMark.Title)
                        {
                            classType.ProcessFeeDisplayAmount = classType.ProcessFeeRate + percentMark.Title;
                        }
                        else
                        if (classType.SelectedProcessFeeType?.Title == dollarMark.Title)
                        {
                            classType.ProcessFeeDisplayAmount = dollarMark.Title + classType.ProcessFeeAmount;
                        }

                        AlertManager.ShowAlert(response.Message);
                    }
                }
                catch (Exception e)
                {
                    // Any exception thrown while handling the response is shown in an error box,
                    // and the busy flag is cleared.
                    System.Windows.Forms.MessageBox.Show(e.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); this.IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Each dialog receives the row itself and is shown modally, owned by the main window, so
        /// this call blocks until the dialog closes.
        /// </summary>
        private void MinimumSpendRulePopup(ClassType classType)
        {
            var dlg = new DialogWindows.Settings.MinimumSpendRulePopupView(classType)
            {
                Owner = Application.Current.MainWindow
            };
            dlg.ShowDialog();
        }
        /// <summary>
        /// Same modal pattern as MinimumSpendRulePopup, but opens the discount rule dialog for the
        /// row.
        /// </summary>
        private void DiscountRulePopup(ClassType classType)
        {
            var dlg = new DialogWindows.Settings.DiscountRulePopupView(classType)
            {
                Owner = Application.Current.MainWindow
            };
            dlg.ShowDialog();
        }
        /// <summary>
        /// Same modal pattern, opening the QB setup dialog for the row.
        /// </summary>
        private void ClassTypeQbSetupPopup(ClassType classType)
        {
            var dlg = new DialogWindows.Settings.ClassTypeQBSetupPopupView(classType)
            {
                Owner = Application.Current.MainWindow
            };
            dlg.ShowDialog();
        }
        /// <summary>
        /// The request sends the row ID and the club ID. A 401 response triggers
        /// LogoutonUnAuthorizedAccess instead of handling the body.
        /// </summary>
        private void OnUnArchiveClass(ClassType classType)
        {

            long cId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.UnArchiveClass(classType.ID, cId, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<ClassTypeResponse>(xx.Content);
                    if (response.Status == 1)
                    {
                        // After the success alert, OnLoad runs again to reload the menu, the
                        // lookups and the whole class list from the server.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(response.Message);

                            OnLoad();

                            this.IsBusy = false;
                        }), new object[0]);
                    }
                    else
                    {
                        this.IsBusy = false;
                        return;
                    }
                }
            });
        }

        /// <summary>
        /// The Ids assigned here are the keys DoOnActionSelection switches on. Both methods are
        /// virtual so a subclass can change them together.
        /// </summary>
        public virtual void PopulateStatusData()
        {
            List<ActionStatus> acTypeList = new List<ActionStatus>();
            acTypeList.Add(new ActionStatus() { Id = 1, Action = "Edit Class" });
            acTypeList.Add(new ActionStatus() { Id = 2, Action = "Minimum Spend Rule" });
            acTypeList.Add(new ActionStatus() { Id = 3, Action = "Discount Type" });
            acTypeList.Add(new ActionStatus() { Id = 4, Action = "Set Chart of Account" });
            acTypeList.Add(new ActionStatus() { Id = 5, Action = "UnArchive" });
            ActionStatusList = acTypeList;
        }
    }
}

/*
 * Edits the minimum spend rules of one class type in place. ViewLoadedCommand fetches the rules
 * for the class type and club, AddCommand puts a blank rule at the top, and SaveCommand and
 * DeleteCommand act on the row passed as the parameter. Replies go through the base class's
 * OnReply and ShowAndDispatch: a save hands on LoadRules so the whole list is fetched again, while
 * a delete hands on the removal of just that row.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The minimum spend rules of one class type: lists, saves and deletes them.
    /// </summary>
    public class MinimumSpendRulePopupViewModel : SettingsRowsViewModelBase
    {
        public ClassType ClassType { get; set; }

        private ObservableCollection<MinimumSpendRule> minimumSpendRules = new ObservableCollection<MinimumSpendRule>();
        public ObservableCollection<MinimumSpendRule> MinimumSpendRules
        {
            get { return minimumSpendRules; }
            set { minimumSpendRules = value; RaisePropertyChanged("MinimumSpendRules"); }
        }

        public MinimumSpendRulePopupViewModel(ClassType classType)
        {
            ClassType = classType;
            ViewLoadedCommand = new DelegateCommand(LoadRules);
            AddCommand = new DelegateCommand(AddRule);
            SaveCommand = new DelegateCommand<MinimumSpendRule>(SaveRule);
            DeleteCommand = new DelegateCommand<MinimumSpendRule>(DeleteRule);
        }

        /// <summary>
        /// A reply with a null Record keeps the current list. Otherwise the collection is replaced
        /// on the UI thread, which also drops any unsaved rows added before.
        /// </summary>
        private void LoadRules()
        {
            IsBusy = true;
            POSDataAccess.GetMinimumSpendRules(ClassType?.ID, ApplicationData.Instance.SelectedCourse.Club.ClubId, OnReply<MinimumSpendRuleListResponse>("Get Minimum Spend Rules", response =>
            {
                if (response.Record != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        MinimumSpendRules = new ObservableCollection<MinimumSpendRule>(response.Record)));
                }
            }));
        }

        private void AddRule()
        {
            // The new rule's ID is left at its default, so DeleteRule treats the rule as unsaved
            // while that ID is 0.
            MinimumSpendRules.Insert(0, new MinimumSpendRule
            {
                ClassTypeId = ClassType?.ID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
            });
        }

        private void SaveRule(MinimumSpendRule rule)
        {
            if (rule == null)
                return;
            IsBusy = true;
            POSDataAccess.UpdateMinimumSpendRules(rule, OnReply<BaseResponseBody>("Save Minimum Spend Rule", response => ShowAndDispatch(response, LoadRules)));
        }

        private void DeleteRule(MinimumSpendRule rule)
        {
            if (rule == null)
                return;
            // An ID of 0 marks a rule that was never saved: it is dropped from the list without a
            // question or a server call.
            if (rule.ID == 0)
            {
                MinimumSpendRules.Remove(rule);
                return;
            }
            if (MessageBox.Show("Do you want to delete this minimum spend rule?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;
            POSDataAccess.DeleteMinimumSpendRules(rule.ID, OnReply<BaseResponseBody>("Delete Minimum Spend Rule", response => ShowAndDispatch(response, () => MinimumSpendRules.Remove(rule)), false));
        }
    }
}

using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The minimum spend rules of one class type: lists, saves and deletes them.
    /// </summary>
    public class MinimumSpendRulePopupViewModel : ViewModelBase
    {
        public ClassType ClassType { get; set; }

        private ObservableCollection<MinimumSpendRule> minimumSpendRules = new ObservableCollection<MinimumSpendRule>();
        public ObservableCollection<MinimumSpendRule> MinimumSpendRules
        {
            get { return minimumSpendRules; }
            set { minimumSpendRules = value; RaisePropertyChanged("MinimumSpendRules"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        public MinimumSpendRulePopupViewModel(ClassType classType)
        {
            ClassType = classType;
            ViewLoadedCommand = new DelegateCommand(LoadRules);
            AddCommand = new DelegateCommand(AddRule);
            SaveCommand = new DelegateCommand<MinimumSpendRule>(SaveRule);
            DeleteCommand = new DelegateCommand<MinimumSpendRule>(DeleteRule);
        }

        private void LoadRules()
        {
            IsBusy = true;
            POSDataAccess.GetMinimumSpendRules(ClassType?.ID, ApplicationData.Instance.SelectedCourse.Club.ClubId, x =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<MinimumSpendRuleListResponse>("Get Minimum Spend Rules");
                if (response != null && response.Record != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        MinimumSpendRules = new ObservableCollection<MinimumSpendRule>(response.Record)));
                }
            });
        }

        private void AddRule()
        {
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
            POSDataAccess.UpdateMinimumSpendRules(rule, x =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<BaseResponseBody>("Save Minimum Spend Rule");
                if (response != null)
                {
                    AlertManager.ShowAlert(response.Message);
                    Application.Current.Dispatcher.BeginInvoke(new Action(LoadRules));
                }
            });
        }

        private void DeleteRule(MinimumSpendRule rule)
        {
            if (rule == null)
                return;
            if (rule.ID == 0)
            {
                MinimumSpendRules.Remove(rule);
                return;
            }
            if (MessageBox.Show("Do you want to delete this minimum spend rule?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;
            POSDataAccess.DeleteMinimumSpendRules(rule.ID, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<BaseResponseBody>("Delete Minimum Spend Rule");
                if (response != null)
                {
                    AlertManager.ShowAlert(response.Message);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => MinimumSpendRules.Remove(rule)));
                }
            });
        }
    }
}

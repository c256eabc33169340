/*
 * Keeps two lists for the reservation class rules screen: Rules, which only the add and remove
 * commands edit here, and ClassTypes, the course's non-archived class types fetched when the view
 * loads. The class type request goes through POSDataAccess for the selected course. Its callback
 * clears IsBusy, logs out on a 401, and ignores any other non-200 reply or a body without
 * settings. Otherwise it swaps in a new ClassTypes collection on the UI dispatcher.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The reservation class rules; each rule lists its class types, picked from the course's
    /// active class types.
    /// </summary>
    [Export(typeof(ReservationRulesManagementViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReservationRulesManagementViewModel : ViewModelBase
    {
        private readonly IEventAggregator eventAggregator;

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddRuleCommand { get; set; }
        public ICommand RemoveRuleCommand { get; set; }

        private ObservableCollection<ReservationClassRuleInfo> rules = new ObservableCollection<ReservationClassRuleInfo>();
        public ObservableCollection<ReservationClassRuleInfo> Rules
        {
            get { return rules; }
            set { rules = value; RaisePropertyChanged("Rules"); }
        }

        private ObservableCollection<ClassType> classTypes = new ObservableCollection<ClassType>();
        public ObservableCollection<ClassType> ClassTypes
        {
            get { return classTypes; }
            set { classTypes = value; RaisePropertyChanged("ClassTypes"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        [ImportingConstructor]
        public ReservationRulesManagementViewModel(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            ViewLoadedCommand = new DelegateCommand(LoadClassTypes);
            // New rules go in at index 0, so the blank row appears at the top of the list; each
            // click adds a separate empty rule.
            AddRuleCommand = new DelegateCommand(() => Rules.Insert(0, new ReservationClassRuleInfo()));
            // Removing a rule that is not in the list, or a null parameter, leaves Rules
            // unchanged, since ObservableCollection.Remove just returns false.
            RemoveRuleCommand = new DelegateCommand<ReservationClassRuleInfo>(rule => Rules.Remove(rule));
        }

        private void LoadClassTypes()
        {
            IsBusy = true;
            // The false argument is passed through to GetClassTypeSettings unchanged; archived
            // types are filtered out below in any case.
            POSDataAccess.GetClassTypeSettings(ApplicationData.Instance.SelectedCourse.ID, false, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<ClassTypeResponse>(xx.Content);
                // The null-conditional chain covers a null body, record or settings list, and in
                // each case ClassTypes keeps its previous contents.
                if (response?.Record?.Settings == null)
                    return;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    ClassTypes = new ObservableCollection<ClassType>(response.Record.Settings.Where(f => f.IsArchived == false))));
            });
        }
    }
}

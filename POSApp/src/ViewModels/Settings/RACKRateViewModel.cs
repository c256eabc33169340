/*
 * Shows the selected course's RACK rates with a filter applied on the client. LoadRackRates keeps
 * the full reply in allRackRates, and Search builds RackRateList from it, so a search never calls
 * the server again. SearchName is a plain property that raises no change notice. The filter
 * therefore runs only when SearchCommand fires or a load ends, and the load reapplies the current
 * text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The course's RACK rates; SearchCommand filters the loaded list by RACK name or title.
    /// </summary>
    [Export(typeof(RACKRateViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RACKRateViewModel : ViewModelBase
    {
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// The unfiltered list; only LoadRackRates replaces it, and it does so on the UI thread.
        /// </summary>
        private List<RACKRate> allRackRates = new List<RACKRate>();

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SearchCommand { get; set; }

        public string SearchName { get; set; }

        private ObservableCollection<RACKRate> rackRateList = new ObservableCollection<RACKRate>();
        public ObservableCollection<RACKRate> RackRateList
        {
            get { return rackRateList; }
            set { rackRateList = value; RaisePropertyChanged("RackRateList"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        [ImportingConstructor]
        public RACKRateViewModel(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            ViewLoadedCommand = new DelegateCommand(LoadRackRates);
            SearchCommand = new DelegateCommand<object>(Search);
        }

        private void LoadRackRates()
        {
            IsBusy = true;
            POSDataAccess.GetRACKRates(ApplicationData.Instance.SelectedCourse.ID, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<RACKRateResponse>(xx.Content);
                // A status other than 1 shows the server message and keeps the current list.
                if (response.Status != 1)
                {
                    AlertManager.ShowAlert(response.Message);
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // An OK reply with no record or no settings empties the list instead of
                    // keeping the old rows.
                    allRackRates = response.Record?.Settings ?? new List<RACKRate>();
                    Search(null);
                }));
            });
        }

        private void Search(object prm)
        {
            // Blank or whitespace text shows every rate. Otherwise a rate matches when the text
            // appears, ignoring case, anywhere in RACKName or Title, and a null field counts as
            // empty. Example: "gold" matches the title "Weekend GOLD".
            var filtered = string.IsNullOrWhiteSpace(SearchName)
                ? allRackRates
                : allRackRates.Where(x => (x.RACKName ?? string.Empty).IndexOf(SearchName, StringComparison.OrdinalIgnoreCase) >= 0
                                       || (x.Title ?? string.Empty).IndexOf(SearchName, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            // A new collection is assigned each time, which raises the RackRateList change so the
            // bound list rebinds.
            RackRateList = new ObservableCollection<RACKRate>(filtered);
        }
    }
}

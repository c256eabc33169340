/*
 * Holds the date range, busy flag and round list bound by a GHIN rounds report view. The
 * constructor wires the commands and sets defaults from the first of the current month to now. The
 * search and refresh commands both check that range and report through AlertManager. GHINRoundData
 * is the row shape the list holds.
 */
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Views.Settings;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so every opened view starts with
    /// fresh defaults.
    /// </summary>
    [Export(typeof(GHINRoundsReportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GHINRoundsReportViewModel : ViewModelBase
    {
        /// <summary>
        /// MEF sets property imports after construction, so they cannot be used inside the
        /// constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand RefreshReportCommand { get; set; }


        #region Private Fields

        private DateTime _fromDate;
        private DateTime _toDate;
        private bool _isBusy;
        private ObservableCollection<GHINRoundData> _roundsList;

        #endregion

        #region Public Properties

        public DateTime FromDate
        {
            get { return _fromDate; }
            set
            {
                _fromDate = value;
                RaisePropertyChanged("FromDate");
            }
        }

        public DateTime ToDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
                RaisePropertyChanged("ToDate");
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public ObservableCollection<GHINRoundData> RoundsList
        {
            get { return _roundsList; }
            set
            {
                _roundsList = value;
                RaisePropertyChanged("RoundsList");
            }
        }

        #endregion

        #region Constructor

        [ImportingConstructor]
        public GHINRoundsReportViewModel()
        {
            InitializeCommands();
            InitializeDefaults();
        }

        #endregion

        #region Initialization

        private void InitializeCommands()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SearchCommand = new DelegateCommand(OnSearch);
            RefreshReportCommand = new DelegateCommand(OnRefreshReport);
        }

        private void InitializeDefaults()
        {
            var today = DateTime.Now;
            // FromDate is midnight on day 1 of the current month, while ToDate keeps the current
            // time. On day 1 itself, the range runs from midnight to now.
            FromDate = new DateTime(today.Year, today.Month, 1);
            ToDate = today;
            RoundsList = new ObservableCollection<GHINRoundData>();
            IsBusy = false;
        }

        #endregion

        #region Command Handlers

        private void OnViewLoaded()
        {
        }

        private void OnSearch()
        {
            // The comparison is strict, so equal values pass. Full date-time values are compared,
            // so the time of day counts.
            if (FromDate > ToDate)
            {
                AlertManager.ShowAlert("From Date cannot be after To Date.");
                return;
            }

            AlertManager.ShowAlert("Report refreshed.");
        }

        private void OnRefreshReport()
        {
            // Refresh gets the same check and messages as search.
            OnSearch();
        }

        #endregion
    }

    /// <summary>
    /// A plain row type with no change notification. Editing an item already in RoundsList does not
    /// update its bindings.
    /// </summary>
    public class GHINRoundData
    {
        public string GolferName { get; set; }
        public string GHIN { get; set; }
        public int RoundCount { get; set; }
        public string HoleType { get; set; }
        public DateTime DatePlayed { get; set; }
    }
}

using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel
    {
        /// <summary>
        /// The hole count (9 or 18) whose rates the distribution engine sheet shows.
        /// </summary>
        private long selectedHoleCheck = 18;

        #region Distribution engine data of the selected date
        public ObservableCollection<ClassType> DistributionClass { get; set; } = new ObservableCollection<ClassType>();
        public ObservableCollection<ClassRuleInfo> DistributionClassRule { get; set; } = new ObservableCollection<ClassRuleInfo>();
        public ObservableCollection<ChannelSlot> DistributionSlots { get; set; } = new ObservableCollection<ChannelSlot>();
        public ObservableCollection<RACKRate> DistributionRackRate { get; set; } = new ObservableCollection<RACKRate>();
        public ObservableCollection<ReservationRateOverrideRules> ChannelRackRateOverrideRules { get; set; } = new ObservableCollection<ReservationRateOverrideRules>();
        public ObservableCollection<ReservationRateOverrideRules> ChannelClassRuleOverrideRules { get; set; } = new ObservableCollection<ReservationRateOverrideRules>();

        /// <summary>
        /// Every class rule and rack rate of the reply, whatever the hole, date or cart filter.
        /// </summary>
        public ObservableCollection<ClassRuleInfo> NonFilterDistributionClassRule { get; set; } = new ObservableCollection<ClassRuleInfo>();
        public ObservableCollection<RACKRate> NonFilterDistributionRackRate { get; set; } = new ObservableCollection<RACKRate>();

        /// <summary>
        /// The tee sheet of the distribution date (interval and bookings).
        /// </summary>
        public Record DistributionTeeBookingData { get; set; }

        /// <summary>
        /// The sheet's rows; column 1 of each row holds its start time.
        /// </summary>
        public ObservableCollection<List<DistributionEngineSheet>> DistributionEngineSheetDatalist { get; set; } = new ObservableCollection<List<DistributionEngineSheet>>();

        /// <summary>
        /// The selected cells and, index for index, the start-time cells of their rows.
        /// </summary>
        public ObservableCollection<DistributionEngineSheet> SelectedDistributionEngineSheetCell { get; set; }
        public ObservableCollection<DistributionEngineSheet> SelectedStartTimeDistributionEngineSheetCell { get; set; }
        #endregion

        /// <summary>
        /// Loads the distribution engine data of the selected distribution date.
        /// </summary>
        public void OnLoadDistributionEngin()
        {
            GetDistributionData();
        }
    }
}

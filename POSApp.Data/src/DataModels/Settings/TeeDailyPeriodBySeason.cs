using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// The record of GetTeeDailyPeriodBySeason: the daily periods of one season.
    /// </summary>
    public class TeeDailyPeriodBySeason
    {
        public ObservableCollection<TeeDailyPeriod> TeeDailyPeriods { get; set; }
    }
}

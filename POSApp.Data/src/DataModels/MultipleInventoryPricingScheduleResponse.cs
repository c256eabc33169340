/*
 * Response whose record can carry both a list of schedules and one single schedule; either may be
 * null when absent from the JSON.
 */
namespace POSApp.Data.DataModels
{
    public class MultipleInventoryPricingScheduleResponse : BaseResponseBody
    {
        public GetMultipleInventoryPricingScheduleRecord Record { get; set; }
    }

    public class GetMultipleInventoryPricingScheduleRecord
    {
        public System.Collections.ObjectModel.ObservableCollection<MultipleInventoryPricingSchedule> MultipleInventoryPricingSchedules { get; set; }
        public MultipleInventoryPricingSchedule MultipleInventoryPricingSchedule { get; set; }
    }
}

/*
 * Carries an InventoryPricingScheduleRecord in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class InventoryPricingSchedule : BaseResponseBody
    {
        public InventoryPricingScheduleRecord Record { get; set; }
    }
}

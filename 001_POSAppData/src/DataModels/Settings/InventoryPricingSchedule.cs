namespace POSApp.Data.DataModels.Settings
{
    public class InventoryPricingSchedule
    {
        public InventoryPricingScheduleRecord Record { get; set; }
    }
}

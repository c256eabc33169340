/*
 * Carries a DiscountScheduleRecord with an int Status, unlike DiscountScheduleResponseBody's bool.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class DiscountSchedule
    {
        public DiscountScheduleRecord Record { get; set; }
        public int Status { get; set; }
    }
}

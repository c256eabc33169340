/*
 * Holds one integration setting: a record id and a custom payment type id.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class FennotraChorumIntegrationSetting
    {
        public long Id { get; set; }
        public long CustomPaymentType { get; set; }
    }
}

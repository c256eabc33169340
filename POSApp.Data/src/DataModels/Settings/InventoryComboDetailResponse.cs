/*
 * Carries an InventoryComboDetailRecord in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class InventoryComboDetailResponse : BaseResponseBody
    {
        public InventoryComboDetailRecord Record { get; set; }
    }
}

/*
 * Wraps one punch card type under the PunchcardType key.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeRateRecord
    {
        public PunchCardType PunchcardType { get; set; }
    }
}

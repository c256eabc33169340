/*
 * Response whose Record is a single punch card type row.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeResponseBody : BaseResponseBody
    {
        public PunchCardTypeDTO Record { get; set; }
    }
}

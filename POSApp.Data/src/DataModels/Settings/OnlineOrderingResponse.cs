/*
 * Internal response wrapper whose record is an OnlineOrderingInfo.
 */
namespace POSApp.Data.DataModels.Settings
{
    class OnlineOrderingResponse : BaseResponseBody
    {
        public OnlineOrderingInfo Record { get; set; }
    }
}

/*
 * Response whose Record holds one RangeExpressRecord of connection settings and defaults.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class RangeExpressResponceBody : BaseResponseBody
    {
        public RangeExpressRecord Record { get; set; }
    }
}

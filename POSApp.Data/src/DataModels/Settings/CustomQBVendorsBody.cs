/*
 * Carries a CustomQBVendorsRecord in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CustomQBVendorsBody : BaseResponseBody
    {
        public CustomQBVendorsRecord Record { get; set; }
    }
}

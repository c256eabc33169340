/*
 * Response body whose Record is typed as object, so callers must cast or convert it before use.
 */
namespace POSApp.Data.DataModels
{
    public class ObjectResponseBody : BaseResponseBody
    {
        public object Record { get; set; }
    }
}

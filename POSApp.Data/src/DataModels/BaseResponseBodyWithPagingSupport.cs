/*
 * Adds the current Page and the TotalPages count to the Status and Message answer.
 */
namespace POSApp.Data.DataModels
{
    public class BaseResponseBodyWithPagingSupport : BaseResponseBody
    {
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }
}

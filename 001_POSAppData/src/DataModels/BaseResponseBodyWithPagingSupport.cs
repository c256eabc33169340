namespace POSApp.Data.DataModels
{
    public class BaseResponseBodyWithPagingSupport : BaseResponseBody
    {
        public int TotalPages { get; set; }
    }
}

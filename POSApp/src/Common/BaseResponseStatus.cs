namespace POSApp.Common
{
    /// <summary>
    /// The Status of a BaseResponseBody reply; callers cast it to int.
    /// </summary>
    public enum BaseResponseStatus
    {
        Success = 1
    }
}

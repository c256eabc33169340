namespace POSApp.Common
{
    /// <summary>
    /// The Status of a POS API reply; callers cast it to long.
    /// </summary>
    public enum WebStatus
    {
        Fail = 0,
        Success = 1
    }
}

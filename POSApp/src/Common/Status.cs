namespace POSApp.Common
{
    /// <summary>
    /// The Status value of a successful POS API reply, for comparison with a reply's int Status.
    /// </summary>
    public static class Status
    {
        public const int Successful = 1;
        public const int Success = 1;
        public const int Fail = 0;
    }
}

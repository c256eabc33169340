namespace POSApp
{
    public static class CMSEnum
    {
        /// <summary>
        /// The Status of a POS API reply: 0 reports a failure.
        /// </summary>
        public enum CMSReponseResult
        {
            failure = 0,
            success = 1
        }
    }
}

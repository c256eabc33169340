namespace POSApp
{
    public static class CYTARIAConstants
    {
        /// <summary>
        /// Restrict: only users with the right to change blocked slots, or the system admin, may
        /// change them.
        /// </summary>
        public enum UnRestrictActionType
        {
            UnRestrict,
            Restrict
        }
    }
}

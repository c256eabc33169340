namespace POSApp.Providers
{
    /// <summary>
    /// Routes of the club's service API used by the member flag calls.
    /// </summary>
    public static class ServiceResources
    {
        public const string UpdateCustomerMemberFlag = "UpdateCustomerMemberFlag";
        public const string DeleteCustomerMemberFlag = "DeleteCustomerMemberFlag";
    }
}

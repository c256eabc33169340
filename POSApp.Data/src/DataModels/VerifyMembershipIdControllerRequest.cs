namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The request that checks a membership ID and records the member's charge; body is sent as
    /// the JSON body.
    /// </summary>
    public class VerifyMembershipIdControllerRequest
    {
        public AddClientTransactionRequestBody body { get; set; }
    }
}

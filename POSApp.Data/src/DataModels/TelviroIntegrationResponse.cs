/*
 * Response nesting the integration holder under Record, with an integer Status and a Message.
 */
namespace POSApp.Data.DataModels
{
    public class TelviroIntegrationResponse
    {
        public TelviroIntegrationList Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
}

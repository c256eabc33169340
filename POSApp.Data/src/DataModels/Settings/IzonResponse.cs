/*
 * Shapes an integration response: an integer status and a message, plus a record that wraps the
 * tip admin user id and the custom payment type id.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class IzonResponse
    {
        public IzonTrxIntegrationRec Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class IzonTrxIntegrationRec
    {
        public IzonTrxIntegration IzonTrxIntegration { get; set; }

    }

    public class IzonTrxIntegration
    {
        public int TipAdminUserId { get; set; }

        public int CustomPaymentTypeId { get; set; }
    }
}

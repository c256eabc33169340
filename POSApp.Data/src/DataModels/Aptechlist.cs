/*
 * Response envelope whose Record wraps one AptechIntegration in a public field, next to Status and
 * Message.
 */
namespace POSApp.Data.DataModels
{
    public class Aptechlist
    {
        public AptechIntegration aptechIntegration;

    }

    public class AptechResponse
    {
        public Aptechlist Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

}

/*
 * A plain result with a message and a boolean status, deriving from no base response class.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class OracleExtensionResponseBody
    {
        public string Message { get; set; }
        public bool Status { get; set; }
    }
}

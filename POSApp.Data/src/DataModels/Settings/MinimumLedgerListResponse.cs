/*
 * Ledger response with its own int Status and Message, deriving from no base class.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class MinimumLedgerListResponse
    {
        public MinimumLedgerList Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
}

/*
 * Envelope with status and message; POS data is reached through Record.Record.
 */
namespace POSApp.Data.DataModels
{
    public class FennotraChorumPOSResponse
    {
        public FennotraChorumPOSRecord Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
}

/*
 * Wraps a single FennotraChorumPOSData in a Record property, adding no other fields.
 */
namespace POSApp.Data.DataModels
{
    public class FennotraChorumPOSRecord
    {
        public FennotraChorumPOSData Record { get; set; }
    }
}

/*
 * Carries one exchange as strings: the request XML and its encoded form, the raw and decoded
 * service results, and a status with a note.
 */
namespace POSApp.Data.DataModels
{
    public class FennotraChorumPOSData
    {
        public string RequestXml { get; set; }
        public string EncodedRequest { get; set; }
        public string RawServiceResult { get; set; }
        public string DecodedServiceResult { get; set; }
        public int Status { get; set; }
        public string StatusNote { get; set; }

        /// <summary>
        /// Account, folio and room fields, separate from the request and result strings.
        /// </summary>
        public string AccountType { get; set; }
        public string AccountNumber { get; set; }
        public string AccountName { get; set; }
        public string FolioNumber { get; set; }
        public string RoomNumber { get; set; }
    }
}

/*
 * Models QuickBooks import data: chart-of-accounts entries, vendors and classes tied to a club,
 * plus credentials, delivered inside a Status/Message/Record envelope. The disconnect reply
 * carries only a status and message.
 */
using System.Collections.Generic;

namespace POSApp.Models
{
    public class QBOImportDetailsResponse
    {
        public List<ChartOfAccountsData> ChartOfAccounts { get; set; }
        public List<Vendors> Vendors { get; set; }
        public List<Classes> Classes { get; set; }
        public QBOCredentials QBOCredentials { get; set; }
    }

    /// <summary>
    /// Envelope whose Record holds the lists; Record or any list may be null when absent.
    /// </summary>
    public class QBOImportDetailsRootObject
    {
        public QBOImportDetailsResponse Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Has no Record, so only Status and Message say how the disconnect went.
    /// </summary>
    public class QBODisconnectResponse
    {
        public int Status { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Each import row repeats its club ID alongside its own ID and its QuickBooks code or name.
    /// </summary>
    public class ChartOfAccountsData
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class Vendors
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public string VendorId { get; set; }
        public string VendorName { get; set; }
    }

    public class Classes
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public string ClassId { get; set; }
        public string ClassName { get; set; }
    }
}

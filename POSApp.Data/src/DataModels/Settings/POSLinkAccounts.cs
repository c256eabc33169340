/*
 * One club's card-terminal link account: merchant, terminal and POS identifiers, login fields, a
 * token, and the connection settings CommType, DesiIP and PORT, with the UseSwipe and LogOnOff
 * flags. Id is the record key and ClubId ties the account to its club; the created and updated
 * timestamps are nullable.
 */
using System;
namespace POSApp.Data.DataModels.Settings
{
    public class POSLinkAccounts
    {
        public long ClubId { get; set; }
        public string CCPOSTerminalId { get; set; }
        public string DBAName { get; set; }
        public string MerchantId { get; set; }
        public string POSId { get; set; }
        public string POSUsername { get; set; }
        public string POSPassword { get; set; }
        public string SerialNo { get; set; }
        public string TerminalId { get; set; }
        public string Token { get; set; }
        public bool UseSwipe { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public string CommType { get; set; }
        public string DesiIP { get; set; }
        public string PORT { get; set; }
        public bool LogOnOff { get; set; }
        public long Id { get; set; }
    }
}

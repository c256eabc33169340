using System;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// One tip ledger entry. Amount and CreatedAt are strings and UpdatedAt is a DateTime. Parse
    /// Amount and CreatedAt before doing arithmetic or sorting. A missing UpdatedAt reads as
    /// DateTime.MinValue.
    /// </summary>
    public class TipLedgerReportDetails
    {
        /// <summary>
        /// Tip Ledger Id
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Club Id for Tip Ledger
        /// </summary>
        public long ClubId { get; set; }

        /// <summary>
        /// User Id for Tip Ledger Admin User.
        /// </summary>
        public long AdminUserId { get; set; }

        /// <summary>
        /// To hold the UserName 
        /// </summary>
        public string AdminUserName { get; set; }

        /// <summary>
        /// To hold the Report Type Description
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// To hold the EntityId
        /// </summary>
        public long? EntityId { get; set; }
        /// <summary>
        /// To hold the Entity Type
        /// </summary>
        public string EntityType { get; set; }

        /// <summary>
        /// To hold the Transaction Amount.
        /// </summary>
        public string Amount { get; set; }

        /// <summary>
        /// To hold the Tip Ledger Created At Time.
        /// </summary>
        public string CreatedAt { get; set; }

        /// <summary>
        /// To hold the Tip Ledger Updated At Time.
        /// </summary>
        public DateTime UpdatedAt { get; set; }
    }
}

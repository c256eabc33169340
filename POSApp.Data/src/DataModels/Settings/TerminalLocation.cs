/*
 * Describes a terminal location with its terminals, the default print behaviour and receipt type
 * for merchant and customer receipts, whether tips apply on orders, and its tip suggestions.
 * CloneTerminalLocation can hold a second TerminalLocation, so one location may carry a separate
 * copy of itself alongside its own values.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class TerminalLocation
    {
        public int ClubId { get; set; }
        public int Id { get; set; }
        public List<Terminal> Terminals { get; set; }
        public string Title { get; set; }
        public string DefaultMerchantReceiptPrintBehaviour { get; set; }
        public string DefaultCustomerReceiptPrintBehaviour { get; set; }
        public string DefaultCustomerReceiptType { get; set; }
        public string DefaultMerchantReceiptType { get; set; }
        public bool IsTipsApplicableOnOrder { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        public TerminalLocation CloneTerminalLocation { get; set; }
        public long? TerminalLocationId { get; set; }
        public List<TipSuggestion> TipSuggestions { get; set; }
    }
}

using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class TerminalLocation
    {
        public int ClubId { get; set; }
        public long? Id { get; set; }
        public List<Terminal> Terminals { get; set; }
        public string Title { get; set; }
        public string DefaultMerchantReceiptPrintBehaviour { get; set; }
        public string DefaultCustomerReceiptPrintBehaviour { get; set; }
    }
}

/*
 * Request identifying a tee booking to split, with its date, its virtual flag, a terminal and the
 * admin users involved.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class TeeBookingSplit
    {
        public long ID { get; set; }
        public bool IsVirtual { get; set; }
        public DateTime? TeeDate { get; set; }
        public long CurrentPinLockAdminUserId { get; set; }
        public long AdminUserId { get; set; }
        public long? TerminalId { get; set; }
    }
}

/*
 * Describes one POS terminal as the settings screens and the server exchange it. It covers the
 * terminal's location and course, its identity on the network and in the database, the user who is
 * logged in, and behaviour flags such as screen locking, idle timeouts and PIN prompts. Most flags
 * are nullable, so an unset value stays distinct from false.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class Terminal
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// Both this id and the nested TerminalLocation object are stored, and neither is filled
        /// from the other here.
        /// </summary>
        public long? TerminalLocationId { get; set; }
        public bool IsAuthenticated { get; set; }
        public string PrintHostWindows { get; set; }
        public int? CourseId { get; set; }
        /// <summary>
        /// Id and TerminalCode are plain ints that default to 0, while TerminalId may be null.
        /// </summary>
        public int? TerminalId { get; set; }
        public int TerminalCode { get; set; }
        public bool? FixedCourse { get; set; }
        public string TerminalConnection1 { get; set; }
        public string DatabaseConfiguration { get; set; }
        public CourseUser User { get; set; }
        public string TerminalMac { get; set; }
        public string LoginUser { get; set; }
        public string TerminalName { get; set; }
        public string TerminalPconName { get; set; }
        public bool? Active { get; set; }
        public int? PosMode { get; set; }
        public int? DefaultTermId { get; set; }
        public bool? LockScreen { get; set; }
        /// <summary>
        /// The two idle limits are nullable ints, so null leaves them unset rather than meaning
        /// zero seconds.
        /// </summary>
        public int? AutomaticLogoutAfterIdleSeconds { get; set; }
        public int? AutomaticPinlockAfterIdleSeconds { get; set; }
        public TerminalLocation TerminalLocation { get; set; }
        public bool? EnableSignatureAndTipAfterPayment { get; set; }
        public bool? ShowsDesktopNotification { get; set; }
        public bool? RequiresPinOnAddEditPay { get; set; }

        public bool? RequiresPinOnQuickTab { get; set; }
        public bool? RequiresCustomerWhileReservingTables { get; set; }
    }
}

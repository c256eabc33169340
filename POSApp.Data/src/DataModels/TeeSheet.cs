namespace POSApp.Data.DataModels
{
    /// <summary>
    /// An open tee sheet: its general settings, the booking being worked on and the active one.
    /// </summary>
    public class TeeSheet
    {
        public TeeSheetGeneral General { get; set; }
        public TeeBooking CurrentTeeBooking { get; set; }
        public TeeBooking ActiveTeeBooking { get; set; }
    }
}

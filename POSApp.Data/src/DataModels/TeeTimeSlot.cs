/*
 * A tee time slot, holding the tee it belongs to.
 */
namespace POSApp.Data.DataModels
{
    public class TeeTimeSlot
    {
        public Tee Tee { get; set; }
    }
}

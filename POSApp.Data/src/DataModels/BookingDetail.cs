/*
 * A booking detail that carries only the referenced player, as PlayerReference.
 */
namespace POSApp.Data.DataModels
{
    public class BookingDetail
    {
        public PlayerReference PlayerReference { get; set; }
    }
}

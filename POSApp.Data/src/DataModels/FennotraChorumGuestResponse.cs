/*
 * Holds one HotelGuest record alongside an integer status and a message.
 */
namespace POSApp.Data.DataModels
{
    public class FennotraChorumGuestResponse
    {
        public HotelGuest Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
}

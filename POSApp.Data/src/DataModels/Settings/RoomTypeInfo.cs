/*
 * A room type with its id, description text and image URL.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class RoomTypeInfo
    {
        public long Id { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
    }
}

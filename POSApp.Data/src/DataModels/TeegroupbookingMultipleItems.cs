/*
 * Item offered on a course for group bookings, with its id, description and decimal price.
 */
namespace POSApp.Data.DataModels
{
    public class TeegroupbookingMultipleItems
    {
        public long ID { get; set; }

        public long CourseId { get; set; }

        public long ItemId { get; set; }

        public string ItemDescription { get; set; }

        public decimal Price { get; set; }
    }
}

/*
 * One reservable resource of a type, with two separate selection flags, IsSelected and
 * IsSelectedInEmail.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ReservationResource
    {
        public long ID { get; set; }
        public long TypeId { get; set; }
        public string Title { get; set; }
        public bool IsSelected { get; set; }
        public bool IsSelectedInEmail { get; set; }
    }
}

/*
 * Holds a single event id, which the constructor sets when the object is built.
 */
namespace POSApp.Data.DataModels.EventManager
{
    public class BaseBanquetEvents
    {
        public long ID { get; set; }

        public BaseBanquetEvents(long id)
        {
            ID = id;
        }
    }
}

/*
 * Pairs an id with an optional SeasonPosition; null leaves it unset.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TeeSequensePosition
    {
        public int ID { get; set; }
        public int? SeasonPosition { get; set; }
    }
}

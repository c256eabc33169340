/*
 * Holds one event's identifier, its name and its balances for the current, 30-, 60-, 90- and
 * 120-day buckets, all kept as strings without any parsing.
 */
namespace POSApp.Views.EventManager
{
    public class EventAgingBalanceImportModel
    {
        public string EventId { get; set; }

        public string EventName { get; set; }

        public string CurrentBalance { get; set; }

        public string Balance30Days { get; set; }

        public string Balance60Days { get; set; }

        public string Balance90Days { get; set; }

        public string Balance120Days { get; set; }
    }
}

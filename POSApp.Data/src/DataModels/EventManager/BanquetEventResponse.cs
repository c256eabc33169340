/*
 * Paged response whose Record wraps the returned events; Events is a public field that Json.NET
 * fills just like a property.
 */
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.EventManager
{    
    public class BanquetEventResponse: BaseResponseBodyWithPagingSupport
    {
        public BanquetEventList Record { get; set; }
        public int Page { get; set; }
    }
    public class BanquetEventList
    {
        public ObservableCollection<BanquetEvent> Events;
    }
}

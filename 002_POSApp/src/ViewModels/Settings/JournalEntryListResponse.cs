using POSApp.Data.DataModels;
using System.Collections.Generic;

namespace POSApp.ViewModels.Settings
{
    public class JournalEntryListResponse : BaseResponseBody
    {
        public List<JournalEntry> Record { get; set; }
        public int TotalPages { get; set; }
    }
}

using System.Collections.Generic;
using POSApp.Data.DataModels.Settings;

namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// Answer of a bulk import; the nested types mirror the JSON shapes of its record.
    /// </summary>
    public class CustomerImportExport : BaseResponseBody
    {
        public CustomerImportRecord Record { get; set; }

        public class CustomerImportRecord
        {
            public List<CustomerImport> Success { get; set; }
            public List<FailedToUpload> Failure { get; set; }
        }

        public class CustomerImport
        {
        }
    }
}

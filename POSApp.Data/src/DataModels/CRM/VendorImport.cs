/*
 * Result of a vendor import: Record lists the rows that succeeded and the rows that failed.
 * Vendorimport's Id is nullable, so a row can arrive without one.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.CRM
{
    public class VendorImportExport
    {
        public Import Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }

        public class Import
        {
            public List<Vendorimport> Success { get; set; }

            public List<Settings.FailedToUpload> Failure { get; set; }
        }

        public class Vendorimport
        {
            public long? Id { get; set; }
            public string Name { get; set; }
            public string Phone { get; set; }
            public string Email { get; set; }
        }
    }
}

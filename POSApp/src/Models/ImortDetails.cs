/*
 * Plain data classes nest three levels: the root holds a status, a message and a record, which
 * wraps counts of vendors, chart-of-accounts entries and classes plus a last import time.
 */
using System;

namespace POSApp.Models
{
   public class ImortDetailsResponse
    {
        public ImortDetails ImportDetails { get; set; }
    }

    public class ImortDetailsRootObject
    {
        public ImortDetailsResponse Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

   
    public class ImortDetails
    {
        public long NumberofVendors { get; set; }
        public long NumberofChartofAccounts { get; set; }

        public long NumberofClasses { get; set; }
        public DateTime LastImportDateTime { get; set; }
    }
}

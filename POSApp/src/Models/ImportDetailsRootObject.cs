/*
 * Plain data classes with no logic, nested three deep: a root pairs an integer status and a
 * message with a record, whose ImportDetails holds three counts and a last-import timestamp.
 */
using System;

namespace POSApp.Models
{
    public class ImportDetailsRootObject
    {
        public ImportDetailsResponse Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
    public class ImportDetailsResponse
    {
        public ImportDetails ImportDetails { get; set; }
    }
    public class ImportDetails
    {
        public long NumberofVendors { get; set; }
        public long NumberofChartofAccounts { get; set; }
        public long NumberofClasses { get; set; }
        /// <summary>
        /// This is a non-nullable DateTime, so when nothing sets it, it reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime LastImportDateTime { get; set; }
    }


}

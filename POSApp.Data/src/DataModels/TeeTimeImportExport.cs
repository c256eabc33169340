/*
 * Result of importing tee times, with a status and a message. Record lists the rows imported
 * successfully as TeeTimeImport entries and the rows that failed as FailedToUpload entries.
 */
using System.Collections.Generic;
using POSApp.Data.DataModels.Settings;

namespace POSApp.Data.DataModels
{
    public class TeeTimeImportExport
    {
        public Import Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
        public class Import
        {
            public List<TeeTimeImport> Success { get; set; }
            public List<FailedToUpload> Failure { get; set; }
        }

        /// <summary>
        /// One imported row. Every column is kept as a string, including numeric ones such as
        /// NumberofPlayers, Holes and GolferPrice, so this type does no parsing or validation.
        /// </summary>
        public class TeeTimeImport
        {
            public string HDR { get; set; }

            public string CourseID { get; set; }
            public string CourseName { get; set; }
            public string TeeDate { get; set; }
            public string CourseTime { get; set; }
            public string NumberofPlayers { get; set; }
            public string HoleGroup { get; set; }
            public string Holes { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
            public string MobilePhone { get; set; }
            public string GolferPrice { get; set; }
            public string RateID { get; set; }
            public string RateName { get; set; }
            public string TeeTimeNotes { get; set; }
        }
    }
}

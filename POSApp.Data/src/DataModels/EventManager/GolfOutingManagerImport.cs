/*
 * Result of importing golf outings from a file: the events created, each with its new ID, name,
 * type and course, and the lines that failed, each with its line number as text, the line itself
 * and the error.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class GolfOutingManagerImport
    {
        public ImportResponseGolfOutingManager Record { get; set; }
        /// <summary>
        /// A bool here, unlike the int Status of EventGolferResponseBody.
        /// </summary>
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    public class ImportResponseGolfOutingManager
    {
        public List<SuccessImportGolfOuting> Success { get; set; }

        public List<FailedToUploadGolfOuting> Failure { get; set; }
    }

    public class SuccessImportGolfOuting
    {
        public string HDR { get; set; }

        public long ID { get; set; }

        public string NameOfEvent { get; set; }

        public string TypeOfEvent { get; set; }

        public string Course { get; set; }
    }

    public class FailedToUploadGolfOuting
    {
        public string LineNumber { get; set; }

        public string Line { get; set; }

        public string Error { get; set; }
    }
}

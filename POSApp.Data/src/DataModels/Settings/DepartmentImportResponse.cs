/*
 * Reply to a department import. Status is a bool, and Record splits the result into imported rows
 * and failed lines, each failed line with its line number, text and error. Every column arrives as
 * a string, including DisplayOrder.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DepartmentImportResponseBody
    {
        public ImportResponseDep Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    public class ImportResponseDep
    {
        public List<SuccessImport> Success { get; set; }
        public List<FailedToUploadDep> Failure { get; set; }
    }

    public class SuccessImport
    {
        public string Department { get; set; }
        public string SubDepartment { get; set; }
        public string GLCode { get; set; }
        public string DisplayOrder { get; set; }
    }

    public class FailedToUploadDep
    {
        public string LineNumber { get; set; }
        public string Line { get; set; }
        public string Error { get; set; }
    }
}

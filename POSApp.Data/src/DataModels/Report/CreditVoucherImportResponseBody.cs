/*
 * Reply to a credit voucher import, with a status flag and a message.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class CreditVoucherImportResponseBody
    {
        public ImportResponse Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    public class ImportResponse
    {
        public List<Voucher> Success { get; set; }
        public List<Settings.FailedToUpload> Failure { get; set; }
    }
}

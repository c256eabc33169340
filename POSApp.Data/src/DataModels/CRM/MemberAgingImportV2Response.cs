/*
 * Holds the result of a member-aging import. Record splits rows into Success entries, which echo
 * each imported member's values, and Failure entries of the settings FailedToUpload type.
 */
using System.Collections.Generic;
using POSApp.Data.DataModels.Settings;

namespace POSApp.Data.DataModels.CRM
{
    public class MemberAgingImportV2Response
    {
        public Import Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }

        public class Import
        {
            public List<MemberAgingImportV2> Success { get; set; }

            public List<Settings.FailedToUpload> Failure { get; set; }
        }

        /// <summary>
        /// Every field is a string, including the balances and dates, so callers must parse amounts
        /// and dates themselves.
        /// </summary>
        public class MemberAgingImportV2
        {
            public string MBR { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string MembershipId { get; set; }
            public string MembershipSince { get; set; }
            public string CurrentBalance { get; set; }
            public string Balance30Days { get; set; }
            public string Balance60Days { get; set; }
            public string Balance90Days { get; set; }
            public string Balance120Days { get; set; }
            public string BalanceAsOfDate { get; set; }
        }
    }
}

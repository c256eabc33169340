/*
 * Carries one page of CommunicationsEmail items in Record, with its page number and total pages.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class CommunicationsEmailListResponse : BaseResponseBody
    {
        public int Page { get; set; }
        public List<CommunicationsEmail> Record { get; set; }
        /// <summary>
        /// Nullable, unlike Page, so a reply may omit the total.
        /// </summary>
        public int? TotalPages { get; set; }
    }
}

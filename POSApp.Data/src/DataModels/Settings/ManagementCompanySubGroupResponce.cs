/*
 * Carries a ManagementCompanySubGroupRecord in Record, with BaseResponseBody's fields.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class ManagementCompanySubGroupResponce : BaseResponseBody
    {
        public ManagementCompanySubGroupRecord Record { get; set; }
    }
}

/*
 * Carries a list of ClassTypeClub rows in Record, with whatever BaseResponseBody adds.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DClassTypeQBSetupListResponse : BaseResponseBody
    {
        public List<ClassTypeClub> Record { get; set; }
    }
}

/*
 * Response whose Record is the list of role-to-department links.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class RoleDepartmentResponse : BaseResponseBody
    {
        public List<RoleDepartments> Record { get; set; }
    }
}

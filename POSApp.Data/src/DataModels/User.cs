/*
 * Signed-in user profile with names, API token, role and extra roles; HasManagerOvrride reads the
 * role's module permissions.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using System.Collections.Generic;
using System.Linq;

namespace POSApp.Data.DataModels
{
    public class User
    {
        public string Id { get; set; }


        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string UserName { get; set; }

        public string Image { get; set; }

        public string APIUserToken { get; set; }

        public string EmployeeColor { get; set; }

        public RoleResponse Role { get; set; }

        public List<AdminUserAdditionalRoleListResponse> AllRoles { get; set; }

        public bool HasManagerOvrride()
        {
            bool returnVal = false;
            // Finds the module group named "POS Section" and then its "Manager Override" module; a
            // null Role or no match leaves the result false.
            var _moduleGroup = this?.Role?.ModuleGroups.Where(x => x.GroupName == "POS Section").FirstOrDefault();
            POSApp.Data.DataModels.Settings.Modules _expressService = _moduleGroup?.Modules.Where(x => x.Name == "Manager Override").FirstOrDefault();
            // True only when that module exists and its AccessFlag is set.
            if (_expressService != null && _expressService.AccessFlag)
            {
                returnVal = true;
            }

            return returnVal;
        }
    }
}

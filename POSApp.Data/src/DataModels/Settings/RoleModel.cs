/*
 * Models roles and their access as returned by the role endpoints. RoleResponse nests module
 * groups, each group holds a list of Modules, and each module can hold SubModules of the same
 * type, forming a tree of any depth. Modules derives from Bindable, but only its expand state goes
 * through the keyed store; names, paths and AccessFlag are plain properties. RoleResponseBody
 * returns a list of roles, while AddRoleResponseBody leaves its Record untyped.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace POSApp.Data.DataModels.Settings
{
    public class RoleResponse
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public long CreatedBy { get; set; }
        public int? VoidWindow { get; set; }
        public DateTime CreatedOn { get; set; }
        public long? ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string Status { get; set; }
        public long? CourseUserId { get; set; }
        public List<ModuleGroup> ModuleGroups { get; set; }

        public List<RoleDepartments> RoleDepartment { get; set; }

        public List<RoleSubDepartment> RoleSubDepartment { get; set; }

        public bool? isActiveForSubDepartment { get; set; }
    }

    public class ModuleGroup
    {
        public long GroupId { get; set; }
        public string GroupName { get; set; }
        public List<Modules> Modules { get; set; }
    }

    public class Modules : Bindable
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public bool AccessFlag { get; set; }
        public bool IsParent { get; set; }
        public int? OrderBy { get; set; }
        public string Icon { get; set; }
        public string Path { get; set; }
        public bool IsExpanded
        {
            get { return this.GetPropertyValue<bool>("IsExpanded"); }
            set { this.SetPropertyValue<bool>(value, "IsExpanded"); }
        }

        public bool IsExpandable
        {
            get { return this.GetPropertyValue<bool>("IsExpandable"); }
            set { this.SetPropertyValue<bool>(value, "IsExpandable"); }
        }

        /// <summary>
        /// SubModules has no initializer and is null unless set, so code walking the tree must
        /// check it before recursing.
        /// </summary>
        public List<Modules> SubModules { get; set; }
    }

    public class RoleResponseBody
    {
        public List<RoleResponse> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class AddRoleResponseBody
    {
        /// <summary>
        /// Record is typed as object, so callers must inspect or convert it themselves.
        /// </summary>
        public object Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
}

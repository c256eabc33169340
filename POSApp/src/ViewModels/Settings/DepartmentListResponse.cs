/*
 * Holds the data contracts for links between voucher types and departments.
 * ClubVoucherTypeDepartment is a bindable grid row: its plain properties map to server JSON, and
 * its two JsonIgnore properties hold grid-only state in the Bindable property store. The response
 * classes wrap either these rows or ManageDepartment lists in a Status/Message envelope under
 * Record. The list and record types each also carry a nested Record of their own type.
 */
using POSApp.Data.DataModels.EventManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;

namespace POSApp.ViewModels.Settings
{
    public class ClubVoucherTypeDepartment : Bindable
    {
        public long Id { get; set; }
        public long? VoucherTypeId { get; set; }
        public long? DepartmentId { get; set; }
        public long ClubId { get; set; }

        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public string Name { get; set; }
        public string VoucherType { get; set; }
        /// <summary>
        /// Excluded from JSON, so the department picked in the grid is neither sent nor filled by
        /// deserialization. Its value lives in the base class property store, and setting it raises
        /// change notice through SetPropertyValue.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ManageDepartment SelectedDepartment
        {
            get { return GetPropertyValue<ManageDepartment>(nameof(SelectedDepartment)); }
            set { SetPropertyValue<ManageDepartment>(value, nameof(SelectedDepartment)); }
        }

        [DefaultValue(true)]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(nameof(IsReadOnlyModeRow)); }
            set { SetPropertyValue<bool>(value, nameof(IsReadOnlyModeRow)); }
        }
    }
    public class VoucherTypeDepartmentListResponse
    {
        public ClubVoucherTypeDepartmentList Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
    public class ClubVoucherTypeDepartmentList
    {
        public ClubVoucherTypeDepartmentList Record { get; set; }
        public List<ManageDepartment> assignedvoucherTypeDepartments { get; set; }
        public List<ManageDepartment> availablevoucherTypeDepartments { get; set; }
    }


    public class VoucherTypeDepartmentResponse
    {
        public VoucherTypeDepartmentRecord Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
    public class VoucherTypeDepartmentRecord
    {
        public VoucherTypeDepartmentRecord Record { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<ClubVoucherTypeDepartment> voucherTypeDepartments { get; set; }
    }

}

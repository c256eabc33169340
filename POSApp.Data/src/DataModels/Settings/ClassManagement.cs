/*
 * Server reply shapes for class management. They cover the result of a class import, split into
 * imported rows and failed lines, a monthly billing schedule for one class type at a club, and the
 * sale strategies a club applies to class types. The import reply carries a bool Status, while the
 * strategy replies carry an int. Sale strategy rows keep their wire fields as auto-properties and
 * keep grid state, such as the process fee editor values and read-only mode, in the Bindable store
 * and out of JSON.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    class ClassManagement
    {

    }

    public class ClassImportResponseBody
    {
        public ImportResponseClass Record { get; set; }
        /// <summary>
        /// This is a bool here, while the sale strategy replies below use an int Status, so each
        /// reply needs its own status check.
        /// </summary>
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    public class ImportResponseClass
    {
        public List<SuccessImportDepartment> Success { get; set; }
        public List<FailedToUploadclass> Failure { get; set; }
    }

    /// <summary>
    /// Imported class rows arrive with every column as text, DueAmount included, so any arithmetic
    /// on them needs parsing first.
    /// </summary>
    public class SuccessImportDepartment
    {
        public long ID { get; set; }
        public string ClassName { get; set; }
        public string Description { get; set; }
        public string DueType { get; set; }
        public string DueAmount { get; set; }
        public string TaxGroup { get; set; }
    }

    public class FailedToUploadclass
    {
        public string LineNumber { get; set; }
        public string Line { get; set; }
        public string Error { get; set; }
    }

    public class ClassTypeBillingSchedule
    {
        public long Id { get; set; }
        public long ClassTypeClubId { get; set; }
        /// <summary>
        /// One nullable amount per calendar month, from Jan to Dec. A null month holds no amount at
        /// all, which is distinct from zero.
        /// </summary>
        public decimal? Jan { get; set; }
        public decimal? Feb { get; set; }
        public decimal? Mar { get; set; }
        public decimal? Apr { get; set; }
        public decimal? May { get; set; }
        public decimal? Jun { get; set; }
        public decimal? Jul { get; set; }
        public decimal? Aug { get; set; }
        public decimal? Sep { get; set; }
        public decimal? Oct { get; set; }
        public decimal? Nov { get; set; }
        public decimal? Dec { get; set; }
        public FrequencyStatus SelectedFrequency { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public ClassType ClassType { get; set; }
    }

    public class ClassTypeBillingScheduleRecord
    {
        public ClassTypeBillingSchedule ClassTypeBillingSchedule { get; set; }
    }

    public class ClassTypeBillingScheduleResponseBody : BaseResponseBody
    {
        /// <summary>
        /// Record wraps the schedule in one more object, so the schedule is read as
        /// Record.ClassTypeBillingSchedule.
        /// </summary>
        public ClassTypeBillingScheduleRecord Record { get; set; }
    }

    public class ClassTypeClubSaleStrategyListResponse
    {
        public List<ClassTypeClubSaleStrategy> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class ClassTypeClubSaleStrategyResponse
    {
        public ClassTypeClubSaleStrategy Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class ClassTypeClubSaleStrategy : Bindable
    {
        public long ID { get; set; }
        public long ClubID { get; set; }
        public long ClassTypeID { get; set; }
        public decimal? DueAmount { get; set; }
        public decimal? ProcessFeeRate { get; set; }
        public decimal? ProcessFeeAmount { get; set; }
        public string Title { get; set; }
        public int SubMemberLimit { get; set; }
        public bool ApplyChangesToExistingClassMembers { get; set; }


        [Newtonsoft.Json.JsonIgnore]
        public ProcessFeeStatus SelectedProcessFeeType { get { return GetPropertyValue<ProcessFeeStatus>(); } set { SetPropertyValue(value); } }

        [Newtonsoft.Json.JsonIgnore]
        public string ProcessFeeDisplayAmount { get { return GetPropertyValue<string>(); } set { SetPropertyValue(value); } }

        [Newtonsoft.Json.JsonIgnore]
        public decimal? ProcessFeeInputValue { get { return GetPropertyValue<decimal?>(); } set { SetPropertyValue(value); } }

        /// <summary>
        /// AllowsGift lives in the Bindable store but has no JsonIgnore, so it is still serialized
        /// with the row.
        /// </summary>
        public bool AllowsGift { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }
        [Newtonsoft.Json.JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }
        /// <summary>
        /// A plain auto-property kept out of JSON that holds another whole strategy object. Nothing
        /// in this type fills it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ClassTypeClubSaleStrategy CloneClassTypeClubSaleStrategy { get; set; }
    }
}

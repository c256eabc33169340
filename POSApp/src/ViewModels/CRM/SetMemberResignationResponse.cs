/*
 * Shapes a member-resignation response, adding to BaseResponseBody one record with resignation
 * date, notes, status and a class-type expiry flag.
 */
using POSApp.Data.DataModels;
using System;

namespace POSApp.ViewModels.CRM
{
    public class SetMemberResignationResponse : BaseResponseBody
    {
        public SetMemberResignationResponseRecord Record { get; set; }
    }
    public class SetMemberResignationResponseRecord
    {
        public DateTime? ResignationDate { get; set; }
        public string ResignationNotes { get; set; }
        public string ResignationStatus { get; set; }
        /// <summary>
        /// Nullable, so null means no value was given, unlike false.
        /// </summary>
        public bool? ExpireClassTypesOnResign {  get; set; }
    }
}

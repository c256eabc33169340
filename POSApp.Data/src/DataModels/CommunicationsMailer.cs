/*
 * Mail configuration shapes. A CommunicationsMailer groups a list of CommunicationsEmail
 * addresses, and four response bodies wrap either one item or a collection of each type.
 */
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class CommunicationsMailer
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public string MailerClass { get; set; }
        public string EntityType { get; set; }
        public long? EntityId { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }
        public string MailerAction { get; set; }
        /// <summary>
        /// Nested addresses. Each email also carries CommunicationsMailerId, which can be null,
        /// pointing back at a mailer.
        /// </summary>
        public List<CommunicationsEmail> CommunicationsEmail { get; set; }
    }
    public class CommunicationsEmail : Bindable
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string EmailType { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }
        public long? CommunicationsMailerId { get; set; }
        /// <summary>
        /// A single free string rather than an enum, so its allowed values are not checked here.
        /// </summary>
        public string FromToCcBcc { get; set; }

        /// <summary>
        /// Excluded from JSON by JsonIgnore, so it lives only on the client. The DefaultValue
        /// attribute is metadata and sets nothing by itself.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }     
         
        public bool UseInCCMembershipEmails { get; set; }
    }
    public class CommunicationsMailerResponseBody : BaseResponseBody
    {
        public CommunicationsMailer Record { get; set; }
    }
    public class CommunicationsMailerListResponseBody : BaseResponseBody
    {
        public System.Collections.ObjectModel.ObservableCollection<CommunicationsMailer> Record { get; set; }
    }
    /// <summary>
    /// Despite the singular name, this body holds a collection of emails, while
    /// CommunicationsEmailResponse below holds one.
    /// </summary>
    public class CommunicationsEmailResponseBody : BaseResponseBody
    {
        public System.Collections.ObjectModel.ObservableCollection<CommunicationsEmail> Record { get; set; }
    }
    public class CommunicationsEmailResponse : BaseResponseBody
    {
        public CommunicationsEmail Record { get; set; }
    }
}

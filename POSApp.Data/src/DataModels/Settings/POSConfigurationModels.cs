/*
 * Defines the shapes that Newtonsoft.Json fills from sync replies, each with an envelope of
 * Record, Status and Message around a record. The record holds either one sync result or a list of
 * companies, subledgers or vendors. JsonProperty attributes pin each member to its JSON key, so
 * renaming a C# member leaves the wire name unchanged. The item classes implement
 * INotifyPropertyChanged, but their auto-properties never raise the event; callers must call
 * RaisePropertyChanged themselves.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// The envelope's Status is a bool, while the nested sync result has its own string Status
    /// under a different JSON path; the two are read independently.
    /// </summary>
    public class SyncJournalEntryResponseBody
    {
        [JsonProperty("Record")]
        public SyncJournalEntryResponse Record { get; set; }

        [JsonProperty("Status")]
        public bool Status { get; set; }

        [JsonProperty("Message")]
        public string Message { get; set; }
    }

    public class SyncJournalEntryResponse
    {
        [JsonProperty("SyncResponse")]
        public JournalEntrySyncResponse SyncResponse;

       
    }

    public class JournalEntrySyncResponse : INotifyPropertyChanged 
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Fires PropertyChanged only when a handler is attached, because invoking a null event
        /// would throw NullReferenceException; none of the setters below call it.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        [JsonProperty("Status")]
        public string Status { get; set; }

        
        [JsonProperty("StatusNote")]
        public string StatusNote { get; set; }

        [JsonProperty("CreatedAt")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("UpdatedAt")]
        public DateTime? UpdatedAt { get; set; }
    }


    public class SyncResponseBody
    {
        [JsonProperty("Record")]
        public SynergySyncResponse Record { get; set; }

        [JsonProperty("Status")]
        public bool Status { get; set; }

        [JsonProperty("Message")]
        public string Message { get; set; }
    }

    public class SynergySyncResponse
    {
        [JsonProperty("SyncResponse")]
        public SyncResponse SyncResponse;


    }

    public class SyncResponse : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Same guarded raise as the other item classes; setting a property does not call it.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        [JsonProperty("Status")]
        public string Status { get; set; }

        [JsonProperty("StatusNote")]
        public string StatusNote { get; set; }

        /// <summary>
        /// SyncID is the only member that SyncResponse has and JournalEntrySyncResponse lacks;
        /// otherwise the two types read the same keys.
        /// </summary>
        [JsonProperty("SyncID")]

        public string SyncID { get; set; }

        [JsonProperty("CreatedAt")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("UpdatedAt")]
        public DateTime? UpdatedAt { get; set; }
    }


    public class SynergyCompanyListResponseBody
    {
        [JsonProperty("Record")]
        public SynergyCompanies Record { get; set; }

        [JsonProperty("Status")]
        public bool Status { get; set; }

        [JsonProperty("Message")]
        public string Message { get; set; }
    }

    public class SynergyCompanies
    {
        [JsonProperty("SynergyCompany")]
        public List<SynergyCompany> SynergyCompany;
    }

    public class SynergyCompany : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Id is nullable, but ClubId and IsOnline are not: a missing key leaves them 0 and false,
        /// and an explicit JSON null for either makes deserialization fail.
        /// </summary>
        [JsonProperty("Id")]
        public long? Id { get; set; }

        [JsonProperty("ClubId")]
        public long ClubId { get; set; }

        [JsonProperty("IsOnline")]
        public bool IsOnline { get; set; }

        
        [JsonProperty("CompanyCode")]
        public string CompanyCode { get; set; }

        [JsonProperty("CompanyName")]
        public string CompanyName { get; set; }

        [JsonProperty("CreatedAt")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("UpdatedAt")]
        public DateTime? UpdatedAt { get; set; }

       
    }
    
    public class SynergySubledgerResponseBody
    {
        [JsonProperty("Record")]
        public SynergySubledgers Record { get; set; }

        [JsonProperty("Status")]
        public bool Status { get; set; }

        [JsonProperty("Message")]
        public string Message { get; set; }
    }

    public class SynergySubledgers
    {
        /// <summary>
        /// Same field-based list as the company wrapper; null and empty arrays arrive as different
        /// values.
        /// </summary>
        [JsonProperty("SynergySubledger")]
        public List<SynergySubledger> SynergySubledger;

        
    }


    public class SynergySubledger : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// As for companies, only Id may be null; ClubId defaults to 0 when absent.
        /// </summary>
        [JsonProperty("Id")]
        public long? Id { get; set; }

        [JsonProperty("ClubId")]
        public long ClubId { get; set; }

        [JsonProperty("IsOnline")]
        public bool IsOnline { get; set; }


        [JsonProperty("SubledgerCode")]
        public string SubledgerCode { get; set; }

        [JsonProperty("SubledgerName")]
        public string SubledgerName { get; set; }

        [JsonProperty("CreatedAt")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("UpdatedAt")]
        public DateTime? UpdatedAt { get; set; }
    }



    public class SynergyVendorSyncResponseBody
    {
        [JsonProperty("Record")]
        public SynergyVendors Record { get; set; }

        [JsonProperty("Status")]
        public bool Status { get; set; }

        [JsonProperty("Message")]
        public string Message { get; set; }
    }

    public class SynergyVendors
    {
        /// <summary>
        /// The JSON key here is "Vendors", not the singular type name used by the company and
        /// subledger lists, so a reply that uses "SynergyVendor" would leave this null.
        /// </summary>
        [JsonProperty("Vendors")]
        public List<SynergyVendor> Vendors;


    }


    public class SynergyVendor : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Vendor items follow the same nullability as companies and subledgers: a null Id is
        /// accepted, but a null ClubId or IsOnline is not.
        /// </summary>
        [JsonProperty("Id")]
        public long? Id { get; set; }

        [JsonProperty("ClubId")]
        public long ClubId { get; set; }

        [JsonProperty("IsOnline")]
        public bool IsOnline { get; set; }


        [JsonProperty("VendorCode")]
        public string VendorCode { get; set; }

        [JsonProperty("VendorName")]
        public string VendorName { get; set; }

        /// <summary>
        /// Both timestamps are nullable, so records without them still deserialize.
        /// </summary>
        [JsonProperty("CreatedAt")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("UpdatedAt")]
        public DateTime? UpdatedAt { get; set; }
    }

    
}

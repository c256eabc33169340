/*
 * Models the link between an event and a customer group in two shapes: a short one (Eventgroups,
 * the single link in EventCustomerGroupResponse) and a full one (EventCustomerGroup, with
 * timestamps and the CRM group itself, returned as a list in EventCustomerGroupListResponse).
 */
using POSApp.Data.DataModels.CRM;
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventCustomerGroupResponse : BaseResponseBody
    {
        public EventGroupRecord Record { get; set; }
    }

    public class Eventgroups
    {
        public int Id { get; set; }

        public int ClubId { get; set; }

        public int CustomerGroupId { get; set; }

        public int EventId { get; set; }

    }
    public class EventGroupRecord
    {
        public Eventgroups EventGroup { get; set; }
    }

    public class EventCustomerGroup
    {
        public int Id { get; set; }
       
        public int ClubId { get; set; }
        
        public int CustomerGroupId { get; set; }
        
        public int EventId { get; set; }
      
        public DateTime CreatedAt { get; set; }
      
        public DateTime UpdatedAt { get; set; }
        public CustomersGroup CustomersGroup { get; set; }
    }


    public class EventCustomerGroupList
    {
        public List<EventCustomerGroup> EventCustomerGroups { get; set; }
    }

    /// <summary>
    /// Does not derive from BaseResponseBody; it declares its own int Status and Message.
    /// </summary>
    public class EventCustomerGroupListResponse
    {
        public EventCustomerGroupList Record { get; set; }

        public int Status { get; set; }
        
        public string Message { get; set; }
    }
}

/*
 * Response body for an event's add-ons, nested as Record.AddOn; EventAddOn has the same shape as
 * EventMenu but lists AddOnTypeProducts instead of meals.
 */
using System.Collections.Generic;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventAddOnsResponseBody : BaseResponseBody
    {
        public Record Record { get; set; }
    }

    public class Record
    {
        public EventAddOn AddOn { get; set; }
    }
    public class EventAddOn
    {
        public List<Department> Departments { get; set; }

        public List<AddOnTypeProducts> Products { get; set; }

        public decimal? GratuityAmount { get; set; }

        /// <summary>
        /// Non-nullable: when absent from the payload it stays 0 while GratuityAmount stays null,
        /// and an explicit JSON null here makes Json.NET throw.
        /// </summary>
        public decimal GratuityTax { get; set; }
    }
}

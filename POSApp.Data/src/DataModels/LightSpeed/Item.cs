/*
 * Shape of one LightSpeed Retail item read from a response; nearly every value, costs included, is
 * held as text, and only the two times are typed as dates.
 */
using System;

namespace POSApp.Data.DataModels.LightSpeed
{
    /// <summary>
    /// A LightSpeed Retail item. Member names follow the LightSpeed API JSON so the response
    /// deserializes directly; the flags and ids arrive as strings.
    /// </summary>
    public class Item
    {
        public string itemID { get; set; }

        public string description { get; set; }

        /// <summary>
        /// Nested price list; each ItemPrice pairs a useType text with a decimal amount.
        /// </summary>
        public Prices Prices { get; set; }

        public string archived { get; set; }

        public string avgCost { get; set; }

        public string categoryID { get; set; }

        /// <summary>
        /// Nullable, so an item sent without a creation time still deserializes.
        /// </summary>
        public DateTime? createTime { get; set; }

        /// <summary>
        /// Typed as object, so any custom field payload is accepted without a fixed shape.
        /// </summary>
        public object CustomFieldValues { get; set; }

        public string customSku { get; set; }

        public string defaultCost { get; set; }

        public string defaultVendorID { get; set; }

        public string departmentID { get; set; }

        public string discountable { get; set; }

        public string ean { get; set; }

        public string itemMatrixID { get; set; }

        public string itemType { get; set; }

        public string manufacturerID { get; set; }

        public string manufacturerSku { get; set; }

        public string modelYear { get; set; }

        public string publishToEcom { get; set; }

        public string seasonID { get; set; }

        public string serialized { get; set; }

        public string systemSku { get; set; }

        public string tax { get; set; }

        public string taxClassID { get; set; }

        /// <summary>
        /// Nullable like createTime; a missing timestamp leaves it null rather than failing.
        /// </summary>
        public DateTime? timeStamp { get; set; }

        public string upc { get; set; }
    }
}

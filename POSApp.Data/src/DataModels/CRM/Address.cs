using System.Linq;

namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// A postal address of an entity (EntityType names the table, EntityId the row, for example a
    /// customer); Type tells which of its addresses it is.
    /// </summary>
    public class Address
    {
        public long Id { get; set; }
        public long EntityId { get; set; }
        public string EntityType { get; set; }
        public string Type { get; set; }
        public string Line1 { get; set; }
        public string City { get; set; }
        public string County { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Zipcode { get; set; }
        public string FullAddress { get; set; }

        /// <summary>
        /// FullAddress when the server sent one, else the parts that are filled, comma separated.
        /// </summary>
        public string GetFullAddress()
        {
            if (!string.IsNullOrWhiteSpace(FullAddress))
                return FullAddress;
            return string.Join(", ", new[] { Line1, City, County, State, Zipcode, Country }
                .Where(x => !string.IsNullOrWhiteSpace(x)));
        }
    }
}

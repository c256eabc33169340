/*
 * Holds two plain data shapes: a country name, and an address type paired with a separate text for
 * display.
 */
namespace POSApp.ViewModels.CRM
{
    public class Country
    {
        private string name;
        /// <summary>
        /// Stores whatever string is assigned, including null or empty, without checks or trimming.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
    }
    public class AddressesType
    {
        /// <summary>
        /// Kept apart from AddressType, so the shown text can differ from the stored value.
        /// </summary>
        public string VisibleAddressType { get; set; }
        public string AddressType { get; set; }
    }
}

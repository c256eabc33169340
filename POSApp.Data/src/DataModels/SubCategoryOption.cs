/*
 * Links an option to a menu item, with nullable stock and selected flags.
 */
namespace POSApp.Data.DataModels
{
    public class SubCategoryOption
    {
        public long ID { get; set; }

        public long? MenuItemID { get; set; }

        public bool? Stock { get; set; }

        public bool? ItemSelected { get; set; }
    }
}

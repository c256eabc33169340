/*
 * A category's id and name, the products filed under it, and a checked flag.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class Category
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public List<Product> Products { get; set; }
        public bool IsChecked { get; set; }
    }
}

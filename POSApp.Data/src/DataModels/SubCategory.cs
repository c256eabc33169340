/*
 * A menu sub-category under a category, with its display order, its menu items and options, and a
 * nullable flag for the inventory window feature.
 */
using POSApp.Models;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class SubCategory
    {

        public int ID { get; set; }
        public string Name { get; set; }
        public int CategoryID { get; set; }
        public int DisplayOrder { get; set; }
        public List<MenuItem> MenuItems { get; set; }
        public bool? IncludeInventoryWindowFeature { get; set; }
        public List<SubCategoryOption> SubCategoryOptions { get; set; }
    }
}

/*
 * A category name with its numeric ID, and a reply wrapping a list of categories.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class Category
    {
        public string CategoryName { get; set; }
        public long ID { get; set; }
    }

    public class CategoryResponseBody
    {
        public List<Category> Record { get; set; }
    }
}

/*
 * Menu category with its subcategories, promo codes, department, icon and display order.
 * PlateformFee is a double while Tax is a nullable decimal, so combining them needs an explicit
 * conversion.
 */
using System.Collections.Generic;
namespace POSApp.Data.DataModels
{
    public class Menu
    {
        public int CourseMenuID { get; set; }
        public int CategoryID { get; set; }
        public string CategoryName { get; set; }
        public string Department { get; set; }
        public string Icon { get; set; }
        public List<SubCategory> SubCategory { get; set; }
        public double PlateformFee { get; set; }
        public decimal? Tax { get; set; }
        public List<PromoCode> PromoCode { get; set; }
        public int DisplayOrder { get; set; }
    }
}

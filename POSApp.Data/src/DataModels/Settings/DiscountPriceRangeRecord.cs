/*
 * Wraps one PriceRange in DiscountDepartmentRuleRecord's sibling shape, as DiscountPriceRange.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class DiscountPriceRangeRecord
    {
        public PriceRange DiscountPriceRange { get; set; }
    }
}

/*
 * A nullable highest and lowest price pair; either bound may be missing.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PriceRange
    {
        public decimal? HigestPrice { get; set; }
        public decimal? LowestPrice { get; set; }
    }
}

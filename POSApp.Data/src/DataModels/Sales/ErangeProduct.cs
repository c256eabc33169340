/*
 * Holds the bucket size of a range product. The same type also backs RangeExpressProduct.
 */
namespace POSApp.Data.DataModels.Sales
{
    public class ErangeProduct
    {
        public int BucketSize { get; set; }
    }
}

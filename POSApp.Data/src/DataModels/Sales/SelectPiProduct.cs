/*
 * Holds a bucket size, like ErangeProduct, but as a separate type.
 */
namespace POSApp.Data.DataModels.Sales
{
    public class SelectPiProduct
    {
        public int BucketSize { get; set; }
    }
}

/*
 * Holds one integration setting in a public field named kempeIntegration.
 */
namespace POSApp.Data.DataModels
{
    public class TelviroIntegrationList
    {
        public TelviroIntegration kempeIntegration;
    }
}

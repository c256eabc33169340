/*
 * Response body whose Record holds a list of LightSpeed item links.
 */
namespace POSApp.Data.DataModels.LightSpeed
{
    public class LSItemsAssociationListResponse
    {
        public LSItemsAssociationList Record { get; set; }
    }
}

/*
 * Bare status code and message of a LightSpeed item link call.
 */
namespace POSApp.Data.DataModels.LightSpeed
{
    public class LSItemsAssociationResponsebody
    {
        public int Status { get; set; }

        public string Message { get; set; }
    }
}

/*
 * Sub-merchant ID string with int course and user IDs.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class BTSubMerchnatIdAccount
    {
        public string BTSubMerchantId { get; set; }
        public int CourseID { get; set; }
        public int UserId { get; set; }
    }
}

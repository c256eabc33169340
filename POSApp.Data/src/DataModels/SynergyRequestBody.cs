/*
 * Request body identifying a club and its company code.
 */
namespace POSApp.Data.DataModels
{
    public class SynergyRequestBody
    {
        public long ClubId { get; set; }
        public string CompanyCode { get; set; }

    }

}

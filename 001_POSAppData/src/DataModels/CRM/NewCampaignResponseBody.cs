namespace POSApp.Data.DataModels.CRM
{
    public class NewCampaignResponseBody : BaseResponseBody
    {
    }
}

/*
 * Response body whose Record holds the additional and regular terminal location lists.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class AdditionalListResoponseBody : BaseResponseBody
    {
        public AdditionalListRecord Record { get; set; }
    }
}

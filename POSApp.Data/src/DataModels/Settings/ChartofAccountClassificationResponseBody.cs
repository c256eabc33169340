/*
 * Response body whose Record holds the classification list.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ChartofAccountClassificationResponseBody : BaseResponseBody
    {
        public ChartofAccountClassificationRecord Record { get; set; }
    }
}

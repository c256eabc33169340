/*
 * Response body holding a single floor-plans record next to its inherited fields.
 */
namespace POSApp.Data.DataModels
{
    public class FloorPlanResponse : BaseResponseBody
    {
        public FlooPlansRecord Record { get; set; }
    }
}

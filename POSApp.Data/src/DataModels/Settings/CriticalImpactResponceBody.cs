/*
 * Carries one CriticalImpact settings object in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CriticalImpactResponceBody : BaseResponseBody
    {
        public CriticalImpact Record { get; set; }
    }
}

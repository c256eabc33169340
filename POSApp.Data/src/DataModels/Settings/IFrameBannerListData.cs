/*
 * Carries one IFrameBanners object in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class IFrameBannerListData : BaseResponseBody
    {
        public IFrameBanners Record { get; set; }
    }
}

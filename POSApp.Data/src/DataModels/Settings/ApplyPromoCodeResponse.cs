namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// Record is null when the code is not valid; Message then says why.
    /// </summary>
    public class ApplyPromoCodeResponse : BaseResponseBody
    {
        public PromoCodesResponseModel Record { get; set; }
    }
}

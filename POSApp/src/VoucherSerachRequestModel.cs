/// <summary>
/// Carries a voucher search text, club id, paging values and voucher type for one search request.
/// </summary>
public class VoucherSerachRequestModel
{
    #region Properties
    public string SearchString { get; set; }
    public long ClubId { get; set; }
    public int PageSize { get; set; }
    public int Page { get; set; }
    public string VoucherType { get; set; }

    #endregion
}

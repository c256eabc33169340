namespace POSApp.DialogWindows
{
    /// <summary>
    /// Request body of a voucher lookup by number within a club.
    /// </summary>
    public class VoucherLookupRequest<T1, T2>
    {
        public VoucherLookupRequest(T1 CheckGiftVoucherNo, T2 ClubId)
        {
            this.CheckGiftVoucherNo = CheckGiftVoucherNo;
            this.ClubId = ClubId;
        }

        public T1 CheckGiftVoucherNo { get; set; }
        public T2 ClubId { get; set; }
    }
}

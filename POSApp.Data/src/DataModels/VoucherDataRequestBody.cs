namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Search of a club's vouchers of one type by number, one page at a time.
    /// </summary>
    public class VoucherDataRequestBody
    {
        public VoucherDataRequestBody(string query, int clubId, string voucherType, int pageIndex, int pageSize)
        {
            this.query = query;
            this.clubId = clubId;
            this.voucherType = voucherType;
            this.pageIndex = pageIndex;
            this.pageSize = pageSize;
        }

        public string query { get; set; }
        public int clubId { get; set; }
        public string voucherType { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
    }
}

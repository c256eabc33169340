namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Course rules for taking credit vouchers as payment.
    /// </summary>
    public class VoucherConfiguration
    {
        /// <summary>
        /// When true, a voucher is validated with the server before the order is placed.
        /// </summary>
        public bool? CheckValidVoucherId { get; set; }
    }
}

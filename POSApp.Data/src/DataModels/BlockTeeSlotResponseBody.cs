namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The blocked slot as the server saved it.
    /// </summary>
    public class BlockTeeSlotResponseBody : BaseResponseBody
    {
        public TeeBlockedSlot Record { get; set; }
    }
}

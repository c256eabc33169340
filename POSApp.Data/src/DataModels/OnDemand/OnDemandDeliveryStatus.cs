namespace POSApp.Data.DataModels.OnDemand
{
    /// <summary>
    /// Whether the club takes turn and cart orders now, and the minutes within which an order can
    /// still be cancelled.
    /// </summary>
    public class OnDemandDeliveryStatus
    {
        public bool IsTurnDeliveryActive { get; set; }

        public bool IsCartDeliveryActive { get; set; }

        public int? OrderCancellationTime { get; set; }
    }
}

namespace POSApp.ViewModels
{
    /// <summary>
    /// The actions an order list offers on an order; the values are the action ids the sales
    /// screen uses.
    /// </summary>
    public enum CustomerOrdersStatus
    {
        Receipt = 4,
        Delete = 5,
        Refund = 6,
        Void = 7,
        AddTip = 8,
        RefundTeeBooking = 13,
        Reopen = 15,
        AddTipModern = 16,
        CloneOrder = 17,
        VoidAndClone = 18
    }
}

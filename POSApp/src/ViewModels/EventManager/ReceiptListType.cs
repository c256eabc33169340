namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// The receipt setting as the event screens read it: Show (0) lets a receipt open.
    /// </summary>
    public enum ReceiptListType
    {
        Show
    }
}

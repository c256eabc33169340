namespace POSApp.ViewModels
{
    /// <summary>
    /// Outcome of a card payment handed to OrderViewModel.OnPaymentModelEventReceivedFromSubscriber.
    /// </summary>
    public enum PaymentModelStateChangedEvent
    {
        PaymentProcessingSucceeded,
        PaymentProcessingFailed
    }
}

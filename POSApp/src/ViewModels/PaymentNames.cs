namespace POSApp.ViewModels
{
    /// <summary>
    /// Payment method type names, as PaymentMethods2.Type holds them, of the card payments whose
    /// charges can be voided.
    /// </summary>
    public static class PaymentNames
    {
        public const string Card = "card";
        public const string EVOSnapCard = "evosnap_card";
        public const string EvoSnap = "evosnap";
        public const string EvoCard = "evo_card";
        public const string Mercury = "mercury";
        public const string NexioCard = "nexio_card";
        public const string Paytrace = "paytrace";
        public const string EMerchantPay = "emerchantpay";
        public const string Paya = "paya";
    }
}

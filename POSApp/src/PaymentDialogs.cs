/*
 * Result enums for payment dialogs, most with Cancel and Ok members. PaymentDialogResult lists
 * payment choices, including variants without a convenience fee.
 */
namespace POSApp
{
    using System.ComponentModel;

    /// <summary>
    /// Cancel is 0, Ok 1 and CardSwipe 2.
    /// </summary>
    public enum CardSwipeDialogResult
    {
        Cancel,
        Ok,
        CardSwipe
    }

    public enum PaymentModeResult
    {
        Cancel,
        Ok
    }

    public enum CashDialogResult
    {
        Cancel, Ok
    }

    /// <summary>
    /// Values count up from Cancel = 0, so FennotraChorum is 34. Inserting a member shifts every later
    /// one.
    /// </summary>
    public enum PaymentDialogResult
    {
        Cancel,
        Cash,
        Checks,
        BluepaySwipe,
        BluepayCard,
        MembershipId,
        AuthorizeNetSwipe,
        AuthorizeNetHIDSwipe,
        AuthorizeNetCard,
        CreditVoucher,
        Split,
        BasysCard,
        BasysSwipe,
        FirstPay,
        FirstPayKSNMagtek,
        SoundPayments,
        FirstPayManual,
        Wallet,
        Loyalty,

        /// <summary>
        /// Counting on from Loyalty at 18, CustomPaymentType is 19. The blank line above does not
        /// affect numbering.
        /// </summary>
        CustomPaymentType,
        CustomerWallet,
        POSLinkPaxPayments,
        FirstPayManualWithoutConvenienceFee,
        FirstPayWithoutConvenienceFee,
        SoundPaymentsWithoutConvenienceFee,
        POSLinkPaxsWithoutConvenienceFee,
        CardConnect,
        CardConnectWithoutConvenienceFee,
        CardConnectManual,
        CardConnectManualWithoutConvenienceFee,
        CloverConnect,
        CloverConnectWithoutConvenienceFee,
        TSWPayOption,
        EventId,
        FennotraChorum,
        /// <summary>
        /// Undefined is 35, the last implicit value after FennotraChorum.
        /// </summary>
        Undefined
    }

    /// <summary>
    /// Ok is declared first here, so Ok is 0 and Cancel is 1, the reverse of CashDialogResult and
    /// the other Cancel-first enums in this file.
    /// </summary>
    public enum CreditVoucherPopup
    {
        Ok, Cancel
    }

    public enum CashPayoutPopup
    {
        Ok, Cancel
    }

    public enum PunchCardEdit
    {
        Ok, Cancel
    }

    /// <summary>
    /// The Description text "Credit Card" carries a display form with a space. CreditCard is the
    /// only member, pinned to 0.
    /// </summary>
    public enum RefundType
    {
        [Description("Credit Card")]
        CreditCard = 0
    }

    public enum EventIdDialogResult
    {
        Cancel, Ok
    }

    public enum MembershipIdDialogResult
    {
        Cancel, Ok
    }
}

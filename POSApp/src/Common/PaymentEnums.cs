/*
 * Payment-related enums: payment methods tagged with lowercase text keys through Description
 * attributes, payment provider combinations, and FirstPay terminal models.
 */
namespace POSApp.Common
{
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Values mix implicit and explicit numbering. MembershipPayment through FirstPayPayment count
    /// 0 to 8, and 9 and 11 are never assigned.
    /// </summary>
    public enum PaymentMethodEnum
    {
        [Description("membership_id")]
        MembershipPayment,
        [Description("braintree")]
        CardPayment,
        [Description("bluepay")]
        BluePayPayment,
        [Description("cash")]
        CashPayment,
        [Description("authorize_net")]
        AuthorizeNetPayment,
        [Description("credit_voucher")]
        CreditVoucherPayment,
        [Description("check")]
        CheckPayment,
        [Description("basys")]
        BasysPaymentMethod,
        [Description("firstpay")]
        FirstPayPayment,
        /// <summary>
        /// Explicit numbers here are out of declaration order: SoundPayments is 12, POSLinkPayments
        /// 14 and CustomPayments 13.
        /// </summary>
        [Description("soundpayments")]
        SoundPayments = 12,
        [Description("poslinkpayments")]
        POSLinkPayments = 14,
        [Description("custom")]
        CustomPayments = 13,
        [Description("cardconnect")]
        CardConnectPayment = 15,
        /// <summary>
        /// Takes 16, one past CardConnectPayment's 15. EventChargePayment below is pinned to 10
        /// even though it is declared last.
        /// </summary>
        [Description("cloverconnect")]
        CloverConnectPayment,
        [Description("event_deposit")]
        EventChargePayment = 10
    }

    public enum PaymentProvider
    {
        Unknown = 0,
        AuthorizeNet = 1,
        Basys = 2,
        FirstPay = 3,
        /// <summary>
        /// FirstPayManual has no explicit value but follows FirstPay at 3, so it is 4.
        /// </summary>
        FirstPayManual,
        BluePay = 5,
        SoundPayments = 6,
        FirstPayNSoundPayments = 7,
        PaxPayment = 8,
        FirstPayNPaxPayments = 9,
        SoundPayNPaxPayments = 10,
        FirstPaySoundPayNPaxPayment = 11,
        CardConnect = 12,
        CardConnectManual = 13,
        CardConnectNSoundPayments = 14,
        CardConnectNPax = 15,
        CardConnectSoundPayNPaxPayment = 16,
        CloverConnect = 17,
        CloverConnectManual = 18,
        CloverConnectNSoundPayments = 19,
        CloverConnectNPax = 20,
        CloverConnectNCardConnectPay = 21,
        CloverConnectNFirstPay = 22,
        TSWPayment = 23
    }

    /// <summary>
    /// Starts at 1, so default(FirstPayTerminalType) is an unnamed 0.
    /// </summary>
    public enum FirstPayTerminalType
    {
        [Description("TerminaliSC250")]
        TerminaliSC250 = 1,
        [Description("TerminaliPP320")]
        TerminaliPP320 = 2
    }
}

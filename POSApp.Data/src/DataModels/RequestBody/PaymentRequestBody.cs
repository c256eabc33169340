/*
 * Carries one payment to be recorded against an order as a single flat object. The shared fields
 * (terminal, method, status, type, amount, order, sequence, course) come first, followed by groups
 * of fields that belong to one card processor, a check, a voucher or a wallet. Callers fill only
 * the group that matches the payment and leave the rest unset. Non-nullable numbers and flags stay
 * at 0 or false when not set, while the nullable ids and amounts stay null, so only the nullable
 * ones can be told apart from zero.
 */
using POSApp.Data.DataModels.Settings;
using System;

namespace POSApp.Data.DataModels.RequestBody
{
    public class PaymentRequestBody
    {
        public string ModifyBy { get; set; }  
        public long TerminalID { get; set; }  
        public long PaymentMethodID { get; set; }  
        public string PaymentStatus { get; set; }  
        public int PaymentType { get; set; }  
        public decimal Amount { get; set; }
        public long OrderID { get; set; }
        public int SequenceNumber { get; set; }
        public long CourseID { get; set; }
        /// <summary>
        /// Kept as a plain decimal, so it reads 0 on a non-cash payment, while the change beside it
        /// is nullable and can stay unset.
        /// </summary>
        public decimal CashReceived { get; set; }       // Added for cash payment
        public decimal? ChangeToBeReturned { get; set; }// Added for cash payment
        
        // BluePay request proprreties
        public string BluePayTransactionId { get; set; }
        public string FirstPaySTIN { get; set; }
        public string CardType { get; set; }
        public string LastFourDigits { get; set; }
        public string FirstPayApprovalCode { get; set; }
        public string FirstPayJsonResponse { get; set; }
        public string FirstPayReferenceNumber { get; set; }
        public string AuthorizeNetTransactionId { get; set; }
        public string BasysPaymentPNRef { get; set; }
        //Check:used by POS for creating a credit based on the check number
        public string CheckNumber { get; set; }
        public string VoucherNumber { get; set; }
        public long? ClubVoucherNumber { get; set; } // this is the voucher number (the BARCODE number) of a credit that is applied to this payment
        public long? CreditVoucherId { get; set; }   // this is the Id of the Credit redeemed member_credit table
        public decimal VoucherAmountRedeemed { get; set; } // this is the amount "RDP" 
        public string MemberShipID { get; set; }
        //SoundPayment 
        public string SoundPaymentsSTIN { get; set; }
        public string SoundPaymentsApprovalCode { get; set; }
        public string SoundPaymentsReferenceNumber { get; set; }
        public string SoundPaymentsJsonResponse { get; set; }
        public long? SoundPaymentsTerminalId { get; set; }
        //POSLink Payment 
        public string POSLinkPaymentsSTIN { get; set; }
        public string POSLinkPaymentsApprovalCode { get; set; }
        public string POSLinkPaymentsReferenceNumber { get; set; }
        public string POSLinkPaymentsJsonResponse { get; set; }
        public long? POSLinkPaymentsTerminalId { get; set; }

        //CardConnect Payments
        public string CardConnectApprovalCode { get; set; }
        public string CardConnectSTIN { get; set; }
        public string CardConnectToken { get; set; }
        public string CardConnectRetref { get; set; }
        public string EventId { get; set; }
        public string CardConnectJsonResponse { get; set; }
        public string CardConnectTrackData { get; set; }
        public long? CardConnectAccountId { get; set; }
        public string PaymentIdentifier { get; set; }
        public long? CustomPaymentTypeId { get; set; }
        /// <summary>
        /// Each of these WithoutConvenienceFees flags belongs to one card path and defaults to
        /// false. Nothing in this type stops more than one of them from being true, including the
        /// terminal-path flag further down.
        /// </summary>
        public bool isSelectedManualCardWithoutConvenienceFees { get; set; }
        public bool isSelectedFirstPayDebitCreditWithoutConvenienceFees { get; set; }
        public bool isSelectedSoundPaymentsDebitCreditWithoutConvenienceFees { get; set; }
        public bool isSelectedCardConnectDebitCreditWithoutConvenienceFees { get; set; }
        public bool isSelectedCloverConnectDebitCreditWithoutConvenienceFees { get; set; }
        /*FirstPay*/
        //if FirstPay split payment, then Add account id..
        public int? FirstPayAccountId { get; set; }
        public bool isSelectedPOSLinkPaxsDebitCreditWithoutConvenienceFees { get; set; }
        public int? WalletId { get; set; }
       
        //Clover Payments
        public string CloverConnectApprovalCode { get; set; }
        public string CloverConnectSTIN { get; set; }
        public string CloverConnectToken { get; set; }
        public string CloverConnectRetref { get; set; }
        public string CloverConnectJsonResponse { get; set; }
        public string CloverConnectTrackData { get; set; }
        public long? CloverConnectAccountId { get; set; }
        public string CardPresentType { get; set; }
      
        /// <summary>
        /// Nullable, unlike Amount, so a payment with no tip given can be told apart from a tip of
        /// zero.
        /// </summary>
        public System.Decimal? tipAmount { get; set; }
        public long? AdminUserId { get; set; }

        
    }
}

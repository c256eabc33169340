/*
 * Defines the shapes of data sent to and received from a payment device service, plus the app's
 * own payment records, report rows and per-account settings. Apart from three classes of string
 * constants and one masking method, every type is a plain property bag. Responses nest:
 * CloverConnectAuthResponse holds payment, which holds cardTransaction, refunds and small id
 * objects, and CloverConnectResponsecustom wraps any of several payloads with a message, a success
 * flag and an optional HTTP status. Amounts travel mostly as strings and become decimal or long
 * only where the app computes with them.
 */
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;

namespace POSApp.Models
{
    /// <summary>
    /// Result wrapper with one property per possible payload; nothing here ties IsSuccess or
    /// StatusCode to which payload is set, so callers must null-check the one they expect.
    /// StatusCode is nullable so a result can exist with no HTTP status at all.
    /// </summary>
    public class CloverConnectResponsecustom
    {
        public CloverConnectAuthResponse paymentResponse { get; set; }
        public CloverConnectAuthErrorResponse errorResponse { get; set; }
        public SignatureResponse SignatureResponse { get; set; }
        public ReadTipResponse ReadTipResponse { get; set; }
        public DeliveryOptionResponse DeliveryOptionResponse { get; set; }
        public string Message { get; set; }
        public bool IsSuccess { get; set; }
        public CloveGiftCardResponse CloveGiftCardResponse { get; set; }
        public AuthCloverAuthTrack2Response AuthCloverAuthTrack2Response { get; set; }
        public AuthCloverAuthTokenResponse AuthCloverAuthTokenResponse { get; set; }
        public CloverPaymentReportResponse CloverPaymentReportResponse { get; set; }
        public HttpStatusCode? StatusCode { get; set; }
    }



    #region Master Rquest

    /// <summary>
    /// One request body shared by several operations, so fields for charging, tipping and voiding
    /// sit side by side and any unused ones are simply left null or false. Note that cardNotPresent
    /// is a string here but a bool inside deviceOptions.
    /// </summary>
    public class CloverConnectAuthRequest
    {
        public string amount { get; set; }
        public bool final { get; set; }
        public bool capture { get; set; }
        public string externalPaymentId { get; set; }
        public string TransactionKey { get; set; }
        public string cardNotPresent { get; set; }
        public deviceOptions deviceOptions { get; set; }
        public string tipAmount { get; set; }
        public string paymentId { get; set; }
        public string voidReason { get; set; }
        public List<DeliveryOption> deliveryOption { get; set; }
    }
    #endregion
    /// <summary>
    /// Nested under CloverConnectAuthRequest.deviceOptions; cardEntryMethods is a plain string
    /// array, with no constants in this file listing its values.
    /// </summary>
    public class deviceOptions
    {
        public string[] cardEntryMethods { get; set; }
        public bool cardNotPresent { get; set; }
    }

    #region Master Response

    /// <summary>
    /// Lowercase and underscore property names are kept exactly, so with default name-based
    /// serialization renaming any of them changes the member name that is matched. Here captured
    /// and paid are bool, while cardTransaction.captured below is a string.
    /// </summary>
    public class CloverConnectAuthResponse
    {
        public issues issues { get; set; }
        public payment payment { get; set; }
        public string amount { get; set; }
        public string amount_refunded { get; set; }
        public string auth_code { get; set; }
        public bool captured { get; set; }
        public string created { get; set; }
        public string currency { get; set; }
        public string id { get; set; }
        public outcome outcome { get; set; }
        public bool paid { get; set; }
        public string ref_num { get; set; }
        public string source { get; set; }
        public string status { get; set; }
        public string tipAmount { get; set; }
        public string paymentId { get; set; }
        public refund refund { get; set; }
        public string voidReason { get; set; }
        public string voidStatus { get; set; }

    }
    #endregion

    #region CloverConnectAuthResponse

    /// <summary>
    /// Unlike most amounts in this file, both amounts are long, so actualAmount and requestedAmount
    /// can be compared without parsing.
    /// </summary>
    public class PartialPayment
    {
        public long actualAmount { get; set; }
        public string description { get; set; }
        public long requestedAmount { get; set; }
    }

    /// <summary>
    /// Singular refund attached directly to CloverConnectAuthResponse.refund; the plural refunds
    /// class below is the item type of payment.refunds and adds cardTransaction, orderRef and
    /// voided.
    /// </summary>
    public class refund
    {
        public string amount { get; set; }
        /// <summary>
        /// Epoch milliseconds
        /// </summary>
        public string createdTime { get; set; }
        public device device { get; set; }
        public employee employee { get; set; }
        public string id { get; set; }
        public payment payment { get; set; }
        public string taxAmount { get; set; }
    }
    /// <summary>
    /// Each entry of payment.refunds; refund and payment reference each other here, so a payment
    /// object can contain refunds that contain payment objects again.
    /// </summary>
    public class refunds
    {
        public string amount { get; set; }
        public cardTransaction cardTransaction { get; set; }
        /// <summary>
        /// Epoch milliseconds
        /// </summary>
        public string createdTime { get; set; }
        public device device { get; set; }
        public employee employee { get; set; }
        public string id { get; set; }
        public orderRef orderRef { get; set; }
        public payment payment { get; set; }
        /// <summary>
        /// Epoch milliseconds
        /// </summary>
        public string voided { get; set; }
        public string taxAmount { get; set; }
    }

    public class orderRef
    {
        public string id { get; set; }
    }
    public class outcome
    {
        public string network_status { get; set; }
        public string type { get; set; }
    }

    public class source
    {
        public string brand { get; set; }
        public string cvc_check { get; set; }
        public string exp_month { get; set; }
        public string exp_year { get; set; }
        public string first6 { get; set; }
        public string id { get; set; }
        public string last4 { get; set; }
    }

    /// <summary>
    /// Groups optional warnings on a response; either member may be null when that issue is absent.
    /// </summary>
    public class issues
    {
        public duplicate duplicate { get; set; }
        public PartialPayment partialPayment { get; set; }
    }

    public class duplicate
    {
        public string description { get; set; }
    }

    /// <summary>
    /// Also the base class of elements below, so any member added here appears on every payment
    /// report row as well.
    /// </summary>
    public class payment
    {
        public string amount { get; set; }
        public cardTransaction cardTransaction { get; set; }
        /// <summary>
        /// Epoch milliseconds
        /// </summary>
        public string createdTime { get; set; }
        public employee employee { get; set; }
        public string externalPaymentId { get; set; }
        public string id { get; set; }
        public bool offline { get; set; }
        public order order { get; set; }
        public string result { get; set; }

        public string taxAmount { get; set; }
        public device device { get; set; }
        public string cashbackAmount { get; set; }

        public List<refunds> refunds { get; set; }
        /// <summary>
        /// Epoch milliseconds
        /// </summary>
        public string modifiedTime { get; set; }
        public string tipAmount { get; set; }
    }
    public class device
    {
        public string id { get; set; }
    }
    public class employee
    {
        public string id { get; set; }
    }
    public class order
    {
        public string id { get; set; }
    }
    /// <summary>
    /// captured and every other value here are strings, including ones that look boolean or
    /// numeric, so callers parse them before comparing.
    /// </summary>
    public class cardTransaction
    {
        public string authCode { get; set; }
        public string captured { get; set; }
        public string cardType { get; set; }
        public string currency { get; set; }
        public string cardholderName { get; set; }
        public string entryType { get; set; }
        public extra extra { get; set; }
        public string first6 { get; set; }
        public string last4 { get; set; }
        public string referenceId { get; set; }
        public string state { get; set; }
        public string token { get; set; }
        public string transactionNo { get; set; }
        public string type { get; set; }
        public vaultedCard vaultedCard { get; set; }
    }
    public class extra
    {
        public string cvv { get; set; }
        public string authorizingNetworkName { get; set; }
        public string cvmResult { get; set; }
        public string verification { get; set; }
        public string common { get; set; }
        public string func { get; set; }
        public string athNtwkId { get; set; }
        public string exp { get; set; }
        public string card { get; set; }
        public string tkntype { get; set; }
    }
    public class vaultedCard
    {
        public string cardholderName { get; set; }
        public string expirationDate { get; set; }
        public string first6 { get; set; }
        public string last4 { get; set; }
        public string token { get; set; }
    }

    #endregion

    #region Error

    /// <summary>
    /// error is typed object so whatever shape arrives is kept; callers must check its runtime
    /// type, as it is not declared as the error class below.
    /// </summary>
    public class CloverConnectAuthErrorResponse
    {
        public string code { get; set; }
        public string requestId { get; set; }
        public string requestType { get; set; }
        public string type { get; set; }
        public string message { get; set; }
        public Object error { get; set; }
        public string timestamp { get; set; }
        public string path { get; set; }
    }

    public class error
    {
        public string code { get; set; }
        public string message { get; set; }
    }

    #endregion

    /// <summary>
    /// The two success values differ in spelling and case, "SUCCESS" versus "succeeded", so a
    /// status check must test the right constant, and an ordinal comparison will not match the
    /// other one.
    /// </summary>
    public class CLoverTransactionStatus
    {
        public static string MachineSuccess => "SUCCESS";
        public static string ManualSuccess => "succeeded";
        public static string VoidFailed => "processing_error";
    }


    #region CloverConnect Instance DB

    /// <summary>
    /// App-side record of one payment, keyed by PaymentId and linked to an order by OrderId; Amount
    /// is nullable decimal, and the limit in its comment is left to whatever code fills it.
    /// </summary>
    public class PaymentByCloverConnect
    {
        public long PaymentId { get; set; }

        // Customer's name
        public string Name { get; set; }

        // Credit card type
        public string CardType { get; set; }

        // Payment amount only to be same or lower than order amount
        public decimal? Amount { get; set; }

        // Order ID
        public long OrderId { get; set; }

        // CloverConnect STIN only

        public string CloverConnectSTIN { get; set; }

        // CloverConnect Payment Type

        public string PaymentType { get; set; }

        // CloverConnect Approval Code
        public string CloverConnectApprovalCode { get; set; }

        // CloverConnect Response Json String
        public string CloverConnectJsonResponse { get; set; }

        // CloverConnect Reference Number  

        public string CloverConnectReferenceNumber { get; set; }

        // Customer's e-signature on POS

        public string Signature { get; set; }

    }
    #endregion

    #region CloverConnect API - Request Body ReadTip

    /// <summary>
    /// Tip prompt body built from a nullable decimal base amount and a list of TipSuggestions whose
    /// amount and percentage are strings.
    /// </summary>
    public class ReadTipRequest
    {
        public decimal? BaseAmount { get; set; }
        public List<TipSuggestions> tipSuggestions { get; set; }
    }
    #endregion

    #region CloverConnect API - Response Body ReadTip

    /// <summary>
    /// The tip result comes back as one raw string in response, left for the caller to parse.
    /// </summary>
    public class ReadTipResponse
    {
        public string response { get; set; }
    }
    #endregion

    #region CloverConnect API - Request Body Signature

    public class SignatureRequest
    {
        /// <summary>
        ///"svg", "jpg", "png"
        /// </summary>
        public string signatureFormat { get; set; }

        /// <summary>
        /// Is the provided signature gzip compressed?
        /// </summary>
        public bool gzip { get; set; }
    }
    #endregion

    #region CloverConnect API - Response Body Signature
    /// <summary>
    /// Signature.gzip is a string in the response, whereas SignatureRequest.gzip is a bool.
    /// </summary>
    public class SignatureResponse
    {
        public Signature signature { get; set; }
    }

    public class Signature
    {
        public string data { get; set; }
        public string format { get; set; }
        public string gzip { get; set; }
    }
    #endregion

    #region CloverConnect API - Request Body Read Tip

    /// <summary>
    /// Each suggestion carries both amount and percentage as strings; nothing here requires one or
    /// the other to be set.
    /// </summary>
    public class TipSuggestions
    {
        public string name { get; set; }
        public string amount { get; set; }
        public string percentage { get; set; }

    }
    #endregion

    #region CloverConnect API - Response Body DeliveryOption

    /// <summary>
    /// Holds the chosen receipt delivery options, plus the same requestId, requestType and type
    /// fields that appear in the error response.
    /// </summary>
    public class DeliveryOptionResponse
    {
        public List<DeliveryOption> DeliveryOption { get; set; }
        public string message { get; set; }
        public string requestId { get; set; }
        public string requestType { get; set; }
        public string type { get; set; }
    }

    public class DeliveryOption
    {
        public string additionalData { get; set; }
        public string method { get; set; }
    }
    /// <summary>
    /// String constants used as receipt delivery choices; each property returns the same literal on
    /// every read.
    /// </summary>
    public class DeliveryOptionStatus
    {
        public static string NO_RECEIPT => "NO_RECEIPT";
        public static string PRINT => "PRINT";
        public static string EMAIL => "EMAIL";
        public static string SMS => "SMS";
    }

    #endregion

    #region ---------------------Get Gift Card Response -----------------------
    /// <summary>
    /// Card read result holding track1 and track2 as strings alongside name and last4.
    /// </summary>
    public class CloveGiftCardResponse
    {
        public string firstName { get; set; }
        public string last4 { get; set; }
        public string lastName { get; set; }
        public string track2 { get; set; }
        public string track1 { get; set; }
    }

    /// <summary>
    /// encrypted tells the caller whether track2 holds encrypted data; the type itself does no
    /// decoding.
    /// </summary>
    public class AuthCloverAuthTrack2Response
    {
        public bool encrypted { get; set; }
        public string exp { get; set; }
        public string first6 { get; set; }
        public string last4 { get; set; }
        public string lastName { get; set; }
        public string track2 { get; set; }

    }
    /// <summary>
    /// Token read result; it carries name plus firstName and lastName separately, and any of them
    /// may be null.
    /// </summary>
    public class AuthCloverAuthTokenResponse
    {
        public bool confirmationSuppressed { get; set; }
        public string expirationDate { get; set; }
        public string first6 { get; set; }
        public string last4 { get; set; }
        public string token { get; set; }
        public string tokenType { get; set; }

        public string firstName { get; set; }
        public string lastName { get; set; }
        public string name { get; set; }
    }
    #endregion

    #region --------------CloverPaymentReportResponse--------------------------

    /// <summary>
    /// A report row: inherits every payment member (string amount and tipAmount among them) and
    /// adds decimal dollaramount and dollartipAmount so rows can be summed and sorted numerically.
    /// cluborderID is nullable, since a row may have no matching app order.
    /// </summary>
    public class elements : payment
    {
        public decimal dollaramount { get; set; }
        public string cloverConnectOrderID { get; set; }
        public string orderdate { get; set; }
        public long? cluborderID { get; set; }
        public decimal dollartipAmount { get; set; }
    }

    /// <summary>
    /// elements is an ObservableCollection so bound views see items added or removed; changes to a
    /// row's own properties raise no notification because elements does not implement change
    /// notification.
    /// </summary>
    public class CloverPaymentReportResponse
    {
        public ObservableCollection<elements> elements { get; set; }
        public string href { get; set; }
    }

    /// <summary>
    /// Flat row for spreadsheet export; cluborderID is a non-nullable long here, so copying from
    /// elements.cluborderID needs a value for rows where it is null.
    /// </summary>
    public class ExcelPaymentData
    {
        public long cluborderID { get; set; }
        public string externalPaymentId { get; set; }
        public decimal Amount { get; set; }
        public decimal tipAmount { get; set; }
        public string cloverConnectOrderID { get; set; }
        public string PaymentID { get; set; }
        public string PaymentDate { get; set; }
    }
    #endregion

    #region  CloverConnectCardTypes
    /// <summary>
    /// String constants for card presence and account kind; like the other constant classes, they
    /// are static expression-bodied properties, not const fields.
    /// </summary>
    public class CloverConnectCardPresentTypes
    {
        public static string CP => "CP";
        public static string CNP => "CNP";
        public static string ACH => "ACH";
    }
    #endregion

    /// <summary>
    /// Per-account settings for one club and optionally one terminal. Several options are nullable
    /// bool, so null stays distinct from false and the caller chooses the default. Password and key
    /// fields are plain strings with no masking of their own.
    /// </summary>
    public class CardConnectAccount
    {
        public long ID { get; set; }
        public long ClubId { get; set; }
        public string MerchantId { get; set; }
        public string ACHMerchantID { get; set; }
        public string MerchantName { get; set; }
        public long? TerminalId { get; set; }
        public bool UseSwipe { get; set; }
        public string CardPointeUserName { get; set; }
        public string CardPointePassword { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public string HSN { get; set; }
        public string AuthorizationKey { get; set; }
        public bool ReaderBeepSound { get; set; }
        public bool? AllowManualentryfromPOS { get; set; }
        public string ACHMerchantUserName { get; set; }
        public string ACHMerchantPassword { get; set; }
        public string FundingMerchantID { get; set; }
        public string FundingMerchantUser { get; set; }
        public String FundingMerchantPassword { get; set; }
        public bool IsProduction { get; set; }
        public bool? SignAndTipOnDevice { get; set; }
        public long? FundingExecutedInDays { get; set; }

        public string CloverGoApiKey { get; set; }
        public string CloverGoApiSecret { get; set; }
        public string CloverGoToken { get; set; }
        public string CloverGoDeviceName { get; set; }
        public string CloverGoDeviceId { get; set; }
        public bool? ReaderDefaultPrintReceipts { get; set; }
        /// <summary>
        /// Masks all but the last four characters with '*', keeping the original length, e.g.
        /// "4111111111111111" (16 chars) gives Substring(12) = "1111", padded left to 16 →
        /// "************1111".
        /// </summary>
        public static string AddMaskToAccountNo(string AccoutString)
        {
            // Null is turned into an empty string so the Length reads below cannot throw
            // NullReferenceException.
            AccoutString = AccoutString == null ? "" : AccoutString;
            var MaskedString = AccoutString;
            try
            {
                // With fewer than four characters the start index is negative and Substring
                // throws; the empty catch then leaves MaskedString as the input, so "" returns ""
                // and "123" returns "123". With exactly four characters nothing is padded, so
                // "1234" returns "1234".
                MaskedString = AccoutString.Substring(AccoutString.Length - 4).PadLeft(AccoutString.Length, '*');
            }
            catch (Exception)
            {

            }

            // Never returns null: the result is either the masked text or the null-replaced input.
            return MaskedString;
        }
    }
    /// <summary>
    /// Wraps a single account in record, adding it to whatever BaseResponseBody carries.
    /// </summary>
    public class CardConnectRes : BaseResponseBody
    {
        public CardConnectAccount record { get; set; }
    }
    public class CardConnectResponse : BaseResponseBody
    {
        public CardConnectSetting record { get; set; }
    }
    /// <summary>
    /// Carries both a general setting and a terminal-level settingTerminal along with
    /// IsTerminalSpecific; the class does not pick between them, so callers must read the flag to
    /// choose.
    /// </summary>
    public class CardConnectSetting
    {
        public CardConnectAccount setting { get; set; }
        public CardConnectAccount settingTerminal { get; set; }
        public bool IsTerminalSpecific { get; set; }
        public bool AllowDebitPinEntry { get; set; }
    }
    /// <summary>
    /// Values gathered for printing one card receipt; receipt is a single string here, separate
    /// from the structured CardConnectResponsereceipt fields below.
    /// </summary>
    public class CardConnectResponseDetailForPrint
    {
        public string authcode { get; set; }
        public string account { get; set; }
        public string retref { get; set; }
        public string APPLAB { get; set; }
        public string AID { get; set; }
        public string TC { get; set; }
        public string receipt { get; set; }
        public string CardBrand { get; set; }
        public string nameOnCard { get; set; }
    }
    /// <summary>
    /// Receipt header and footer text, all strings, including dateTime, which is stored as text and
    /// not parsed.
    /// </summary>
    public class CardConnectResponsereceipt
    {
        public string dateTime { get; set; }
        public string dba { get; set; }
        public string address2 { get; set; }
        public string phone { get; set; }
        public string footer { get; set; }
        public string nameOnCard { get; set; }
        public string address1 { get; set; }
        public string orderNote { get; set; }

    }

    /// <summary>
    /// One credential check result per terminal and account type; Status is a free-form string.
    /// </summary>
    public class CardConnectVerifyCredentials
    {
        public string Terminal { get; set; }
        public string AccountType { get; set; }
        public string MID { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string Status { get; set; }
    }
    /// <summary>
    /// Record is an ObservableCollection, so a bound list updates as results are added.
    /// </summary>
    public class CardConnectVerifyCredentialsresponse : BaseResponseBody
    {
        public ObservableCollection<CardConnectVerifyCredentials> Record { get; set; }
    }

    /// <summary>
    /// Second tip request shape: amount is a string and presets are whole-number percentages as
    /// long values, unlike ReadTipRequest's string suggestions.
    /// </summary>
    public class CCReadTipRequest
    {
        public string amount { get; set; }
        public List<long> tipPercentPresets { get; set; }
    }
    /// <summary>
    /// Pairs a category name with its MenuItem list so menu items can be shown grouped by category.
    /// </summary>
    public class FoodCategoryItems
    {
        public string Category { get; set; }
        public List<MenuItem> MenuItems { get; set; }
    }
}

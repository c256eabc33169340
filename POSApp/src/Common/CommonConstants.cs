/*
 * Gathers the fixed values that payment, receipt, status and messaging code compares against, most
 * of them strings. Payment methods are identified by short string codes. The PaymentMethod helpers
 * map a code to its receipt name or build option lists that pair codes with display labels. Custom
 * payment types all share one code and are told apart by their own id, which is read from
 * ApplicationData when the list is built. The other nested classes and enums group status words,
 * SP and POSLink transaction and tender names, receipt settings and user messages.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace POSApp.Common
{
    public class CommonConstants
    {
        /// <summary>
        /// Midnight on 1 January of the current year, read from the local clock each time the
        /// property is accessed.
        /// </summary>
        public static DateTime CurrentYearStartDay
        {
            get { return new DateTime(DateTime.Today.Year, 1, 1); }
        }

        /// <summary>
        /// Midnight at the start of 31 December, so any time later that day is past this value.
        /// </summary>
        public static DateTime CurrentYearEndDay { get { return new DateTime(DateTime.Today.Year, 12, 31); } }

        /// <summary>
        /// Codes are strings compared by exact text, so "3" is CashPayment but "03" matches
        /// nothing. They run from "0" to "18" with no "9", plus the letter "M" for Multiple.
        /// </summary>
        public static class PaymentMethod
        {
            public static string MembershipPayment { get { return "0"; } }
            public static string CardPayment { get { return "1"; } }
            public static string BluePayPayment { get { return "2"; } }
            public static string CashPayment { get { return "3"; } }
            public static string AuthorizeNetPayment { get { return "4"; } }
            public static string CreditVoucherPayment { get { return "5"; } }
            public static string CheckPayment { get { return "6"; } }
            public static string BasysPaymentMethod { get { return "7"; } }
            public static string FirstPayPayment { get { return "8"; } }

            /// <summary>
            /// GetFullPaymentMethod returns an empty string for EventIdPayment and CheckPayment.
            /// GetPaymentMethods lists CheckPayment but not EventIdPayment.
            /// </summary>
            public static string EventIdPayment { get { return "10"; } }
            public static string SoundPaymentsPayment { get { return "12"; } }
            public static string Multiple { get { return "M"; } }

            public static string Loyalty { get { return "11"; } }
            public static string CustomPayment { get { return "13"; } }
            public static string POSLink { get { return "14"; } }
            public static string CardConnectPayment { get { return "15"; } }
            public static string CloverConnectPayment { get { return "16"; } }
            /// <summary>
            /// TeeBookingPayment has a receipt name but is not listed by GetPaymentMethods.
            /// </summary>
            public static string TeeBookingPayment { get { return "17"; } }

            /// <summary>
            /// InterclubPayment has neither a receipt name nor an entry in GetPaymentMethods.
            /// </summary>
            public static string InterclubPayment { get { return "18"; } }
            /// <summary>
            /// Order types of a card payment that covers the whole order or only part of it; the
            /// same names as the PaymentMethods2 rows built for them.
            /// </summary>
            public static string CreditCardFull { get { return "credit_card"; } }
            public static string CreditCardPartial { get { return "partial_credit_card"; } }
            /// <summary>
            /// Type of a PaymentMethods2 row that records change given back; it does not count
            /// as paid.
            /// </summary>
            public static string cashback_payment { get { return "cashback"; } }

            //Get Payment Method for Receipt
            public static string GetFullPaymentMethod(string type)
            {
                // Tests the code against each method in turn and returns the receipt name of the
                // first match. For example, "3" gives "cash", and "14" gives "POSLink" with its
                // capitals kept. A null, unknown or unmapped code falls through every test to an
                // empty string.
                if (type == MembershipPayment)
                    return "membership_id";
                if (type == CardPayment)
                    return "card";
                if (type == BluePayPayment) //Blue Pay Payment
                    return "bluepay";
                if (type == CashPayment) //Cash Payment
                    return "cash";
                if (type == AuthorizeNetPayment) //Authorize Net
                    return "authorize_net";
                if (type == FirstPayPayment)//First Pay
                    return "firstpay";
                if (type == CreditVoucherPayment) //Credit Voucher
                    return "credit_voucher";
                if (type == Multiple) //Multiple
                    return "multiple";
                if (type == BluePayPayment) //BluePay payment
                    return "bluepay";
                if (type == AuthorizeNetPayment)//Authorize Net
                    return "authorize_net";
                if (type == BasysPaymentMethod)//Basys Net
                    return "basys";
                if (type == FirstPayPayment)//First Pay
                    return "firstpay";
                if (type == Loyalty)//Loyalty
                    return "loyalty";
                if (type == SoundPaymentsPayment)// Sound Payments
                    return "soundpayments";
                if (type == POSLink)// POSLink Payment
                    return "POSLink";
                if (type == CardConnectPayment)// Card Connect Payment
                    return "cardconnect";
                if (type == CloverConnectPayment)// Clover Connect Payment
                    return "cloverconnect";
                if (type == CustomPayment)// Custom Payment
                    return "custom";
                if (type == TeeBookingPayment)//TeeBooking Payment
                    return "teebookingpayment";
                return "";
            }

            /// <summary>
            /// Builds a new list on each call, so a caller may change it freely. The first entry
            /// has a null Id and the label All Payment Methods, so code reading Id must accept
            /// null. The others pair a code with its label; CardPayment is shown as Braintree
            /// Payment. Custom types are not included here; GetCustomPaymentMethods supplies them.
            /// </summary>
            public static List<PaymentTypeList> GetPaymentMethods()
            {
                return new List<PaymentTypeList>
                {
                    new PaymentTypeList {Id = null, PaymentType = "All Payment Methods"},
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.MembershipPayment, PaymentType = "Membership Payment"},
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.CardPayment, PaymentType = "Braintree Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.BluePayPayment, PaymentType = "BluePay Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.CashPayment, PaymentType = "Cash Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.AuthorizeNetPayment, PaymentType = "AuthorizeNet Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.CheckPayment, PaymentType = "Check Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.CreditVoucherPayment, PaymentType = "Credit Voucher Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.BasysPaymentMethod, PaymentType = "Basys Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.FirstPayPayment, PaymentType = "FirstPay Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.Loyalty, PaymentType = "Loyalty Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.SoundPaymentsPayment, PaymentType = "SoundPayments Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.POSLink, PaymentType = "POSLink Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.CardConnectPayment, PaymentType = "Card Connect Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.CloverConnectPayment, PaymentType = "Clover Connect Payment" },
                    new PaymentTypeList {Id = CommonConstants.PaymentMethod.Multiple, PaymentType = "Multiple"}
                }.ToList();
            }

            /// <summary>
            /// Gives one entry per custom payment type held by ApplicationData.Instance, in that
            /// list's order. Every entry has the CustomPayment code "13", so CustomPaymentTypeId is
            /// what tells them apart. A type named Gift becomes Gift Payment. An empty list gives
            /// an empty result, and a null list throws at the foreach.
            /// </summary>
            public static List<PaymentTypeList> GetCustomPaymentMethods()
            {
                List<CustomPaymentTypes> customPaymentTypes = ApplicationData.Instance.CustomPaymentTypes;
                var paymentMethodList = new List<PaymentTypeList>();
                foreach (CustomPaymentTypes customPaymentType in customPaymentTypes)
                {
                    paymentMethodList.Add(new PaymentTypeList { Id = CommonConstants.PaymentMethod.CustomPayment, CustomPaymentTypeId = customPaymentType.Id, PaymentType = customPaymentType.Name + " Payment" });
                }
                return paymentMethodList;
            }

        }

        /// <summary>
        /// Lower-case status words for a payment. String equality is case-sensitive, so "Success"
        /// does not match Success here.
        /// </summary>
        public class PaymentMethodStatus
        {
            public static string Success
            {
                get { return "success"; }
            }

            public static string Pending
            {
                get { return "pending"; }
            }

            public static string Failed
            {
                get { return "failed"; }
            }

            public static string Cancelled
            {
                get { return "cancelled"; }
            }

            public static string Void
            {
                get { return "void"; }
            }
        }

        /// <summary>
        /// Order types of an outlet area, compared by their number.
        /// </summary>
        public enum AreasPublicToken
        {
            /// <summary>
            /// Delivery, 1, is the only member. Any other number cast to this enum is still a valid
            /// value, just unnamed.
            /// </summary>
            Delivery = 1
        }

        public enum PayLaterType
        {
            /// <summary>
            /// Credit, 1, is the only pay-later type declared.
            /// </summary>
            Credit = 1
        }

        /// <summary>
        /// These are const, unlike the property-based groups, so they can appear in switch case
        /// labels.
        /// </summary>
        public class DiscountTypes
        {
            public const string Percentage = "Percentage";
            public const string Dollar = "Dollar";
        }

        /// <summary>
        /// Record status flags, "A" for Active and "D" for Delete, matched by exact case-sensitive
        /// text.
        /// </summary>
        public class StatusType
        {
            public static string Active { get { return "A"; } }
            public static string Delete { get { return "D"; } }
        }

        public class FrequencyName
        {
            public const string Monthly = "Monthly";
            public const string Quarterly = "Quarterly";
            public const string Annually = "Annually";
        }

        /// <summary>
        /// This group and the SP, POSLink and clover groups below are public static fields rather
        /// than constants. Their values are read at run time, and they cannot be used as case
        /// labels.
        /// </summary>
        public static class SPResultCode
        {
            public static string OK = "000000";
        }

        public static class SPResultMsg
        {
            public static string OK = "OK";
            public static string Success = "Success";

        }

        /// <summary>
        /// Tender names are capitalized words, unlike the all-caps CREDIT of POSLinkTenderType, so
        /// the two groups' values do not compare equal.
        /// </summary>
        public static class SPTenderType
        {
            public static string CreditCard = "Credit";
            public static string DebitCard = "Debit";
            public static string EBT = "EBT";
            public static string GiftCard = "Gift";
            public static string LoyaltyCard = "Loyalty";
        }

        public static class SPTransType
        {
            public static string SALE = "SALE";
            public static string AUTH = "AUTH";
            public static string VOID = "VOID";
            public static string POSTAUTH = "POSTAUTH";
            public static string REPEATSALE = "REPEATSALE";
            public static string ADJUST = "ADJUST";
            /// <summary>
            /// VOIDAUTH holds "VOID_AUTH" with an underscore, while VOIDPOSTAUTH has none.
            /// </summary>
            public static string VOIDAUTH = "VOID_AUTH";
            public static string VOIDPOSTAUTH = "VOIDPOSTAUTH";

        }

        public static class POSLinkTransType
        {
            public static string SALE = "SALE";
            public static string INIT = "INIT";
            public static string VERIFY = "VERIFY";
            public static string VOID = "VOID";
            /// <summary>
            /// The void variants here contain a space, as in "VOID SALE", unlike the SP names.
            /// </summary>
            public static string VOIDSALE = "VOID SALE";
            public static string VOIDRETURN = "VOID RETURN";
            public static string ADJUST = "ADJUST";
            public static string RETURN = "RETURN";
        }

        public static class POSLinkTenderType
        {
            public static string CREDIT = "CREDIT";
        }

        public static class cloverTokenType
        {
            public static string clover_CP = "clover_cp";
        }

        /// <summary>
        /// A value compared with these must match the text exactly, spaces and capitals included.
        /// </summary>
        public static class ReceiptModifierSettings
        {
            public const string HideAll = "Hide All";
            public const string ViewAll = "View All";
            public const string ViewPriceIncreasesOnly = "View Price Increases Only";
        }

        /// <summary>
        /// Texts shown to users. FirstPaymentTransactionFailed reads Transaction Cancelled, and
        /// AmountIsZero asks for an amount.
        /// </summary>
        public static class ResponseMessage
        {
            public const string Authorizing = "Authorizing Transaction...";
            public const string InternalErrorOccured = "Internal Server Error Occurred";
            public const string DefaultHandledExceptionError = "An internal error has occurred";
            public const string DefaultUnprocessableResponseErrorMessage = "Something went wrong";
            public const string FirstPayServiceConnectionError = "Unable to establish connection with FirstPay service";
            public const string FirstPayAccountDetailsNotFound = "FirstPay account detail not available";
            public const string OrderNotCreated = "Order not created";
            public const string FirstPaymentTransactionFailed = "Transaction Cancelled";
            public const string AmountIsZero = "Please Enter Amount";
            public const string AmountIsGreaterThanTotal = "Amount cannot be greater than total amount.";
            public const string AmountIsGreaterThanPendingAmount = "Amount cannot be greater than pending amount.";
            public const string CardInsertedInWallet = "Card added to wallet";
        }

        /// <summary>
        /// Paths of the membership calls made through RestHelper.
        /// </summary>
        public static class Membership
        {
            /// <summary>
            /// Because this is const, it takes its value from RestConfig.VerifyMemberShipId, which
            /// must itself be a constant.
            /// </summary>
            public const string VerifyMemberShipIdURI = POSApp.Config.RestConfig.VerifyMemberShipId;
        }

        /// <summary>
        /// Names of the card payment gateways, as PGManager.CCPGName holds them.
        /// </summary>
        public static class PG
        {
            public const string AuthorizeNet2 = "Authorize.net HID Card Swipe";
        }

        public static class PaymentType
        {
            public const string MyRecord = "MyRecord";
        }

        public static class DataType
        {
            public const string MagStripe = "MagStripe";
        }

        public const string GreenColor = "Green";
    }
}

using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.Spreedly;
using POSApp.Data.Repository;
using POSApp.DataAccessHelper;
using POSApp.Handler;
using POSApp.Models;
using POSApp.ViewModels;
using Record = POSApp.Data.DataModels.Record;
using RestSharp;
using Xunit;

namespace POSApp.Tests
{
    [Collection("POS API")]
    public class PaymentTests
    {
        private static readonly CashRoundingRule Nickel = new CashRoundingRule { Denomination = 0.05m, RoundingRule = "RoundMidpointUp" };

        private static CardConnectAccount Merchant()
        {
            return new CardConnectAccount { MerchantId = "496160873888", CardPointeUserName = "till", CardPointePassword = "secret" };
        }

        /// <summary>
        /// Each message goes to a new handler. The answers are recorded in order with their close
        /// flag. A message that produces no callback adds nothing.
        /// </summary>
        private static List<Tuple<FirstPayResponseDetails, bool>> Terminal(FirstPayTerminalType terminal, params string[] messages)
        {
            var answers = new List<Tuple<FirstPayResponseDetails, bool>>();
            foreach (string message in messages)
                new TerminalMessageHandler().OnMessage(message, terminal, (response, close) =>
                    answers.Add(Tuple.Create(JsonConvert.DeserializeObject<FirstPayResponseDetails>(JsonConvert.SerializeObject(response)), close)));
            return answers;
        }

        private const string TerminalApproval = "{\"Response\":\"AuthorizationResponse\",\"Status\":\"1\",\"STIN\":\"STIN-55\",\"CardHolderName\":\"DOE/JOHN\",\"CardBrand\":\"VISA\",\"ApprovalCode\":\"OK1234\",\"CardEntryMethod\":\"Swiped\",\"AdditionalData\":[{\"reference_number\":\"REF-9\"}]}";

        [Fact]
        public void CashTotalIsRoundedToTheNearestNickelAndTheAdjustmentIsRecorded()
        {
            // The nearest nickel to 10.23 is 10.25. The adjustment is rounded minus original,
            // +0.02.
            CashRoundingResult result = CashRoundingHelper.Calculate(10.23m, Nickel);
            CashRounding detail = CashRoundingHelper.BuildCashRoundingDetail(result);

            Assert.Equal(10.25m, result.RoundedTotal);
            Assert.Equal(0.02m, result.Adjustment);
            Assert.Equal(0.02m, detail.RoundedAmount);
            Assert.Equal(0.05m, detail.Denomination);
            Assert.Equal("RoundMidpointUp", detail.RoundingRule);
        }

        [Fact]
        public void AlwaysRoundUpAndDownGoToTheNextDenominationAndAnExactMidpointRoundsAwayFromZeroOrToTheLowerStep()
        {
            // AlwaysRoundUp takes 10.21 to 10.25 (+0.04), and AlwaysRoundDown takes 10.24 to 10.20
            // (-0.04). 10.025 lies exactly between 10.00 and 10.05, so the midpoint rules split
            // it. 10.075 lies between 10.05 and 10.10, and RoundMidpointDown takes the lower step,
            // 10.05.
            CashRoundingResult up = CashRoundingHelper.Calculate(10.21m, new CashRoundingRule { Denomination = 0.05m, RoundingRule = "AlwaysRoundUp" });
            CashRoundingResult down = CashRoundingHelper.Calculate(10.24m, new CashRoundingRule { Denomination = 0.05m, RoundingRule = "AlwaysRoundDown" });
            CashRoundingResult midpointUp = CashRoundingHelper.Calculate(10.025m, Nickel);
            CashRoundingResult midpointDown = CashRoundingHelper.Calculate(10.025m, new CashRoundingRule { Denomination = 0.05m, RoundingRule = "RoundMidpointDown" });
            CashRoundingResult midpointDownFromAnEvenStep = CashRoundingHelper.Calculate(10.075m, new CashRoundingRule { Denomination = 0.05m, RoundingRule = "RoundMidpointDown" });

            Assert.Equal(10.25m, up.RoundedTotal);
            Assert.Equal(0.04m, up.Adjustment);
            Assert.Equal(10.20m, down.RoundedTotal);
            Assert.Equal(-0.04m, down.Adjustment);
            Assert.Equal(10.05m, midpointUp.RoundedTotal);
            Assert.Equal(10.00m, midpointDown.RoundedTotal);
            Assert.Equal(10.05m, midpointDownFromAnEvenStep.RoundedTotal);
        }

        [Fact]
        public void NoRuleAZeroDenominationOrAnUnknownRuleLeaveTheCashTotalAloneAndRecordNothing()
        {
            // An unknown rule still returns a result, with the total unchanged and a zero
            // adjustment. A null rule or a zero denomination returns null. No detail is built for
            // either case.
            CashRoundingResult unknown = CashRoundingHelper.Calculate(10.23m, new CashRoundingRule { Denomination = 0.05m, RoundingRule = "Bankers" });

            Assert.Null(CashRoundingHelper.Calculate(10.23m, null));
            Assert.Null(CashRoundingHelper.Calculate(10.23m, new CashRoundingRule { Denomination = 0m, RoundingRule = "AlwaysRoundUp" }));
            Assert.Equal(10.23m, unknown.RoundedTotal);
            Assert.Equal(0m, unknown.Adjustment);
            Assert.Null(CashRoundingHelper.BuildCashRoundingDetail(unknown));
            Assert.Null(CashRoundingHelper.BuildCashRoundingDetail(null));
        }

        [Fact]
        public void ThePayWindowOffersTheCardModesOfTheConfiguredProcessorAndFeeFreeModesOnlyWhenCreditAndDebitDiffer()
        {
            // The fee flags are strings "true" and "false". The fee-free modes appear only when
            // credit and debit are charged differently.
            var sameFee = new AppSettingsInfo { ChargeConvenienceFee = "true", ChargeConvenienceFeeOnDebitCard = "true" };
            var splitFee = new AppSettingsInfo { ChargeConvenienceFee = "true", ChargeConvenienceFeeOnDebitCard = "false" };
            var cardConnectAccount = new CardConnectAccount { ClubId = 7 };
            var firstPayAccount = new FirstPayAccount { ClubId = 7 };
            var cardConnectCourse = new Record { CardConnectAccounts = new List<CardConnectAccount> { cardConnectAccount } };
            var cloverCourse = new Record { FirstPayAccounts = new List<FirstPayAccount> { firstPayAccount } };

            List<PaymentDialogResult> cardConnect = CommonFunctions.ConfiguredPaymentModes(cardConnectCourse, sameFee, null, cardConnectAccount, null);
            List<PaymentDialogResult> clover = CommonFunctions.ConfiguredPaymentModes(cloverCourse, splitFee, new CloverConnectAccount { ClubId = 7, UseSwipe = true }, null, firstPayAccount);
            List<PaymentDialogResult> none = CommonFunctions.ConfiguredPaymentModes(new Record(), sameFee, null, null, null);

            Assert.Contains(PaymentDialogResult.Cash, cardConnect);
            Assert.Contains(PaymentDialogResult.CardConnect, cardConnect);
            Assert.Contains(PaymentDialogResult.CardConnectManual, cardConnect);
            Assert.DoesNotContain(PaymentDialogResult.CardConnectWithoutConvenienceFee, cardConnect);
            Assert.DoesNotContain(PaymentDialogResult.FirstPay, cardConnect);
            Assert.Contains(PaymentDialogResult.CloverConnect, clover);
            Assert.Contains(PaymentDialogResult.CloverConnectWithoutConvenienceFee, clover);
            Assert.Contains(PaymentDialogResult.FirstPayManual, clover);
            Assert.DoesNotContain(PaymentDialogResult.FirstPay, clover);
            Assert.DoesNotContain(PaymentDialogResult.CardConnect, clover);
            // With no processor accounts only these six modes remain. Join also pins their order.
            Assert.Equal("Cash,Checks,CreditVoucher,MembershipId,CustomerWallet,Split", string.Join(",", none));
        }

        [Fact]
        public void CardPaymentIsAskedOfTheGatewayByOrderIdWithTheMerchantsCredentialsAndAnApprovalIsASuccess()
        {
            string approved = "{\"respstat\":\"A\",\"resptext\":\"Approval\",\"retref\":\"343005123105\",\"authcode\":\"PPS568\",\"amount\":\"20.00\"}";
            using (var api = new LocalApi(approved))
            {
                CardConnectResponsecustom result = new CardConnectDataAccess().InquireByOrderid(Merchant(), "ORD-17");

                Assert.Equal("GET", api.Method);
                // The order id comes first in the path, then the account's merchant id.
                Assert.Equal("/cardconnect/rest/inquireByOrderid/ORD-17/496160873888", api.Path);
                // HTTP Basic auth is the Base64 of "user:password" in ASCII.
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("till:secret")), api.Headers["Authorization"]);
                Assert.True(result.IsSuccess);
                Assert.Equal("Approval", result.Message);
                Assert.Equal("343005123105", result.paymentResponse.retref);
                Assert.Equal("PPS568", result.paymentResponse.authcode);
            }
        }

        [Fact]
        public void ADeclinedCardOrAGatewayServerErrorIsNoSuccessAndCarriesTheReason()
        {
            CardConnectResponsecustom declined;
            CardConnectResponsecustom failed;
            using (new LocalApi("{\"respstat\":\"C\",\"resptext\":\"Insufficient funds\",\"retref\":\"343005123106\"}"))
                declined = new CardConnectDataAccess().InquireByOrderid(Merchant(), "ORD-18");
            // On a non-JSON 500 reply, the raw body becomes both the error message and Message,
            // and no payment response is set.
            using (new LocalApi("gateway unavailable", HttpStatusCode.InternalServerError))
                failed = new CardConnectDataAccess().InquireByOrderid(Merchant(), "ORD-19");

            Assert.False(declined.IsSuccess);
            Assert.Equal("Insufficient funds", declined.Message);
            Assert.False(failed.IsSuccess);
            Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
            Assert.Null(failed.paymentResponse);
            Assert.Equal("gateway unavailable", failed.errorResponse.errorMessage);
            Assert.Equal("gateway unavailable", failed.Message);
        }

        [Fact]
        public void ACardTheGatewayFailsToStoreWithAServerErrorComesBackAsAnError()
        {
            // The reply body holds no errors, yet the returned error must list some. The success
            // callback passes null, so a null result would mean the call was treated as stored.
            using (var api = new LocalApi("{}", HttpStatusCode.InternalServerError))
            {
                SpreedlyErrorResponse error = LocalApi.Call<SpreedlyErrorResponse>(done =>
                    new SpreedlyDataAccess().CreatePaymentMethod(new SpreedlyCreditRequestBody(), method => done(null), done));

                Assert.Equal("/SpreedlyPaymentMethod", api.Path);
                Assert.NotNull(error);
                Assert.NotEmpty(error.errors);
            }
        }

        [Fact]
        public void ACardVoidWithoutAMerchantIdUsesTheAccountsMerchant()
        {
            using (var api = new LocalApi("{\"respstat\":\"A\",\"resptext\":\"Approval\",\"retref\":\"343005123105\"}"))
            {
                // A null merchant id falls back to the account's MerchantId in the void body.
                CardConnectResponsecustom result = new CardConnectDataAccess().VoidPayment(Merchant(), "343005123105", null);

                JObject body = JObject.Parse(api.Body);
                Assert.Equal("PUT", api.Method);
                Assert.Equal("/cardconnect/rest/void", api.Path);
                Assert.Equal("496160873888", (string)body["merchid"]);
                Assert.Equal("343005123105", (string)body["retref"]);
                Assert.True(result.IsSuccess);
            }
        }

        [Fact]
        public void TheCardholderNameIsReadFromASwipedTrackOrElseFromTheChipsNameTag()
        {
            var handler = new CardConnectPaymentHandler();

            // A track-1 string gives the name between the carets. Runs of spaces collapse to one
            // and trailing spaces are trimmed. Other input is read as chip tag data, and null
            // gives an empty name.
            Assert.Equal("DOE JOHN", handler.GetCardHolderNameFromTrack("%B4111111111111111^DOE   JOHN  ^2512101?"));
            Assert.Equal("DOE/JOHN", handler.GetCardHolderNameFromTrack("9F1A0208405F2008444F452F4A4F484E"));
            Assert.Equal(string.Empty, handler.GetCardHolderNameFromTrack(null));
        }

        [Fact]
        public void TheCardBrandIsNamedFromTheProcessorsCodeAndAnUnknownCodeIsDroppedByCardConnectButKeptByClover()
        {
            // CardConnect maps its short codes and drops unknown ones to empty. Clover maps "MC"
            // and passes unknown codes through unchanged.
            Assert.Equal("MasterCard", CardConnectPaymentHandler.GetCardBrand("M"));
            Assert.Equal(string.Empty, CardConnectPaymentHandler.GetCardBrand("VISA"));
            Assert.Equal("MasterCard", CloverConnectPaymentHandler.GetCardBrand("MC"));
            Assert.Equal("VISA", CloverConnectPaymentHandler.GetCardBrand("VISA"));
        }

        [Fact]
        public void TheCloverReadersVoucherNumberIsReadFromBothTracksOrFromTrackTwoAlone()
        {
            // With both tracks present or only the ';' track, the digits before '=' come out the
            // same.
            Assert.Equal("6035001234", CloverConnectPaymentHandler.GetVoucherNumber("%B6035001234^GIFT^4912?;6035001234=4912?"));
            Assert.Equal("6035001234", CloverConnectPaymentHandler.GetVoucherNumber(";6035001234=4912?"));
        }

        [Fact]
        public void AnApprovalOnTheIPP320TerminalEndsTheCardSaleWithTheGatewaysReferences()
        {
            // On the IPP320 an approval closes the socket at once.
            var answers = Terminal(FirstPayTerminalType.TerminaliPP320, TerminalApproval);

            FirstPayResponseDetails approved = Assert.Single(answers).Item1;
            Assert.True(answers[0].Item2);
            Assert.Equal(CommonConstants.PaymentMethodStatus.Success, approved.PaymentStatus);
            Assert.Equal("Transaction Approved", approved.ResponseMessage);
            Assert.True(string.IsNullOrEmpty(approved.DisplayOnlyMessage));
            Assert.Equal("STIN-55", approved.FirstPaySTIN);
            Assert.Equal("OK1234", approved.FirstPayApprovalCode);
            Assert.Equal("REF-9", approved.FirstPayReferenceNumber);
            Assert.Equal("VISA", approved.CardType);
            Assert.Equal(CommonConstants.PaymentMethod.FirstPayPayment, approved.PaymentType);
        }

        [Fact]
        public void OnTheISC250AnApprovalOnlyShowsUntilTheSignatureArrivesWhichCompletesTheSale()
        {
            // After the approval, the sale is left open until a signature arrives. The second
            // signature message comes after the close and yields no answer, so two answers result
            // from three messages.
            var answers = Terminal(FirstPayTerminalType.TerminaliSC250, TerminalApproval,
                "{\"Response\":\"SignaturePoints\",\"sigpoints\":\"1,2;3,4\"}",
                "{\"Response\":\"SignaturePoints\",\"sigpoints\":\"5,6\"}");

            Assert.Equal(2, answers.Count);
            Assert.False(answers[0].Item2);
            Assert.Equal("Transaction Approved - Waiting on Signature...", answers[0].Item1.DisplayOnlyMessage);
            Assert.True(answers[1].Item2);
            Assert.Equal("Transaction Approved - Signature Captured", answers[1].Item1.ResponseMessage);
            // Only the first signature's points are kept. The gateway reference from the approval
            // is carried into the completing answer.
            Assert.Equal("1,2;3,4", answers[1].Item1.SignaturePoints);
            Assert.Equal("REF-9", answers[1].Item1.FirstPayReferenceNumber);
            Assert.Equal(string.Empty, answers[1].Item1.DisplayOnlyMessage);
        }

        [Fact]
        public void ADeclinedOrFailedTerminalAnswerFailsTheSaleAndClosesTheSocketWithTheReason()
        {
            // Status "0" reads as a decline. Status "2" reads as a cancel, and its message is
            // AuthResponseText and ErrorText joined by a colon: "DECLINE:CVV".
            var answers = Terminal(FirstPayTerminalType.TerminaliPP320,
                "{\"Response\":\"AuthorizationResponse\",\"Status\":\"0\"}",
                "{\"Response\":\"AuthorizationResponse\",\"Status\":\"2\",\"AuthResponseText\":\"DECLINE\",\"ErrorText\":\"CVV\"}");

            FirstPayResponseDetails declined = answers[0].Item1;
            FirstPayResponseDetails failed = answers[1].Item1;
            Assert.True(answers[0].Item2);
            Assert.Equal(CommonConstants.PaymentMethodStatus.Failed, declined.PaymentStatus);
            Assert.Equal("Declined", declined.FirstPayApprovalCode);
            Assert.Equal("Transaction Declined", declined.ResponseMessage);
            Assert.True(answers[1].Item2);
            Assert.Equal(CommonConstants.PaymentMethodStatus.Failed, failed.PaymentStatus);
            Assert.Equal("Cancel", failed.FirstPayApprovalCode);
            Assert.Equal("DECLINE:CVV", failed.ResponseMessage);
        }

        [Fact]
        public void ACardPulledBeforeApprovalCancelsAndAnUnreadableTerminalMessageClosesWithAnInternalError()
        {
            // An AuthorizationResponse with no Status cannot be read. It closes the socket with
            // the internal-error text rather than a result.
            var answers = Terminal(FirstPayTerminalType.TerminaliPP320,
                "{\"Response\":\"TransactionComplete\",\"Message\":\"Chip Card Removed\"}",
                "{\"Response\":\"AuthorizationResponse\"}");

            Assert.True(answers[0].Item2);
            Assert.Equal("Chip Card Removed - Transaction Cancelled", answers[0].Item1.ResponseMessage);
            Assert.True(answers[1].Item2);
            Assert.Equal("An internal error has occurred - Please cancel and try again", answers[1].Item1.DisplayOnlyMessage);
        }

        [Fact]
        public void ARefundOfSeveralPaymentsIsSentInOneRequestAndItsRefundedOrderReadBack()
        {
            RestConfig.APIUserTokenValue = "user-token";
            var refund = new
            {
                orderId = 501L,
                userId = "12",
                refundType = "Multiple",
                refundAmount = 15.50m,
                multiPayArray = new[] { new { RefundType = "cash", Amount = 5.50m }, new { RefundType = "credit_card", Amount = 10m } }
            };
            // The refunded order comes back as a new order with a negative GrandTotal.
            string answer = "{\"Status\":1,\"Message\":\"Refund successful\",\"Record\":{\"RefundedOrder\":{\"ID\":502,\"GrandTotal\":-15.5}}}";
            using (var api = new LocalApi(answer))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.MultiRefundPayment(refund, done));
                RefundOrderResponseBody result = JsonConvert.DeserializeObject<RefundOrderResponseBody>(response.Content);

                JObject body = JObject.Parse(api.Body);
                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.MultiRefundPayment, api.Path);
                Assert.Equal("user-token", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal(501, (long)body["orderId"]);
                Assert.Equal("Multiple", (string)body["refundType"]);
                Assert.Equal(15.50m, (decimal)body["refundAmount"]);
                Assert.Equal("credit_card", (string)body["multiPayArray"][1]["RefundType"]);
                Assert.Equal(1, result.Status);
                Assert.Equal(502, result.Record.RefundedOrder.ID);
                Assert.Equal(-15.5m, result.Record.RefundedOrder.GrandTotal);
            }
        }

        [Fact]
        public void TheRoomPaymentLooksTheRoomUpByNumberForTheClubAndReadsTheGuestsFoliosFromTheAnswer()
        {
            string answer = "{\"Status\":1,\"Record\":{\"totalRecordCount\":1,\"result\":[{\"lastName\":\"Doe\",\"roomNumber\":\"214\",\"references\":{\"ReservationID\":55,\"RoomFolio\":66,\"IncidentalsFolio\":77}}]}}";
            using (var api = new LocalApi(answer))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.Search("214", string.Empty, 7, 1, 50, done));
                TswRoomResponseData data = JsonConvert.DeserializeObject<TswRoomResponseData>(response.Content);
                // Record is left as raw JSON and read a second time as TswRoomResponse.
                TswRoomResponse rooms = JsonConvert.DeserializeObject<TswRoomResponse>(data.Record.ToString());

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.Search, api.Path);
                Assert.Equal("214", api.Query["searchRoomNO"]);
                Assert.Equal("7", api.Query["clubId"]);
                Assert.Equal("50", api.Query["pageSize"]);
                Assert.Equal(1, data.Status);
                Assert.Equal("Doe", rooms.result[0].lastName);
                Assert.Equal(66, rooms.result[0].references.RoomFolio);
                Assert.Equal(77, rooms.result[0].references.IncidentalsFolio);
            }
        }

        [Fact]
        public void AVoucherIsCheckedAgainstTheChargeAndOneThatFallsShortComesBackUnavailableWithItsBalance()
        {
            // Status is 1 even though the voucher falls short. The answer is carried in
            // Record.Availabilty, spelled as in the model.
            string answer = "{\"Status\":1,\"Message\":\"Voucher balance insufficient\",\"Record\":{\"Availabilty\":false,\"VoucherBalance\":5.00}}";
            using (var api = new LocalApi(answer))
            {
                // This call returns a Task instead of taking a callback, so .Result blocks for it.
                IRestResponse response = POSDataAccess.ValidateCreditVoucher(new { VoucherId = 88L, AmountToCharge = 20m }).Result;
                CreditVoucherAvailabilityResponse result = JsonConvert.DeserializeObject<CreditVoucherAvailabilityResponse>(response.Content);

                JObject body = JObject.Parse(api.Body);
                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.ValidateCreditVoucher, api.Path);
                Assert.Equal("test-api-key", api.Headers[RestConfig.ApiKey]);
                Assert.Equal(88, (long)body["VoucherId"]);
                Assert.Equal(20m, (decimal)body["AmountToCharge"]);
                Assert.False(result.Record.Availabilty);
                Assert.Equal(5.00m, result.Record.VoucherBalance);
            }
        }
    }
}

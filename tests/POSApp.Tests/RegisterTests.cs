/*
 * Checks register behaviour in two ways. The network tests open a LocalApi with a fixed answer and
 * an optional status code, then make one app call. They then check the request LocalApi recorded
 * (method, path, query, headers, body) and what the app made of the answer. The other tests work
 * only on model objects: discount text, payment identifiers on receipts, the signature-and-tip
 * decision, price bands and a customer's price.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using RestSharp;
using Xunit;

namespace POSApp.Tests
{
    /// <summary>
    /// Shares the POS API collection with the other test classes, and xUnit never runs tests of one
    /// collection in parallel. This matters because each test writes static values such as
    /// RestConfig.APIUserTokenValue that the requests read.
    /// </summary>
    [Collection("POS API")]
    public class RegisterTests
    {
        /// <summary>
        /// Builds one payment line. JObject.FromObject turns the anonymous object into the Payment
        /// JObject, so its property names (JsonResponse, CardType, retref) become the keys the
        /// payment methods read. Without a fourth argument the line is a sale.
        /// </summary>
        private static PaymentMethods2 Payment(string type, decimal amount, object payment, string transactionType = "sale")
        {
            return new PaymentMethods2 { Type = type, Amount = amount, TransactionType = transactionType, Payment = JObject.FromObject(payment) };
        }

        [Fact]
        public void AnOrderIsPlacedWithItsCustomerAndPaymentAndTheServersRecordIsReadBack()
        {
            RestConfig.APIUserTokenValue = "user-token";
            var order = new CreateOrderRequestBody
            {
                TabName = "Bar 4",
                CustomerId = 42,
                IsCompleted = true,
                PaymentType = "cash",
                GrandTotal = 21.40m,
                CashReceived = 25m,
                TerminalId = 3,
                ItemsOrdered = new List<OrderDetailMenuItem>
                {
                    new OrderDetailMenuItem { ID = 0, Title = "Burger", ItemType = "GF_OrderDetails", MenuItem = new MenuComboItem { ID = 88, Price = 9.50m }, Quantity = 2, UnitPrice = 9.50, Amount = 19m, TaxAmount = 1.90m }
                }
            };
            string answer = "{\"Status\":1,\"Message\":\"Order placed\",\"Record\":{\"ID\":9001,\"CustomerId\":42,\"IsCompleted\":true,\"GrandTotal\":21.40}}";
            using (var api = new LocalApi(answer))
            {
                // LocalApi.Call hands a callback to SubmitPosOrderAPI1 and returns the response
                // passed to it, so the asserts below see a finished request.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => DataAccess.SubmitPosOrderAPI1(order, done));
                CreateOrderResponseBody saved = JsonConvert.DeserializeObject<CreateOrderResponseBody>(response.Content);

                // api.Body is the JSON the app actually sent, so these asserts check the
                // serialised order rather than the object built above.
                JObject body = JObject.Parse(api.Body);
                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.CreatePOSOrder, api.Path);
                Assert.Equal("test-api-key", api.Headers[RestConfig.ApiKey]);
                Assert.Equal("user-token", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal("1.0.0", api.Headers[RestConfig.POSVersionKey]);
                Assert.True((bool)body["IsCompleted"]);
                Assert.Equal("Bar 4", (string)body["TabName"]);
                Assert.Equal(42, (long)body["CustomerId"]);
                Assert.Equal("cash", (string)body["PaymentType"]);
                Assert.Equal(21.40m, (decimal)body["GrandTotal"]);
                Assert.Equal(3, (int)body["TerminalId"]);
                // Single() fails the test unless exactly one order line was sent, and it yields
                // that line for the field checks.
                JToken line = body["ItemsOrdered"].Single();
                Assert.Equal("Burger", (string)line["Title"]);
                Assert.Equal("GF_OrderDetails", (string)line["ItemType"]);
                Assert.Equal(88, (long)line["MenuItem"]["ID"]);
                Assert.Equal(2, (int)line["Quantity"]);
                Assert.Equal(19m, (decimal)line["Amount"]);
                Assert.Equal(1.90m, (decimal)line["TaxAmount"]);
                Assert.Equal(1, saved.Status);
                Assert.Equal(9001, saved.Record.ID);
                Assert.True(saved.Record.IsCompleted);
            }
        }

        [Fact]
        public void ALineSoldBelowItsListPriceShowsItsDiscountAsAWholeAndAnExactPercentageAndALineWithoutListPriceShowsNone()
        {
            var discount = new DiscountPercentage();

            // The percentage is the third argument over the first: 4.80 / 24.00 = 0.20, which
            // gives the single text 20%.
            Assert.Equal(new[] { "20%" }, discount.GetDiscountPercentage("24.00", null, "4.80"));
            // 0.50 / 3.00 = 16.666...%, which is not whole, so two texts come back: 17% rounded to
            // a whole number and 16.67% to two decimals.
            Assert.Equal(new[] { "17%", "16.67%" }, discount.GetDiscountPercentage("3.00", null, "0.50"));
            // Zero amounts give the single text 0%.
            Assert.Equal(new[] { "0%" }, discount.GetDiscountPercentage("0", null, "0"));
            // A percentage passed as the second argument is returned as it stands, even though
            // 4.80 / 24.00 would give 20%.
            Assert.Equal(new[] { "15%" }, discount.GetDiscountPercentage("24.00", "15%", "4.80"));
        }

        [Fact]
        public void ReceiptDataIsTheOrderAsTheServerHasItNow()
        {
            string answer = "{\"Status\":1,\"Record\":{\"Order\":{\"ID\":77,\"GrandTotal\":21.40,\"PaymentMethods2\":[{\"Type\":\"cash\",\"Amount\":21.40}]}}}";
            using (var api = new LocalApi(answer))
            {
                // Get sends the order id as the id query value on a GET and returns the Order
                // found inside Record.
                OrderDetail order = POSOrder.Get(77);

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.GetOrderDetails2, api.Path);
                Assert.Equal("77", api.Query["id"]);
                Assert.Equal(77, order.ID);
                Assert.Equal(21.40m, order.GrandTotal);
                Assert.Equal("cash", order.PaymentMethods2[0].Type);
            }
        }

        [Fact]
        public void NoReceiptDataComesFromAServerErrorOrAnAnswerWithoutTheOrder()
        {
            // A 500 status makes Get return null, whatever the body says.
            using (new LocalApi("{\"Message\":\"An error has occurred.\"}", HttpStatusCode.InternalServerError))
            {
                Assert.Null(POSOrder.Get(77));
            }
            // A 200 answer with Status 0 and an empty Record also makes Get return null.
            using (new LocalApi("{\"Status\":0,\"Message\":\"Order not found\",\"Record\":{}}"))
            {
                Assert.Null(POSOrder.Get(78));
            }
        }

        [Fact]
        public void TheReceiptShowsACardPaymentByItsMaskedAccountAResaleByItsRetrefAnACHPaymentByNoneAndAPaymentLackingWhatItsTypeNeedsByNothing()
        {
            string stored = "{\"account\":\"4111111111111111\",\"retref\":\"343005123105\"}";
            PaymentMethods2 card = Payment("cardconnect", 20m, new { JsonResponse = stored, CardType = "VISA" });
            PaymentMethods2 resale = Payment("cardconnect", 20m, new { JsonResponse = stored, CardType = "VISA", retref = "343005999999" }, "resale");
            PaymentMethods2 ach = Payment("cardconnect", 20m, new { JsonResponse = stored, CardType = "ACH" });
            PaymentMethods2 noStin = Payment("firstpay", 20m, new { ReferenceNumber = "REF-9" });

            // Every digit of the stored account except the last four is masked.
            Assert.Equal("************1111", card.GetPaymentIdentifire());
            // The resale takes the retref set on the payment itself, 343005999999, not the one
            // inside the stored JsonResponse.
            Assert.Equal("343005999999", resale.GetPaymentIdentifire());
            // An ACH card type gives null, while a payment lacking the data its type needs gives
            // an empty string, so the two cases stay apart.
            Assert.Null(ach.GetPaymentIdentifire());
            Assert.Equal(string.Empty, noStin.GetPaymentIdentifire());
        }

        [Fact]
        public void AfterASaleOnlyAnUnsignedCardPaymentOfSomeAmountCallsForTheSignatureAndTipScreenAndACloverPreAuthorisationTakesNoTip()
        {
            var placed = new CreateOrderRequestBody();
            PaymentMethods2 cash = Payment("cash", 10m, new { });
            PaymentMethods2 card = Payment("cardconnect", 20m, new { });
            PaymentMethods2 signed = Payment("cardconnect", 20m, new { });
            signed.PaymentSignature = new PaymentSignature();
            PaymentMethods2 zero = Payment("cardconnect", 0m, new { });

            // Cash alone needs no signature or tip screen.
            Assert.False(placed.HasAnyUnsignedSignatureApplicablePaymentsOrUnTippedTipApplicablePayments(new[] { cash }));
            // One unsigned card payment with an amount is enough to make the whole set need the
            // screen.
            Assert.True(placed.HasAnyUnsignedSignatureApplicablePaymentsOrUnTippedTipApplicablePayments(new[] { cash, card }));
            // A card payment that already holds a PaymentSignature and a card payment of zero
            // amount are both left out.
            Assert.False(placed.HasAnyUnsignedSignatureApplicablePaymentsOrUnTippedTipApplicablePayments(new[] { signed, zero }));

            // A Clover payment whose stored card transaction type is AUTH, that is, a
            // pre-authorisation.
            PaymentMethods2 preAuth = Payment("cloverconnect", 20m, new { JsonResponse = "{\"payment\":{\"cardTransaction\":{\"type\":\"AUTH\",\"last4\":\"1111\"}}}" });

            // Such a payment still needs a signature but takes no tip.
            Assert.True(preAuth.IsSignatureApplicable());
            Assert.False(preAuth.IsTipApplicable());
        }

        [Fact]
        public void AGolferInTheGroupCheckInTakesOnePriceBandAtATime()
        {
            var golfer = new MultiBookingPlayers { IsFirstPriceBandChecked = true };
            // Checking another band clears the first, so at most one band is checked at a time.
            golfer.IsThirdPriceBandChecked = true;
            Assert.False(golfer.IsFirstPriceBandChecked);
            Assert.True(golfer.IsThirdPriceBandChecked);
            // Unchecking the current band does not bring back the earlier one, so no band is left
            // checked.
            golfer.IsThirdPriceBandChecked = false;
            Assert.False(golfer.IsFirstPriceBandChecked || golfer.IsSecondPriceBandChecked || golfer.IsThirdPriceBandChecked || golfer.IsFourthPriceBandChecked);
        }

        [Fact]
        public void ACustomersPriceForAnItemWithoutPricingRulesIsTheItemsAmount()
        {
            var item = new POSApp.Models.MenuItem { Amount = 9.50m, InventoryType = "INVENTORY" };

            // With an empty pricing schedule list, the customer's price is the item's own Amount,
            // 9.50.
            Assert.Equal(9.50m, item.GetCurrentAmountForCustomer(new List<MultipleInventoryPricingSchedule>()));
        }
    }
}

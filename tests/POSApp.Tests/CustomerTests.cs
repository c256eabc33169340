/*
 * Checks the POS client's REST calls against LocalApi, which answers each request with the JSON or
 * text it is given and records the method, path, body, query and headers that arrived. Most tests
 * set the static RestConfig.APIUserTokenValue and run a data-access call through LocalApi.Call,
 * which hands the call a completion callback and returns the response that callback receives. Each
 * test then asserts the outgoing request and how the canned answer deserializes into the response
 * models. One test builds the address popup view model directly and checks its validation without
 * sending any request.
 */
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.POSTS;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.DataAccessHelper;
using POSApp.Models;
using RestSharp;
using POSApp.ViewModels;
using POSApp.ViewModels.CRM;
using Xunit;

namespace POSApp.Tests
{
    /// <summary>
    /// xUnit does not run tests of one collection in parallel, which matters here because most
    /// tests write the static RestConfig.APIUserTokenValue and then assert it in the request
    /// headers.
    /// </summary>
    [Collection("POS API")]
    public class CustomerTests
    {
        [Fact]
        public void SavingACustomerPostsTheGeneralTabAndReadsBackTheSavedProfile()
        {
            RestConfig.APIUserTokenValue = "tok-c";
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Customer saved\",\"Record\":{\"ID\":41,\"FirstName\":\"Pat\",\"LastName\":\"Lee\",\"IsMale\":false}}"))
            {
                // The anonymous object becomes the JSON body, so its property names, such as Id
                // and ClubId, are the keys asserted below, and the long values read back as 41 and
                // 7.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.UpdateCustomer(
                    new { Id = 41L, ClubId = 7L, FirstName = "Pat", LastName = "Lee", Email = "pat@club.example", Gender = "F", MobileNo = "5550100" }, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.UpdateCustomer, api.Path);
                JObject body = JObject.Parse(api.Body);
                Assert.Equal(41, (long)body["Id"]);
                Assert.Equal(7, (long)body["ClubId"]);
                Assert.Equal("Lee", (string)body["LastName"]);
                Assert.Equal("pat@club.example", (string)body["Email"]);
                Assert.Equal("F", (string)body["Gender"]);
                // The API key and POS version headers are expected alongside the token set above,
                // and none of them is set in this test.
                Assert.Equal("test-api-key", api.Headers[RestConfig.ApiKey]);
                Assert.Equal("tok-c", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal("1.0.0", api.Headers[RestConfig.POSVersionKey]);
                // Content is the raw text LocalApi answered with, so this checks that the model
                // maps ID 41 and IsMale false from the Record object.
                CustomerGeneralTabResponseBody saved = JsonConvert.DeserializeObject<CustomerGeneralTabResponseBody>(response.Content);
                Assert.Equal(1, saved.Status);
                Assert.Equal("Customer saved", saved.Message);
                Assert.Equal(41, saved.Record.ID);
                Assert.False(saved.Record.IsMale);
            }
        }

        [Fact]
        public void MemberBillingAsksForTheClubsMembersUpToADateAndReadsWhatEachIsBilled()
        {
            RestConfig.APIUserTokenValue = "tok-c";
            using (var api = new LocalApi("{\"Status\":1,\"Record\":[{\"MemberName\":\"Pat Lee\",\"MembershipID\":\"M-12\",\"BalancePriorToBilling\":20.5,\"NewBillingsGrandTotal\":150,\"NewTotalBalance\":170.5}]}"))
            {
                // The arguments arrive as query parameters: 7 becomes clubId "7", the date string
                // passes unchanged as toDate, and "A" becomes status.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.GetMemberTypeBilling(7, "2026-12-31", "A", done));

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.GetMemberTypeBilling, api.Path);
                Assert.Equal("7", api.Query["clubId"]);
                Assert.Equal("2026-12-31", api.Query["toDate"]);
                Assert.Equal("A", api.Query["status"]);
                Assert.Equal("tok-c", api.Headers[RestConfig.APIUserTokenKey]);
                MembershiprReportRecordResponse billing = JsonConvert.DeserializeObject<MembershiprReportRecordResponse>(response.Content);
                Assert.Equal(1, billing.Status);
                MembershipReportRecord member = Assert.Single(billing.Record);
                Assert.Equal("M-12", member.MembershipID);
                // JSON numbers read into decimal members without rounding: 150 gives 150m and
                // 170.5 gives 170.5m.
                Assert.Equal(150m, member.NewBillingsGrandTotal);
                Assert.Equal(170.5m, member.NewTotalBalance);
            }
        }

        [Fact]
        public void TheMemberChargeCheckAsksForTheMembershipAndAmountAndReadsOnlyAJsonAnswer()
        {
            RestConfig.APIUserTokenValue = "tok-c";
            var parameters = new Dictionary<string, object> { { "clubId", 7L }, { "membershipid", "M-12" }, { "amount", (decimal?)12.5m } };
            using (var api = new LocalApi("{\"Status\":1,\"Record\":{\"Availabilty\":true,\"VoucherBalance\":80.25}}"))
            {
                // This request is built from the dictionary with Utility.CreateGetRequest and sent
                // with Utility.SendRequest, not through a POSDataAccess method.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => Utility.SendRequest(Utility.CreateGetRequest(RestConfig.MembershipAbilityToChargeToMemberAccount, Method.GET, parameters), done));

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.MembershipAbilityToChargeToMemberAccount, api.Path);
                Assert.Equal("7", api.Query["clubId"]);
                Assert.Equal("M-12", api.Query["membershipid"]);
                // The amount is parsed back with the invariant culture, so "12.5" or "12.50" both
                // pass, while "12,5" would parse as 125 and fail.
                Assert.Equal(12.5m, decimal.Parse(api.Query["amount"], CultureInfo.InvariantCulture));
                Assert.Equal("tok-c", api.Headers[RestConfig.APIUserTokenKey]);
                // This call must also carry the POS client header.
                Assert.Equal("test-client", api.Headers[RestConfig.POSClientKey]);
                CreditVoucherAvailabilityResponse answer = DataAccessUtility<CreditVoucherAvailabilityResponse>.DesearlizeResponse(response);
                Assert.True(answer.Record.Availabilty);
                Assert.Equal(80.25m, answer.Record.VoucherBalance);
            }
            // A second LocalApi answers with plain text. DesearlizeResponse has to return null for
            // a body that is not JSON rather than throw, or the assert below would never run.
            using (new LocalApi("Service Unavailable"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => Utility.SendRequest(Utility.CreateGetRequest(RestConfig.MembershipAbilityToChargeToMemberAccount, Method.GET, parameters), done));

                Assert.Null(DataAccessUtility<CreditVoucherAvailabilityResponse>.DesearlizeResponse(response));
            }
        }

        [Fact]
        public void TheSalesHistoryAsksForOnePageOfTheCustomersOrdersAndReadsItsRowsAndPaging()
        {
            RestConfig.APIUserTokenValue = "tok-c";
            using (var api = new LocalApi("{\"Status\":1,\"Page\":2,\"TotalPages\":3,\"Record\":[{\"ID\":900,\"OrderId\":1900,\"GrandTotal\":42.5,\"Status\":\"A\",\"PaymentStatus\":\"Success\",\"User\":{\"FirstName\":\"Pat\"}}]}"))
            {
                // The serializer keeps the property names exactly as written, so the lower-case
                // pageSize and the capitalized Page both appear in the body under those keys.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.FindCustomerOrders(
                    new { CourseId = 3L, StartDate = "2026-12-07", EndDate = "2026-12-13", CustomerId = 41L, Page = 2, pageSize = 25 }, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.FindCustomerOrders, api.Path);
                JObject body = JObject.Parse(api.Body);
                Assert.Equal(41, (long)body["CustomerId"]);
                Assert.Equal("2026-12-07", (string)body["StartDate"]);
                Assert.Equal(2, (int)body["Page"]);
                Assert.Equal(25, (int)body["pageSize"]);
                Assert.Equal("tok-c", api.Headers[RestConfig.APIUserTokenKey]);
                CustomerOrderResponseBody orders = JsonConvert.DeserializeObject<CustomerOrderResponseBody>(response.Content);
                Assert.Equal(2, orders.Page);
                Assert.Equal(3, orders.TotalPages);
                // Assert.Single fails on zero rows or on more than one, and it returns the one row
                // for the checks that follow.
                CustomerOrder order = Assert.Single(orders.Record);
                Assert.Equal(1900, order.OrderId);
                // Paging sits at the top level of this answer, next to Record, unlike the posts
                // list below, where it is nested inside Record.
                Assert.Equal(42.5, order.GrandTotal);
                Assert.Equal("Pat", order.User.FirstName);
            }
        }

        // The profile window's view model holds WPF types and does not load under Mono, so the
        // receipt test below goes through the request and answer it uses.
        [Fact]
        public void TheReceiptReadsTheOrderWithItsItemsLinesAndTips()
        {
            RestConfig.APIUserTokenValue = "tok-c";
            using (var api = new LocalApi("{\"Status\":1,\"Record\":{\"Order\":{\"ID\":1900,\"Status\":\"A\",\"GrandTotal\":42.5,"
                + "\"ItemsOrdered\":[{\"ID\":5,\"Title\":\"Range balls\",\"Quantity\":2,\"Amount\":10}],"
                + "\"OrderLineItems\":[{\"Id\":6,\"Title\":\"Service\",\"Amount\":2.5}],\"OrderTips\":[{\"Id\":7,\"Amount\":5}]}}}"))
            {
                // Unlike the other calls, this one returns its response directly, with no
                // callback. "Order" and 1900 become a GET to GetOrderDetails2 with id=1900 in the
                // query.
                IRestResponse response = RestServices.GetOrderDetail("Order", 1900);

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.GetOrderDetails2, api.Path);
                Assert.Equal("1900", api.Query["id"]);
                Assert.Equal("tok-c", api.Headers[RestConfig.APIUserTokenKey]);
                OrderDetailResponseBody receipt = JsonConvert.DeserializeObject<OrderDetailResponseBody>(response.Content);
                Assert.Equal(1, receipt.Status);
                Assert.Equal(1900, receipt.Record.Order.ID);
                Assert.Equal(42.5m, receipt.Record.Order.GrandTotal);
                // The order's three collections each hold exactly one entry. Assert.Single checks
                // that count and returns the entry.
                Assert.Equal("Range balls", Assert.Single(receipt.Record.Order.ItemsOrdered).Title);
                Assert.Equal(2.5m, Assert.Single(receipt.Record.Order.OrderLineItems).Amount);
                Assert.Equal(5m, Assert.Single(receipt.Record.Order.OrderTips).Amount);
            }
        }

        [Fact]
        public void ABlankAddressBookEntryIsRejectedWhileTheCustomersAddressDefaultsToTheUnitedStatesAndPasses()
        {
            // The first two views use the two-argument constructor, with and without an address.
            // The third uses the overload with the customer id 41 and false.
            var blankBookEntry = new CustomerEditAddressPopupViewModel(null, true);
            var cityOnly = new CustomerEditAddressPopupViewModel(new Address { City = "Dayton" }, true);
            var customerAddress = new CustomerEditAddressPopupViewModel(null, 41L, false);

            // A view built with a null address fails validation, while an address holding only
            // City "Dayton" is enough to pass.
            Assert.False(blankBookEntry.IsValid());
            Assert.True(cityOnly.IsValid());
            // The customer-address view starts with Country set to "United States" and passes
            // validation with no other field filled.
            Assert.Equal("United States", customerAddress.AddressDetails.Country);
            Assert.True(customerAddress.IsValid());
        }

        [Fact]
        public void PunchCardsImportSendsTheFileForTheClubAndReadsStoredAndRejectedRows()
        {
            // The file is tab-separated text with a header row and one card row, sent as UTF-8
            // bytes.
            byte[] file = System.Text.Encoding.UTF8.GetBytes("Title\tPunchcardNumber\nTen rounds\tP-1\n");
            using (var api = new LocalApi("{\"Record\":{\"Success\":[{\"Id\":3,\"PunchcardNumber\":\"P-1\"}],\"Failure\":[{\"LineNumber\":\"3\",\"Error\":\"No type\"}]}}"))
            {
                // The token is passed as an argument here, not read from RestConfig, and the
                // header assert below shows the request uses that argument. The file travels as a
                // PUT body, with clubId 7 in the query.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.BulkImportPunchcard(7, "cards.tsv", "tok-i", "1.0.0", file, done));

                Assert.Equal("PUT", api.Method);
                Assert.Equal("/" + RestConfig.BulkImportPunchcard, api.Path);
                Assert.Equal("7", api.Query["clubId"]);
                Assert.Equal("tok-i", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Contains("Ten rounds\tP-1", api.Body);
                var result = JsonConvert.DeserializeObject<PunchcardBulkImportModel>(response.Content);
                // The answer has no Status field. Stored and rejected rows are read from
                // Record.Success and Record.Failure, and the rejected row's LineNumber is a JSON
                // string.
                Assert.Equal("P-1", Assert.Single(result.Record.Success).PunchcardNumber);
                Assert.Equal("No type", Assert.Single(result.Record.Failure).Error);
            }
        }

        [Fact]
        public void PunchCardsExportAsksForTheActiveCardsMatchingTheSearch()
        {
            RestConfig.APIUserTokenValue = "tok-c";
            using (var api = new LocalApi("{\"Status\":1,\"Record\":[{\"Id\":3,\"PunchcardNumber\":\"P-1\",\"CustomerName\":\"Pat Lee\",\"Total\":100}]}"))
            {
                // The bool false reaches the query as "False", the text .NET gives a bool, and 7
                // reaches it as clubId "7".
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.SearchPunchCardsExportTask("pat", false, 7, null, done));

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.GetPunchCardsExportdata, api.Path);
                Assert.Equal("pat", api.Query["searchText"]);
                Assert.Equal("7", api.Query["clubId"]);
                Assert.Equal("False", api.Query["isDeleted"]);
                PunchCard row = Assert.Single(JsonConvert.DeserializeObject<PunchCardListResponseBody>(response.Content).Record);
                Assert.Equal("Pat Lee", row.CustomerName);
                Assert.Equal(100m, row.Total);
            }
        }

        [Fact]
        public void ThePostsListAsksForOnePageOfTheClubsPostsAndReadsTheRowsAndPaging()
        {
            RestConfig.APIUserTokenValue = "tok-c";
            // Here TotalPages is nested inside Record beside Posts. PublishStsatus is matched by
            // that exact name in the JSON and the model.
            using (var api = new LocalApi("{\"Status\":1,\"Record\":{\"Page\":1,\"TotalPages\":2,\"Posts\":[{\"ID\":12,\"PostTitle\":\"Course open\",\"PublishStsatus\":\"Published\",\"IsPinned\":true}]}}"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.GetPostsListByClub(
                    new { clubId = 7L, searchtext = "open", sorting = "", order = "", itemsPerPage = 25, page = 1 }, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.GetPostsList, api.Path);
                JObject body = JObject.Parse(api.Body);
                Assert.Equal(7, (long)body["clubId"]);
                Assert.Equal("open", (string)body["searchtext"]);
                Assert.Equal(1, (int)body["page"]);
                Assert.Equal("tok-c", api.Headers[RestConfig.APIUserTokenKey]);
                PostsListResponse posts = JsonConvert.DeserializeObject<PostsListResponse>(response.Content);
                Assert.Equal(2, posts.Record.TotalPages);
                Post post = Assert.Single(posts.Record.Posts);
                Assert.Equal(12, post.ID);
                Assert.Equal("Published", post.PublishStsatus);
                Assert.True(post.IsPinned);
            }
        }

        [Fact]
        public void AddingAGroupToAPostPostsTheClubPostAndGroupAndReadsTheStatus()
        {
            RestConfig.APIUserTokenValue = "tok-c";
            // The answer carries Status 0 with a message, and the test checks that this status and
            // message are read back as they arrived.
            using (var api = new LocalApi("{\"Status\":0,\"Message\":\"Group already added\"}"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.AddPostGroup(
                    new { ClubID = 7L, BulletinId = 12L, GroupId = 5L }, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.SavePostGroup, api.Path);
                JObject body = JObject.Parse(api.Body);
                Assert.Equal(12, (long)body["BulletinId"]);
                Assert.Equal(5, (long)body["GroupId"]);
                Assert.Equal("tok-c", api.Headers[RestConfig.APIUserTokenKey]);
                AddGroupResponse answer = JsonConvert.DeserializeObject<AddGroupResponse>(response.Content);
                Assert.Equal(0, answer.Status);
                Assert.Equal("Group already added", answer.Message);
            }
        }

        [Fact]
        public void ACustomerAttachmentIsUploadedUnderItsWholeFileName()
        {
            using (var api = new LocalApi("{\"Status\":1}"))
            {
                // The file name contains '&', a space and '#'. Reading it back whole from the
                // query shows it is not cut at '#' or split at '&' on the way.
                LocalApi.Call<IRestResponse>(done => POSDataAccess.AddCustomerAttachment(7, 42, "GF_Customer", new byte[] { 1, 2, 3 }, ".pdf", "R&D plan #2.pdf", done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.CustomerAttachment, api.Path);
                Assert.Equal("42", api.Query["CustomerId"]);
                Assert.Equal(".pdf", api.Query["extension"]);
                Assert.Equal("R&D plan #2.pdf", api.Query["fileName"]);
            }
        }
    }
}

/*
 * Checks the report and accounting requests. Each test opens a LocalApi with a fixed answer, runs
 * one POSDataAccess, JournalEntry or GlobalClass call, and checks the method, path, query or JSON
 * body and headers that LocalApi recorded. It then reads the answer into the app's response types.
 * Callback-style calls go through LocalApi.Call. The JCM journal post and the sync calls return
 * tasks, which are waited on with Result or Wait.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.App_Code;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.ViewModels;
using RestSharp;
using Xunit;

namespace POSApp.Tests
{
    /// <summary>
    /// In the POS API collection, these tests, which set RestConfig.APIUserTokenValue, never run
    /// alongside the other classes' tests.
    /// </summary>
    [Collection("POS API")]
    public class ReportTests
    {
        [Fact]
        public void APlaysReportPostsItsCourseAndDatesAndReadsOneRowPerGolfer()
        {
            RestConfig.APIUserTokenValue = "tok-r";
            // The dates are sent as plain strings, and the body asserts below compare them as
            // strings.
            var request = new PlaysSummaryRequestBody { CourseId = 3, FromDate = "2026-12-07", ToDate = "2026-12-13", SearchTerm = "lee" };
            using (var api = new LocalApi("{\"Status\":1,\"Record\":{\"PlaysSummary\":[{\"CustomerId\":41,\"LastName\":\"Lee\",\"EighteenHoleRounds\":3,\"NineHoleRounds\":2,\"Rounds\":5,\"NoShows\":1}]}}"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.GetPlaysSummaryData(request, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.PlaysSummaryReportData, api.Path);
                JObject body = JObject.Parse(api.Body);
                Assert.Equal(3, (long)body["CourseId"]);
                Assert.Equal("2026-12-07", (string)body["FromDate"]);
                Assert.Equal("2026-12-13", (string)body["ToDate"]);
                Assert.Equal("lee", (string)body["SearchTerm"]);
                Assert.Equal("test-api-key", api.Headers[RestConfig.ApiKey]);
                Assert.Equal("tok-r", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal("1.0.0", api.Headers[RestConfig.POSVersionKey]);
                // Assert.Single fails unless the answer holds exactly one golfer row, and it
                // returns that row.
                PlaysSummary row = Assert.Single(JsonConvert.DeserializeObject<PlaysSummaryResponseBody>(response.Content).Record.PlaysSummary);
                Assert.Equal(41, row.CustomerId);
                Assert.Equal(5, row.Rounds);
                Assert.Equal(1, row.NoShows);
                // The answer has no EighteenHoleAverage, so it stays null; it is not worked out
                // from the round counts.
                Assert.Null(row.EighteenHoleAverage);
            }
        }

        [Fact]
        public void AnEmployeesTipOrdersArePostedForTheirClubDatesAndPageAndReadTheirTips()
        {
            RestConfig.APIUserTokenValue = "tok-r";
            // Asks for page 2, with 50 rows per page, of one employee's tip orders for a week.
            var request = new TipOrderRequestBody { ClubId = 7, AdminUserId = 15, StartDate = new System.DateTime(2026, 12, 7), EndDate = new System.DateTime(2026, 12, 13), PageSize = 50, Page = 2 };
            using (var api = new LocalApi("{\"Status\":1,\"TotalPages\":2,\"Record\":{\"Orders\":[{\"ID\":88,\"Tip\":4.5,\"GrandTotal\":30.0,\"EmployeeName\":\"Pat\"}]}}"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.GetTipOrderData(request, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.GetTipOrderData, api.Path);
                JObject body = JObject.Parse(api.Body);
                Assert.Equal(7, (long)body["ClubId"]);
                Assert.Equal(15, (long)body["AdminUserId"]);
                // The DateTime set on the request comes back unchanged when read from the JSON
                // body.
                Assert.Equal(new System.DateTime(2026, 12, 7), (System.DateTime)body["StartDate"]);
                Assert.Equal(2, (int)body["Page"]);
                Assert.Equal("tok-r", api.Headers[RestConfig.APIUserTokenKey]);
                TipOrderResponseBody result = JsonConvert.DeserializeObject<TipOrderResponseBody>(response.Content);
                Assert.Equal(2, result.TotalPages);
                TipOrders row = Assert.Single(result.Record.Orders);
                Assert.Equal(88, row.ID);
                Assert.Equal(4.5m, row.Tip);
                Assert.Equal("Pat", row.EmployeeName);
            }
        }

        [Fact]
        public void TheJournalEntrySetupListAsksForTheClubsTypeSearchAndPageAndReadsItsRows()
        {
            // DebitChartofAccountID is null in the answer, which checks that a row with only a
            // credit account can be read.
            using (var api = new LocalApi("{\"Status\":1,\"TotalPages\":3,\"Record\":{\"JournalEntryList\":[{\"ID\":12,\"EntityID\":4,\"EntityName\":\"Pro Shop\",\"EntityType\":\"SubDepartment\",\"DebitChartofAccountID\":null,\"CreditChartofAccountID\":301,\"CreditAccountName\":\"4000 Sales\",\"UseItemCost\":true}]}}"))
            {
                // The arguments are club id, entity type, search text, page size and page index,
                // in that order, as the query asserts below show.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => JournalEntry.GetJournalEnrty(7, "SubDepartment", "pro", 20, 2, done));

                Assert.Equal("GET", api.Method);
                // The path and, below, the ApiKey header name are compared as literals rather than
                // taken from RestConfig.
                Assert.Equal("/JournalEntry/GetJournalEntryList", api.Path);
                Assert.Equal("7", api.Query["clubId"]);
                Assert.Equal("SubDepartment", api.Query["type"]);
                Assert.Equal("pro", api.Query["searchterm"]);
                // The query keys keep their own casing (searchterm, pageindex, pageSize), and
                // these asserts fail if it changes.
                Assert.Equal("20", api.Query["pageSize"]);
                Assert.Equal("2", api.Query["pageindex"]);
                Assert.Equal("test-api-key", api.Headers["ApiKey"]);
                JournalEntry.JournalEntryBody list = JsonConvert.DeserializeObject<JournalEntry.JournalEntryBody>(response.Content);
                Assert.Equal(3, list.TotalPages);
                JournalEntry.JournalEntryList row = Assert.Single(list.Record.JournalEntryList);
                Assert.Equal(12, row.ID);
                Assert.Equal("SubDepartment", row.EntityType);
                Assert.Equal(301, row.CreditChartofAccountID);
                Assert.Null(row.DebitChartofAccountID);
                Assert.True(row.UseItemCost);
            }
        }

        [Fact]
        public void AJcmJournalIsPostedWithItsCompanyDateAndSignedLinesAndItsStatusIsRead()
        {
            // InsertJournalEntryJcm reads ApplicationData, whose WPF members do not load under
            // Mono; this posts the journal it builds (credit lines negative) as it hands it on.
            RestConfig.APIUserTokenValue = "tok-r";
            // The sales line of -25.0 and the cash line of 25.0 sum to zero.
            var journal = new JcmJournalEntry
            {
                CompanyCode = "CO1",
                DateOfRecord = "20261213",
                JournalCode = "GJ",
                UserId = "pat",
                AccountDistributions = new List<AccountDistribution>
                {
                    new AccountDistribution { TranslationCode = "4000", Description = "Sales", Reference = "88", Amount = -25.0 },
                    new AccountDistribution { TranslationCode = "1000", Description = "Cash", Reference = "88", Amount = 25.0 },
                },
            };
            using (var api = new LocalApi("{\"Status\":\"Posted\",\"StatusNote\":\"2 lines\"}"))
            {
                // Result blocks until the post finishes. On success the call gives the parsed
                // JournalEntrySyncResponse.
                JournalEntrySyncResponse reply = GlobalClass.SendRequestToJcmAccounting(journal).Result;

                Assert.Equal("Posted", reply.Status);
                Assert.Equal("2 lines", reply.StatusNote);
                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.SendRequestToJcmAccounting, api.Path);
                Assert.Equal("test-api-key", api.Headers[RestConfig.ApiKey]);
                Assert.Equal("tok-r", api.Headers[RestConfig.APIUserTokenKey]);
                JObject body = JObject.Parse(api.Body);
                Assert.Equal("CO1", (string)body["CompanyCode"]);
                Assert.Equal("20261213", (string)body["DateOfRecord"]);
                Assert.Equal("GJ", (string)body["JournalCode"]);
                JArray lines = (JArray)body["AccountDistributions"];
                Assert.Equal(2, lines.Count);
                // The negative sign of the first line must survive serialisation.
                Assert.Equal(-25.0, (double)lines[0]["Amount"]);
                Assert.Equal("Cash", (string)lines[1]["Description"]);
            }
        }

        [Fact]
        public void AnAccountingSyncStartsForTheClubsCompanyAndHandsBackTheBatchItIsPolledBy()
        {
            RestConfig.APIUserTokenValue = "tok-r";
            // Here Status is a boolean at the top level, while the sync's own Status is a string
            // inside Record.SyncResponse.
            using (var api = new LocalApi("{\"Status\":true,\"Record\":{\"SyncResponse\":{\"Status\":\"Queued\",\"SyncID\":\"B-77\"}}}"))
            {
                // The arguments are user id, club id and company code, sent as the userId, clubId
                // and companyCode query values.
                IRestResponse response = POSDataAccess.SyncSynergyChartAccounts("u-5", 7, "CO1").Result;

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.SyncSynergyChartAccounts, api.Path);
                Assert.Equal("7", api.Query["clubId"]);
                Assert.Equal("CO1", api.Query["companyCode"]);
                Assert.Equal("u-5", api.Query["userId"]);
                Assert.Equal("test-api-key", api.Headers[RestConfig.ApiKey]);
                Assert.Equal("tok-r", api.Headers[RestConfig.APIUserTokenKey]);
                // This call is also checked for the client header, which the other report requests
                // here are not asserted to send.
                Assert.Equal("test-client", api.Headers[RestConfig.POSClientKey]);
                SyncResponseBody started = JsonConvert.DeserializeObject<SyncResponseBody>(response.Content);
                // SyncID B-77 is the batch id that the next call polls with.
                Assert.Equal("B-77", started.Record.SyncResponse.SyncID);
                Assert.Equal("Queued", started.Record.SyncResponse.Status);

                // Wait blocks until the poll request is sent. LocalApi now holds this second
                // request, so the asserts below describe it and not the first.
                POSDataAccess.GetSynergySyncMessage(7, "B-77").Wait();

                Assert.Equal("/" + RestConfig.GetSynergySyncMessage, api.Path);
                Assert.Equal("B-77", api.Query["batchId"]);
                Assert.Equal("7", api.Query["clubId"]);
            }
        }

        [Fact]
        public void TheServiceChargeOrdersPopupPostsTheStaffAndDatesAndReadsOnePageOfOrders()
        {
            RestConfig.APIUserTokenValue = "tok-r";
            // AdminUserId -1 is put on the request as it is, and the body assert checks that the
            // negative value is neither dropped nor rewritten.
            var request = new ServiceChargeOrderRequestBody { ClubId = 7, AdminUserId = -1, StartDate = new System.DateTime(2026, 12, 7), EndDate = new System.DateTime(2026, 12, 13), PageSize = 25, Page = 2 };
            using (var api = new LocalApi("{\"Status\":1,\"Page\":2,\"TotalPages\":3,\"Record\":{\"Orders\":[{\"ID\":900,\"DiscountAmt\":2.5,\"ServiceCharge\":8.75,\"GrandTotal\":60,\"TaxAmount\":4.1}]}}"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.GetServiceChargeOrderData(request, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.GetServiceChargeOrderData, api.Path);
                JObject body = JObject.Parse(api.Body);
                Assert.Equal(-1, (long)body["AdminUserId"]);
                Assert.Equal(2, (int)body["Page"]);
                Assert.Equal("tok-r", api.Headers[RestConfig.APIUserTokenKey]);
                // Page and TotalPages sit at the top level of the answer, beside Record.
                ServiceChargeOrderResponseBody orders = JsonConvert.DeserializeObject<ServiceChargeOrderResponseBody>(response.Content);
                Assert.Equal(2, orders.Page);
                Assert.Equal(3, orders.TotalPages);
                ServiceChargeOrder order = Assert.Single(orders.Record.Orders);
                Assert.Equal(900, order.ID);
                Assert.Equal(8.75m, order.ServiceCharge);
                Assert.Equal(2.5m, order.DiscountAmt);
            }
        }

        [Fact]
        public void AJcmJournalPostTheApiRefusesIsNotTakenAsPosted()
        {
            RestConfig.APIUserTokenValue = "tok-r";
            using (new LocalApi("{\"Status\":\"Error\",\"StatusNote\":\"Period closed\"}", System.Net.HttpStatusCode.BadRequest))
            {
                // The body carries a Status and a StatusNote, yet a 400 answer gives a null
                // result, so nothing can mistake it for a posted journal.
                Assert.Null(GlobalClass.SendRequestToJcmAccounting(new JcmJournalEntry { CompanyCode = "CO1" }).Result);
            }
        }
    }
}

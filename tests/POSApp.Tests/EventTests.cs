using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.ViewModels.EventManager;
using RestSharp;
using Xunit;

namespace POSApp.Tests
{
    /// <summary>
    /// Shares the "POS API" collection with PaymentTests, so xUnit never runs these in parallel
    /// with the payment tests. Both sets change static RestConfig values and serve requests through
    /// LocalApi.
    /// </summary>
    [Collection("POS API")]
    public class EventTests
    {
        [Fact]
        public void ANewEventIsPostedWithItsCourseTitleDatesAndTimes()
        {
            // The token is static, so set it here. Otherwise the header check below would depend
            // on which test ran last.
            RestConfig.APIUserTokenValue = "event-token";
            // The nullable casts give the anonymous properties nullable types. A bare null would
            // not compile here, and EndTime must reach the server as an explicit JSON null.
            var newEvent = new
            {
                CourseId = "12",
                ID = 0,
                Title = "Spring Gala",
                StartDate = (DateTime?)new DateTime(2026, 6, 5),
                EndDate = (DateTime?)new DateTime(2026, 6, 6),
                StartTime = (TimeSpan?)new TimeSpan(18, 30, 0),
                EndTime = (TimeSpan?)null,
            };
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Event added\"}"))
            {
                // Call blocks until the data access invokes the callback passed as done, then
                // returns what that callback received.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.AddNewBanquetEvent(newEvent, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.AddNewBanquetEvent, api.Path);
                JObject sent = JObject.Parse(api.Body);
                Assert.Equal("12", (string)sent["CourseId"]);
                Assert.Equal(0, (int)sent["ID"]);
                Assert.Equal("Spring Gala", (string)sent["Title"]);
                Assert.Equal(new DateTime(2026, 6, 5), (DateTime)sent["StartDate"]);
                Assert.Equal(new DateTime(2026, 6, 6), (DateTime)sent["EndDate"]);
                // Json.NET writes a TimeSpan as "hh:mm:ss" text, so 18:30 arrives as "18:30:00".
                Assert.Equal("18:30:00", (string)sent["StartTime"]);
                Assert.Equal(JTokenType.Null, sent["EndTime"].Type);
                Assert.Equal("event-token", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal("test-api-key", api.Headers[RestConfig.ApiKey]);
                BaseResponseBody answer = JsonConvert.DeserializeObject<BaseResponseBody>(response.Content);
                Assert.Equal(1, answer.Status);
                Assert.Equal("Event added", answer.Message);
            }
        }

        [Fact]
        public void RenamingAnEventDepartmentToABlankNameSendsNothingAndKeepsItsName()
        {
            var kitchen = new EventTypeDepartment { Id = 14, ClubId = 4, Title = "Kitchen", EventType = "Banquet" };
            var departments = new ManageDepartmentPopupViewModel(new BanquetEvent(), new ObservableCollection<EventTypeDepartment> { kitchen });
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Saved\"}"))
            {
                // Whitespace-only counts as blank, the same as an empty name.
                departments.NewDepartment = "   ";
                departments.SaveDepartmentCommand.Execute(kitchen);
                // The command may finish off this thread. The pause gives it time to send before
                // the check that LocalApi saw no request.
                Thread.Sleep(200);

                Assert.Null(api.Method);
                Assert.Equal("Kitchen", kitchen.Title);
                Assert.False(departments.IsBusy);
            }
        }

        [Fact]
        public void TheEventCustomerContactRulesRejectAnAddressWithoutADomainAndAnEmptyPhone()
        {
            Assert.True(CommonFunctions.IsEmailValid("jane.doe@club.com"));
            Assert.False(CommonFunctions.IsEmailValid("jane.doe@"));
            Assert.True(CommonFunctions.IsValidPhoneNumber("555-0100"));
            Assert.False(CommonFunctions.IsValidPhoneNumber(""));
        }

        [Fact]
        public void AnEventPaymentLineInTheRegistersOrderRequestNamesItsEventAndPaymentType()
        {
            // The local is declared as OrderedItem, but EventItem's own fields must still show up
            // in the request body.
            OrderedItem eventPayment = new EventItem { CourseEventId = 31, PaymentType = "Deposite", Amount = 250m };
            var order = new CreateOrderRequestBody
            {
                CustomerId = 77,
                ItemsOrdered = new List<OrderDetailMenuItem>
                {
                    new OrderDetailMenuItem { Title = "Spring Gala", ItemType = "GF_EventTransaction", Quantity = 1, Amount = 250m, Item = eventPayment }
                }
            };
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Order placed\",\"Record\":{\"ID\":9002}}"))
            {
                LocalApi.Call<IRestResponse>(done => DataAccess.SubmitPosOrderAPI1(order, done));

                JObject body = JObject.Parse(api.Body);
                Assert.Equal(77, (long)body["CustomerId"]);
                JToken line = body["ItemsOrdered"][0];
                Assert.Equal("GF_EventTransaction", (string)line["ItemType"]);
                Assert.Equal(31, (long)line["Item"]["CourseEventId"]);
                Assert.Equal("Deposite", (string)line["Item"]["PaymentType"]);
                Assert.Equal(250m, (decimal)line["Item"]["Amount"]);
            }
        }

        [Fact]
        public void ALeaguesRosterIsAskedForByEventAndCourseAndItsGolfersCarryTheirFullNames()
        {
            using (var api = new LocalApi("{\"Status\":1,\"Record\":[{\"Id\":5,\"EventId\":31,\"CustomerID\":77,\"GF_Customer\":{\"ID\":77,\"FirstName\":\"Ann\",\"LastName\":\"Lee\"}}]}"))
            {
                // Course 12 comes before event 31 in the arguments, but the query sends them as
                // CourseID and EventId.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.GetEventGolfersList(12, 31, null, null, done));

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.GetEventGolfer, api.Path);
                Assert.Equal("31", api.Query["EventId"]);
                Assert.Equal("12", api.Query["CourseID"]);
                GF_Customer golfer = JsonConvert.DeserializeObject<EventGolfersResponseBody>(response.Content).Record[0].GF_Customer;
                Assert.Equal(77, golfer.ID);
                // FullName joins FirstName and LastName with one space: "Ann" + "Lee" gives "Ann
                // Lee".
                Assert.Equal("Ann Lee", golfer.FullName);
            }
        }

        [Fact]
        public void AnOpenedGolfOutingIsAskedForByIdAndItsReplyCarriesTheFieldsTheSaveSendsBack()
        {
            // Customers are listed out of Sequence order. The check below finds by Sequence so it
            // does not depend on list order.
            string reply = "{\"Status\":1,\"Record\":{\"Event\":{\"ID\":44,\"Title\":\"Member Scramble\",\"Status\":\"Tentative\",\"ConfirmationStatus\":\"Confirmed\","
                + "\"StartDate\":\"2026-07-04T00:00:00\",\"StartTime\":\"08:00:00\",\"Customers\":[{\"ID\":9,\"Name\":\"Bo Ray\",\"Sequence\":2},{\"ID\":7,\"Name\":\"Ann Lee\",\"Sequence\":1}],"
                + "\"EventBanquetProfile\":{\"PreliminaryGuestCount\":40,\"DepositedAmount\":300.0}}}}";
            using (var api = new LocalApi(reply))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.GetGolfOutingGolfersDetailData(44, done));

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.GetGolfOutingGolfersDetailData, api.Path);
                Assert.Equal("44", api.Query["id"]);
                BanquetEvent outing = JsonConvert.DeserializeObject<GolfOutingEditResponseBody>(response.Content).Record.Event;
                Assert.Equal("Member Scramble", outing.Title);
                Assert.Equal("Tentative", outing.Status);
                Assert.Equal("Confirmed", outing.ConfirmationStatus);
                Assert.Equal(new DateTime(2026, 7, 4), outing.StartDate);
                Assert.Equal(new TimeSpan(8, 0, 0), outing.StartTime);
                Assert.Equal("Ann Lee", outing.Customers.Find(c => c.Sequence == 1).Name);
                Assert.Equal(40, outing.EventBanquetProfile.PreliminaryGuestCount);
                Assert.Equal(300m, outing.EventBanquetProfile.DepositedAmount);
            }
        }

        [Fact]
        public void GolfOutingsImportPostsTheFileForTheClubAndCourseAndReadsImportedAndFailedRows()
        {
            byte[] file = System.Text.Encoding.UTF8.GetBytes("Name\tType\nMember Scramble\tGolf Outing\n");
            // This reply's Status is boolean true rather than the numeric 1 used by other
            // endpoints, and LineNumber arrives as a string.
            using (var api = new LocalApi("{\"Status\":true,\"Record\":{\"Success\":[{\"ID\":44,\"NameOfEvent\":\"Member Scramble\"}],\"Failure\":[{\"LineNumber\":\"3\",\"Error\":\"No date\"}]}}"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.GolfOutingManagerBulkImport(7, 12, file, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.GolfOutingManagerBulkImport, api.Path);
                Assert.Equal("7", api.Query["clubId"]);
                Assert.Equal("12", api.Query["courseId"]);
                Assert.Contains("Member Scramble\tGolf Outing", api.Body);
                var result = JsonConvert.DeserializeObject<GolfOutingManagerImport>(response.Content);
                Assert.True(result.Status);
                Assert.Equal("Member Scramble", Assert.Single(result.Record.Success).NameOfEvent);
                Assert.Equal("No date", Assert.Single(result.Record.Failure).Error);
            }
        }
    }
}

using System;
using System.Collections.ObjectModel;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.ViewModels.EventManager;
using RestSharp;
using Xunit;

namespace POSApp.Tests
{
    [Collection("POS API")]
    public class EventTests
    {
        [Fact]
        public void ANewEventIsPostedWithItsCourseTitleDatesAndTimes()
        {
            RestConfig.APIUserTokenValue = "event-token";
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
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.AddNewBanquetEvent(newEvent, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.AddNewBanquetEvent, api.Path);
                JObject sent = JObject.Parse(api.Body);
                Assert.Equal("12", (string)sent["CourseId"]);
                Assert.Equal(0, (int)sent["ID"]);
                Assert.Equal("Spring Gala", (string)sent["Title"]);
                Assert.Equal(new DateTime(2026, 6, 5), (DateTime)sent["StartDate"]);
                Assert.Equal(new DateTime(2026, 6, 6), (DateTime)sent["EndDate"]);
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
                departments.NewDepartment = "   ";
                departments.SaveDepartmentCommand.Execute(kitchen);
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
    }
}

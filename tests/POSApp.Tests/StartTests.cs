/*
 * Checks sign-in and the start-of-shift calls. These cover logging in, keeping the signed-in user
 * and club in the local store, fetching the club's users, checking PINs, clocking in and out, and
 * matching a PIN against a list of course users. The network tests read the request LocalApi
 * recorded, and FormField pulls single fields out of form-encoded bodies. The stored club and the
 * GlobalSysConfig flags are shared state, so the tests set what they rely on and some restore it
 * afterwards.
 */
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Services;
using POSApp.Views;
using RestSharp;
using Xunit;

namespace POSApp.Tests
{
    [Collection("POS API")]
    public class StartTests
    {
        /// <summary>
        /// Splits an application/x-www-form-urlencoded body on &amp; and = and URL-decodes the
        /// named field's value. It returns null if the field is absent, and SingleOrDefault throws
        /// if the field appears twice.
        /// </summary>
        private static string FormField(string body, string name)
        {
            return body.Split('&').Select(p => p.Split('=')).Where(p => p[0] == name)
                .Select(p => WebUtility.UrlDecode(p[1])).SingleOrDefault();
        }

        [Fact]
        public void SignInPostsTheUserNameAndPasswordToLoginAndHandsBackTheUserWithItsToken()
        {
            using (var api = new LocalApi("{\"Status\":1,\"Record\":{\"User\":{\"Id\":\"5\",\"UserName\":\"ann\",\"APIUserToken\":\"tok-5\"}}}"))
            {
                // The password holds &, =, a space and +, which FormField gets back intact only if
                // the client encoded them; an unencoded & would split the field.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => Utility.Login("ann", "p&ss= +1", done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.Login, api.Path);
                Assert.Equal("ann", FormField(api.Body, "UserName"));
                Assert.Equal("p&ss= +1", FormField(api.Body, "Password"));
                Assert.Equal("test-api-key", api.Headers[RestConfig.ApiKey]);
                Assert.Equal("1.0.0", api.Headers[RestConfig.POSVersionKey]);
                Assert.Equal("test-client", api.Headers[RestConfig.POSClientKey]);
                RootObject model = JsonConvert.DeserializeObject<RootObject>(response.Content);
                Assert.Equal("5", model.Record.User.Id);
                Assert.Equal("tok-5", model.Record.User.APIUserToken);
            }
        }

        [Fact]
        public void TheSignedInUserIsKeptInTheLocalStoreUntilSignOut()
        {
            // GetAwaiter().GetResult() waits for the save, so the read that follows sees the
            // stored user.
            DataAccess.SaveLoggedInUser(JsonConvert.SerializeObject(new User { Id = "5", UserName = "ann", APIUserToken = "tok-5" })).GetAwaiter().GetResult();

            User stored = DataAccess.GetLoggedInUser();
            Assert.Equal("5", stored.Id);
            Assert.Equal("ann", stored.UserName);
            Assert.Equal("tok-5", stored.APIUserToken);

            // After the delete, the read gives null rather than the earlier user.
            DataAccess.DeleteLoggedInUser();
            Assert.Null(DataAccess.GetLoggedInUser());
        }

        [Fact]
        public void AfterSignInTheStoredClubsUsersAreFetchedWithTheirPins()
        {
            RestConfig.APIUserTokenValue = "tok-5";
            // The stored club's ClubId, 3, is what GetCourseUsers sends as the ClubId form field.
            DataAccess.SaveClub("{\"ClubId\":3}").GetAwaiter().GetResult();
            using (var api = new LocalApi("{\"Status\":1,\"Record\":[{\"ID\":9,\"UserName\":\"bob\",\"Pin\":\"4821\"},{\"ID\":10,\"UserName\":\"cy\",\"Pin\":\"1357\"}]}"))
            {
                // GetCourseUsers takes the club from the local store and the token from
                // RestConfig, and returns the users in the order the answer lists them.
                var users = new DataService().GetCourseUsers();

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.CourseUsers, api.Path);
                Assert.Equal("3", FormField(api.Body, "ClubId"));
                Assert.Equal("tok-5", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal(new[] { "4821", "1357" }, users.Select(u => u.Pin));
                Assert.Equal(9, users[0].ID);
            }
        }

        [Fact]
        public void WithoutAStoredClubOrOnAServerErrorThereAreNoCourseUsers()
        {
            // With no stored club, GetCourseUsers returns null without sending a request, so
            // LocalApi records no method.
            DataAccess.DeleteClub();
            using (var api = new LocalApi("{\"Status\":1,\"Record\":[{\"ID\":9,\"Pin\":\"4821\"}]}"))
            {
                Assert.Null(new DataService().GetCourseUsers());
                Assert.Null(api.Method);
            }

            DataAccess.SaveClub("{\"ClubId\":3}").GetAwaiter().GetResult();
            // A 500 status gives null even though the body lists a user.
            using (new LocalApi("{\"Status\":1,\"Record\":[{\"ID\":9,\"Pin\":\"4821\"}]}", HttpStatusCode.InternalServerError))
            {
                Assert.Null(new DataService().GetCourseUsers());
            }
        }

        [Fact]
        public void PinCheckSendsTheClubAndPinWithTheUserTokenAndReadsTheMatchedEmployeeAndAManagerOverrideHasItsOwnCheck()
        {
            RestConfig.APIUserTokenValue = "tok-5";
            // The answer's record key is lower case, matching the record property on
            // UniquePinModel2.
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"\",\"record\":{\"Valid\":true,\"User\":{\"Id\":\"9\",\"UserName\":\"bob\"}}}"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.GetUniqueIdentificationPin2(3, "4821", done));

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.ValidateUniqueIdentificationPin2, api.Path);
                Assert.Equal("3", api.Query["clubId"]);
                Assert.Equal("4821", api.Query["pin"]);
                Assert.Equal("tok-5", api.Headers[RestConfig.APIUserTokenKey]);
                UniquePinModel2 model = JsonConvert.DeserializeObject<UniquePinModel2>(response.Content);
                Assert.True(model.record.Valid);
                Assert.Equal("9", model.record.User.Id);

                // The manager override PIN is checked at its own endpoint. LocalApi holds this
                // later request, so the path and pin asserts below refer to it.
                LocalApi.Call<IRestResponse>(done => POSDataAccess.GetUserPin(3, "9999", done));

                Assert.Equal("/" + RestConfig.ValidateManagerOverridePin, api.Path);
                Assert.Equal("9999", api.Query["pin"]);
            }
        }

        [Fact]
        public void ClockInPostsTheEmployeesEntryAndClockOutClosesTheOpenEntryById()
        {
            RestConfig.APIUserTokenValue = "tok-5";
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Saved\"}"))
            {
                // Clock-in and clock-out post whatever object they are given as JSON, so anonymous
                // objects carry the entries here.
                IRestResponse clockIn = LocalApi.Call<IRestResponse>(done => POSDataAccess.SaveLogEntry(new { AdminUserId = 7L, ClubId = (long?)3, ClockInSource = "POS", Comment = "early" }, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.AddClockInTimeData, api.Path);
                JObject body = JObject.Parse(api.Body);
                Assert.Equal(7, (long)body["AdminUserId"]);
                Assert.Equal(3, (long)body["ClubId"]);
                Assert.Equal("POS", (string)body["ClockInSource"]);
                Assert.Equal("early", (string)body["Comment"]);
                Assert.Equal("tok-5", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal(1, JsonConvert.DeserializeObject<ClockTabResponseBody>(clockIn.Content).Status);

                // Clock-out sends the Id of the open entry being closed.
                LocalApi.Call<IRestResponse>(done => POSDataAccess.UpdateLogEntry(new { Id = 51L, AdminUserId = 7L, ClubId = (long?)3, ClockOutSource = "POS" }, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.UpdateClockInTimeData, api.Path);
                Assert.Equal(51, (long)JObject.Parse(api.Body)["Id"]);
            }
        }

        [Fact]
        public void TheEmployeesLastEntryIsAskedForByUserAndClubAndAnOpenEntryHasNoClockOutTime()
        {
            // The last entry has a ClockInTime but no ClockOutTime, which marks it as open.
            // TotalTimeSpent 06:00:00 parses to six hours.
            using (var api = new LocalApi("{\"Status\":1,\"ClockTimer\":\"2026-12-13T14:00:00\",\"Record\":{\"LastTimeLogEntry\":{\"Id\":51,\"ClockInTime\":\"2026-12-13T08:00:00\"},\"TotalTimeSpent\":\"06:00:00\"}}"))
            {
                // The arguments are the admin user id and the club id, sent as the AdminUserId and
                // ClubId query values.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.GetLogLast(7, 3, done));

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.GetClockInTimeData, api.Path);
                Assert.Equal("7", api.Query["AdminUserId"]);
                Assert.Equal("3", api.Query["ClubId"]);
                ClockTabResponseBody model = JsonConvert.DeserializeObject<ClockTabResponseBody>(response.Content);
                Assert.Equal(51, model.Record.LastTimeLogEntry.Id);
                Assert.Null(model.Record.LastTimeLogEntry.ClockOutTime);
                Assert.Equal(System.TimeSpan.FromHours(6), model.Record.TotalTimeSpent);
            }
        }

        [Fact]
        public void ThePinFindsItsCourseUserAndAnEmptyPinOrAUserLeftOutOfTheCallCenterMatchesNobody()
        {
            // User 1 has no PIN. Users 2 and 3 share 4821, and only user 2 is a call-center user.
            // User 4's PIN, 1357, belongs only to a call-center user.
            var users = new[]
            {
                new CourseUser { ID = 1, Pin = null },
                new CourseUser { ID = 2, Pin = "4821", Fp_Call_Center = true },
                new CourseUser { ID = 3, Pin = "4821" },
                new CourseUser { ID = 4, Pin = "1357", Fp_Call_Center = true },
            };
            // Both flags are static, so they are set before any lookup.
            GlobalSysConfig.DepartmentMemberSearch = false;
            GlobalSysConfig.FPCallCenterOn = false;

            // With the call-center flag off, call-center users are passed over: 4821 finds user 3,
            // not user 2, and 1357 finds nobody.
            Assert.Equal(3, GlobalSysConfig.UserByPin(users, null, "4821").ID);
            Assert.Null(GlobalSysConfig.UserByPin(users, null, "1357"));
            // A null or an empty PIN matches nobody, even though user 1's PIN is null.
            Assert.Null(GlobalSysConfig.UserByPin(users, null, null));
            Assert.Null(GlobalSysConfig.UserByPin(users, null, ""));

            GlobalSysConfig.FPCallCenterOn = true;
            // With the flag on, call-center users count again, and 4821 finds user 2.
            Assert.Equal(2, GlobalSysConfig.UserByPin(users, null, "4821").ID);
            // Resets the static flag to null for later tests.
            GlobalSysConfig.FPCallCenterOn = null;
        }

        [Fact]
        public void WithDepartmentSearchOnlyTheCaddiesDepartmentsUserMatchesThePin()
        {
            var users = new[]
            {
                new CourseUser { ID = 1, Pin = "4821", DepartmentId = 5 },
                new CourseUser { ID = 2, Pin = "4821", DepartmentId = 7 },
            };
            // Only the second department's description names caddies.
            var departments = new[] { new CourseDepartment { DepartmentId = 5, Description = "Pro Shop" }, new CourseDepartment { DepartmentId = 7, Description = "Caddies North" } };
            GlobalSysConfig.DepartmentMemberSearch = true;
            try
            {
                // With department search on, user 1 in Pro Shop is passed over, and user 2 in
                // department 7 matches.
                Assert.Equal(2, GlobalSysConfig.UserByPin(users, departments, "4821").ID);
                // When only the Pro Shop department is supplied, no user matches the PIN.
                Assert.Null(GlobalSysConfig.UserByPin(users, departments.Take(1), "4821"));
            }
            finally
            {
                // finally turns department search off again even if an assert fails, so other
                // tests never see it left on.
                GlobalSysConfig.DepartmentMemberSearch = false;
            }
        }
    }
}

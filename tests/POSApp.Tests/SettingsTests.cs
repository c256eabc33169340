/*
 * Runs the settings-side calls of the POS client against a LocalApi listener. Each call test sets
 * the static user token, starts a LocalApi with one fixed reply, makes the call through
 * LocalApi.Call and reads the callback's response. It then compares the method, path, query, form
 * or JSON body and headers that the listener kept, and reads the canned reply back through the
 * response models. A few tests use no listener and check model logic instead: stored course
 * settings, lottery schedule text, label sheet layout and undoing a RACK rate edit.
 */
using System.Collections.Generic;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Services;
using POSApp.ViewModels.Settings.SharpPDFLabel;
using POSApp.ViewModels.Settings.SharpPDFLabel.Labels.A4Labels.Avery;
using RestSharp;
using Xunit;

namespace POSApp.Tests
{
    /// <summary>
    /// Both test classes join this xUnit collection, so their tests run one after another. Every
    /// LocalApi binds the same configured endpoint and the tests share the static token, so
    /// parallel runs would clash over both.
    /// </summary>
    [Collection("POS API")]
    public class SettingsTests
    {
        [Fact]
        public void SettingsSavePostsTheEditedSettingsWithTheUsersTokenAndReadsBackTheStoredRecordAndASingleSettingGoesToTheSameSave()
        {
            // RestConfig.APIUserTokenValue is static, so each test that checks the token header
            // sets it just before its call.
            RestConfig.APIUserTokenValue = "tok-5";
            var edited = new AppSettingsInfo { CourseId = 3, UserId = 5, LoginLockTime = "15", TimeZone = "UTC", EnablePickupOrder = "True" };
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Saved\",\"Record\":{\"CourseId\":3,\"LoginLockTime\":\"15\",\"EnablePickupOrder\":\"True\"}}"))
            {
                // The save answers through a callback. LocalApi.Call turns that callback into a
                // return value and throws if no answer arrives within 20 seconds.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => DataAccess.SaveAppSettings(edited, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.SaveAppSettings, api.Path);
                // The body is parsed as JSON so each edited field can be checked by name, whatever
                // order the properties come in.
                JObject body = JObject.Parse(api.Body);
                Assert.Equal(3, (long)body["CourseId"]);
                Assert.Equal(5, (long)body["UserId"]);
                Assert.Equal("15", (string)body["LoginLockTime"]);
                Assert.Equal("UTC", (string)body["TimeZone"]);
                Assert.Equal("True", (string)body["EnablePickupOrder"]);
                // Besides the user token, the request is expected to carry the API key, version
                // and client headers with these fixed values.
                Assert.Equal("test-api-key", api.Headers[RestConfig.ApiKey]);
                Assert.Equal("tok-5", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal("1.0.0", api.Headers[RestConfig.POSVersionKey]);
                Assert.Equal("test-client", api.Headers[RestConfig.POSClientKey]);
                // Status 1 in the canned reply is expected to equal the success member of
                // CMSReponseResult.
                AppSettingsResponse saved = JsonConvert.DeserializeObject<AppSettingsResponse>(response.Content);
                Assert.Equal((int)CMSEnum.CMSReponseResult.success, saved.Status);
                Assert.Equal("15", saved.Record.LoginLockTime);

                // A single setting, sent as an anonymous object through the other data access
                // class, is expected to reach the same save endpoint. LocalApi keeps only the
                // latest request, so the asserts below see this second call.
                LocalApi.Call<IRestResponse>(done => POSDataAccess.SaveAppSettings(new { ClubId = 3L, UserId = 5L, EnableKDS = "True" }, done));

                Assert.Equal("/" + RestConfig.SaveAppSettings, api.Path);
                Assert.Equal("True", (string)JObject.Parse(api.Body)["EnableKDS"]);
            }
        }

        [Fact]
        public void TheSettingsScreenIsFilledFromTheSettingsOfTheCourseItSaves()
        {
            RestConfig.APIUserTokenValue = "tok-5";
            using (var api = new LocalApi("{\"Status\":1,\"Record\":{\"CourseId\":3,\"TimeZone\":\"UTC\"}}"))
            {
                // The course id is expected to go as the CourseId query parameter of a GET, with
                // the token header.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => DataAccess.GetAppSettings(3, done));

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.GetAppSettings, api.Path);
                Assert.Equal("3", api.Query["CourseId"]);
                Assert.Equal("tok-5", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal("UTC", JsonConvert.DeserializeObject<AppSettingsResponse>(response.Content).Record.TimeZone);
            }
        }

        [Fact]
        public void ASettingPushedForAnotherListOrWithNothingStoredLeavesTheStoredCourseAlone()
        {
            // No listener is used here; the test works on the stored selected course, whose
            // Setting list holds LoginLockTime 15.
            var service = new DataService();
            DataAccess.SaveSelectedCourse("{\"ID\":12,\"Setting\":[{\"Name\":\"LoginLockTime\",\"Value\":\"15\"}]}").GetAwaiter().GetResult();

            // A push for a list other than Setting, or a null setting, must leave the stored value
            // at 15.
            service.UpdateDbGlobal(new Setting { Name = "LoginLockTime", Value = "30" }, "Printer");
            service.UpdateDbGlobal(null, "Setting");

            Assert.Equal("15", service.GetSettings().Single(s => s.Name == "LoginLockTime").Value);

            // With the stored course deleted, an update for Setting has nothing to change, and
            // GetSettings gives null rather than a new record.
            DataAccess.DeleteSelectedCourse();
            service.UpdateDbGlobal(new Setting { Name = "LoginLockTime", Value = "30" }, "Setting");

            Assert.Null(service.GetSettings());
        }

        [Fact]
        public void ADayEndClosingPostsTheCloserTerminalDateAndCountedPaymentsAndReadsTheServersMessage()
        {
            RestConfig.APIUserTokenValue = "tok-5";
            // The payment types are sent in array order, check before cash, and the asserts below
            // index them by that order.
            var payments = new[]
            {
                new TerminalDayEndClosingPaymentType { PaymentType = "check", Amount = 40m },
                new TerminalDayEndClosingPaymentType { PaymentType = "cash", Amount = 120.5m },
            };
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Day closed\"}"))
            {
                // The anonymous request mixes int, long, decimal and string members; each is
                // expected to arrive unchanged in the JSON body.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.DayEndClosingData(new
                {
                    TerminalId = 4, ClubId = 3L, Date = "2026-05-02", AdminUserId = 9, Float = 100m, Note = "ok", PaymentTypes = payments
                }, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.DayEndClosingData, api.Path);
                JObject body = JObject.Parse(api.Body);
                Assert.Equal(4, (int)body["TerminalId"]);
                Assert.Equal(9, (int)body["AdminUserId"]);
                Assert.Equal("2026-05-02", (string)body["Date"]);
                Assert.Equal(100m, (decimal)body["Float"]);
                Assert.Equal(new[] { "check", "cash" }, body["PaymentTypes"].Select(p => (string)p["PaymentType"]));
                Assert.Equal(120.5m, (decimal)body["PaymentTypes"][1]["Amount"]);
                Assert.Equal("tok-5", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal("Day closed", JsonConvert.DeserializeObject<DayEndClosingResponseBody>(response.Content).Message);
            }
        }

        [Fact]
        public void BeforeClosingTheDayAskWhetherThatTerminalIsAlreadyClosedForTheDay()
        {
            RestConfig.APIUserTokenValue = "tok-5";
            using (var api = new LocalApi("{\"Status\":1}"))
            {
                // Club 3 and terminal 4 are expected as the lower-case clubId and terminalId query
                // parameters, with the one date in both startDate and endDate.
                LocalApi.Call<IRestResponse>(done => POSDataAccess.ValidateDayEnd(3, "2026-05-02", "2026-05-02", 4, done));

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.ValidateDayEnd, api.Path);
                Assert.Equal("3", api.Query["clubId"]);
                Assert.Equal("2026-05-02", api.Query["startDate"]);
                Assert.Equal("2026-05-02", api.Query["endDate"]);
                Assert.Equal("4", api.Query["terminalId"]);
            }
        }

        [Fact]
        public void DeletingATerminalLocationPostsItsIdAsAFormField()
        {
            RestConfig.APIUserTokenValue = "tok-5";
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Deleted\"}"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.DeleteTerminalLocation(7, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.DeleteTerminalLocation, api.Path);
                // Unlike the JSON posts, the id goes as a form field, so the raw body is exactly
                // Id=7.
                Assert.Equal("Id=7", api.Body);
                Assert.Equal("tok-5", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal("Deleted", JsonConvert.DeserializeObject<AddLocationResponseBody>(response.Content).Message);
            }
        }

        [Fact]
        public void ALotteryScheduleKeepsItsPickedDatesAsMonthAndDayAndNamesItsCheckedWeekdaysInWeekOrder()
        {
            // The weekdays are set out of week order and the end date is null, to check the
            // ordering and the null path.
            var lottery = new LotterySystemInfo { Sunday = true, Wednesday = true, Monday = true, StartDate = new System.DateTime(2026, 3, 14), EndDate = null };

            // The checked days are listed Monday first: Monday, Wednesday and Sunday give M, W,
            // Su.
            Assert.Equal("M, W, Su", lottery.WeekDisplayText);
            Assert.Equal(3, lottery.StartMonth);
            Assert.Equal(14, lottery.StartDay);
            // A null EndDate gives a null month and day, not zeros.
            Assert.Null(lottery.EndMonth);
            Assert.Null(lottery.EndDay);
            // With no day checked, the text is empty.
            Assert.Equal("", new LotterySystemInfo().WeekDisplayText);
        }

        [Fact]
        public void FourteenL5162LabelsFillOneLetterSheet()
        {
            // One item holding one paragraph, with 14 as its count; the PDF that the creator
            // builds is opened again with PdfReader.
            var items = new List<KeyValuePair<List<IElement>, long?>> { new KeyValuePair<List<IElement>, long?>(new List<IElement> { new Paragraph("Tee") }, 14) };
            var pdf = new PdfReader(new ReceiveInventoryMultipleLabelCreator(new L5162()).CreateMultipleLabelPDF(14, 1, items));

            // Fourteen labels of this layout fit on one page, and that page is expected to be US
            // Letter width.
            Assert.Equal(1, pdf.NumberOfPages);
            Assert.Equal(PageSize.Letter.Width, pdf.GetPageSize(1).Width);
        }

        [Fact]
        public void CancellingARackRateEditPutsBackItsDurationAndRate()
        {
            var rate = new RACKRate { Duration = 120, Rate = 45m };
            // Backup records Duration 120 and Rate 45. Reset, after the edits to 240 and 60, must
            // restore both values.
            rate.Backup();
            rate.Duration = 240;
            rate.Rate = 60m;

            rate.Reset();

            Assert.Equal(120, rate.Duration);
            Assert.Equal(45m, rate.Rate);
        }

        [Fact]
        public void SavingAnOracleExtensionRowPutsThatRowsSegmentsUnderItsAccount()
        {
            RestConfig.APIUserTokenValue = "tok-5";
            // The extension row has its own Id 6, apart from the account Id 40. The request must
            // carry both, under Id and ChartOfAccountId.
            var row = new ChartOfAccounts { Id = 40, Name = "Sales", ChartOfAccountsOracleExtension = new ChartOfAccountsOracleExtension { Id = 6, ClubId = 3, Fund = "10", Dept = "200", Natura = "4000" } };
            // A refused answer keeps the callback away from its alerts, which need WPF.
            using (var api = new LocalApi("{}", System.Net.HttpStatusCode.BadRequest))
            {
                new POSApp.ViewModels.Settings.ChartOfAccountsOracleExtensionViewModel().SaveCommand.Execute(row);
                // Execute gives no handle on the request, so the test polls for up to five seconds
                // until the listener has kept a body.
                System.Threading.SpinWait.SpinUntil(() => api.Body != null, 5000);

                // This save is expected as a PUT rather than a POST.
                Assert.Equal("PUT", api.Method);
                Assert.Equal("/" + RestConfig.GetOracleExtension, api.Path);
                JObject body = JObject.Parse(api.Body);
                Assert.Equal(6, (int)body["Id"]);
                Assert.Equal(40, (long)body["ChartOfAccountId"]);
                Assert.Equal("200", (string)body["Dept"]);
                Assert.Equal("4000", (string)body["Natura"]);
            }
        }

        /// <summary>
        /// The shift close-out screen's view model holds WPF types, so this makes its call for the
        /// employee's day and reads the answer that the screen and its print show.
        /// </summary>
        [Fact]
        public void TheShiftCloseOutAsksForTheEmployeesDayAndReadsItsTipsAndTotals()
        {
            using (var api = new LocalApi("{\"Status\":1,\"Record\":{\"AdminUser\":{\"FirstName\":\"Ann\",\"LastName\":\"Lee\"},\"SelectedDate\":\"2026-03-14\",\"TipBreakUp\":[{\"PaymentMethod\":\"Cash\",\"Tipamount\":4.5,\"TotalAmount\":54.5}],\"tipSummary\":{\"TotalTips\":4.5,\"TotalCashDue\":50}}}"))
            {
                // The club, date and admin user are expected as the clubId, date and adminUserId
                // query parameters.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.GetEmployeeShiftsummaryForDay(3, "2026-03-14", 7, done));

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.EmployeeShiftSummaryForDay, api.Path);
                Assert.Equal("3", api.Query["clubId"]);
                Assert.Equal("2026-03-14", api.Query["date"]);
                Assert.Equal("7", api.Query["adminUserId"]);
                // The model's tipSummary property keeps the reply's lower-case name, so that part
                // of the reply binds.
                var summary = JsonConvert.DeserializeObject<POSApp.Models.EmployeeshftsummaryResponseBody>(response.Content).Record;
                // FullName is expected to join FirstName and LastName with one space.
                Assert.Equal("Ann Lee", summary.AdminUser.FullName);
                Assert.Equal(54.5m, summary.TipBreakUp.Single().TotalAmount);
                Assert.Equal(50m, summary.tipSummary.TotalCashDue);
            }
        }

        [Fact]
        public void AVendorSyncAsksForTheClubsCompanyAndSubledgerAndKeepsTheVendorsOfItsReply()
        {
            RestConfig.APIUserTokenValue = "tok-5";
            // Status in this reply is the JSON value true rather than 1.
            using (var api = new LocalApi("{\"Status\":true,\"Record\":{\"Vendors\":[{\"Id\":8,\"ClubId\":3,\"VendorCode\":\"V01\",\"VendorName\":\"Acme\"}]}}"))
            {
                // This call returns a task instead of taking a callback, so the test blocks on it
                // directly.
                IRestResponse response = POSDataAccess.SyncSynergyVendors("5", 3, "CO1", "SL2").GetAwaiter().GetResult();

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.SyncSynergyVendors, api.Path);
                // The club id, company code and subledger code are all expected as query
                // parameters of a GET.
                Assert.Equal("3", api.Query["clubId"]);
                Assert.Equal("CO1", api.Query["companyCode"]);
                Assert.Equal("SL2", api.Query["subledgerCode"]);
                var record = JsonConvert.DeserializeObject<SynergyVendorSyncResponseBody>(response.Content).Record;
                Assert.Equal("Acme", record.Vendors.Single().VendorName);
            }
        }
    }
}

/*
 * Tests the tee sheet, starter, venue and reservation calls of the POS client, and some view model
 * and date rules behind them. Call tests set the static user token, start a LocalApi with one
 * fixed reply and make the call through LocalApi.Call. They then compare the method, path, query
 * string, JSON body and headers that the listener kept with the values passed in. View model tests
 * drive the commands of the reservation editor and the venue screen directly. They check the
 * player rows and the serial-number list, which the commands keep in step. The last tests check
 * the season date-range rule and the name mapping of a block type.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using RestSharp;
using POSApp.Models;
using Xunit;

namespace POSApp.Tests
{
    /// <summary>
    /// This class shares the settings tests' collection. That way no two listeners on the one
    /// endpoint run at once, and the static token is not changed in the middle of a test.
    /// </summary>
    [Collection("POS API")]
    public class TeeTests
    {
        [Fact]
        public void MovingATeeBookingOnTheSheetSavesItsNewSlotWithTheClerkAndTerminal()
        {
            RestConfig.APIUserTokenValue = "tee-token";
            var moved = new TeeBookingSlotEditRequestBody { ID = 31, TeeBookingId = 7, StartTime = "07:40", EndTime = "07:50", HoleGroup = "back", IsVirtual = false, TeeDate = new DateTime(2026, 5, 2) };
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Booking moved\"}"))
            {
                // The two numbers after the slot are expected as query parameters, 3 as
                // CurrentPinLockAdminUserId and 2 as TerminalId, while the slot itself goes in the
                // JSON body.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.EditTeeBookingV2(moved, 3, 2, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.EditTeeBookingSlotV2, api.Path);
                Assert.Equal("3", api.Query["CurrentPinLockAdminUserId"]);
                Assert.Equal("2", api.Query["TerminalId"]);
                JObject sent = JObject.Parse(api.Body);
                Assert.Equal(31, (int)sent["ID"]);
                Assert.Equal(7, (long)sent["TeeBookingId"]);
                Assert.Equal("07:40", (string)sent["StartTime"]);
                Assert.Equal("07:50", (string)sent["EndTime"]);
                Assert.Equal("back", (string)sent["HoleGroup"]);
                // TeeDate is written as a JSON date, so it reads back as the same DateTime.
                Assert.Equal(new DateTime(2026, 5, 2), (DateTime)sent["TeeDate"]);
                Assert.Equal("tee-token", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal("1.0.0", api.Headers[RestConfig.POSVersionKey]);
                Assert.Equal("Booking moved", JsonConvert.DeserializeObject<BaseResponseBody>(response.Content).Message);
            }
        }

        [Fact]
        public void StarterCheckInPostsTheBookingSlotWithTheTimeTheGroupStarted()
        {
            RestConfig.APIUserTokenValue = "starter-token";
            // The slots are untyped anonymous objects, and the collection is expected to go as a
            // JSON array, here with one element.
            var slots = new object[] { new { TeeBookingSlotId = 31, TeeBookingId = 7L, CourseId = "12", TeeDate = "2026-05-02", Time = "08:10:00" } };
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Start time saved\"}"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.StarterCheckinStartTimeList(slots, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.StarterCheckinStartTimeList, api.Path);
                // The body's root is an array, so its single element is taken before the fields
                // are checked.
                JObject sent = (JObject)JArray.Parse(api.Body).Single();
                Assert.Equal(31, (int)sent["TeeBookingSlotId"]);
                Assert.Equal(7, (long)sent["TeeBookingId"]);
                Assert.Equal("12", (string)sent["CourseId"]);
                Assert.Equal("2026-05-02", (string)sent["TeeDate"]);
                Assert.Equal("08:10:00", (string)sent["Time"]);
                Assert.Equal("starter-token", api.Headers[RestConfig.APIUserTokenKey]);
                Assert.Equal("1.0.0", api.Headers[RestConfig.POSVersionKey]);
                // Both the HTTP 200 and the body's Status 1 are checked.
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal(1, JsonConvert.DeserializeObject<BaseResponseBody>(response.Content).Status);
            }
        }

        [Fact]
        public void AVenueReservationIsPostedWithItsVenueTimesAndNotes()
        {
            RestConfig.APIUserTokenValue = "venue-token";
            // EventId is typed as a null long? so the serialiser has a null member to write.
            var reservation = new { ClubId = 4L, StartDateTime = new DateTime(2026, 5, 2, 10, 30, 0), EndDateTime = new DateTime(2026, 5, 2, 14, 0, 0), Notes = "Wedding lunch", VenueId = 8L, EventId = (long?)null };
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Venue reserved\",\"Record\":{\"ID\":501}}"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.AddVenueCenter(reservation, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.AddVenueCenter, api.Path);
                JObject sent = JObject.Parse(api.Body);
                Assert.Equal(4, (long)sent["ClubId"]);
                Assert.Equal(8, (long)sent["VenueId"]);
                Assert.Equal(new DateTime(2026, 5, 2, 10, 30, 0), (DateTime)sent["StartDateTime"]);
                Assert.Equal(new DateTime(2026, 5, 2, 14, 0, 0), (DateTime)sent["EndDateTime"]);
                Assert.Equal("Wedding lunch", (string)sent["Notes"]);
                // The null EventId is expected in the body as an explicit JSON null, not left out.
                Assert.Equal(JTokenType.Null, sent["EventId"].Type);
                Assert.Equal("venue-token", api.Headers[RestConfig.APIUserTokenKey]);
                // The new reservation's ID is read straight from the raw reply, with no response
                // model.
                Assert.Equal(501, (long)JObject.Parse(response.Content)["Record"]["ID"]);
            }
        }

        [Fact]
        public void CheckingAReservationInSendsTheBookingWithTheCheckedInStatus()
        {
            // The lower-case member names are expected to reach the server exactly as written.
            var checkIn = new { id = 7L, courseId = "12", status = "CheckedIn", isVirtual = false, teeDate = new DateTime(2026, 5, 2) };
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Checked in\"}"))
            {
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.EditTeeBookings(checkIn, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.TeeBookingsEdit, api.Path);
                JObject sent = JObject.Parse(api.Body);
                Assert.Equal(7, (long)sent["id"]);
                Assert.Equal("12", (string)sent["courseId"]);
                Assert.Equal("CheckedIn", (string)sent["status"]);
                Assert.False((bool)sent["isVirtual"]);
                Assert.Equal(new DateTime(2026, 5, 2), (DateTime)sent["teeDate"]);
                Assert.Equal("Checked in", JsonConvert.DeserializeObject<BaseResponseBody>(response.Content).Message);
            }
        }

        [Fact]
        public void CancellingAVenueBookingWithoutOneSendsNothing()
        {
            // The view model is built while a listener runs, so any request it sent would be
            // recorded.
            var venues = new VenueCenterViewModel();
            using (var api = new LocalApi("{\"Status\":1}"))
            {
                // A null booking must end the command with no request and without leaving the
                // screen busy. The short sleep gives a stray background call time to arrive.
                venues.CancelVenueCenterBooking(null);
                Thread.Sleep(200);

                Assert.False(venues.IsBusy);
                Assert.Null(api.Method);
            }
        }

        [Fact]
        public void TheCheckedPlayerCountOfAReservationSetsItsPlayerRowsButKeepsOne()
        {
            // Nulls for the last four arguments are enough for the player-row commands tested
            // here.
            var booking = new ReservationBookingAddEditViewModel("ReservationsView", null, null, null, null);

            // The command takes the count as a string; 3 makes three rows with GId 1 to 3.
            booking.PlayerCheckedCommand.Execute("3");
            PlayerDetail organiser = booking.PlayerList[0];
            // Dropping to 2 trims rows from the end. It keeps the first row object and its
            // selection, and leaves serial numbers 1 and 2 checked.
            booking.PlayerCheckedCommand.Execute("2");

            Assert.Equal(new[] { 1, 2 }, booking.PlayerList.Select(p => p.GId));
            Assert.Same(organiser, booking.PlayerList[0]);
            Assert.Same(organiser, booking.SelectedPlayer);
            Assert.Equal(new[] { 1, 2 }, booking.PlrSerialNumLst.Where(n => n.IsChecked).Select(n => n.Id));

            // Zero still leaves the first row in place, but unchecks every serial number.
            booking.PlayerCheckedCommand.Execute("0");

            Assert.Same(organiser, booking.PlayerList.Single());
            Assert.DoesNotContain(booking.PlrSerialNumLst, n => n.IsChecked);
        }

        [Fact]
        public void RemovingAReservationPlayerRenumbersThePlayersAfterIt()
        {
            var booking = new ReservationBookingAddEditViewModel("ReservationsView", null, null, null, null);
            // This makes four rows with GId 1 to 4; the fourth row object is kept so it can be
            // followed through renumbering.
            booking.PlayerCheckedCommand.Execute("4");
            PlayerDetail last = booking.PlayerList[3];

            // Removing the row with GId 2 shifts the later rows down, so the old rows 3 and 4
            // become 2 and 3.
            booking.DeleteRowCommand.Execute(booking.PlayerList[1]);
            // A new object that only shares GId 2 removes nothing, so three rows remain.
            booking.DeleteRowCommand.Execute(new PlayerDetail { GId = 2 });

            Assert.Equal(new[] { 1, 2, 3 }, booking.PlayerList.Select(p => p.GId));
            Assert.Same(last, booking.PlayerList[2]);
        }

        [Fact]
        public void ARackRateSeasonHoldsBothEndsWrapsOverNewYearEndsOnTheLeapDayInALeapYearAndLeavesOutADateOutsideIt()
        {
            // In a season from 6/1 to 8/31 the last day counts and the next day does not, so the
            // end is inclusive.
            Assert.True(CommonFunctions.DetermineDateBetweenRange(new DateTime(2026, 8, 31), 6, 1, 8, 31));
            Assert.False(CommonFunctions.DetermineDateBetweenRange(new DateTime(2026, 9, 1), 6, 1, 8, 31));
            // A season from 11/1 to 2/28 wraps past year end: dates in month 1 and month 12 fall
            // inside it, and a date in month 6 does not.
            Assert.True(CommonFunctions.DetermineDateBetweenRange(new DateTime(2026, 1, 10), 11, 1, 2, 28));
            Assert.True(CommonFunctions.DetermineDateBetweenRange(new DateTime(2026, 12, 5), 11, 1, 2, 28));
            Assert.False(CommonFunctions.DetermineDateBetweenRange(new DateTime(2026, 6, 10), 11, 1, 2, 28));
            // In a leap year the 29th of February counts as inside a season ending on 2/28, both
            // in a plain season and in a wrapping one.
            Assert.True(CommonFunctions.DetermineDateBetweenRange(new DateTime(2028, 2, 29), 1, 1, 2, 28));
            Assert.True(CommonFunctions.DetermineDateBetweenRange(new DateTime(2028, 2, 29), 11, 1, 2, 28));
        }

        [Fact]
        public void TheTeeSheetSettingsAreAskedForByClubAndGiveTheMostPlayersOfASlot()
        {
            using (var api = new LocalApi("{\"Status\":1,\"Record\":{\"MaxNumber\":4,\"ClubId\":4}}"))
            {
                // The club id is expected as the lower-case clubId query parameter, and MaxNumber
                // is read back through TeeSheetSettingsResModel.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => DataAccess.GetTeeSheetSettings(4, done));

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.GetTeeSheetSettings, api.Path);
                Assert.Equal("4", api.Query["clubId"]);
                Assert.Equal(4, JsonConvert.DeserializeObject<POSApp.Data.DataModels.Settings.TeeSheetSettingsResModel>(response.Content).Record.MaxNumber);
            }
        }

        [Fact]
        public void TheDaysTeeSheetIsAskedForByDateAndCourseAndGivesEachSlotItsNineAndBooking()
        {
            // Two slots share one start time on different hole groups, each with one booking. This
            // checks that the slots keep the reply's order and each keeps its own booking.
            string answer = "{\"Status\":1,\"Record\":{\"TeeBookingSlots\":[" +
                "{\"ID\":31,\"StartTime\":\"07:30\",\"EndTime\":\"07:40\",\"HoleGroup\":\"front\",\"TeeBooking\":[{\"Id\":7,\"CheckInStatus\":\"Reserved\"}]}," +
                "{\"ID\":32,\"StartTime\":\"07:30\",\"EndTime\":\"07:40\",\"HoleGroup\":\"back\",\"TeeBooking\":[{\"Id\":8,\"CheckInStatus\":\"CheckedIn\"}]}]}}";
            using (var api = new LocalApi(answer))
            {
                // The DateTime carries an afternoon time, but the query is expected to hold only
                // its date part.
                IRestResponse response = LocalApi.Call<IRestResponse>(done => POSDataAccess.GetTeeBookings(new DateTime(2026, 5, 2, 15, 0, 0), 12, done));
                var day = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(response.Content).Record.TeeBookingSlots;

                Assert.Equal("GET", api.Method);
                Assert.Equal("/" + RestConfig.TeeBookings, api.Path);
                Assert.Equal("2026-05-02", api.Query["date"]);
                Assert.Equal("12", api.Query["courseId"]);
                Assert.Equal(new[] { "front", "back" }, day.Select(slot => slot.HoleGroup));
                Assert.Equal(7, day.Single(slot => slot.ID == 31).TeeBooking.Single().Id);
                Assert.Equal("CheckedIn", day.Single(slot => slot.ID == 32).TeeBooking.Single().CheckInStatus);
                Assert.Equal("07:30", day[0].StartTime);
            }
        }

        [Fact]
        public void ABlockIsPostedWithItsTypeHoleGroupTimesAndNoteAndTheClerkAndTerminal()
        {
            // An ID of 0 is still expected in the body rather than left out.
            var block = new TeeBlockedSlot { ID = 0, CourseId = 12, TeeDate = "2026-05-02", StartTime = "07:30", EndTime = "08:10", Description = "Aeration", HoleGroup = "back", BlockType = "NoTeeTimesBlock" };
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Slot blocked\"}"))
            {
                // The second argument is null here; 3 and 2 are expected as the CurrentUserId and
                // TerminalId query parameters.
                LocalApi.Call<IRestResponse>(done => POSDataAccess.BlockSlot(block, null, 3, 2, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.AddTeeBlockedSlot, api.Path);
                Assert.Equal("3", api.Query["CurrentUserId"]);
                Assert.Equal("2", api.Query["TerminalId"]);
                JObject sent = JObject.Parse(api.Body);
                Assert.Equal(0, (long)sent["ID"]);
                Assert.Equal("2026-05-02", (string)sent["TeeDate"]);
                Assert.Equal("07:30", (string)sent["StartTime"]);
                Assert.Equal("08:10", (string)sent["EndTime"]);
                Assert.Equal("back", (string)sent["HoleGroup"]);
                Assert.Equal("NoTeeTimesBlock", (string)sent["BlockType"]);
                Assert.Equal("Aeration", (string)sent["Description"]);
            }
        }

        [Fact]
        public void ACancelCarriesTheCancellationEmailAndNoShowRevenueChoices()
        {
            // The bookings are wrapped in a TeeBookings list, so the one booking is read from that
            // array.
            var cancel = new MultipleTeeBookingsRequestBody
            {
                TeeBookings = new System.Collections.Generic.List<MultipleTeeBookings>
                {
                    new MultipleTeeBookings { ID = 7, CourseId = "12", IsVirtual = false, TeeDate = "2026-05-02", ShouldSendCancellationEmail = true, NoShowRevenue = true, PaymentStatus = "DepositReceived" }
                }
            };
            using (var api = new LocalApi("{\"Status\":1,\"Message\":\"Cancelled\"}"))
            {
                LocalApi.Call<IRestResponse>(done => POSDataAccess.TeeBookingMultipleCancel(cancel, done));

                Assert.Equal("POST", api.Method);
                Assert.Equal("/" + RestConfig.TeeBookingMultipleCancel, api.Path);
                JObject sent = (JObject)JObject.Parse(api.Body)["TeeBookings"].Single();
                Assert.Equal(7, (long)sent["ID"]);
                Assert.Equal("2026-05-02", (string)sent["TeeDate"]);
                // Both choices are set to true so the test sees them sent as JSON booleans.
                Assert.True((bool)sent["ShouldSendCancellationEmail"]);
                Assert.True((bool)sent["NoShowRevenue"]);
                Assert.Equal("DepositReceived", (string)sent["PaymentStatus"]);
            }
        }

        [Fact]
        public void ALotteryScheduleBlockKeepsItsStoredNameBothWays()
        {
            // GetEnumType and GetEventType are expected to be inverses for this block type,
            // turning the stored name into the enum member and back again.
            Assert.Equal(TeeBlockSlotType.LotteryScheduleBlock, GolferEventType.GetEnumType("LotteryScheduleBlock"));
            Assert.Equal("LotteryScheduleBlock", GolferEventType.GetEventType(TeeBlockSlotType.LotteryScheduleBlock));
        }
    }
}

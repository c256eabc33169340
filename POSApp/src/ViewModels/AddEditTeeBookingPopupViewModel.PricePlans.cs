/*
 * Loads the price plans offered to each player of a tee booking and picks one per player.
 * FillPriceInfo seeds plans from the rack rate or the class rate. PrePopulatePricePlan asks the
 * tee booking price endpoint for a player's plans, relabels and sorts them, and keeps or picks
 * that player's selected plan. Both end by calling UpdateTotalAmount, so the booking total follows
 * whichever plan is selected.
 */
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    public partial class AddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {


        /// <summary>
        /// Seeds the default plan for a booking, first from the rack rate, then from the class
        /// rate, and recomputes the total even when neither rate has a positive ID.
        /// </summary>
        private async void FillPriceInfo()
        {
            if (RackRateObject?.ID > 0)
            {
                //Take the default price plan from the rack rate.. Since rack rate only holds the Rule ID, we need to get the Name or any other information.. So using the list to map the pricing plan
                await Task.Factory.StartNew<PriceInfo>(GetRackRatePricePlan);
            }
            if (ClasskRateObject?.ID > 0)
            {
                //Take the default price plan from the Class rate. Only difference is, this wont have a pricing plan and we need to create one
                PlayerList[0]?.CustomerPricingPlans.Add(new PriceInfo
                {
                    Price = Convert.ToDouble(ClasskRateObject?.Rate),
                    RuleId = (int)ClasskRateObject.ID,
                    RuleType = "CLASS",
                    ClassName = ClasskRateObject.SelectClassType.ClassTypeName,
                    IsCart = ClasskRateObject.IsCart,
                    DisplaySequence = ClasskRateObject?.DisplaySequence ?? 0,
                    CourseFoodItemId = (int)(ClasskRateObject?.CourseFoodItemId ?? 0)
                });
                // Matching on both the rule id and the "CLASS" type skips a plan from another rule
                // type that shares the same id; if nothing matches, the first plan is used.
                PlayerList[0].SelectPricePlan = PlayerList[0]?.CustomerPricingPlans?.FirstOrDefault(s => (int?)s.RuleId == ClasskRateObject.ID && s.RuleType == "CLASS") ?? PlayerList[0]?.CustomerPricingPlans?.FirstOrDefault();


            }
            UpdateTotalAmount();
        }

        #region private method

        /// <summary>
        /// Replaces one player's plan list with the server's list. isEdit tries to keep the
        /// player's current choice, and isDefault also stores the list as DefaultPricePlans.
        /// </summary>
        private async Task PrePopulatePricePlan(PlayerDetail player, bool isEdit = true, bool isDefault = false)
        {
            int customerId = player?.CustomerId is null ? 0 : player.CustomerId.Value;
            long courseId = CourseID;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            // StartTime is parsed as a time of day, so "07:30" gives 7 hours and 30 minutes on
            // SelectedDate, with seconds set to zero.
            TimeSpan startTimeSpan = TimeSpan.Parse(StartTime);
            var startDateTime = new DateTime(SelectedDate.Year, SelectedDate.Month, SelectedDate.Day, startTimeSpan.Hours, startTimeSpan.Minutes, 0);

            // A GId of 1 marks the organiser, whose customer id is stored and then sent as
            // organiserCustomerId in later requests for other players.
            bool isOrganiser = player?.GId == 1;

            if (isOrganiser)
                OrganiserCustomerId = customerId;


            IsBusy = true;
            // A 07:30 start is sent with a time part of "07:30:00".
            string reservedTime = startDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            var d2 = DateTime.Parse(reservedTime, CultureInfo.InvariantCulture);
            long teeBookingId = BookingId == null ? 0 : (int)BookingId;
            // Finds the entry whose value matches the selected hole group, ignoring case, and
            // sends its key in lower case as holeGroup.
            var teesheetResourceEntry = SelectedTeesheetResourcesList.Where(a => a.Value?.ToLower() == SelectedTeeBookingHoleGroup?.ToLower())?.FirstOrDefault().Key?.ToLower();
            string teesheetResource = teesheetResourceEntry;
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingPrice, Method.GET);
            request.AddParameter("customerid", customerId);
            request.AddParameter("courseId", courseId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("reservedTime", reservedTime);
            request.AddParameter("hole", NumOfHolesChecked);
            request.AddParameter("teebookingid", teeBookingId);
            request.AddParameter("slotIntervalMinute", Interval);
            request.AddParameter("isOrganiser", isOrganiser);
            request.AddParameter("organiserCustomerId", OrganiserCustomerId);
            request.AddParameter("teeBookingGroupMemberId", player.Id);
            request.AddParameter("holeGroup", teesheetResource);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new CancellationTokenSource();
            // The token source is not cancelled here, so the request runs until the client
            // returns.
            var response = await client.ExecuteTaskAsync(request, cancellationTokenSource.Token);
            var result = JsonConvert.DeserializeObject<GetTeeBookingPriceresponse>(response.Content);
            // IsBusy is cleared before the result is checked, so an empty record or a failure
            // status still ends the busy state.
            IsBusy = false;
            if (result?.Record != null)
            {
                try
                {
                

                    // Status 0 means the server refused the request: its message is shown and the
                    // player's plans stay as they were.
                    if (result.Status == 0)
                    {
                        AlertManager.ShowAlert(result.Message);
                        return;
                    }

                    // A non-empty Title replaces the name; otherwise "Member" with IsCart true
                    // becomes "Member - Ride", and with IsCart false becomes "Member - Walk".
                    result.Record.ForEach(item => item.ClassName = !string.IsNullOrEmpty(item.Title) ? item.Title : item.ClassName + " - " + (item.IsCart ? "Ride" : "Walk"));

                    // Plans are ordered by DisplaySequence, and plans with equal sequence are
                    // ordered by ascending price.
                    List<PriceInfo> priceInfo = result.Record.OrderBy(r => r.DisplaySequence).ThenBy(r => r.Price).Distinct().ToList();
                    if (player != null)
                    {
                        long? SelectedRateId;

                        SelectedRateId = null;

                        // SelectedRateId is set only when the rack rate has a positive ID, and it
                        // then decides which selection rule applies below.
                        if (RackRateObject?.ID > 0 && RackRateObject != null)
                        {
                            if (RackRateObject?.Holes.ToString() != null)
                            {
                                SelectedRateId = RackRateObject == null ? (long?)null : RackRateObject?.ID;
                            }
                        }



                        player.CustomerPricingPlans = new ObservableCollection<PriceInfo>(priceInfo);


                        if (SelectedRateId != null && SelectedRateId > 0L)
                        {

                            // For a new booking, the plan whose RuleId equals the rack rate ID is
                            // preferred. If none matches, the first plan is used, and an empty
                            // list yields a blank PriceInfo.
                            if (!isEdit)
                            {
                                player.SelectPricePlan = (priceInfo?.Count() > 0) ? (priceInfo?.Where(s => s.RuleId == SelectedRateId)?.FirstOrDefault() ?? priceInfo?.Where(s => s.RuleId == SelectedRateId)?.FirstOrDefault() ?? priceInfo?.FirstOrDefault()) : new PriceInfo();
                            }
                            else
                            {
                                // The lambda reads player.SelectPricePlan before it is reassigned,
                                // so the old choice's RuleId and RuleType find the same plan in
                                // the new list; otherwise the first plan is used.
                                player.SelectPricePlan = (priceInfo?.Count() > 0) ? (isEdit ? (priceInfo?.FirstOrDefault(s => s.RuleId == player?.SelectPricePlan?.RuleId && s.RuleType == player.SelectPricePlan.RuleType) ?? priceInfo?.FirstOrDefault()) : priceInfo?.FirstOrDefault() ?? priceInfo?.FirstOrDefault() ?? null) : new PriceInfo();
                            }



                        }
                        else
                        {




                            // Uses the same rule without a rack rate. When isEdit is false, the
                            // first sorted plan is used.
                            player.SelectPricePlan = (priceInfo?.Count() > 0) ? (isEdit ? (priceInfo?.FirstOrDefault(s => s.RuleId == player?.SelectPricePlan?.RuleId && s.RuleType == player.SelectPricePlan.RuleType) ?? priceInfo?.FirstOrDefault()) : priceInfo?.FirstOrDefault() ?? priceInfo?.FirstOrDefault() ?? null) : new PriceInfo();


                        }


                        UpdateTotalAmount();
                    }

                    if (isDefault)
                        DefaultPricePlans = priceInfo;

                    IsBusy = false;
                }
                catch(Exception e)
                {
                    // Any exception raised while mapping the plans is shown to the user in a
                    // message box instead of being thrown again.
                    MessageBox.Show(e.ToString());
                }
            }
        }
        #endregion
    }
}

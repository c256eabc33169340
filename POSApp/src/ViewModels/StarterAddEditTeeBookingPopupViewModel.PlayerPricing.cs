/*
 * Fetches tee-time rate plans from the REST price service, assigns them to a player with one plan
 * selected, and adds class-based rates to the first player. UpdatePlayerPricePlan builds the
 * reserved time from SelectedDate and StartTime and sends it with course, club, holes, booking id
 * and slot interval. It then labels, sorts and attaches the returned rates and picks a selected
 * plan from the rack rate, the player's previous choice, or the first entry. UpdatePlayerPrice
 * first awaits the rack-rule step, then appends a CLASS rate to PlayerList[0] and selects it. Both
 * methods call UpdateTotalAmount after changing a selected plan.
 */
using log4net;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace POSApp.ViewModels
{
    public partial class StarterAddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// A null player sends customerid 0, and only DefaultPricePlans can then be updated, when
        /// isDefault is set. With isEdit, the player keeps their current RuleId if the server still
        /// offers it.
        /// </summary>
        private async Task UpdatePlayerPricePlan(PlayerDetail player, bool isEdit = false, bool isDefault = false)
        {
            var playerId = player?.CustomerId ?? 0;
            int courseId = ApplicationData.Instance.SelectedCourse.ID;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // StartTime must parse as a TimeSpan; "07:30" becomes 07:30:00 on SelectedDate, and
            // seconds are always zeroed.
            TimeSpan time = TimeSpan.Parse(StartTime);
            DateTime reservedTime = new DateTime(SelectedDate.Year, SelectedDate.Month, SelectedDate.Day, time.Hours, time.Minutes, 0);
            IsBusy = true;
            var reservedTimeString = reservedTime.ToString("yyyy-MM-dd HH:mm:ss");
            DateTime.Parse(reservedTimeString, System.Globalization.CultureInfo.InvariantCulture);
            var bookingId = BookingId ?? 0;

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingPrice, Method.GET);
            request.AddParameter("customerid", playerId);
            request.AddParameter("courseId", courseId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("reservedTime", reservedTimeString);
            request.AddParameter("hole", NumOfHolesChecked);
            request.AddParameter("teebookingid", bookingId);
            request.AddParameter("slotIntervalMinute", Interval);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var cts = new CancellationTokenSource();

            var response = await client.ExecuteTaskAsync(request, cts.Token);
            // A failed or empty response yields a null Record, so nothing below runs; IsBusy is
            // already cleared on the next line.
            var data = JsonConvert.DeserializeObject<GetTeeBookingPriceresponse>(response.Content);
            IsBusy = false;
            if (data?.Record != null)
            {
                try
                {
                    // Status 0 shows the server's message and leaves the player's plans unchanged.
                    if (data.Status == 0)
                    {
                        AlertManager.ShowAlert(data.Message);
                        return;
                    }
                    // Labels each rate by cart use; a class "Member" with IsCart true becomes
                    // "Member - Ride".
                    data.Record.ForEach(item => item.ClassName = $"{item.ClassName} - {(item.IsCart ? "Ride" : "Walk")}");
                    // Rates are ordered by DisplaySequence, with Price breaking ties, so
                    // FirstOrDefault below picks the top-sequence, cheapest rate.
                    List<PriceInfo> tempRates = data.Record.OrderBy(r => r.DisplaySequence).ThenBy(r => r.Price).Distinct().ToList();
                    if (player != null)
                    {
                        long? SelectedRateId = null;
                        // A rack rate is used as the preferred plan only when it has a positive
                        // ID.
                        if (RackRateObject != null && RackRateObject?.ID > 0 && RackRateObject != null && RackRateObject.Holes.ToString() != null)
                            SelectedRateId = RackRateObject == null ? (long?)null : RackRateObject.ID;
                        player.CustomerPricingPlans = new ObservableCollection<PriceInfo>(tempRates);
                        // For a new entry with a rack rate, the plan whose RuleId equals the rack
                        // ID is chosen, otherwise the first rate. Otherwise, edits keep the prior
                        // RuleId if present. An empty rate list always gives a blank PriceInfo.
                        if (SelectedRateId > 0 && !isEdit)
                            player.SelectPricePlan = (tempRates.Count() > 0) ? (tempRates.FirstOrDefault(s => s.RuleId == SelectedRateId)) != null ? tempRates.FirstOrDefault(s => s.RuleId == SelectedRateId) : tempRates.FirstOrDefault() : new PriceInfo();
                        else
                            player.SelectPricePlan = (tempRates.Count() > 0) ? (isEdit ? (tempRates.FirstOrDefault(s => s.RuleId == player.SelectPricePlan?.RuleId) != null ? tempRates.FirstOrDefault(s => s.RuleId == player.SelectPricePlan?.RuleId) : tempRates.FirstOrDefault()) : tempRates.FirstOrDefault()) : new PriceInfo();

                        UpdateTotalAmount();
                    }

                    if (isDefault)
                    {
                        // The sorted list is kept as the booking's default plans, separately from
                        // any one player's copy.
                        DefaultPricePlans = tempRates;
                    }

                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    // Errors while applying rates are shown to the user rather than rethrown.
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        private async void UpdatePlayerPrice()
        {
            if (RackRateObject?.ID > 0)
            {
                // Rack rules run on a background task and finish before the class rate is added.
                await Task.Factory.StartNew(() => DefaultPricePlansRackRules());
            }
            if (ClasskRateObject?.ID > 0)
            {
                // Requires PlayerList to hold at least one entry; only the first player receives
                // the class rate.
                var player = PlayerList[0];
                player?.CustomerPricingPlans.Add(new PriceInfo
                {
                    Price = Convert.ToDouble(ClasskRateObject?.Rate),
                    RuleId = (int)ClasskRateObject.ID,
                    RuleType = "CLASS",
                    ClassName = ClasskRateObject.SelectClassType.ClassTypeName,
                    IsCart = ClasskRateObject.IsCart,
                    DisplaySequence = ClasskRateObject?.DisplaySequence ?? 0,
                    CourseFoodItemId = (int?)ClasskRateObject?.CourseFoodItemId
                });

                // Selects the CLASS entry just added, matched on both ID and type so a rack rule
                // with the same ID is not picked; falls back to the first plan.
                PlayerList[0].SelectPricePlan = PlayerList[0]?.CustomerPricingPlans?.FirstOrDefault(s => s.RuleId == ClasskRateObject.ID && s.RuleType == "CLASS") != null ? PlayerList[0]?.CustomerPricingPlans?.FirstOrDefault(s => s.RuleId == ClasskRateObject.ID && s.RuleType == "CLASS") : PlayerList[0]?.CustomerPricingPlans?.FirstOrDefault();
            }
            // Totals are recomputed even when neither rack nor class rate is set.
            UpdateTotalAmount();
        }
    }
}

/*
 * Fetches tee-booking prices for a player from a REST endpoint, loads them as that player's
 * selectable price plans, picks one as selected and recalculates the booking total.
 * GetCustomerPrice builds a GET request from the selected course, club, date and start time, hole
 * count, booking id and any class or rack rule already chosen while editing. It then relabels and
 * orders the returned plans before choosing the selected one. UpdatePricePlan reacts to a chosen
 * rack or class rate: it calls GetPricePlans for the rack rate or adds the class rate to the first
 * player's plans. Both end in UpdateTotalAmount, so the total follows whichever plan ends up
 * selected.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using System.Collections.ObjectModel;
using System.Windows;
using POSApp.Views;
using MvvmValidation;
using RestSharp;
using POSApp.Config;
using Newtonsoft.Json;
using System.Threading;
using Newtonsoft.Json.Linq;
using System.Globalization;
 
namespace POSApp.ViewModels
{
    public partial class AddMultiPlayerTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        public async Task GetCustomerPrice(PlayerDetail player, bool isDefault = false, bool isEdit = false)
        {
            // A null player sends customer id 0 and is never treated as organiser.
            var customerId = player?.CustomerId ?? 0;
            long courseId = ApplicationData.Instance.SelectedCourse.ID;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // StartTime must parse as a TimeSpan such as "07:30", otherwise this throws before
            // IsBusy is set; seconds are dropped, so the request carries e.g. "2024-05-01
            // 07:30:00" in the selected date.
            var startTimeTs = TimeSpan.Parse(this.StartTime);
            DateTime startTime = new DateTime(SelectedDate.Year, SelectedDate.Month, SelectedDate.Day, startTimeTs.Hours, startTimeTs.Minutes, 0);
            // A GId of 1 marks the organiser; the stored OrganiserCustomerId is sent with every
            // later request, including those for other players.
            var isOrganiser = player?.GId == 1;
            if (isOrganiser)
            {
                OrganiserCustomerId = customerId;
            }
            
            IsBusy = true;
            var formattedTime = startTime.ToString("yyyy-MM-dd HH:mm:ss");
            DateTime.Parse(formattedTime, System.Globalization.CultureInfo.InvariantCulture);
            var bookingID = BookingId ?? 0;
            int? classRuleId = 0;
            int? rackRateId = 0;
            // Checks the IsEdit property rather than the isEdit parameter; the existing plan's
            // RuleId goes into classRuleId or rackRateId by RuleType "CLASS" or "Rack", and both
            // otherwise stay 0.
            if (this.IsEdit && player != null && player.SelectPricePlan != null)
            {
                classRuleId = player.SelectPricePlan.RuleType == "CLASS" ? player.SelectPricePlan.RuleId : 0;
                rackRateId = player.SelectPricePlan.RuleType == "Rack" ? player.SelectPricePlan.RuleId : 0;
            }

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingPrice, Method.GET);
            request.AddParameter("customerid", customerId);
            request.AddParameter("courseId", courseId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("reservedTime", formattedTime);
            request.AddParameter("hole", NumOfHolesChecked);
            request.AddParameter("teebookingid", bookingID);
            request.AddParameter("slotIntervalMinute", Interval);
            request.AddParameter("isOrganiser", isOrganiser);
            request.AddParameter("organiserCustomerId", OrganiserCustomerId);
            request.AddParameter("classRuleId", classRuleId);
            request.AddParameter("rackRateId", rackRateId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancelToken = new CancellationTokenSource();
            var response = await client.ExecuteTaskAsync(request, cancelToken.Token);

            var res = JsonConvert.DeserializeObject<GetTeeBookingPriceresponse>(response.Content);
            // IsBusy is cleared once a reply arrives; with no Record list nothing else changes.
            IsBusy = false;
            if (res?.Record != null)
            {
                try
                {
                    // Status 0 counts as failure: the server message is shown and the player's
                    // plans stay as they were.
                    if (res.Status == 0)
                    {
                        AlertManager.ShowAlert(res.Message);
                        return;
                    }
                    
                    // Labels are rewritten in place: Title when present, else the class name plus
                    // Ride or Walk from IsCart, e.g. "Member - Ride".
                    res.Record.ForEach(item => { item.ClassName = !string.IsNullOrEmpty(item.Title) ? item.Title : item.ClassName + " - " + (item.IsCart ? "Ride" : "Walk"); });
                    // Ordered by DisplaySequence, then Price, so the first entry is the default
                    // pick; Distinct relies on PriceInfo's equality.
                    var PriceList = res.Record.OrderBy(r => r.DisplaySequence).ThenBy(r => r.Price).Distinct().ToList();
                    long? SelectedRateId = null;
                    // A rack rate with a positive ID becomes the preferred plan for new
                    // selections.
                    if (RackRateObject != null && this?.RackRateObject?.ID > 0 && RackRateObject?.Holes.ToString() != null)
                        SelectedRateId = this?.RackRateObject?.ID;
                    if (player != null)
                    {
                        player.CustomerPricingPlans = new ObservableCollection<PriceInfo>(PriceList);
                        // New selection with a rack rate takes the plan with that RuleId, else the
                        // first; when editing, the plan with the previous RuleId is kept if still
                        // listed, else the first; an empty list gives a blank PriceInfo.
                        if (SelectedRateId != null && SelectedRateId > 0 && !isEdit)
                            player.SelectPricePlan = PriceList.Count() > 0 ? PriceList?.FirstOrDefault(s => s.RuleId == SelectedRateId) ?? PriceList?.FirstOrDefault(s => s.RuleId == SelectedRateId) ?? PriceList?.FirstOrDefault() : new PriceInfo();
                        else
                            player.SelectPricePlan = PriceList.Count() > 0 ? isEdit ? PriceList?.FirstOrDefault(s => s.RuleId == player.SelectPricePlan?.RuleId) ?? PriceList?.FirstOrDefault(s => s.RuleId == player.SelectPricePlan?.RuleId) ?? PriceList?.FirstOrDefault() : PriceList?.FirstOrDefault() : new PriceInfo();
                        UpdateTotalAmount();
                    }
                    // With isDefault the ordered list is also kept as DefaultPricePlans.
                    if (isDefault)
                        DefaultPricePlans = PriceList;

                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    // Errors while applying the plans are shown as the full exception text.
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        /// <summary>
        /// async void, so callers cannot await it or catch its exceptions.
        /// </summary>
        async void UpdatePricePlan()
        {
            // GetPricePlans is started on a background thread with the current rack rate before
            // the class rate step runs.
            if (this?.RackRateObject?.ID > 0)
                await Task.Factory.StartNew(() => GetPricePlans(RackRateObject: RackRateObject));

            if (this.ClasskRateObject?.ID > 0)
            {
                // The class rate is added as a "CLASS" plan to the first player only, so
                // PlayerList needs at least one entry with a non-null plan list.
                this.PlayerList[0]?.CustomerPricingPlans.Add(new PriceInfo() { Price = Convert.ToDouble(this.ClasskRateObject?.Rate ?? 0), RuleId = (int)this.ClasskRateObject.ID, RuleType = "CLASS", ClassName = this.ClasskRateObject.SelectClassType.ClassTypeName, IsCart = this.ClasskRateObject.IsCart, DisplaySequence = this.ClasskRateObject?.DisplaySequence ?? 0 , CourseFoodItemId = (int?)this.ClasskRateObject?.CourseFoodItemId });
                // Selects the plan just added, falling back to the first plan.
                this.PlayerList[0].SelectPricePlan = (this.PlayerList[0]?.CustomerPricingPlans?.FirstOrDefault(s => s.RuleId == this.ClasskRateObject.ID && s.RuleType == "CLASS")) ??
                this.PlayerList[0]?.CustomerPricingPlans?.FirstOrDefault();
            }

            // The total is recomputed even when neither rate is set.
            this.UpdateTotalAmount();
        }
    }
}

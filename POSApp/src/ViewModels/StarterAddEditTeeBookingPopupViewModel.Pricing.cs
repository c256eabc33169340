/*
 * Adds the popup's ReservationType and fetches the price plans that the server's rate rules give
 * the popup's start time, hole count, interval and hole group. The data-access layer answers
 * through a callback, so a TaskCompletionSource turns that callback into an awaitable task. An
 * unauthorized reply logs the user out, any other non-OK reply goes to the error handler, and both
 * give null.
 */
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;

namespace POSApp.ViewModels
{
    public partial class StarterAddEditTeeBookingPopupViewModel
    {
        private string _ReservationType;
        public string ReservationType
        {
            get { return _ReservationType; }
            set { _ReservationType = value; RaisePropertyChanged("ReservationType"); }
        }

        /// <summary>
        /// The price plans the rate rules give this tee time on the POS account; null when the
        /// request fails.
        /// </summary>
        private async Task<PricePlanRateRules> ApplyPriceRateRulesForPOSAccount(bool isDefault)
        {
            if (ApplicationData.Instance.SelectedCourse == null) return null;
            // The await resumes only when the callback sets the result, so a callback that never
            // fires leaves this method waiting.
            var source = new TaskCompletionSource<IRestResponse>();
            POSDataAccess.ApplyPriceRateRulesForPOSAccount(ApplicationData.Instance.SelectedCourse.ID, ApplicationData.Instance.SelectedCourse.Club.ClubId,
                StartTime, NumOfHolesChecked, Interval, HoleGroup.ToString(), isDefault, x => source.SetResult(x));
            var response = await source.Task;
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return null;
            }
            if (response.StatusCode != HttpStatusCode.OK)
            {
                HandleUnprocessableResponseErrorMessage(true, response);
                return null;
            }
            return JsonConvert.DeserializeObject<ApplyPriceRateRulesForPOSAccountResponse>(response.Content)?.Record;
        }
    }
}

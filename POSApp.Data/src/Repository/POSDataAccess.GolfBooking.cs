/*
 * Makes golf booking requests: loyalty points used by a booking group, an extra paid status on a
 * booking, VIP package fees, releasing a lane's held bookings, and finding the main member of a
 * reservation from an order. The two lookups that return IRestResponse use Execute, which blocks
 * the calling thread until the server answers. The others use ExecuteAsync and report back through
 * the callback. Posted bodies are small anonymous objects serialized with Newtonsoft, so the JSON
 * field names are the property names written in each method.
 */
using Newtonsoft.Json;
using POSApp.Config;
using RestSharp;
using System;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess
    {
        /// <summary>
        /// The loyalty points the booking group of a reservation has used; waits for the answer.
        /// </summary>
        public static IRestResponse SetTotalUsedInLoyaltyPointForGolfBookingGroup(decimal reservationId)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SetTotalUsedInLoyaltyPointForGolfBookingGroup, Method.GET);
            request.AddParameter("reservationId", reservationId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // A network failure does not throw here; it comes back as a response whose
            // ResponseStatus shows the error, so callers must check it before reading Content.
            return client.Execute(request);
        }

        public static void UpdateBookingAdditionalPaidStatus(decimal reservationId, int paidStatus, string remarks, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateBookingAdditionalPaidStatus, Method.POST);
            // The body is sent as {ReservationId, PaidStatus, Remarks}. Newtonsoft writes a null
            // remarks as "Remarks":null rather than dropping the field.
            var JsonBody = JsonConvert.SerializeObject(new { ReservationId = reservationId, PaidStatus = paidStatus, Remarks = remarks });
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The VIP fees of the packages of a teebox at a time and venue; waits for the answer.
        /// </summary>
        public static IRestResponse GetPackageVipFee(int? teeboxId, DateTime dateTime, long venueId, int packageId)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPackageVipFee, Method.GET);
            // When teeboxId is null, the parameter is left out entirely rather than sent empty, so
            // the server gets only dateTime, venueId and packageId.
            if (teeboxId != null)
                request.AddParameter("teeboxId", teeboxId);
            // Formatted as a 24-hour clock time down to whole seconds, with no fraction and no
            // time zone. A value at half past two in the afternoon is sent with 14:30:00 after its
            // date.
            request.AddParameter("dateTime", dateTime.ToString("yyyy-MM-dd HH:mm:ss"));
            request.AddParameter("venueId", venueId);
            request.AddParameter("packageId", packageId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            return client.Execute(request);
        }

        /// <summary>
        /// Releases the bookings that a register lane holds at a tee location.
        /// </summary>
        public static void ReleaseBookingFromStartOverButton(string teeLocation, int laneId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ReleaseBookingFromStartOverButton, Method.POST);
            // The body holds only the tee location and lane id. Which bookings are released is
            // decided by the server from these two values.
            var JsonBody = JsonConvert.SerializeObject(new { TeeLocation = teeLocation, LaneId = laneId });
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void SearchReservationMainMemberNameFromOrder(long? orderMasterId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchReservationMainMemberNameFromOrder, Method.GET);
            // Unlike teeboxId above, orderMasterId is always added, even when it is null.
            request.AddParameter("orderMasterId", orderMasterId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }
    }
}

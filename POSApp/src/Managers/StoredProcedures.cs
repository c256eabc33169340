using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System;
using System.Collections.Generic;
using System.Net;

namespace POSApp.Managers
{
    /// <summary>
    /// The golf booking look-ups and updates of the register, through the POS API.
    /// </summary>
    public static class StoredProcedures
    {
        /// <summary>
        /// The loyalty points used by the booking group of the reservation; null when no loyalty
        /// card is attached or the server has no answer.
        /// </summary>
        public static decimal? SetTotalUsedInLoyaltyPointForGolfBookingGroup(LoyaltyCard loyaltyCard, decimal reservationId)
        {
            if (loyaltyCard == null)
                return null;
            var response = POSDataAccess.SetTotalUsedInLoyaltyPointForGolfBookingGroup(reservationId);
            if (response.StatusCode != HttpStatusCode.OK || string.IsNullOrEmpty(response.Content))
                return null;
            return (decimal?)JObject.Parse(response.Content).GetValue("Record", StringComparison.OrdinalIgnoreCase);
        }

        public static void UpdateBookingAdditionalPaidStatus(decimal reservationId, int paidStatus, string remarks)
        {
            POSDataAccess.UpdateBookingAdditionalPaidStatus(reservationId, paidStatus, remarks, x => { });
        }

        /// <summary>
        /// The package VIP fees of the teebox at that time and venue; null when the server has no
        /// answer.
        /// </summary>
        public static List<PackageVipFee> GET_PackagVIPFee(int? teeboxId, DateTime dateTime, long venueId, int packageId)
        {
            var response = POSDataAccess.GetPackageVipFee(teeboxId, dateTime, venueId, packageId);
            if (response.StatusCode != HttpStatusCode.OK || string.IsNullOrEmpty(response.Content))
                return null;
            return JObject.Parse(response.Content).GetValue("Record", StringComparison.OrdinalIgnoreCase)?.ToObject<List<PackageVipFee>>();
        }

        public static void ReleaseBookingFromStartOverButton(string teeLocation, int laneId)
        {
            POSDataAccess.ReleaseBookingFromStartOverButton(teeLocation, laneId, x => { });
        }
    }
}

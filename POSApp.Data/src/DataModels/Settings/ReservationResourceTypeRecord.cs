/*
 * Holds the list of reservation resource types under the ReservationResourceTypes key.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class ReservationResourceTypeRecord
    {
        public List<ReservationResourceType> ReservationResourceTypes { get; set; }
    }
}

/*
 * Holds the list of reservation resources under the ReservationResources key.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class ReservationResourceRecord
    {
        public List<ReservationResource> ReservationResources { get; set; }
    }
}

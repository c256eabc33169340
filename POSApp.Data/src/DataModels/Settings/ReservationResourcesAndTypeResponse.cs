/*
 * Response whose Record lists resource types, each with its own resources, under the
 * ReservationResourceTypes key; the record type is declared in the same file.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class ReservationResourcesAndTypeResponse : BaseResponseBody
    {
        public ReservationResourcesAndTypeRecord Record { get; set; }
    }

    public class ReservationResourcesAndTypeRecord
    {
        public List<ReservationResourcesAndTypes> ReservationResourceTypes { get; set; }
    }
}

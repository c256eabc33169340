/*
 * Server reply whose Record is the list of room types.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class RoomTypeResponse : BaseResponseBody
    {
        public List<RoomTypeInfo> Record { get; set; }
    }
}

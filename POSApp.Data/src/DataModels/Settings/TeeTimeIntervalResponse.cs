/*
 * Server reply whose Record lists tee time intervals with their time windows.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class TeeTimeIntervalResponse : BaseResponseBody
    {
        public List<TeeTimeInterval> Record { get; set; }
    }
}

using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using POSApp.Data.Repository;
using POSApp.Models;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel
    {
        /// <summary>
        /// True when the user's last time-log entry of the club is still open (clocked in, not yet
        /// clocked out); false when there is none or the request fails.
        /// </summary>
        public Task<bool> CheckIfUserHasClockedIn(long adminUserId, long? clubId)
        {
            var result = new TaskCompletionSource<bool>();
            POSDataAccess.GetLogLast(adminUserId, clubId, x =>
            {
                var response = x.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<ClockTabResponseBody>(x.Content) : null;
                var lastEntry = response?.Record?.LastTimeLogEntry;
                result.TrySetResult(lastEntry != null && string.IsNullOrEmpty(lastEntry.ClockOutTime));
            });
            return result.Task;
        }
    }
}

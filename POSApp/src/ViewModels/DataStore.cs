using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System.Net;
using System.Threading.Tasks;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Loads data that callers wait for as a task instead of through a callback.
    /// </summary>
    public static class DataStore
    {
        /// <summary>
        /// Loads a sold order by id (as a reopened order is loaded). Gives null when the id is
        /// null, the call fails or the order is not found.
        /// </summary>
        public static Task<POSOrder> GetPOSOrder(long? id)
        {
            var result = new TaskCompletionSource<POSOrder>();
            if (id == null)
            {
                result.SetResult(null);
                return result.Task;
            }
            POSDataAccess.GetOrderDetails(id.ToString(), response =>
            {
                POSOrder order = null;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var detail = JsonConvert.DeserializeObject<OrderDetailResponseBody>(response.Content)?.Record?.Order;
                    if (detail != null)
                    {
                        var settings = new JsonSerializerSettings { Error = (s, e) => e.ErrorContext.Handled = true };
                        order = JsonConvert.DeserializeObject<POSOrder>(JsonConvert.SerializeObject(detail, settings), settings);
                    }
                }
                result.SetResult(order);
            });
            return result.Task;
        }
    }
}

using System;
using POSApp.Config;
using POSApp.Data.DataModels;
using RestSharp;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel
    {
        private static string EngineUrl => RestConfig.EngineUrl;

        private SystemData SystemData => BaseModel.SystemData;

        /// <summary>
        /// Sends a request to the distribution engine with the engine's token and this device's
        /// headers, the body as JSON.
        /// </summary>
        private void SendRestRequest(string path, Method method, object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(EngineUrl);
            var request = new RestRequest(path, method);
            request.AddHeader("Authorization", "Bearer " + BaseModel.SystemData.Token);
            request.AddHeader("DEVICEID", POSApp.Models.CommonFunctions.GetDeviceID());
            request.AddHeader("SYSTEMNAME", POSApp.Models.CommonFunctions.GetClubName());
            request.AddJsonBody(body);
            client.ExecuteAsync(request, callback);
        }
    }
}

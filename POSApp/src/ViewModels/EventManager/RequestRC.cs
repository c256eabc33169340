using POSApp.Config;
using RestSharp;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// A request to the POS API carrying the same headers as the POSDataAccess calls.
    /// </summary>
    public class RequestRC : RestRequest
    {
        public RequestRC(string resource, Method method) : base(resource, method)
        {
            AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
        }
    }
}

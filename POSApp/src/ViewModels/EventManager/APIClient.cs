using System;
using POSApp.Config;
using RestSharp;
using RestSharp.Authenticators;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// A client of the POS API end point that signs its requests with the user's name and
    /// password (HTTP basic) when authenticate is true.
    /// </summary>
    public class APIClient : RestClient
    {
        public APIClient(bool authenticate, string userName, string password) : base(RestConfig.EndPoint)
        {
            if (authenticate)
            {
                Authenticator = new HttpBasicAuthenticator(userName, password);
            }
        }

        /// <summary>
        /// Runs the request; a transport failure goes to error, any answer to callback.
        /// </summary>
        public RestRequestAsyncHandle ExecuteAsync(IRestRequest request, Action<IRestResponse> callback, Action<Exception> error)
        {
            return this.ExecuteAsync(request, response =>
            {
                if (response.ErrorException != null)
                {
                    error(response.ErrorException);
                }
                else
                {
                    callback(response);
                }
            });
        }
    }
}

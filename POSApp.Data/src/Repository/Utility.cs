/*
 * Builds and sends RestSharp calls to the API, with header names and values taken from RestConfig
 * and the client key taken from the ClientKey app setting. The Create methods only assemble a
 * RestRequest with a JSON content type, the client key and, for the secure and GET builders, the
 * API key, user token and POS version. The send methods (SendRequest, RequestAPI, Login,
 * ConfigureRole) make a new RestClient per call and deliver the response to a callback. LoginAsync
 * and SendRequestAsync return tasks instead.
 */
using RestSharp;
using System;
using System.Configuration;
using System.Collections.Generic;
using POSApp.Config;
using System.Threading.Tasks;
using RestSharp.Authenticators;
using Newtonsoft.Json;

namespace POSApp.Data.Repository
{
    public class Utility
    {
        /// <summary>
        /// Posts the credentials with API key, POS version and client key headers and returns the
        /// raw response; status checks and parsing are left to the caller.
        /// </summary>
        public static async Task<IRestResponse> LoginAsync(string userName, string pwd)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Login, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            // With POST and no body set, RestSharp sends these parameters as form fields.
            request.AddParameter("UserName", userName);
            request.AddParameter("Password", pwd);
            request.AddHeader("Content-Type", "application/json");
            return await client.ExecuteTaskAsync(request);
        }
        /// <summary>
        /// Callback form of LoginAsync: it builds the same request, returns at once, and passes the
        /// response to callback when it arrives.
        /// </summary>
        public static void Login(string userName, string pwd, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Login, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddParameter("UserName", userName);
            request.AddParameter("Password", pwd);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends a request built elsewhere to RestConfig.EndPoint after adding the client key and a
        /// JSON content type.
        /// </summary>
        public static void RequestAPI(RestRequest request, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var clientKey = ConfigurationManager.AppSettings["ClientKey"];
            request.AddHeader(RestConfig.POSClientKey, clientKey);
            request.AddHeader("Content-Type", "application/json");
            AddClientKeyHeader(request);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Adds no API key or user token; a non-null body is serialized with Json.NET and set as
        /// the raw request body, and a null body sends none.
        /// </summary>
        public static RestRequest CreateRequest(string endPoint, Method method, object body)
        {
            var request = new RestRequest(endPoint, method);
            AddClientKeyHeader(request);
            if (body != null)
            {
                string bodyData = Newtonsoft.Json.JsonConvert.SerializeObject(body);
                request.AddParameter("application/json", bodyData, ParameterType.RequestBody);
            }
            request.AddHeader("Content-Type", "application/json");
            return request;
        }
        /// <summary>
        /// Reuses CreateRequest for body handling, then adds the API key, the user token stored in
        /// RestConfig and the POS version.
        /// </summary>
        public static RestRequest CreateSecureRequest(string endPoint, Method method, object body)
        {
            var request = CreateRequest(endPoint, method, body);
            AddClientKeyHeader(request);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            return request;
        }
        /// <summary>
        /// Each dictionary entry becomes a RestSharp parameter, and token and POS version come from
        /// the arguments rather than RestConfig; a null dictionary throws in the foreach.
        /// </summary>
        public static RestRequest CreateGetRequest(string endPoint, Method method, string APIUserTokenValue, string POSVersionValue, Dictionary<string, object> parameters)
        {
            var request = new RestRequest(endPoint, method);
            AddClientKeyHeader(request);
            foreach (KeyValuePair<string, object> item in parameters)
            {
                request.AddParameter(item.Key, item.Value);
            }
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            return request;
        }
        /// <summary>
        /// Like the overload above but reads the token and POS version from RestConfig; with
        /// Method.GET, {"Page": 1} becomes ?Page=1 on the URL.
        /// </summary>
        public static RestRequest CreateGetRequest(string endPoint, Method method, Dictionary<string, object> parameters)
        {
            var request = new RestRequest(endPoint, method);
            foreach (KeyValuePair<string, object> item in parameters)
            {
                request.AddParameter(item.Key, item.Value);
            }
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            return request;
        }
        /// <summary>
        /// Pass the result to the SendRequest overload that takes an authenticator to add HTTP
        /// Basic credentials.
        /// </summary>
        public static HttpBasicAuthenticator CreateAuthenticator(string key, string secret)
        {
            return new HttpBasicAuthenticator(key, secret);
        }
        public static void SendRequest(RestRequest request, Action<IRestResponse> callback)
        {
            // Overload resolution picks the three-parameter version rather than the one with an
            // optional timeout, so this path neither sets TLS 1.2 nor a timeout.
            SendRequest(RestConfig.EndPoint, request, callback);
        }
        public static void SendRequest(string baseUrl, RestRequest request, Action<IRestResponse> callback)
        {
            var client = new RestClient(baseUrl);
            client.ExecuteAsync(request, callback);
        }
        public static void SendRequest(string baseUrl, RestRequest request, Action<IRestResponse> callback, int? timeout = null)
        {
            // Replaces the process-wide protocol setting with TLS 1.2 alone, which affects every
            // later HTTP call in the app.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            var client = new RestClient(baseUrl);
            // Null, zero or negative timeouts keep the client default; 30000 is applied as 30000
            // milliseconds.
            if (timeout != null && timeout > 0)
            {
                client.Timeout = (int)timeout;
            }
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Runs on a thread-pool thread that blocks on .Result, always against RestConfig.EndPoint;
        /// ExecuteGetTaskAsync sends GET whatever method the request had, and the content is parsed
        /// with Json.NET.
        /// </summary>
        public static async Task<T> SendRequestAsync<T>(RestRequest request)
        {
          return await Task.Run(() =>
            {
                var client = new RestClient(RestConfig.EndPoint);
                IRestResponse response = client.ExecuteGetTaskAsync<T>(request).Result;
                return JsonConvert.DeserializeObject<T>(response.Content);
            });
        }
        /// <summary>
        /// Same as the timeout overload, but the given authenticator, such as one from
        /// CreateAuthenticator, is attached to the client.
        /// </summary>
        public static void SendRequest(string baseUrl, RestRequest request, HttpBasicAuthenticator authenticator, Action<IRestResponse> callback, int? timeout = null)
        {
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            var client = new RestClient(baseUrl);
            if (timeout != null && timeout > 0)
            {
                client.Timeout = (int)timeout;
            }
            client.Authenticator = authenticator;
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Sends the admin user id and role id as GET query parameters with API key, POS version
        /// and client key headers, but no user token.
        /// </summary>
        public static void ConfigureRole(long AdminUserId, long? roleId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ConfigureRole, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddParameter("AdminUserId", AdminUserId);
            request.AddParameter("RoleId", roleId);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reads ClientKey from the app configuration each time; a missing key yields null as the
        /// header value.
        /// </summary>
        private static void AddClientKeyHeader(RestRequest request)
        {
            var clientKey = ConfigurationManager.AppSettings["ClientKey"];
            request.AddHeader(RestConfig.POSClientKey, clientKey);
        }
    }
}

/*
 * Deserializes a RestSharp response body into T and returns null instead of throwing when the body
 * cannot be parsed.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using System;

namespace POSApp.DataAccessHelper
{
    public class DataAccessUtility<T> where T : class
    {
        public static T DesearlizeResponse(IRestResponse x)
        {
            T ret = null;
            try
            {
                var body = x.Content;
                // This parse only checks the body. A body that is not a JSON object or array, such
                // as a bare number or HTML, throws here, and the catch leaves ret null.
                JsonConvert.DeserializeObject<JContainer>(body);
                ret = JsonConvert.DeserializeObject<T>(body);
            }
            catch (Exception)
            { }
            return ret;
        }
    }
}

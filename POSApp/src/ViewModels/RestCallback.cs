using RestSharp;
using System;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The callback RestHelper hands the response to.
    /// </summary>
    public class RestCallback
    {
        public Action<IRestResponse> prediction { get; set; }
    }
}

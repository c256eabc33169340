/*
 * Posts form-encoded field sets to a payment gateway's web services and reads the XML replies. One
 * call stores a customer and one stores a card. Each public method blocks on its HTTP call, then
 * passes the body to a private parser that finds elements in that service's XML namespace. The
 * customer call returns its key through a callback, while the card call returns a response object
 * or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using POSApp.Data.DataModels.Spreedly;

namespace POSApp.Handler
{
    public class BasysCreditCardTokenGenerator
    {
        /// <summary>
        /// The request dictionary becomes the form body as given. The callback runs only when the
        /// gateway answers with a success status, so on any other status the caller hears nothing
        /// back.
        /// </summary>
        public void GenerateBasysCustomerKeyToken(Dictionary<string, string> request, Action<string> returnCustomerKey)
        {
            {
                using (HttpClient client = new HttpClient())
                {
                    // Assigning here replaces the process-wide protocol setting with TLS 1.2
                    // alone, which affects every later request in the process, including the card
                    // call below.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    HttpRequestMessage httpRequest = new HttpRequestMessage(HttpMethod.Post, @"https://basyspro.payment-gate.net/vt/ws/recurring.asmx/ManageCustomer")
                    {
                        Content = new FormUrlEncodedContent(request)
                    };
                    // Blocking on Result makes this call synchronous; a network failure surfaces
                    // from here as an AggregateException.
                    HttpResponseMessage response = client.SendAsync(httpRequest).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        string responseString = response.Content.ReadAsStringAsync().Result;
                        string customerKey = DeserializeBasysSaveCustomerResponse(responseString);
                        // The key passed on may be null when the reply has no CustomerKey element.
                        returnCustomerKey(customerKey);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a non-success HTTP status; otherwise returns the parsed reply.
        /// </summary>
        public BasysCardTokenResponse GenerateBasysCardToken(Dictionary<string, string> data)
        {
            using (HttpClient client = new HttpClient())
            {
                // Unlike the customer call, this ORs TLS 1.1 and 1.2 into whatever protocols are
                // already enabled.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, @"https://basyspro.payment-gate.net/ws/cardsafe.asmx/StoreCard")
                {
                    Content = new FormUrlEncodedContent(data)
                };
                HttpResponseMessage response = client.SendAsync(request).Result;
                if (response.IsSuccessStatusCode)
                {
                    string responseString = response.Content.ReadAsStringAsync().Result;
                    return DeserializeXmlResponseOfBasysCardSave(responseString);
                }
                else
                {
                    return null;
                }
            }
        }

        private BasysCardTokenResponse DeserializeXmlResponseOfBasysCardSave(string response)
        {
            var xmlResponse = System.Xml.Linq.XDocument.Parse(response);
            System.Xml.Linq.XNamespace ns = "http://pmn.payment-gate.net/ws/"; // this only works if the xmlns attribute is added correctly
            // All lookups below start from the first Response element; when there is none, the
            // null-conditional chain leaves result, resp and extraData null.
            var request = xmlResponse.Descendants(ns + "Response");
            var result = request.FirstOrDefault()?.Descendants(ns + "Result").FirstOrDefault().Value;
            var resp = request.FirstOrDefault()?.Descendants(ns + "RespMSG").FirstOrDefault().Value;
            var extraData = request.FirstOrDefault()?.Descendants(ns + "ExtData").FirstOrDefault();
            // Without an ExtData element the token stays an empty string.
            string token = string.Empty;
            if (extraData?.Value != null)
            {
                try
                {
                    token = extraData.Value;
                    // ExtData holds markup as text, so the token is the text between the first '>'
                    // and the next '<'. For "<Token>ABC</Token>", Split('>')[1] is "ABC</Token"
                    // and Split('<')[0] is "ABC".
                    token = token.Split('>')[1].Split('<')[0];
                }
				catch(Exception ex)
				{
                    // A value with no '>' makes the index throw, so the token ends up null rather
                    // than empty.
                    token = null;
				}
            }
            // Result is 1 when the reply carries no Result element; int.Parse throws on
            // non-numeric text, and that exception leaves GenerateBasysCardToken.
            return new BasysCardTokenResponse()
            {
                CardSafeToken = token,
                RespMSG = resp,
                Result = result != null ? int.Parse(result) : 1
            };
        }

        private string DeserializeBasysSaveCustomerResponse(string response)
        {
            var xmlResponse = System.Xml.Linq.XDocument.Parse(response);
            System.Xml.Linq.XNamespace ns = "http://www.tpisoft.com/Admin/ws"; // this only works if the xmlns attribute is added correctly
            var recurringResult = xmlResponse.Descendants(ns + "RecurringResult");
            if (recurringResult == null)
            {
                return null;
            }
            // Only the first RecurringResult is read, and a missing CustomerKey yields null.
            return recurringResult.FirstOrDefault()?.Descendants(ns + "CustomerKey").FirstOrDefault()?.Value;
        }
    }
}

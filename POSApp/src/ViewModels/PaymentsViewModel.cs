/*
 * Takes card sales through a web gateway in two forms: a card swiped on a reader and card details
 * typed by hand. Both start from the same base request with the course's account login, then fill
 * in the card fields and post the form on a background task. The XML reply is read into a response
 * object, and PaymentsModelEvent is raised with it on the UI thread. Subscribe to the event before
 * calling a payment method, because the result only arrives through it.
 */
using POSApp.DialogWindows;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Card details of the payment being taken and the card payments sent straight to the Basys
    /// gateway. Every outcome is reported through PaymentsModelEvent, with the gateway response
    /// (a BasysPaymentResponse for Basys) as the sender.
    /// </summary>
    [Export(typeof(PaymentsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PaymentsViewModel : ViewModelBase
    {
        private const string BasysProcessCreditCardUrl = @"https://basyspro.payment-gate.net/ws/transact.asmx/ProcessCreditCard";

        /// <summary>
        /// Raised once per sale attempt, with the response as sender and EventArgs.Empty as the
        /// arguments.
        /// </summary>
        public event EventHandler PaymentsModelEvent;

        /// <summary>
        /// Card entered by hand or tokenized for the current payment.
        /// </summary>
        public CCInformation CardInfo { get; set; }

        /// <summary>
        /// Card read by a swipe reader for the current payment.
        /// </summary>
        public CardData CardData { get; set; }

        /// <summary>
        /// Outcome of a payment taken on a terminal.
        /// </summary>
        public PaymentTransactionResult Result { get; set; }

        public void BasysSwipePayment(CardData cardData, decimal amount, string invoiceNumber)
        {
            var data = BasysRequest(amount, invoiceNumber);
            // A swiped sale sends no card number, expiry or CVV; the card travels only in MagData.
            data["CardNum"] = "";
            data["ExpDate"] = "";
            // Track 2 is used when it is present, and Track 1 is the fallback when Track 2 is null
            // or empty.
            data["MagData"] = string.IsNullOrEmpty(cardData?.Track2) ? cardData?.Track1 : cardData.Track2;
            // The name comes from the masked Track 1 when it is not blank, otherwise from the raw
            // Track 1.
            data["NameOnCard"] = GetCustomerNameWithSwipeString(string.IsNullOrWhiteSpace(cardData?.Track1Masked) ? cardData?.Track1 : cardData.Track1Masked);
            data["CVNum"] = "";
            SendBasysSale(data);
        }

        public void BasysManualCardPayment(CCInformation ccInformation, decimal amount, string cardHolderName)
        {
            // A typed-in sale has no invoice number, so InvNum goes out empty.
            var data = BasysRequest(amount, null);
            data["CardNum"] = ccInformation?.CCNumber ?? "";
            data["ExpDate"] = ccInformation?.CCExpiration ?? "";
            data["MagData"] = "";
            data["NameOnCard"] = cardHolderName ?? "";
            data["CVNum"] = ccInformation?.CVV2 ?? "";
            SendBasysSale(data);
        }

        /// <summary>
        /// The holder name of a track 1 string ("%B4111...^DOE/JOHN^...") as "JOHN DOE"; the text
        /// itself when it holds no name field.
        /// </summary>
        public string GetCustomerNameWithSwipeString(string swipeString)
        {
            if (string.IsNullOrEmpty(swipeString))
            {
                return string.Empty;
            }
            var parts = swipeString.Split('^');
            // Text with no '^' has no name field, so the trimmed whole string comes back.
            if (parts.Length < 2)
            {
                return swipeString.Trim();
            }
            // Only the second '^' field is read. A name without '/', such as "^DOE^", returns just
            // "DOE".
            var names = parts[1].Split('/');
            if (names.Length < 2)
            {
                return names[0].Trim();
            }
            return (names[1].Trim() + " " + names[0].Trim()).Trim();
        }

        private Dictionary<string, string> BasysRequest(decimal amount, string invoiceNumber)
        {
            // With no course or no account set, the user name and password go out as empty strings
            // instead of failing.
            var basysAccount = ApplicationData.Instance.SelectedCourse?.BasysAccount;
            return new Dictionary<string, string>
            {
                { "UserName", basysAccount?.Username?.Trim() ?? "" },
                { "Password", basysAccount?.Password?.Trim() ?? "" },
                { "TransType", "Sale" },
                { "Amount", amount.ToString("0.00") },
                { "InvNum", invoiceNumber ?? "" },
                { "PNRef", "" },
                { "Zip", "" },
                { "Street", "" },
                { "ExtData", "" }
            };
        }

        /// <summary>
        /// Runs off the UI thread; a failed request is reported as a declined response carrying
        /// the error text.
        /// </summary>
        private void SendBasysSale(Dictionary<string, string> data)
        {
            Task.Run(() =>
            {
                BasysPaymentResponse response;
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        // OR-ing adds TLS 1.1 and 1.2 to the protocols already enabled for the
                        // whole process and keeps the existing ones.
                        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, BasysProcessCreditCardUrl)
                        {
                            Content = new FormUrlEncodedContent(data)
                        };
                        // Blocking on Result is done inside Task.Run, so the wait holds a worker
                        // thread and not the UI.
                        HttpResponseMessage httpResponse = client.SendAsync(request).Result;
                        // A non-success HTTP status becomes Result -1 with the status reason
                        // phrase as the message.
                        response = httpResponse.IsSuccessStatusCode
                            ? ReadBasysResponse(httpResponse.Content.ReadAsStringAsync().Result)
                            : new BasysPaymentResponse { Result = -1, RespMSG = httpResponse.ReasonPhrase };
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including XML that will not parse in ReadBasysResponse,
                    // becomes Result -1 with the exception text.
                    response = new BasysPaymentResponse { Result = -1, RespMSG = ex.Message };
                }
                // The event is marshalled to the dispatcher so subscribers can touch bound UI
                // state directly.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    PaymentsModelEvent?.Invoke(response, EventArgs.Empty);
                }));
            });
        }

        private static BasysPaymentResponse ReadBasysResponse(string responseString)
        {
            var xmlResponse = System.Xml.Linq.XDocument.Parse(responseString);
            System.Xml.Linq.XNamespace ns = "http://pmn.payment-gate.net/ws/";
            // Only the first Response element in the gateway's namespace is read. Elements outside
            // that namespace do not match.
            var node = xmlResponse.Descendants(ns + "Response").FirstOrDefault();
            int result;
            // A missing or non-numeric Result becomes -1, the same value used for transport
            // failures. RespMSG, PNRef and ExtData come back null when they are absent.
            if (!int.TryParse(node?.Descendants(ns + "Result").FirstOrDefault()?.Value, out result))
            {
                result = -1;
            }
            return new BasysPaymentResponse
            {
                Result = result,
                RespMSG = node?.Descendants(ns + "RespMSG").FirstOrDefault()?.Value,
                PNRef = node?.Descendants(ns + "PNRef").FirstOrDefault()?.Value,
                ExtData = node?.Descendants(ns + "ExtData").FirstOrDefault()?.Value
            };
        }
    }
}

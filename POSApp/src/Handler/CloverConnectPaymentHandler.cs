/*
 * Helpers for a card terminal integration. They map brand codes to display names, read the printer
 * flag from the sale account, build the list of receipt delivery choices, send email and SMS
 * receipts through the data layer, and pull the account number out of swiped track data. The
 * receipt senders get each reply in a callback from POSDataAccess and post any alert to the
 * application dispatcher so it runs on the UI thread. The class derives from ViewModelBase, whose
 * HandleUnprocessableResponseErrorMessage the senders call for unexpected statuses.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views;
using RestSharp;

namespace POSApp.Handler
{
    public class CloverConnectPaymentHandler : ViewModelBase
    {
        public static string[] cardEntryMethods = { "MAG_STRIPE", "EMV", "NFC", "MANUAL" };

        public static string GetCardBrand(string CardBrand)
        {
            // The input is lowercased before matching, so "AMEX", "Amex" and "a" all give "Amex",
            // and "MC" gives "MasterCard".
            switch (CardBrand?.ToLower())
            {
                case "amex":
                case "A":
                case "a":
                    return "Amex";
                case "D":
                case "d":
                    return "Discover";
                case "mc":
                case "M":
                case "m":
                    return "MasterCard";
                case "N":
                case "n":
                    return "Non-co-branded debit card";
                case "V":
                case "v":
                    return "Visa";
                default:
                    // Unknown codes pass through unchanged rather than becoming "", and null stays
                    // null.
                    return CardBrand?.ToString();
            }
        }

        /// <summary>
        /// True only when a sale account exists and its printer flag is true; a missing account
        /// gives false.
        /// </summary>
        public static bool shouldUseCloverPrinter()
        {
            var cloverAccount = Models.CommonFunctions.GetCloverConnectAccountForSale();
            if (cloverAccount?.UseCloverPrinter == true)
                return true;
            return false;
        }

        /// <summary>
        /// The first three options are always present, in this order. SMS is appended last, and
        /// only when text messaging is enabled in the settings. The address and phone are carried
        /// as additionalData exactly as passed, null included.
        /// </summary>
        public static List<DeliveryOption> GetdeliveryOptions(string EmailID, string Phone)
        {
            bool SendSms = ApplicationData.Instance.Settings.IsTextMessagingEnabled;

            List<DeliveryOption> deliveryOptions = new List<DeliveryOption>
                    {
                        new DeliveryOption
                        {
                            additionalData = null,
                            method = "NO_RECEIPT"
                        },
                        new DeliveryOption
                        {
                            additionalData = null,
                            method = "PRINT"
                        },
                        new DeliveryOption
                        {
                            additionalData = EmailID,
                            method = "EMAIL"
                        }
                    };

            if (SendSms)
            {
                deliveryOptions.Add(new DeliveryOption
                {
                    additionalData = Phone,
                    method = "SMS"
                });
            }
            return deliveryOptions;
        }

        public void SendEmailReceipt(string EmailID, string OrderID)
        {
            // The callback receives the raw HTTP response, and a 401 status is ignored without any
            // alert.
            POSDataAccess.EmailReceipt2(EmailID, OrderID, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    var responseModel = JsonConvert.DeserializeObject<JContainer>(x.Content);

                    // Status is cast to long, so the JSON must carry it as an integer; whatever
                    // its value, the server's Message is shown.
                    if ((long)(responseModel.SelectToken("Status").Value<JValue>()).Value == 0)
                    {
                        // BeginInvoke queues the alert on the UI thread without waiting for it to
                        // be shown.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert((responseModel.SelectToken("Message").Value<JValue>()).ToString());
                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert((responseModel.SelectToken("Message").Value<JValue>()).ToString());
                        }));
                    }
                }
                else
                {
                    // Any status other than 401 and 200 goes to the shared base-class error
                    // handler.
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        public void SendSMSReceipt(string Phone, string OrderID)
        {
            // The request runs on a thread-pool task so the caller is not held while it is sent.
            // The task is never awaited, so the caller gets no completion or error signal.
            Task t = new Task(() =>
            {
                POSDataAccess.SMSReceipt(Phone, OrderID, x =>
                {
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                    }
                    else if (x.StatusCode == HttpStatusCode.OK)
                    {
                        // Replies are handled as for email: a 401 is silent, a 200 shows Message,
                        // and other statuses go to the base handler.
                        var responseModel = JsonConvert.DeserializeObject<JContainer>(x.Content);

                        if ((long)(responseModel.SelectToken("Status").Value<JValue>()).Value == 0)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert((responseModel.SelectToken("Message").Value<JValue>()).ToString());
                            }));
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert((responseModel.SelectToken("Message").Value<JValue>()).ToString());
                            }));
                        }
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });
            });
            t.Start();
        }

        /// <summary>
        /// Same slicing rule as the card-entry helpers: the text from start to end, trimmed, with
        /// "" when out of range and null for a null source.
        /// </summary>
        public static string GetSubString(string strSource, int start, int end)
        {
            try
            {
                return (strSource?.Substring(start, end - start))?.ToString().Trim();
            }
            catch (Exception e)
            {

            }
            return "";
        }

        /// <summary>
        /// Returns "" for blank input, or when no ';' comes before the first '=' in the chosen
        /// segment. Example: "%B12345^DOE/JOHN^2512?;12345=2512?" splits on '?' into
        /// "%B12345^DOE/JOHN^2512" and ";12345=2512". The second part holds ';', so it is used; the
        /// text before '=' is ";12345", and the part after its first ';' is "12345".
        /// </summary>
        public static string GetVoucherNumber(string track)
        {
            string voucherNumber = "";

            ApplicationLogger.Info("CloverConnectPaymentHandler - GetVoucherNumber- track received");

            if (string.IsNullOrWhiteSpace(track))
                return voucherNumber;
            
            // Uses the segment after the first '?' when it holds a ';' start, else the first segment.
            var trackParts = track.Split('?');
            var track2 = trackParts.Length > 1 && trackParts[1].Contains(";") ? trackParts[1] : trackParts[0];
            ApplicationLogger.Info("CloverConnectPaymentHandler - GetVoucherNumber- track2-1");
            // A doubled ';' would leave an empty part between the semicolons. For ";;12345=2512",
            // the replace gives "#;12345=2512", and the part after the first ';' is "12345" rather
            // than "".
            track2 = track2.Replace(";;", "#;");
            ApplicationLogger.Info("CloverConnectPaymentHandler - GetVoucherNumber- track2-2");
            // An '=' directly before ';' becomes '#', so that '=' no longer ends the text taken as
            // the number part below.
            track2 = track2.Replace("=;", "#;");
            ApplicationLogger.Info("CloverConnectPaymentHandler - GetVoucherNumber- track2-1");
            var card_number = track2.Split('=')[0];
            ApplicationLogger.Info("CloverConnectPaymentHandler - GetVoucherNumber- card_number-1");
            var cardParts = card_number.Split(';');
            card_number = cardParts.Length > 1 ? cardParts[1] : "";
            ApplicationLogger.Info("CloverConnectPaymentHandler - GetVoucherNumber- card_number-2");
            // Leading spaces are dropped, while trailing ones are kept.
            card_number = card_number.TrimStart();
            ApplicationLogger.Info("CloverConnectPaymentHandler - GetVoucherNumber- card_number-3");
            if (card_number != "")
            {
                voucherNumber = card_number;
            }
            return voucherNumber;
        }
    }
}

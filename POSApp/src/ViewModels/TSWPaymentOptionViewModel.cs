/*
 * Charges a created order to a guest's hotel room through the TSW room-charge endpoint. RoomCharge
 * builds the payment from the order total and ID and from the booking references in the TSW body,
 * then posts it as JSON with the configured key, version and token headers. It returns the parsed
 * reply only on success and null otherwise.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Windows;
using POSApp;

namespace POSApp.ViewModels
{
    [Export(typeof(TSWPaymentOptionViewModel))]
    public class TSWPaymentOptionViewModel : ViewModelBase
    {
        private bool isBusy = false;
        /// <summary>
        /// Set to true only when a charge returns Status 1; nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool IsRoomchargeSucess = false;

        public bool IsBusy
        {
            get { return isBusy; }
            // Raises the change notice on every set, even when the value is unchanged.
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        [ImportingConstructor]
        public TSWPaymentOptionViewModel()
        {
        
        }
        public TswRoomResponseData RoomCharge(CreateOrderResponseBody orderRequestBody, TSWResponseBody body)
        {
            try
            {
                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                // The site id comes from the first TSW integration entry; an empty list or a
                // non-numeric AccountID throws into the catch below.
                var paymentMethod = new PaymentMethod
                {
                    siteId = Convert.ToInt32(ApplicationData.Instance.TswIntegration[0].AccountID),
                    amount = Convert.ToDouble(orderRequestBody.Record.GrandTotal),
                    referenceNumber = "Check#: " + orderRequestBody.Record.ID,
                    createdDate = DateTime.UtcNow,
                    references = new References
                    {
                        ReservationID = body.references.ReservationID,
                        RoomFolio = body.references.RoomFolio,
                        IncidentalsFolio = body.references.IncidentalsFolio,
                    }
                };
                var objPaymentMethodContent = new PaymentMethodContent { paymentMethod = paymentMethod, };
                var request = new TSWRoomChargeRequestBody
                {
                    clubId = clubId,
                    paymentMethodContent = objPaymentMethodContent,
                };
                RestClient client = new RestClient(Config.RestConfig.EndPoint);
                RestRequest req = new RestRequest(Config.RestConfig.TswRoomCharge, Method.POST);
                string data = JsonConvert.SerializeObject(request);
                req.AddParameter("application/json", data, ParameterType.RequestBody);
                req.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
                req.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
                req.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
                var content = client.Execute(req).Content;
                var responsedata = JsonConvert.DeserializeObject<TswRoomResponseData>(content);
                if (responsedata != null)
                {
                    // Only status 1 counts as success; any other status, like a null reply,
                    // returns null without a message.
                    if(responsedata.Status == 1)
                    {
                        IsRoomchargeSucess = true;
                        return responsedata;
                    }
                }
                return null;
            }
            catch(Exception ex)
            {
                // Any exception, including a reply that will not parse, is shown in a dialog
                // titled with the AppDisplayName setting.
                MessageBox.Show(ex.Message.ToString(), System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }            
        }       
    }
}

/*
 * Requests and prints driving-range pins for the pin-bearing lines of an order, and sets default
 * per-unit prices on order details. Each of the four Print methods collects the top-level lines
 * that reference its kind of range product, then adds the combo sub-lines that reference it. For
 * every unit of each line's Quantity, it posts one blocking request to the configured REST
 * endpoint with the shared API key, user token and POS version headers. It then prints a pin
 * receipt, or shows the server or transport error in a message box. The two
 * AssignDefaultPricesForOrderDetails overloads fill the individual unit and selling prices of a
 * detail and of its combo children.
 */
using MTLIB;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using MessageBox = System.Windows.Forms.MessageBox;
using POSApp.ViewModels.Payment;
using POSApp.Config;
using POSApp.Helpers;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {


        /// <summary>
        /// Builds the E-Range list from top-level lines with an ErangeProduct, followed by matching
        /// combo sub-lines. Each line's ComboOrderDetails must be non-null, because SelectMany
        /// enumerates it for every line.
        /// </summary>
        public void PrintERangePin(List<OrderDetailMenuItem> orderDetailMenuItem)
        {
            var final = new List<OrderDetailMenuItem>();
            var orderDetails = orderDetailMenuItem.Where(p => p.ErangeProduct != null).ToList();
            if (orderDetails.Count > 0)
            {
                final.AddRange(orderDetails);
            }
            // Serializing the selected combo sub-lines and deserializing them back yields new
            // OrderDetailMenuItem objects. Later reads work on these copies, not on the instances
            // held in ComboOrderDetails.
            var comboorderDetails = JsonConvert.DeserializeObject<List<OrderDetailMenuItem>>
                (JsonConvert.SerializeObject
                (orderDetailMenuItem.SelectMany(s => s.ComboOrderDetails.Where(q => q.ErangeProduct != null)).ToList()));
            if (comboorderDetails.Count > 0)
            {
                final.AddRange(comboorderDetails);
            }
            
      // Top-level lines are processed before combo sub-lines. A line with Quantity 3 issues three
      // separate requests and prints three receipts, and a Quantity of zero or less issues none.
      foreach (var item in final)
            {            
                for (int i = 0; i < item.Quantity; i++)
                {

                    // Newtonsoft serializes a Tuple by its property names. The body therefore
                    // looks like {"Item1":clubId,"Item2":bucketSize}, unlike the named fields sent
                    // by the Select Pi and InRange requests.
                    Tuple<long, int> product1 = new Tuple<long, int>(ApplicationData.Instance.SelectedCourse.Club.ClubId, item.ErangeProduct.BucketSize);
                    
                    var client = new RestClient(RestConfig.EndPoint);
                    var request = new RestRequest(RestConfig.ErangeGeneratePin, Method.POST);
                    string jsonToSend = JsonConvert.SerializeObject(product1);
                    request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
                    request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                    request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                    request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                    request.AddHeader("Content-Type", "application/json");
                    // Execute runs synchronously, so each pin request finishes before the next
                    // unit is requested or printed.
                    var response = client.Execute<ERangePinGenrateResponseBody>(request);

                    // The pin text comes from Record through null-conditional access, so a
                    // response without Data or Record passes null to the receipt. No Status check
                    // is made here.
                    var msg = new PrintReciept(item.MenuItemName, response?.Data?.Record?.ToString());
                    msg.PrintErangePin();
                }
            }
        }

        /// <summary>
        /// Uses the same collection steps as the E-Range method but keys on SelectPiProduct, and
        /// checks the response before printing.
        /// </summary>
        public void PrintSelectPiPin(List<OrderDetailMenuItem> orderDetailMenuItem)
        {

            var final = new List<OrderDetailMenuItem>();
            var orderDetails = orderDetailMenuItem.Where(p => p.SelectPiProduct != null).ToList();
            if (orderDetails.Count > 0)
            {
                final.AddRange(orderDetails);
            }
            var comboorderDetails = JsonConvert.DeserializeObject<List<OrderDetailMenuItem>>
                (JsonConvert.SerializeObject
                (orderDetailMenuItem.SelectMany(s => s.ComboOrderDetails.Where(q => q.SelectPiProduct != null)).ToList()));
            if (comboorderDetails.Count > 0)
            {
                final.AddRange(comboorderDetails);
            }

            foreach (var item in final)
            {
                for (int i = 0; i < item.Quantity; i++)
                {

                    // The anonymous object serializes with the property names ClubID and
                    // BucketSize, so the body is {"ClubID":…,"BucketSize":…}.
                    var product1 = new { ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId, BucketSize = item.SelectPiProduct.BucketSize };

                    var client = new RestClient(RestConfig.EndPoint);
                    var request = new RestRequest(RestConfig.SelectPiGeneratePin, Method.POST);
                    string jsonToSend = JsonConvert.SerializeObject(product1);
                    request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
                    request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                    request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                    request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                    request.AddHeader("Content-Type", "application/json");
                    var response = client.Execute<SelectPiPinGenrateResponseBody>(request);
                    // A non-zero Status counts as success. Missing Data or a Status of 0 falls
                    // through to the error message.
                    if (response?.Data != null && response.Data.Status != 0) {
                        // Record is passed without conversion, along with the true flag, to the
                        // Select Pi receipt constructor.
                        var msg = new PrintReciept(item.MenuItemName, response?.Data?.Record, true);
                        msg.PrintSelectPiPin();
                    }
                    else
                    {
                        // Prefers the server's Message. When Data or Message is null, it shows
                        // RestSharp's ErrorMessage, which holds a transport-level failure text.
                        MessageBox.Show("Error: " + (response?.Data?.Message ?? response?.ErrorMessage), "Greenside POS");
                    }
                  
                }
            }
        }

        /// <summary>
        /// Gathers lines with a RangeExpressProduct and requests a Range Express pin per unit. The
        /// response and receipt layout are those of E-Range.
        /// </summary>
        public void PrintRangeExpressPin(List<OrderDetailMenuItem> orderDetailMenuItem)
        {
            var finalRange = new List<OrderDetailMenuItem>();
            var orderDetails = orderDetailMenuItem.Where(p => p.RangeExpressProduct != null).ToList();
            if (orderDetails.Count > 0)
            {
                finalRange.AddRange(orderDetails);
            }
            var comboorderDetails = JsonConvert.DeserializeObject<List<OrderDetailMenuItem>>
                (JsonConvert.SerializeObject
                (orderDetailMenuItem.SelectMany(s => s.ComboOrderDetails.Where(q => q.RangeExpressProduct != null)).ToList()));
            if (comboorderDetails.Count > 0)
            {
                finalRange.AddRange(comboorderDetails);
            }
            
            foreach (var item in finalRange)
            {
                for (int i = 0; i < item.Quantity; i++)
                {

                    // The cast throws InvalidCastException if RangeExpressProduct is not an
                    // ErangeProduct. The body has the same Item1/Item2 tuple shape as the E-Range
                    // request.
                    Tuple<long, int> product1 = new Tuple<long, int>(ApplicationData.Instance.SelectedCourse.Club.ClubId, ((ErangeProduct)item.RangeExpressProduct).BucketSize);
                    
                    var client = new RestClient(RestConfig.EndPoint);
                    var request = new RestRequest(RestConfig.RangeExpressGeneratePin, Method.POST);
                    string jsonToSend = JsonConvert.SerializeObject(product1);
                    request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
                    request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                    request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                    request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                    request.AddHeader("Content-Type", "application/json");
                    // The response is read as the E-Range body type, and printing goes through
                    // PrintErangePin.
                    var response = client.Execute<ERangePinGenrateResponseBody>(request);
                    if (response?.Data != null && response.Data.Status != 0)
                    {
                        var msg = new PrintReciept(item.MenuItemName, response?.Data?.Record?.ToString());
                        msg.PrintErangePin();
                    }
                    else
                    {
                        MessageBox.Show("Error: " + (response?.Data?.Message ?? response?.ErrorMessage), "Greenside POS");
                    }
                }
            }

        }

        /// <summary>
        /// Gathers lines with an InRangeProduct and requests one pin per unit. The request is sized
        /// by play minutes and mode rather than a bucket size.
        /// </summary>
        public void PrintInRangePin(List<OrderDetailMenuItem> orderDetailMenuItem)
        {

            var final = new List<OrderDetailMenuItem>();
            var orderDetails = orderDetailMenuItem.Where(p => p.InRangeProduct != null).ToList();
            if (orderDetails.Count > 0)
            {
                final.AddRange(orderDetails);
            }
            var comboorderDetails = JsonConvert.DeserializeObject<List<OrderDetailMenuItem>>
                (JsonConvert.SerializeObject
                (orderDetailMenuItem.SelectMany(s => s.ComboOrderDetails.Where(q => q.InRangeProduct != null)).ToList()));
            if (comboorderDetails.Count > 0)
            {
                final.AddRange(comboorderDetails);
            }

            foreach (var item in final)
            {
                for (int i = 0; i < item.Quantity; i++)
                {
                    var value = item.InRangeProduct;
                    // Sends ClubID, Minutes and PlayMode, all read from the line's InRangeProduct.
                    var datasSend = new { ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,Minutes=value.Minutes,PlayMode=value.PlayMode};

                    var client = new RestClient(RestConfig.EndPoint);
                    var request = new RestRequest(RestConfig.InrangeIntegrationGeneratePin, Method.POST);
                    string jsonToSend = JsonConvert.SerializeObject(datasSend);
                    request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
                    request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                    request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                    request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                    request.AddHeader("Content-Type", "application/json");
                    var response = client.Execute<InRangePinGenrateResponseBody>(request);
                    if (response?.Data != null && response.Data.Status != 0)
                    {
                        // The extra "InRange" argument selects the three-argument receipt
                        // constructor used by PrintInRangePin.
                        var msg = new PrintReciept(item.MenuItemName, response?.Data?.Record?.ToString(), "InRange");
                        msg.PrintInRangePin();
                    }
                    else
                    {
                        MessageBox.Show("Error: " + (response?.Data?.Message ?? response?.ErrorMessage), "Greenside POS");
                    }
                }
            }
        }

      

        /// <summary>
        /// Sets the parent's individual unit and selling prices both to the menu item's
        /// CurrentAmount. Each combo child instead takes its own list and selling prices. For
        /// example, CurrentAmount 12.50 gives 12.50 for both parent fields, and a child whose
        /// UnitListPrice is null gets a unit price of 0.
        /// </summary>
        private void AssignDefaultPricesForOrderDetails(OrderDetails orderDetails, MenuItem menuItem)
        {
            orderDetails.IndivisualUnitPrice = menuItem.CurrentAmount;
            orderDetails.IndivisualSellingPrice = menuItem.CurrentAmount;
            if (orderDetails.ComboOrderDetails != null && orderDetails.ComboOrderDetails.Count > 0)
            {
                foreach (var item in orderDetails.ComboOrderDetails)
                {
                    // GetValueOrDefault turns a missing list price into 0, so the individual unit
                    // price is always set.
                    item.IndivisualUnitPrice = item.UnitListPrice.GetValueOrDefault();
                    item.IndivisualSellingPrice = item.SellingPrice;
                }
            }
        }

        /// <summary>
        /// Copies the parent's individual prices from an existing detail. The new detail's combo
        /// children are still reset from their own UnitListPrice and SellingPrice, not copied from
        /// the source's children.
        /// </summary>
        private void AssignDefaultPricesForOrderDetails(OrderDetails newOrderDetails, OrderDetails sourceOrderDetails)
        {
            newOrderDetails.IndivisualUnitPrice = sourceOrderDetails.IndivisualUnitPrice;
            newOrderDetails.IndivisualSellingPrice = sourceOrderDetails.IndivisualSellingPrice;
            // A null or empty ComboOrderDetails skips the child loop, so only the parent prices
            // change.
            if (newOrderDetails.ComboOrderDetails != null && newOrderDetails.ComboOrderDetails.Count > 0)
            {
                foreach (var item in newOrderDetails.ComboOrderDetails)
                {
                    item.IndivisualUnitPrice = item.UnitListPrice.GetValueOrDefault();
                    item.IndivisualSellingPrice = item.SellingPrice;
                }
            }
        }
    }
}

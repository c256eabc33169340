/*
 * Builds a nested docket request from a primary order and a map of orders to their order lines and
 * each line's preparations, then posts it as JSON and reads back the server's docket record. The
 * constructor only stores the three inputs. CreateDocketRequest walks the map order by order and
 * line by line, copying ids, quantities and preparation fields into the request types. Save
 * serializes that request, sends it synchronously and deserializes the reply, and SaveAsync runs
 * Save on the thread pool.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Config;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace POSApp.Data.DataModels
{
    public class Docket
    {
        POSOrder PrimaryOrder;
        string DocketPreparationInstructions;
        /// <summary>
        /// The outer key is each order on the docket, and the inner key is each order line of that
        /// order, mapped to that line's preparations.
        /// </summary>
        Dictionary<POSOrder, Dictionary<OrderDetails, List<OrderDetailPreperation>>> OdersWithOrderDetailsWithPreperations;

        public Docket(POSOrder primaryOrder, string docketPreparationInstructions, Dictionary<POSOrder, Dictionary<OrderDetails, List<OrderDetailPreperation>>> odersWithOrderDetailsWithPreperations)
        {
            PrimaryOrder = primaryOrder;
            DocketPreparationInstructions = docketPreparationInstructions;
            OdersWithOrderDetailsWithPreperations = odersWithOrderDetailsWithPreperations;
        }

        /// <summary>
        /// The nesting mirrors the dictionary: one DocketRequestOrder per outer key, one item per
        /// inner key and one preparation entry per list element. For example, one order with two
        /// lines of three preparations each gives 1 order, 2 items and 6 preparations. Any
        /// exception during the walk, such as a null PrimaryOrder or map, makes it return null
        /// instead of throwing.
        /// </summary>
        public DocketRequest CreateDocketRequest()
        {
            try
            {
                var DocketRequest = new DocketRequest();
                DocketRequest.PrimaryOrderId = PrimaryOrder.ID;
                DocketRequest.CourseId = PrimaryOrder.CourseID;
                DocketRequest.PreparationInstructions = DocketPreparationInstructions;
                var docketRequestOrders = new List<DocketRequestOrder>();
                // Each list is attached to its parent before it is filled, and later Add calls
                // still show up because the parent holds the same list reference.
                DocketRequest.Orders = docketRequestOrders;
                foreach (var Order in OdersWithOrderDetailsWithPreperations.Keys)
                {
                    var DocketRequestOrder = new DocketRequestOrder();
                    DocketRequestOrder.ID = Order.ID;
                    var DocketRequestItemsOrdered = new List<DocketRequestItemsOrdered>();
                    DocketRequestOrder.ItemsOrdered = DocketRequestItemsOrdered;
                    docketRequestOrders.Add(DocketRequestOrder);

                    var OrderDetailsWithPreperations = OdersWithOrderDetailsWithPreperations[Order];
                    foreach (OrderDetails OrderDetails in OrderDetailsWithPreperations.Keys)
                    {
                        var DocketResponseItemsOrdered = new DocketRequestItemsOrdered();
                        DocketResponseItemsOrdered.ID = OrderDetails.ID;
                        // Each item also carries its parent order's ID, besides being nested under
                        // that order.
                        DocketResponseItemsOrdered.OrderId = Order.ID;
                        DocketResponseItemsOrdered.Quantity = OrderDetails.ItemQuantity;

                        var DocketResponseOrderDetailPreperations = new List<DocketRequestOrderDetailPreperation>();
                        DocketResponseItemsOrdered.OrderDetailPreperations = DocketResponseOrderDetailPreperations;
                        DocketRequestItemsOrdered.Add(DocketResponseItemsOrdered);


                        var _OrderDetailPreperations = OrderDetailsWithPreperations[OrderDetails];
                        foreach (OrderDetailPreperation _OrderDetailPreperation in _OrderDetailPreperations)
                        {
                            var OrderDetailPreperation = new DocketRequestOrderDetailPreperation();
                            // Preparations are sent with ID 0 rather than null.
                            OrderDetailPreperation.ID = 0;
                            OrderDetailPreperation.Quantity = _OrderDetailPreperation.Quantity;
                            OrderDetailPreperation.ItemName = _OrderDetailPreperation.ItemName;
                            OrderDetailPreperation.KDSSetting = _OrderDetailPreperation.KDSSetting;
                            OrderDetailPreperation.PreparationInstructions = _OrderDetailPreperation.PreparationInstructions;

                            DocketResponseOrderDetailPreperations.Add(OrderDetailPreperation);
                        }

                    }
                }

                return DocketRequest;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Blocks the calling thread for the whole HTTP round trip. It sends the JSON from
        /// CreateDocketRequest with the API key, user token and POS version headers from
        /// RestConfig, then maps the response content onto DocketResponseRoot.
        /// </summary>
        public  DocketResponseRoot Save()
        {
            var JsonRequest = JsonConvert.SerializeObject(CreateDocketRequest());

            var Request = new RestRequest(RestConfig.Create_OrderDetailsPreperationsDocket, Method.POST);
            Request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            Request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            Request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            Request.AddParameter("application/json", JsonRequest, ParameterType.RequestBody);
            var Client = new RestClient(RestConfig.EndPoint);

            var Response = Client.Execute(Request);
            var Content = Response.Content;
            JsonConvert.DeserializeObject<JContainer>(Content);
            return JsonConvert.DeserializeObject<DocketResponseRoot>(Content);
        }
        /// <summary>
        /// Wraps Save in Task.Run, so the synchronous request runs on a thread-pool thread and the
        /// caller can await it without blocking its own thread.
        /// </summary>
        public async Task<DocketResponseRoot> SaveAsync()
        {
            return await Task.Run<DocketResponseRoot>((Func<DocketResponseRoot>)(() => {
                return Save();
            }));
        }
    }
}

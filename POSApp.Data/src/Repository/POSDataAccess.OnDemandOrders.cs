/*
 * Builds and sends one asynchronous REST call per method to the POS back end, covering on-demand
 * turn, cart and marker orders, delivery status, banquet events, and membership and loyalty
 * ledgers. Every method follows the same path. It creates a new RestClient on RestConfig.EndPoint
 * and a request for a RestConfig resource with a fixed HTTP verb. It then attaches its inputs as
 * named parameters, as text in the resource path, or as one JSON body serialized with Newtonsoft,
 * adds the same four headers, and hands the request and the caller's callback to ExecuteAsync.
 * Nothing is cached here, because the RestConfig values are read each time a request is built.
 * Each method returns before the response arrives, so the outcome reaches the caller only through
 * the callback.
 */
using POSApp.Config;
using RestSharp;
using System;
using System.Globalization;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {


        /// <summary>
        /// Asks for turn orders filtered by orderType and userId. On a GET, RestSharp places named
        /// parameters in the query string, so the request reads as the resource followed by
        /// orderType and userId. orderType is passed through as given, with no check against a
        /// known set of values.
        /// </summary>
        public static void GetOnDemandTurnOrdersList(string orderType, long userId, Action<IRestResponse> callback)
        {
            // A fresh client is built per call, so nothing configured on one request's client
            // carries into another's. The same pattern repeats in every method below.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetOnDemandTurnOrders, Method.GET);
            request.AddParameter("orderType", orderType);
            request.AddParameter("userId", userId);
            // The API key, user token and POS version headers are added to every request in this
            // file. Their names and values come from RestConfig, so changing them there changes
            // every call at once.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // Content-Type is set here even though this GET carries no body. Every method uses the
            // same header block, which matches the JSON bodies sent by the POST and PUT methods.
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns at once and invokes callback with the IRestResponse later. Any
            // code that depends on the result must run inside the callback, not after this call.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches marker orders for one club. clubId is the only filter and travels as a query
        /// parameter.
        /// </summary>
        public static void GetOnDemandMarkerOrdersList(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetOnDemandMarkerList, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same shape as GetOnDemandTurnOrdersList, with orderType and userId sent as query
        /// parameters. The only difference is that the request goes to the cart-orders resource.
        /// </summary>
        public static void GetOnDemandCartOrdersList(string orderType, long userId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetOnDemandCartOrders, Method.GET);
            request.AddParameter("orderType", orderType);
            request.AddParameter("userId", userId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reads the delivery status for one club, with clubId sent as a query parameter.
        /// UpdateOnDemandDeliveryStatus writes to this same resource with PUT.
        /// </summary>
        public static void GetOnDemandDeliveryStatus(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetOnDemandDeliveryStatus, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Writes the delivery status for a club. It reuses the resource that
        /// GetOnDemandDeliveryStatus reads, switches the verb to PUT and carries the new values in
        /// a JSON body.
        /// </summary>
        public static void UpdateOnDemandDeliveryStatus(long clubId, object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // On PUT and POST, RestSharp does not move plain named parameters into the query
            // string as it does for GET, so clubId is written into the resource text directly. For
            // clubId 42, the resource becomes RestConfig.GetOnDemandDeliveryStatus followed by
            // ?clubId=42.
            var request = new RestRequest(RestConfig.GetOnDemandDeliveryStatus + "?clubId=" + clubId, Method.PUT);
            // requestBody is serialized with Newtonsoft's default settings: property names as
            // declared and null properties written out. A null requestBody becomes the JSON text
            // null.
            var body = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
            // For a RequestBody parameter, RestSharp uses the parameter name as the body's content
            // type, which is why the name passed here is application/json rather than a field
            // name.
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts an accept-order payload as JSON. The object's shape is decided by the caller and
        /// sent unchanged after serialization, so any field the service needs must already be set
        /// on body.
        /// </summary>
        public static void AddOnDemandAcceptOrderData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddOnDemandAcceptOrders, Method.POST);
            // Body (capitalized) is the serialized text and body is the caller's object. Keep the
            // two straight when editing this block, because both names are in scope.
            var Body = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", Body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts event instruction data as a JSON body. Here the casing is reversed from the method
        /// above: Body is the caller's object and body is the serialized string.
        /// </summary>
        public static void AddEventInstructionData(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddInstructionEventData, Method.POST);
            var body = Newtonsoft.Json.JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches the transactions for one event, with eventId sent as a query parameter.
        /// GetEventLedgerDetails takes the same input but targets the ledger resource.
        /// </summary>
        public static void GetEventTransactionsDetails(long eventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventTransactionsData, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches the ledger entries for one event by eventId. It is built identically to
        /// GetEventTransactionsDetails apart from the resource.
        /// </summary>
        public static void GetEventLedgerDetails(long eventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventLedgerData, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts a ready-order payload as JSON. It has the same structure as the accept and reject
        /// calls, and only the resource differs.
        /// </summary>
        public static void AddOnDemandReadyOrderData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddOnDemandReadyOrderData, Method.POST);
            var Body = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", Body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts a communication message as a JSON body. Whatever the caller's object holds is
        /// serialized as is.
        /// </summary>
        public static void AddCommunicationMessageData(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddComunicationMessageData, Method.POST);
            var body = Newtonsoft.Json.JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts a reject-order payload as JSON to its own resource. Accept, ready, reject and
        /// pick-up each have a separate endpoint.
        /// </summary>
        public static void AddOnDemandRejectOrderData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddOnDemandRejectOrderData, Method.POST);
            var Body = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", Body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches the function sheet list by posting a filter object as a JSON body instead of
        /// using query parameters, which is why the verb is POST. The list comes back in the
        /// response content given to the callback.
        /// </summary>
        public static void GetFunctionSheetList(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetFunctionSheetListData, Method.POST);
            var body = Newtonsoft.Json.JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts pick-up order data as a JSON body to the on-demand pick-up resource.
        /// </summary>
        public static void OnDemandPickUpOrderData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.OnDemandPickUpOrderData, Method.POST);
            var Body = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", Body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts preparation data as a JSON body. The caller's object is serialized without
        /// changes.
        /// </summary>
        public static void SavePreparation(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SavePreparation, Method.POST);
            var Body = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", Body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Queries the membership ledger, forwarding each argument as a query parameter under the
        /// name shown. startDate and endDate are strings, so their format is whatever the caller
        /// builds. page and pageSize control paging. This overload takes nine arguments, and the
        /// longer one below takes eleven.
        /// </summary>
        public static void GetMembershipLedgerList(long? courseMembershipId, long? clubId,string courseMembershipGroupType,string entityType,int? page,int? pageSize, string startDate, string endDate, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipLedgerData, Method.GET);
            request.AddParameter("courseMembershipId", courseMembershipId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("courseMembershipGroupType", courseMembershipGroupType);
            request.AddParameter("entityType", entityType);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the same resource and parameters as the shorter GetMembershipLedgerList, plus
        /// searchTerm and accountType. Callers choose between the two overloads by the number of
        /// arguments they pass.
        /// </summary>
        public static void GetMembershipLedgerList(string searchTerm,long? courseMembershipId, long? clubId,string courseMembershipGroupType,string entityType,int? page,int? pageSize, string startDate, string endDate,int? accountType, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipLedgerData, Method.GET);
            request.AddParameter("courseMembershipId", courseMembershipId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("courseMembershipGroupType", courseMembershipGroupType);
            request.AddParameter("entityType", entityType);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("accountType", accountType);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uses the same membership ledger resource but omits courseMembershipId and
        /// courseMembershipGroupType. It also adds the paging flag, which no other method in this
        /// file sends.
        /// </summary>
        public static void GetMembershipListByClubId(string searchTerm, long? clubId, string entityType, int? page, int? pageSize, string startDate, string endDate,bool?paging, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipLedgerData, Method.GET);            
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("clubId", clubId);            
            request.AddParameter("entityType", entityType);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            // paging is a nullable bool forwarded as is. Whether the service honours page and
            // pageSize without it is decided server side.
            request.AddParameter("paging", paging);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This overload drops the paging flag and adds accountType plus a membership filter. It
        /// still targets the same ledger resource as the other membership queries.
        /// </summary>
        public static void GetMembershipListByClubId(string searchTerm,long? membershipId, long? clubId, string entityType, int? page, int? pageSize, string startDate, string endDate, int? accountType, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipLedgerData, Method.GET);
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("clubId", clubId);
            request.AddParameter("entityType", entityType);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("accountType", accountType);
            // membershipId travels under the query name courseMembershipId, the same name the
            // GetMembershipLedgerList overloads use, so the service sees one filter whichever
            // method sent it.
            request.AddParameter("courseMembershipId", membershipId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Queries the loyalty ledger with the same filter set as the second
        /// GetMembershipListByClubId. The resource is GetLoyaltyLedgerData instead of the
        /// membership ledger.
        /// </summary>
        public static void GetLoyaltyListByClubId(string searchTerm,long? Customerid, long? clubId, string entityType, int? page, int? pageSize, string startDate, string endDate, int? accountType, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetLoyaltyLedgerData, Method.GET);
            // Customerid is sent twice: here as id, and again further down as courseMembershipId.
            // The service therefore receives the customer under both names.
            request.AddParameter("id", Customerid);
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("clubId", clubId);
            request.AddParameter("entityType", entityType);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("accountType", accountType);
            // The second use of Customerid mirrors the membership queries' courseMembershipId
            // filter on the loyalty resource.
            request.AddParameter("courseMembershipId", Customerid);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts a filter object as JSON to retrieve members' email history. As with
        /// GetFunctionSheetList, a read is done with POST so that the criteria can travel in the
        /// body.
        /// </summary>
        public static void GetMembersEmailSummaryList(object body,Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembersEmailHistoryData, Method.POST);
            var Body = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", Body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Removes the banquet event identified by id with an HTTP DELETE. No body is attached, so
        /// id is the only input.
        /// </summary>
        public static void DeleteBanquetEvent(long ? id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteBanquetEvent, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// The closing date is formatted with the invariant culture before it is handed to
        /// AddParameter, so the text sent does not depend on the client machine's culture settings. The
        /// terminalId tells the service which terminal performed the close.
        /// </summary>
        public static void CloseBanquetEvent(long? id, DateTime? closingDate, long terminalId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CloseBanquetEvent, Method.GET);
            request.AddParameter("id", id);
            // The invariant DateTime.ToString() gives month/day/year followed by a 24-hour time
            // with seconds, so the service must parse that order. The ?. passes null through when
            // no closing date is given.
            request.AddParameter("closingDate", closingDate?.ToString(CultureInfo.InvariantCulture));
            // terminalId is a non-nullable long, so a value is always supplied, even when
            // closingDate is null.
            request.AddParameter("terminalId", terminalId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Reopens a banquet event by id. This is a state-changing action carried by a GET with
        /// only the id in the query, like CloseBanquetEvent.
        /// </summary>
        public static void ReOpenBanquetEvent(long? id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ReOpenBanquetEvent, Method.GET);
            // Only id is sent: unlike closing, reopening carries no date or terminal.
            request.AddParameter("id", id);            
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts the revenue of an event, identified by id, through a GET. terminalId records which
        /// terminal made the post, matching the terminal passed when closing.
        /// </summary>
        public static void PostEventRevenue(long? id,long terminalId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.PostEventRevenue, Method.GET);
            request.AddParameter("id", id); 
            // terminalId is non-nullable here as in CloseBanquetEvent, so it is always supplied.
            request.AddParameter("terminalId", terminalId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Restores an archived event by id, using a GET with id as the single query parameter. Its
        /// headers and callback flow are the same as every other method here.
        /// </summary>
        public static void UnArchiveEvent(long? id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UnArchiveEvent, Method.GET);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


    }
}

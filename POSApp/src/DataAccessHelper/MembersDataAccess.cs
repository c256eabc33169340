/*
 * Sends customer payment-wallet requests to the server and hands the deserialized replies to
 * callbacks supplied by the caller. Each public method builds a request through Utility: a secure
 * POST or PUT with a body, or a GET with a parameter dictionary. It sends the request with
 * Utility.SendRequest and branches on the HTTP status in the reply handler: 401 logs the user out,
 * 200 deserializes the reply through DataAccessUtility and invokes the callback, and any other
 * status shows an error. The callback therefore runs only on success, so a caller that waits for
 * it gets no signal on failure. The class keeps no fields, so calls are independent and need no
 * particular order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using POSApp.Data.Repository;
using POSApp.Data.DataModels;
using RestSharp;
using POSApp.Config;
using System.Windows.Markup.Localizer;
using System.Net;
using POSApp.Data.DataModels.Spreedly;
using POSApp.Data.DataModels.RequestBody;
using POSApp.Data.DataModels.Member;

namespace POSApp.DataAccessHelper
{
    /// <summary>
    /// LogoutonUnAuthorizedAccess and HandleUnprocessableResponseErrorMessage are not declared in
    /// this class and are called as members of this instance, so every method depends on the
    /// ViewModelBase side for logout and error display.
    /// </summary>
    public class MembersDataAccess : ViewModelBase
    {
        #region Spreedly Card

        /// <summary>
        /// Posts the card details to RestConfig.AddWalletPaymentMethod and, on a 200 reply, passes
        /// the deserialized CustomerCardWalletResponse to the callback.
        /// </summary>
        public void AddCardToCustomerWallet(CustomerCardWalletRequestBody customerCardWalletRequestBody, Action<CustomerCardWalletResponse> callback)
        {
            // The try covers building and sending the request. Whether an exception thrown inside
            // the result handler reaches this catch depends on whether SendRequest runs the
            // handler before it returns.
            try
            {
                Utility.SendRequest(Utility.CreateSecureRequest(RestConfig.AddWalletPaymentMethod, Method.POST, customerCardWalletRequestBody), result =>
                {
                    //return response if there is no generla server error
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // Returning here leaves the callback uninvoked, so the logout is the only
                        // effect of a 401.
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else
                    {
                        // Only an exact 200 counts as success. A 201 or 204 reply also falls
                        // through to the error branch below.
                        if (result.StatusCode == HttpStatusCode.OK)
                        {

                            // The response type is fixed by the generic argument. Changing the
                            // server's reply shape means changing CustomerCardWalletResponse, not
                            // this call.
                            CustomerCardWalletResponse customerCardWalletResponse = DataAccessUtility<CustomerCardWalletResponse>.DesearlizeResponse(result);
                            // The null-conditional call lets callers pass a null callback and
                            // still get the request sent.
                            callback?.Invoke(customerCardWalletResponse);
                        }
                        else
                        {
                            // Every status other than 401 and 200 ends here, including 4xx
                            // validation failures and 5xx errors. All of them are reported the
                            // same way, with the flag set to true.
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // The same fixed text is shown for every exception type, and nothing from the
                // exception reaches the user or the callback.
                MessageBox.Show("Internal Server Error Occurred");
            }
        }

        /// <summary>
        /// Same flow as AddCardToCustomerWallet with the same body and response types. Only the
        /// endpoint differs: RestConfig.AddACHWalletPaymentMethod.
        /// </summary>
        public void AddCardToCustomerWalletACH(CustomerCardWalletRequestBody customerCardWalletRequestBody, Action<CustomerCardWalletResponse> callback)
        {
            try
            {
                Utility.SendRequest(Utility.CreateSecureRequest(RestConfig.AddACHWalletPaymentMethod, Method.POST, customerCardWalletRequestBody), result =>
                {
                    //return response if there is no generla server error
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else
                    {
                        if (result.StatusCode == HttpStatusCode.OK)
                        {

                            CustomerCardWalletResponse customerCardWalletResponse = DataAccessUtility<CustomerCardWalletResponse>.DesearlizeResponse(result);
                            callback?.Invoke(customerCardWalletResponse);
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Internal Server Error Occurred");
            }
        }
        /// <summary>
        /// Links a card to an order rather than only to the customer. The body is an
        /// OrderCardWalletRequestBody, but the reply is read as the same CustomerCardWalletResponse
        /// as the other add methods.
        /// </summary>
        public void AddWalletAgainstOrder(OrderCardWalletRequestBody customerCardWalletRequestBody, Action<CustomerCardWalletResponse> callback)
        {
            try
            {
                // Keeps only the last four characters of CCNumber before sending; for example,
                // 4111111111111111 becomes 1111. This overwrites the property on the caller's
                // object, so the full number is gone from it after the call. A number shorter than
                // four characters makes Substring throw ArgumentOutOfRangeException, and a null
                // number throws NullReferenceException. Either way the catch below shows the
                // message box and no request is sent.
                customerCardWalletRequestBody.CCNumber = customerCardWalletRequestBody.CCNumber.Substring(customerCardWalletRequestBody.CCNumber.Length - 4, 4);

                // The request is built after the truncation, so the serialized body carries only
                // the four-digit suffix.
                Utility.SendRequest(Utility.CreateSecureRequest(RestConfig.AddWalletAgainstOrder, Method.POST, customerCardWalletRequestBody), result =>
                {
                    //return response if there is no generla server error
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else
                    {
                        if (result.StatusCode == HttpStatusCode.OK)
                        {

                            CustomerCardWalletResponse customerCardWalletResponse = DataAccessUtility<CustomerCardWalletResponse>.DesearlizeResponse(result);
                            callback?.Invoke(customerCardWalletResponse);
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Internal Server Error Occurred");
            }
        }

        /// <summary>
        /// Fetches stored payment methods with an explicit API user token and POS version, which
        /// are handed to CreateGetRequest together with the parameter dictionary. It suits callers
        /// that must supply credentials other than the ones CreateGetRequest would use on its own.
        /// </summary>
        public void GetCustomerWallet(Dictionary<string, object> parameters, Action<CustomerCardDetailResponsebody> customerCardResponseCallback, string APIUserTokenValue, string POSVersionValue)
        {
            try
            {
                // A GET goes through CreateGetRequest instead of CreateSecureRequest, so the
                // parameter dictionary, not a serialized body, carries the lookup values.
                Utility.SendRequest(Utility.CreateGetRequest(RestConfig.GetStoredPaymentMethods, Method.GET, APIUserTokenValue, POSVersionValue, parameters), result =>
                {
                    //return response if there is no generla server error
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else
                    {
                        if (result.StatusCode == HttpStatusCode.OK)
                        {

                            CustomerCardDetailResponsebody customerCardWalletResponse = DataAccessUtility<CustomerCardDetailResponsebody>.DesearlizeResponse(result);
                            customerCardResponseCallback?.Invoke(customerCardWalletResponse);
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Internal Server Error Occurred");
            }
        }
        /// <summary>
        /// Overload of the wallet fetch without token and version arguments. Whatever defaults
        /// CreateGetRequest applies decide the credentials sent.
        /// </summary>
        public void GetCustomerWallet(Dictionary<string, object> parameters, Action<CustomerCardDetailResponsebody> customerCardResponseCallback)
        {
            try
            {
                Utility.SendRequest(Utility.CreateGetRequest(RestConfig.GetStoredPaymentMethods, Method.GET, parameters), result =>
                {
                    //return response if there is no generla server error
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else
                    {
                        if (result.StatusCode == HttpStatusCode.OK)
                        {

                            CustomerCardDetailResponsebody customerCardWalletResponse = DataAccessUtility<CustomerCardDetailResponsebody>.DesearlizeResponse(result);
                            customerCardResponseCallback?.Invoke(customerCardWalletResponse);
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Internal Server Error Occurred");
            }
        }
        /// <summary>
        /// Sends a PUT to RestConfig.SetDefaultWalletPaymentMethod with an untyped body, so its
        /// shape is not checked at compile time. The reply is read as
        /// CustomerCardDetailResponsebody, the same type the wallet fetch returns.
        /// </summary>
        public void SetDefaultCustomerWallet(object requestBody, Action<CustomerCardDetailResponsebody> customerCardResponseCallback)
        {
            try
            {
                Utility.SendRequest(Utility.CreateSecureRequest(RestConfig.SetDefaultWalletPaymentMethod, Method.PUT, requestBody), result =>
                {
                    //return response if there is no generla server error
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else
                    {
                        if (result.StatusCode == HttpStatusCode.OK)
                        {
                            CustomerCardDetailResponsebody customerCardWalletResponse = DataAccessUtility<CustomerCardDetailResponsebody>.DesearlizeResponse(result);
                            customerCardResponseCallback?.Invoke(customerCardWalletResponse);
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Internal Server Error Occurred");
            }
        }

        /// <summary>
        /// Same flow as SetDefaultCustomerWallet, with the PUT sent to
        /// RestConfig.SetCreditOrDebitToWallet instead. The reply is again deserialized as
        /// CustomerCardDetailResponsebody.
        /// </summary>
        public void SetCreditOrDebitToCustomerWallet(object requestBody, Action<CustomerCardDetailResponsebody> customerCardResponseCallback)
        {
            try
            {
                Utility.SendRequest(Utility.CreateSecureRequest(RestConfig.SetCreditOrDebitToWallet, Method.PUT, requestBody), result =>
                {
                    //return response if there is no generla server error
                    if (result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else
                    {
                        // As in the other methods, only 200 invokes the callback, and a 401
                        // returns early without reaching this check.
                        if (result.StatusCode == HttpStatusCode.OK)
                        {
                            CustomerCardDetailResponsebody customerCardWalletResponse = DataAccessUtility<CustomerCardDetailResponsebody>.DesearlizeResponse(result);
                            customerCardResponseCallback?.Invoke(customerCardWalletResponse);
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Internal Server Error Occurred");
            }
        }

        #endregion
    }
}

/*
 * Prints a customer receipt on the Clover terminal's printer for the Clover Connect payments of
 * the current sale, or sends it by email or SMS, depending on the option the customer picks on the
 * terminal. The method first narrows RecentPayments to Clover Connect payments that qualify for a
 * receipt and drops each successful void together with the charge it cancels. It then asks the
 * terminal for a delivery option and prints only when the first option returned is PRINT. The
 * printed text is a header built from printData, a per-payment block and a fixed footer. Any
 * exception is logged, and no receipt goes out.
 */
using AuthorizeNet;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Helpers;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.DataAccessHelper;
using POSApp.Handler;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace POSApp
{
    public partial class PrintReciept
    {
        async Task GenerateCustomerReceiptcloverMachinereceiptisSettingenabled()
        {
            try {
                // Nothing is printed, sent or asked of the terminal unless the Clover printer
                // setting allows it.
                if (!Handler.CloverConnectPaymentHandler.shouldUseCloverPrinter())
                {
                    return;
                }

                List<PaymentMethods2> PaymentMethor = new List<PaymentMethods2>();
                List<PaymentMethods2> filteredPayment = new List<PaymentMethods2>();

                // Keeps only payments whose method, derived from the Type string, passes
                // shouldPrintMerchantReceipt, in their original order.
                foreach (var x in RecentPayments)
                {
                    bool hasCloverConnectSuccess = shouldPrintMerchantReceipt(POSApp.Models.CommonFunctions.GetPaymentMethod(x.Type));
                    if (hasCloverConnectSuccess)
                    {
                        filteredPayment.Add(x);
                    }
                }

                PaymentMethor.AddRange(filteredPayment);
                
                if (PaymentMethor.Count > 0)

                {
                    // Only entries whose Type is exactly "cloverconnect" are considered from here
                    // on; other qualifying methods are ignored.
                    var cloverpayment = PaymentMethor
                    .Where(x => x.Type == "cloverconnect")
                    .ToList();

                    // A successful void is matched to its charge because the void's STIN equals
                    // the charge's ReferenceNumber. For example, a Charge with reference 123 and a
                    // successful Void with STIN 123 are both removed, so a fully voided payment
                    // prints nothing. If no matching charge exists, FirstOrDefault yields null,
                    // the first Remove does nothing, and only the void is dropped.
                    var voidCloverConnectpayment = cloverpayment
                        .Where(x => x.Type == "cloverconnect" && x.Status == CommonConstants.PaymentMethodStatus.Success && x.Payment.TransactionType == "Void")
                        .ToList();
                    foreach (var voidPayment in voidCloverConnectpayment)
                    {
                        var newCloverConnectPaymentTransactionvoid = cloverpayment.FirstOrDefault(x => x.Payment.ReferenceNumber == voidPayment.Payment.STIN && x.Payment.TransactionType == "Charge");
                        cloverpayment.Remove(newCloverConnectPaymentTransactionvoid);
                        cloverpayment.Remove(voidPayment);
                    }
                    // When every Clover payment was cancelled by a void, the method ends before
                    // contacting the terminal for a delivery choice.
                    if (cloverpayment.Count == 0)
                    {
                        return;
                    }
                    else
                    {
                        // The customer's email and mobile number, either of which may be null, are
                        // passed to the terminal as delivery options. The awaited call returns the
                        // option chosen there.
                        string phone = printData?.Customer?.MobileNo;
                        var deliveryOptions = CloverConnectPaymentHandler.
                                GetdeliveryOptions(printData?.Customer?.Email, phone);
                        var app = await new CloverConnectDataAccess().DeliveryOptionAsync(deliveryOptions);
                        bool isSmsEmailEnabled = false;
                        // Only the first returned option is used. If the call fails or returns no
                        // options, the flag stays false and the method ends without output.
                        if (app?.IsSuccess == true)
                        {
                            if (app?.DeliveryOptionResponse?.DeliveryOption != null
                                && app != null)
                            {
                                if (app.DeliveryOptionResponse?.DeliveryOption.Count > 0)
                                {
                                    var deliveryOption =
                                        app?.DeliveryOptionResponse?.DeliveryOption?.FirstOrDefault();
                                    // The flag is set only when PRINT is chosen, despite its name;
                                    // EMAIL and SMS are handled in the branches below and return
                                    // immediately.
                                    if (deliveryOption.method == DeliveryOptionStatus.PRINT)
                                    {
                                        isSmsEmailEnabled = true;
                                    }
                                    else if (deliveryOption.method == DeliveryOptionStatus.NO_RECEIPT)
                                    {
                                        return;
                                    }
                                    else if (deliveryOption.method == DeliveryOptionStatus.EMAIL)
                                    {
                                        // The address or number the customer entered comes back in
                                        // additionalData and is sent together with the sale ID.
                                        // The receipt text built below is never produced for these
                                        // cases.
                                        new CloverConnectPaymentHandler()
                                            .SendEmailReceipt(deliveryOption.additionalData,
                                            printData.ID.ToString());
                                        return;
                                    }
                                    else if (deliveryOption.method == DeliveryOptionStatus.SMS)
                                    {
                                        new CloverConnectPaymentHandler().
                                            SendSMSReceipt(deliveryOption.additionalData,
                                            printData.ID.ToString());
                                        return;
                                    }
                                }
                            }
                        }

                        if (isSmsEmailEnabled)
                        {
                            string separator = "-----------------------------------------------------";
                            int width = separator.Length;
                            List<string> list = new List<string>();
                            // The club name heads the receipt when a club exists and has a
                            // non-empty name; otherwise the course name is used.
                            var club = DataAccess.GetClub();
                            list.Add(club != null && !String.IsNullOrEmpty(club.ClubName) ?
                               club.ClubName : printData.Course.COURSE_NAME);

                            list.Add(printData.Course.ADDRESS);
                            list.Add(printData.Course.PHONE);
                            // Status "V" marks the whole order as void, which is shown in the
                            // header.
                            if (printData.Status == "V") list.Add("Void Order");
                            list.Add(separator);
                            list.Add("Sales No. #" + printData.ID.ToString());
                            // The order date is shown in local time in month/day/year, 12-hour
                            // form.
                            DateTime date = printData.OrderDate.ToLocalTime();
                            string invoiceDate = date.ToString("MM/dd/yyyy, h:mm tt");
                            list.Add("Date : " + invoiceDate);
                            list.Add(separator);
                            // Subtotal.Value throws when the subtotal is null; the outer catch
                            // then logs the error and nothing is printed.
                            decimal subTotal = printData.Subtotal.Value;
                            // The "#,0.00" format adds thousands separators and two decimals; for
                            // example, 1234.5 becomes "1,234.50".
                            string subText = string.Format("{0:#,0.00}", subTotal);
                            list.Add("Sub Total:                     $" + subText);
                            // The discount line appears only for a positive discount. The spaces
                            // inside the labels pad the amounts into a rough column.
                            if (printData.DiscountAmt > 0)
                                list.Add("Discount:                      $" +
                            string.Format("{0:#,0.00}", printData.DiscountAmt));
                            decimal tax = (decimal)printData.TaxAmount;
                            string taxText = string.Format("{0:#,0.00}", tax);
                            list.Add("Tax:                                $" + taxText);
                            // The service charge is the sum over all ordered items. It is always
                            // printed, even when it is zero.
                            decimal serviceCharge = (printData?.ItemsOrdered?.ToList()).Sum(s => s.ServiceCharge);
                            string serviceChargeText = string.Format("{0:#,0.00}", serviceCharge);
                            list.Add("Service Charge:           $" + serviceChargeText);
                            decimal tip = 0;
                            // The tip line depends on OrderTips having entries, but the amount
                            // comes from Tip.Value, which throws if Tip is null.
                            if (printData.OrderTips.Count > 0)
                            {
                                tip = (decimal)printData.Tip.Value;
                                string tipText = string.Format("{0:#,0.00}", tip);
                                list.Add("Tip:                                 $" + tipText);
                            }
                            list.Add("                      ");
                            decimal discount = (decimal)printData.DiscountAmt;
                            decimal grTotal = (decimal)printData.GrandTotal;
                            string grText = string.Format("{0:#,0.00}", grTotal);
                            list.Add("Total:                              $" + grText);
                            list.Add(separator);

                            // Fixed footer with the card agreement text, blank lines for a
                            // signature and the closing lines. It is appended after each payment
                            // block.
                            List<string> message = new List<string>();
                            message.Add(separator);
                            message.Add("I agree to pay the above total amount according to my card issuer agreement.");
                            message.Add("           ");
                            message.Add("           ");
                            message.Add(separator);
                            message.Add("                   Signature");
                            message.Add("           ");
                            message.Add("                 THANK YOU!");
                            message.Add("              have a nice day.");
                            message.Add("*** Powered by Fennotra Synergy ***");
                            
                            // Each remaining payment whose TransactionType is "sale" or "resale",
                            // or whose inner Payment.TransactionType is "charge" in any letter
                            // case, triggers its own print. A payment without an identifier from
                            // GetPaymentIdentifire is skipped.
                            foreach (PaymentMethods2 payment in cloverpayment)
                            {
                                string ccType = payment.GetPaymentIdentifire();
                                string username = Convert.ToString(payment.Payment.TransactionType ?? "");
                                if (payment.TransactionType == "sale" || payment.TransactionType == "resale" || username.ToLower() == "charge")
                                {
                                    if (!String.IsNullOrEmpty(ccType))
                                    {
                                        // All Clover entries sharing this payment's
                                        // ReferenceNumber are listed together, and their amounts
                                        // are summed for the "Your Payment" line.
                                        var currentPayments = cloverpayment.Where(x => x.Payment?.ReferenceNumber == payment?.Payment?.ReferenceNumber).ToList();
                                        List<string> finalMessagess = new List<string>();
                                        List<string> final = new List<string>();
                                        decimal? sum = currentPayments.Sum(x => x.Amount);
                                        final.Add("Your Payment:              $" +String.Format("{0:0.00}", sum.HasValue ? sum.Value.ToString() : null));
                                        final.Add(separator);
                                        foreach (var item in currentPayments)
                                        {
                                            // Entries that did not succeed still count toward the
                                            // sum above but get no detail lines.
                                            if (item.Status == CommonConstants.PaymentMethodStatus.Success)
                                            {
                                                // Payment's ToString output is parsed as JSON so
                                                // that the raw gateway response stored under
                                                // JsonResponse can be read.
                                                JObject jObj = JObject.Parse((item.Payment).ToString());
                                                string stin = (string)jObj["STIN"];
                                                var msg = "";
                                                // The label is "Bank ACH" only when CloverType is
                                                // exactly "ACH"; every other type is shown as
                                                // "Credit Card".
                                                if (item.Payment.CloverType == "ACH")
                                                {
                                                    msg = "Bank ACH";
                                                }
                                                else
                                                {
                                                    msg = "Credit Card";
                                                }
                                                final.Add(msg + "                    $" + String.Format("{0:0.00}", item.Amount.Value.ToString()));
                                                final.Add("Payment Type : " + item.Payment.TransactionType.ToString());

                                                // Card details are added only when a gateway
                                                // response is stored. Without it, the entry shows
                                                // just its amount and payment type.
                                                string mergedJson = (string)jObj["JsonResponse"];
                                                if (mergedJson != null)
                                                {
                                                    JObject.Parse(mergedJson);
                                                    CloverConnectAuthResponse authResponse = JsonConvert.DeserializeObject<CloverConnectAuthResponse>(mergedJson);
                                                    string cardholderName = authResponse?.payment.cardTransaction?.cardholderName;
                                                    string approvalcode = authResponse?.payment.cardTransaction?.authCode;
                                                    // The masked last four digits are preferred. When
                                                    // masking yields an empty string, the masked first
                                                    // six digits are used instead.
                                                    string last4Digits = POSApp.Data.DataModels.CloverConnectAccount.AddMaskToCardNo(authResponse?.payment.cardTransaction?.last4, true);
                                                    if (last4Digits == "")
                                                    {
                                                        last4Digits = POSApp.Data.DataModels.CloverConnectAccount.AddMaskToCardNo(authResponse?.payment?.cardTransaction?.first6, false);
                                                    }
                                                    if (!String.IsNullOrEmpty(cardholderName))
                                                    {
                                                        final.Add("Cardholder's Name " + cardholderName);
                                                    }
                                                    if (!String.IsNullOrEmpty(last4Digits))
                                                    {
                                                        final.Add("Card: " + last4Digits);
                                                    }
                                                    // The approval code is left out for ACH entries and
                                                    // for tip adjustments, TipAdd and TipReturned, and
                                                    // also when the response carries none.
                                                    if (item.Payment.CloverType != "ACH" && !String.IsNullOrEmpty(approvalcode) && item.Payment.TransactionType.ToString() != "TipAdd" && item.Payment.TransactionType.ToString() != "TipReturned")
                                                    {
                                                        final.Add("APPROVAL # " + approvalcode);
                                                    }
                                                }
                                                final.Add("           ");
                                            }
                                        }
                                        // Each receipt is the shared header, then this payment's
                                        // block, then the footer, sent as one array of lines to
                                        // the terminal printer.
                                        finalMessagess.AddRange(list);
                                        finalMessagess.AddRange(final);
                                        finalMessagess.AddRange(message);
                                        new CloverConnectDataAccess().PrintText(finalMessagess.ToArray());
                                    }

                                }
                            }
                        }
                    }
                }
            }
            catch(Exception se)
            {
                // Errors from parsing, null values or terminal calls end here. They are logged at
                // Info level with the message only, so the awaiting caller completes normally.
                ApplicationLogger.Info("GenerateCustomerReceiptcloverMachinereceiptisSettingenabled - "+se.Message);
            }
		}
    }
}

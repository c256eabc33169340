/*
 * Prints merchant receipt copies for payments taken after partial payments, choosing a full or
 * compact layout from the terminal location's default merchant receipt type. The method copies the
 * order's payment list and drops each successful charge that a successful void from the same
 * gateway cancels. It then keeps the successful sale, resale or charge entries in the shared field
 * primaryPaymentMethods. It repeats the void filtering on the recent payments whose gateway needs
 * a merchant receipt and stores the ones with a payment identifier in printablePaymentMethods.
 * Finally it prints one copy per entry, setting currentlyPrintingPaymentMethod before each print
 * call.
 */
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using POSApp.Common;
using POSApp.Data.DataModels.Helpers;
using POSApp.Data.DataModels.Sales;
using Microsoft.Reporting.WinForms;
using Newtonsoft.Json;

namespace POSApp
{
    public partial class PrintReciept
    {

        /// <summary>
        /// The flag only controls the final printing: the filtering runs and both shared lists are
        /// rebuilt even when it is false. The method returns true when it finishes or finds nothing
        /// to print, and false only when an exception reaches the catch.
        /// </summary>
        private bool PrintMerchantCopyAfterPartialPayments3(bool userIntendsToPrintMerchantReceipt)
        {
            try
            {
                var isFullMerchantCopy = true;
                var terminalLocation = ApplicationData.Instance.CurrentTerminal.TerminalLocation;
                // Full layout is the default, and only the exact string "Compact Receipt" switches
                // to compact. A null, empty or differently cased value keeps the full copy.
                if (!string.IsNullOrEmpty(terminalLocation.DefaultMerchantReceiptType) &&
                    terminalLocation.DefaultMerchantReceiptType == "Compact Receipt")
                {
                    isFullMerchantCopy = false;
                }
                if (!string.IsNullOrEmpty(terminalLocation.DefaultCustomerReceiptType))
                {
                    var isFullCustomerCopy = terminalLocation.DefaultCustomerReceiptType != "Compact Receipt";
                }
                List<PaymentMethods2> payments = printData.PaymentMethods2;
                // Removals below go to this new list, so the list in printData keeps all its
                // entries.
                List<PaymentMethods2> paymentSource = new List<PaymentMethods2>();
                paymentSource.AddRange(printData.PaymentMethods2);
                // ToList fixes the set of voids before the loop removes items from paymentSource,
                // so the removals do not disturb the enumeration.
                var voidFirstPayPaymentMethodList =
                    paymentSource.Where(x => x.Type == "firstpay" && x.Status == CommonConstants.PaymentMethodStatus.Success && x.Payment.TransactionType == "Void").ToList();
                foreach (var voidFirstPayPaymentMethod in voidFirstPayPaymentMethodList)
                {
                    // A void cancels a charge when the charge's ReferenceNumber equals the void's
                    // STIN. For example, a charge with reference "R1" and a void with STIN "R1"
                    // remove the charge, while the void entry itself stays in the list. Only the
                    // first matching charge goes for each void.
                    var matchingPaymentMethod = paymentSource.Where(
                        x => x.Type == "firstpay" &&
                        x.Status == CommonConstants.PaymentMethodStatus.Success &&
                        x.Payment.ReferenceNumber == voidFirstPayPaymentMethod.Payment.STIN &&
                        x.Payment.TransactionType == "Charge").FirstOrDefault();
                    // When no charge matches, FirstOrDefault gives null and List.Remove finds
                    // nothing to remove, so the list is unchanged.
                    paymentSource.Remove(matchingPaymentMethod);
                }
                // The same matching is done for each further gateway type. A void only cancels a
                // charge with the same Type, so a firstpay void never removes a soundpayments
                // charge.
                var voidsoundPaymentMethodList =
                    paymentSource.Where(x => x.Type == "soundpayments" && x.Status == CommonConstants.PaymentMethodStatus.Success && x.Payment.TransactionType == "Void").ToList();
                foreach (var voidsoundPaymentMethod in voidsoundPaymentMethodList)
                {
                    var matchingPaymentMethod = paymentSource.Where(
                        x => x.Type == "soundpayments" &&
                        x.Status == CommonConstants.PaymentMethodStatus.Success &&
                        x.Payment.ReferenceNumber == voidsoundPaymentMethod.Payment.STIN &&
                        x.Payment.TransactionType == "Charge").FirstOrDefault();
                    paymentSource.Remove(matchingPaymentMethod);
                }
                var voidPOSLinkPaymentMethodList =
                    paymentSource.Where(x => x.Type == "poslinkpayments" && x.Status == CommonConstants.PaymentMethodStatus.Success && x.Payment.TransactionType == "Void").ToList();
                foreach (var voidPOSLinkPaymentMethod in voidPOSLinkPaymentMethodList)
                {
                    var matchingPaymentMethod = paymentSource.Where(
                        x => x.Type == "poslinkpayments" && x.Status == CommonConstants.PaymentMethodStatus.Success &&
                        x.Payment.ReferenceNumber == voidPOSLinkPaymentMethod.Payment.STIN &&
                        x.Payment.TransactionType == "Charge").FirstOrDefault();
                    paymentSource.Remove(matchingPaymentMethod);
                }
                var voidcardconnectPaymentMethodList =
                    paymentSource.Where(x => x.Type == "cardconnect" && x.Status == CommonConstants.PaymentMethodStatus.Success && x.Payment.TransactionType == "Void").ToList();
                foreach (var voidcardconnectPaymentMethod in voidcardconnectPaymentMethodList)
                {
                    var matchingPaymentMethod = paymentSource.Where(
                        x => x.Type == "cardconnect" && x.Status == CommonConstants.PaymentMethodStatus.Success &&
                        x.Payment.ReferenceNumber == voidcardconnectPaymentMethod.Payment.STIN &&
                        x.Payment.TransactionType == "Charge").FirstOrDefault();
                    paymentSource.Remove(matchingPaymentMethod);
                }

                var voidcloverconnectPaymentMethodList =
                    paymentSource.Where(x => x.Type == "cloverconnect" && x.Status == CommonConstants.PaymentMethodStatus.Success && x.Payment.TransactionType == "Void").ToList();
                foreach (var voidcloverconnectPaymentMethod in voidcloverconnectPaymentMethodList)
                {
                    var matchingPaymentMethod = paymentSource.Where(
                        x => x.Type == "cloverconnect" && x.Status == CommonConstants.PaymentMethodStatus.Success &&
                        x.Payment.ReferenceNumber == voidcloverconnectPaymentMethod.Payment.STIN &&
                        x.Payment.TransactionType == "Charge").FirstOrDefault();
                    paymentSource.Remove(matchingPaymentMethod);
                }
                // The shared field is replaced on every call, so it holds only this call's result.
                primaryPaymentMethods = new List<PaymentMethods2>();
                foreach (PaymentMethods2 paymentMethod in paymentSource)
                {
                    if (paymentMethod.Status == CommonConstants.PaymentMethodStatus.Success)
                    {
                        var paymentIdentifire = paymentMethod.GetPaymentIdentifire();
                        var transactionType = Convert.ToString(paymentMethod.Payment.TransactionType ?? "");
                        // The first two tests are case-sensitive and read the entry's own
                        // TransactionType. The charge test reads Payment.TransactionType,
                        // lowercased, so "Charge" and "CHARGE" both count.
                        if (paymentMethod.TransactionType == "sale" || paymentMethod.TransactionType == "resale" || transactionType.ToLower() == "charge")
                        {
                            primaryPaymentMethods.Add(paymentMethod);
                        }


                    }
                }
                var paymentMethodsToPrintMerchantReceip = new List<PaymentMethods2>();
                // Only RecentPayments are considered for printing here, not the whole payment
                // list.
                foreach (var paymentMethod in RecentPayments)
                {
                    var paymentGatewayName = POSApp.Models.CommonFunctions.GetPaymentMethod(paymentMethod.Type);
                    // The gateway name comes from the entry's Type, and shouldPrintMerchantReceipt
                    // decides per gateway whether a merchant copy is wanted.
                    if (shouldPrintMerchantReceipt(paymentGatewayName))
                    {
                        paymentMethodsToPrintMerchantReceip.Add(paymentMethod);
                    }
                }
                // Having no recent payment that needs a merchant copy is a success, and nothing is
                // printed.
                if (paymentMethodsToPrintMerchantReceip.Count == 0)
                {
                    return true;
                }

                var innerPaymentMethods = new List<PaymentMethods2>();
                // A working copy, so the removals below leave paymentMethodsToPrintMerchantReceip
                // intact.
                innerPaymentMethods.AddRange(paymentMethodsToPrintMerchantReceip);
                var voids = innerPaymentMethods.Where(x => x.Type == "firstpay" && x.Status == CommonConstants.PaymentMethodStatus.Success && x.Payment.TransactionType == "Void").ToList();
                // Each loop walks the void list built from the full payment list. A void anywhere
                // in the order therefore cancels a matching recent charge, even when the void is
                // not among the recent payments.
                foreach (var vo in voidFirstPayPaymentMethodList)
                {
                    var matchingPaymentMethod = innerPaymentMethods.Where(
                        x => x.Type == "firstpay" &&
                        x.Status == CommonConstants.PaymentMethodStatus.Success &&
                        x.Payment.ReferenceNumber == vo.Payment.STIN &&
                        x.Payment.TransactionType == "Charge").FirstOrDefault();
                    innerPaymentMethods.Remove(matchingPaymentMethod);
                }
                var voidsound = innerPaymentMethods.Where(x => x.Type == "soundpayments" && x.Status == CommonConstants.PaymentMethodStatus.Success && x.Payment.TransactionType == "Void").ToList();
                foreach (var vo in voidsoundPaymentMethodList)
                {
                    var matchingPaymentMethod = innerPaymentMethods.Where(
                        x => x.Type == "soundpayments" &&
                        x.Status == CommonConstants.PaymentMethodStatus.Success &&
                        x.Payment.ReferenceNumber == vo.Payment.STIN &&
                        x.Payment.TransactionType == "Charge").FirstOrDefault();
                    innerPaymentMethods.Remove(matchingPaymentMethod);
                }
                var voidPOSLink = innerPaymentMethods.Where(x => x.Type == "poslinkpayments" && x.Status == CommonConstants.PaymentMethodStatus.Success && x.Payment.TransactionType == "Void").ToList();
                foreach (var vo in voidPOSLinkPaymentMethodList)
                {
                    var matchingPaymentMethod = innerPaymentMethods.Where(
                        x => x.Type == "poslinkpayments" && x.Status == CommonConstants.PaymentMethodStatus.Success &&
                        x.Payment.ReferenceNumber == vo.Payment.STIN &&
                        x.Payment.TransactionType == "Charge").FirstOrDefault();
                    innerPaymentMethods.Remove(matchingPaymentMethod);
                }
                var voidcard = innerPaymentMethods.Where(x => x.Type == "cardconnect" && x.Status == CommonConstants.PaymentMethodStatus.Success && x.Payment.TransactionType == "Void").ToList();
                foreach (var vo in voidcardconnectPaymentMethodList)
                {
                    var matchingPaymentMethod = innerPaymentMethods.Where(
                        x => x.Type == "cardconnect" && x.Status == CommonConstants.PaymentMethodStatus.Success &&
                        x.Payment.ReferenceNumber == vo.Payment.STIN &&
                        x.Payment.TransactionType == "Charge").FirstOrDefault();
                    innerPaymentMethods.Remove(matchingPaymentMethod);
                }

                var voidclover = innerPaymentMethods.Where(x => x.Type == "cloverconnect" && x.Status == CommonConstants.PaymentMethodStatus.Success && x.Payment.TransactionType == "Void").ToList();
                foreach (var vo in voidcloverconnectPaymentMethodList)
                {
                    var matchingPaymentMethod = innerPaymentMethods.Where(
                        x => x.Type == "cloverconnect" && x.Status == CommonConstants.PaymentMethodStatus.Success &&
                        x.Payment.ReferenceNumber == vo.Payment.STIN &&
                        x.Payment.TransactionType == "Charge").FirstOrDefault();
                    innerPaymentMethods.Remove(matchingPaymentMethod);
                }
                // When every recent charge was cancelled by a void, there is nothing to print, and
                // this still counts as success.
                if (innerPaymentMethods == null || innerPaymentMethods.Count == 0)
                {
                    return true;
                }
                // This shared field is rebuilt on every call, and it is filled even when the
                // caller does not want to print.
                printablePaymentMethods = new List<PaymentMethods2>();
                foreach (PaymentMethods2 paymentMethod in innerPaymentMethods)
                {
                    if (paymentMethod.Status == CommonConstants.PaymentMethodStatus.Success)
                    {
                        var paymentIdentifire = paymentMethod.GetPaymentIdentifire();
                        var transactionType = Convert.ToString(paymentMethod.Payment.TransactionType ?? "");
                        if (paymentMethod.TransactionType == "sale" || paymentMethod.TransactionType == "resale" || transactionType.ToLower() == "charge")
                        {
                            // Entries that pass the type test but have a null or empty payment
                            // identifier are left off the receipts.
                            if (!String.IsNullOrEmpty(paymentIdentifire))
                            {
                                printablePaymentMethods.Add(paymentMethod);
                            }
                        }
                    }
                }
                if (userIntendsToPrintMerchantReceipt)
                {
                    // Each printable payment gets its own merchant copy, in list order, and all of
                    // them use the same layout.
                    foreach (PaymentMethods2 paymentMethod in printablePaymentMethods)
                    {
                        // The print calls receive no argument, so this field is set before each
                        // one.
                        currentlyPrintingPaymentMethod = paymentMethod;
                        if (isFullMerchantCopy)
                        {
                            PrintFullMerchantCopy();
                        }
                        else
                        {
                            PrintCompactMerchantCopy();
                        }
                    }
                }
                return true;
            }
            catch
            {
                // Any exception ends the method here, including one thrown while printing. Copies
                // printed before the failure are not undone, and the remaining payments are not
                // printed.
                return false;
            }
        }

    }
}

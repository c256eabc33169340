/*
 * Prints the merchant and customer receipts for the current sale and reports whether printing
 * finished without an exception. Terminal location settings choose a full or compact layout for
 * each copy. A working copy of the payment list drops charges that a later successful void
 * cancelled, then one merchant copy is printed per remaining printable charge, followed by a
 * single customer copy. The shared fields primaryPaymentMethods, printablePaymentMethods and
 * currentlyPrintingPaymentMethod are set before the merchant print calls are made.
 */
using POSApp.Common;
using POSApp.Data.DataModels.Sales;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows.Controls;

namespace POSApp
{
    public partial class PrintReciept
    {
        /// <summary>
        /// Returns true only when every print call completes; copies already printed before an
        /// exception are not undone.
        /// </summary>
        private bool PrintMerchantAndCustomerCopy()
        {
            try
            {
                // Both copies default to the full layout; only the exact string "Compact Receipt"
                // switches a copy to compact, so null, empty or any other value keeps it full.
                bool shouldPrintFullMerchantCopy = true;
                bool shouldPrintFullCustomerCopy = true;
                Data.DataModels.Settings.TerminalLocation terminalLocation = ApplicationData.Instance.CurrentTerminal.TerminalLocation;
                if (!string.IsNullOrEmpty(terminalLocation.DefaultMerchantReceiptType) &&
                    terminalLocation.DefaultMerchantReceiptType == "Compact Receipt")
                {
                    shouldPrintFullMerchantCopy = false;
                }
                if (!string.IsNullOrEmpty(terminalLocation.DefaultCustomerReceiptType) &&
                    terminalLocation.DefaultCustomerReceiptType == "Compact Receipt")
                {
                    shouldPrintFullCustomerCopy = false;
                }

                // Keeps the unfiltered list to decide later whether the sale had any payments at
                // all.
                List<PaymentMethods2> paymentMethods = printData.PaymentMethods2;

                // Removals below work on this separate list, so printData.PaymentMethods2 keeps
                // its entries; a null source becomes an empty list.
                List<PaymentMethods2> clonedPaymentMethods = new List<PaymentMethods2>();
                clonedPaymentMethods.AddRange(printData.PaymentMethods2 ?? new List<PaymentMethods2>());
                // Voids are collected with ToList before removing charges, so the loop never
                // changes the collection it is enumerating.
                List<PaymentMethods2> cloned_firstpay_PaymentMethods = clonedPaymentMethods.Where(x => x.Type == "firstpay"
                    && x.Status == CommonConstants.PaymentMethodStatus.Success
                    && x.Payment.TransactionType == "Void").ToList();

                foreach (PaymentMethods2 voidFirstPayPaymentMethod in cloned_firstpay_PaymentMethods)
                {
                    // Finds the charge whose ReferenceNumber equals the void's STIN. For example,
                    // a Charge with ReferenceNumber "A" and a successful Void with STIN "A" leave
                    // only the Void. Only the first match is removed; with no match, Remove(null)
                    // leaves the list unchanged. The void entry itself stays in the list.
                    PaymentMethods2 associatedSaleOnFirstpay = clonedPaymentMethods.Where(x => x.Payment.ReferenceNumber == voidFirstPayPaymentMethod.Payment.STIN && x.Payment.TransactionType == "Charge").FirstOrDefault();
                    clonedPaymentMethods.Remove(associatedSaleOnFirstpay);
                }

                // The same void-and-charge removal repeats for each processor type, and each pass
                // sees the list already reduced by the earlier passes.
                List<PaymentMethods2> cloned_soundpayments_PaymentMethods = clonedPaymentMethods.Where(x => x.Type == "soundpayments"
                    && x.Status == CommonConstants.PaymentMethodStatus.Success
                    && x.Payment.TransactionType == "Void").ToList();
                foreach (PaymentMethods2 voidsoundPaymentMethod in cloned_soundpayments_PaymentMethods)
                {
                    PaymentMethods2 associatedSaleOnSoundPayments = clonedPaymentMethods.Where(x => x.Payment.ReferenceNumber == voidsoundPaymentMethod.Payment.STIN && x.Payment.TransactionType == "Charge").FirstOrDefault();
                    clonedPaymentMethods.Remove(associatedSaleOnSoundPayments);
                }

                List<PaymentMethods2> cloned_poslinkpayments_PaymentMethods = clonedPaymentMethods.Where(x => x.Type == "poslinkpayments"
                    && x.Status == CommonConstants.PaymentMethodStatus.Success
                    && x.Payment.TransactionType == "Void").ToList();
                foreach (PaymentMethods2 voidPOSLinkPaymentMethod in cloned_poslinkpayments_PaymentMethods)
                {
                    PaymentMethods2 associatedSaleOnPOSLinkPayments = clonedPaymentMethods.Where(x => x.Payment.ReferenceNumber == voidPOSLinkPaymentMethod.Payment.STIN && x.Payment.TransactionType == "Charge").FirstOrDefault();
                    clonedPaymentMethods.Remove(associatedSaleOnPOSLinkPayments);
                }

                List<PaymentMethods2> cloned_cardconnect_PaymentMethods = clonedPaymentMethods.Where(x => x.Type == "cardconnect"
                     && x.Status == CommonConstants.PaymentMethodStatus.Success
                     && x.Payment.TransactionType == "Void").ToList();
                foreach (PaymentMethods2 voidcardconnectPaymentMethod in cloned_cardconnect_PaymentMethods)
                {
                    PaymentMethods2 associatedSaleOnCardConnect = clonedPaymentMethods.Where(x => x.Payment.ReferenceNumber == voidcardconnectPaymentMethod.Payment.STIN && x.Payment.TransactionType == "Charge").FirstOrDefault();
                    clonedPaymentMethods.Remove(associatedSaleOnCardConnect);
                }

                List<PaymentMethods2> cloned_cloverconnect_PaymentMethods = clonedPaymentMethods.Where(x => x.Type == "cloverconnect"
                    && x.Status == CommonConstants.PaymentMethodStatus.Success
                    && x.Payment.TransactionType == "Void").ToList();
                foreach (PaymentMethods2 voidcloverconnectPaymentMethod in cloned_cloverconnect_PaymentMethods)
                {
                    PaymentMethods2 associatedSaleOnCloverConnect = clonedPaymentMethods.Where(x => x.Payment.ReferenceNumber == voidcloverconnectPaymentMethod.Payment.STIN && x.Payment.TransactionType == "Charge").FirstOrDefault();
                    clonedPaymentMethods.Remove(associatedSaleOnCloverConnect);
                }

                if (shouldPrintMerchantReceipt())
                {
                    // Tests the original list, not the filtered one, so a sale whose charges were
                    // all voided takes this branch and prints no merchant copy, because
                    // printablePaymentMethods ends up empty.
                    if (paymentMethods != null && paymentMethods.Count > 0)
                    {
                        // Holds successful entries that are a sale or resale, or whose
                        // Payment.TransactionType is "charge" in any letter case; a null
                        // Payment.TransactionType becomes "" and fails that test.
                        primaryPaymentMethods = new List<PaymentMethods2>();
                        foreach (PaymentMethods2 PM in clonedPaymentMethods)
                        {
                            if (PM.Status == CommonConstants.PaymentMethodStatus.Success)
                            {
                                string tranIdentifire = PM.GetPaymentIdentifire();
                                string currentTranState = Convert.ToString(PM.Payment.TransactionType ?? "");
                                if (PM.TransactionType == "sale" || PM.TransactionType == "resale" || currentTranState.ToLower() == "charge")
                                {
                                    primaryPaymentMethods.Add(PM);
                                }
                            }
                        }

                        // Uses the same filter plus a non-empty GetPaymentIdentifire result, so
                        // every entry here is also in primaryPaymentMethods.
                        printablePaymentMethods = new List<PaymentMethods2>();
                        foreach (PaymentMethods2 PM in clonedPaymentMethods)
                        {
                            if (PM.Status == CommonConstants.PaymentMethodStatus.Success)
                            {
                                string tranIdentifire = PM.GetPaymentIdentifire();
                                string currentTranState = Convert.ToString(PM.Payment.TransactionType ?? "");
                                if (PM.TransactionType == "sale" || PM.TransactionType == "resale" || currentTranState.ToLower() == "charge")
                                {
                                    if (!string.IsNullOrEmpty(tranIdentifire))
                                    {
                                        printablePaymentMethods.Add(PM);
                                    }
                                }
                            }
                        }


                        // Prints one merchant copy per printable payment, assigning
                        // currentlyPrintingPaymentMethod before each call.
                        foreach (PaymentMethods2 PM in printablePaymentMethods)
                        {
                            currentlyPrintingPaymentMethod = PM;
                            if (shouldPrintFullMerchantCopy)
                            {
                                PrintFullMerchantCopy();
                            }
                            else
                            {
                                PrintCompactMerchantCopy();
                            }
                        }
                    }
                    else
                    {
                        // With no payments at all, one merchant copy is printed, and
                        // currentlyPrintingPaymentMethod keeps whatever value it already had.
                        if (shouldPrintFullMerchantCopy)
                        {
                            PrintFullMerchantCopy();
                        }
                        else
                        {
                            PrintCompactMerchantCopy();
                        }
                    }
                }

                // The customer copy is printed exactly once, whether or not a merchant copy was
                // printed.
                if (shouldPrintFullCustomerCopy)
                {
                    PrintFullCustomerCopy();
                }
                else
                {
                    PrintCompactCustomerCopy();
                }

                return true;
            }
            catch
            {
                // Any exception from the settings, the filtering or a print call ends here without
                // being rethrown or logged.
                return false;
            }
        }
    }
}

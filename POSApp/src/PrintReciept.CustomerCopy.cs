/*
 * Chooses between a compact and a full customer receipt, and reconciles the transaction's payments
 * against voids before printing. The terminal location's default receipt type picks the receipt
 * style. A working copy of the print data's payment list is then trimmed one payment processor at
 * a time: each successful void removes the charge it references. Printing happens only when the
 * caller asks for it. The boolean result reports only whether the whole sequence finished without
 * an exception.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Printing;
using System.Runtime.Remoting.Contexts;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using PdfiumViewer;
using iTextSharp.text;
using Microsoft.Reporting.WinForms;
using iTextSharp.text.pdf;
using System.Windows.Controls.Primitives;
using POSApp.Data;

namespace POSApp
{
    public partial class PrintReciept
    {
        /// <summary>
        /// Returns true when every step completes, even if nothing was printed, and false when any
        /// step, including the print call, throws.
        /// </summary>
        private bool PrintCustomerCopy3(bool userIntendsToPrintCustomerReceipt)
        {
            try
            {
                bool printCustomerCopyCompact;

                var parameterTerminalLocation = ApplicationData.Instance.CurrentTerminal.TerminalLocation;

                // The full receipt is the default. Only the exact, case-sensitive text "Compact
                // Receipt" switches to compact, so a null, empty or differently spelled setting
                // prints the full copy.
                printCustomerCopyCompact = false;
                if (!string.IsNullOrEmpty(parameterTerminalLocation.DefaultCustomerReceiptType))
                {
                    if (parameterTerminalLocation.DefaultCustomerReceiptType == "Compact Receipt")
                        printCustomerCopyCompact = true;
                }

                var parameterPaymentMethods2 = printData.PaymentMethods2;

                // ToList builds a separate list, so the removals below change only this working
                // copy and leave printData.PaymentMethods2 as it was.
                var paymentMethodsForVoid = printData.PaymentMethods2.ToList();

                // Show void first pays
                var paymentMethodsDupeProtection2 = paymentMethodsForVoid
                    .Where(x => (x.Type == "firstpay" && x.Status == CommonConstants.PaymentMethodStatus.Success) ? (x.Payment.TransactionType == "Void") : false)
                    .ToList();
                // A payment counts as a void only if its type matches, its status is Success and
                // its transaction type is "Void". These voids are collected into their own list
                // first, so removing charges from paymentMethodsForVoid does not disturb this
                // loop.
                foreach (var voidFirstPayPaymentMethod in paymentMethodsDupeProtection2)
                {
                    // nothing to void if there was no previous charge
                    var firstPayPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo = paymentMethodsForVoid
                        .Where(x =>
                        {
                            // A void points at its charge through its STIN. For a void with STIN
                            // "A", the match is the first entry whose ReferenceNumber is "A" and
                            // whose transaction type is "Charge". The charge's own type and status
                            // are not checked, so a charge from any processor can match.
                            return
                                x.Payment.ReferenceNumber == voidFirstPayPaymentMethod.Payment.STIN &&
                                (x.Payment.TransactionType == "Charge");
                        }
                        )
                        .FirstOrDefault();

                    // Only the charge is removed, and the void entry stays in the list. When no
                    // charge matches, the list is unchanged. If two charges share a reference
                    // number, each void removes only the earliest one still present.
                    if(firstPayPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo != null)
                        paymentMethodsForVoid.Remove(firstPayPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo);
                }

                // Show void soundpayments
                var paymentMethodsDupeProtection3 = paymentMethodsForVoid
                    .Where(x => (x.Type == "soundpayments" && x.Status == CommonConstants.PaymentMethodStatus.Success) ? (x.Payment.TransactionType == "Void") : false)
                    .ToList();
                // The same void-to-charge matching runs for "soundpayments", selecting its voids
                // from the list as already trimmed by the firstpay pass.
                foreach (var voidsoundPaymentMethod in paymentMethodsDupeProtection3)
                {
                    // nothing to void if there was no previous charge
                    var soundPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo = paymentMethodsForVoid
                        .Where(x =>
                        {
                            return
                                x.Payment.ReferenceNumber == voidsoundPaymentMethod.Payment.STIN &&
                                (x.Payment.TransactionType == "Charge");
                        }
                        )
                        .FirstOrDefault();

                    if (soundPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo != null)
                        paymentMethodsForVoid.Remove(soundPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo);
                }

                // Show void POSLink
                var paymentMethodsDupeProtection4 = paymentMethodsForVoid
                    .Where(x => (x.Type == "poslinkpayments" && x.Status == CommonConstants.PaymentMethodStatus.Success) ? (x.Payment.TransactionType == "Void") : false)
                    .ToList();
                // The same matching runs for "poslinkpayments", against the list left by the two
                // earlier passes.
                foreach (var voidPOSLinkPaymentMethod in paymentMethodsDupeProtection4)
                {
                    // nothing to void if there was no previous charge
                    var poslinkPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo = paymentMethodsForVoid
                        .Where(x =>
                        {
                            return
                                x.Payment.ReferenceNumber == voidPOSLinkPaymentMethod.Payment.STIN &&
                                (x.Payment.TransactionType == "Charge");
                        }
                        )
                        .FirstOrDefault();

                    if (poslinkPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo != null)
                        paymentMethodsForVoid.Remove(poslinkPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo);
                }

                // Show void cardconnect
                var paymentMethodsDupeProtection5 = paymentMethodsForVoid
                    .Where(x => (x.Type == "cardconnect" && x.Status == CommonConstants.PaymentMethodStatus.Success) ? (x.Payment.TransactionType == "Void") : false)
                    .ToList();
                // The same matching runs for "cardconnect". The passes run in a fixed order, and
                // each one sees the removals made by every pass before it.
                foreach(var voidcardconnectPaymentMethod in paymentMethodsDupeProtection5)
                {
                    // nothing to void if there was no previous charge
                    var cardconnectPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo = paymentMethodsForVoid
                        .Where(x =>
                        {
                            return
                                x.Payment.ReferenceNumber == voidcardconnectPaymentMethod.Payment.STIN &&
                                (x.Payment.TransactionType == "Charge");
                        }
                    )
                        .FirstOrDefault();

                    if (cardconnectPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo != null)
                        paymentMethodsForVoid.Remove(cardconnectPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo);
                }

                // Show void cloverconnect
                var paymentMethodsDupeProtection = paymentMethodsForVoid
                    .Where(x => (x.Type == "cloverconnect" && x.Status == CommonConstants.PaymentMethodStatus.Success) ? (x.Payment.TransactionType == "Void") : false)
                    .ToList();
                // This last pass handles "cloverconnect". Afterwards the working list holds every
                // payment except the charges that a successful void referenced.
                foreach (var voidcloverconnectPaymentMethod in paymentMethodsDupeProtection)
                {
                    // nothing to void if there was no previous charge
                    var cloverconnectPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo = paymentMethodsForVoid
                        .Where(x =>
                        {
                            return
                                x.Payment.ReferenceNumber == voidcloverconnectPaymentMethod.Payment.STIN &&
                                (x.Payment.TransactionType == "Charge");
                        }
                    )
                        .FirstOrDefault();

                    if (cloverconnectPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo != null)
                        paymentMethodsForVoid.Remove(cloverconnectPaymentMethodInThisTransactionWithMatchingReferenceNumberForReferenceToUndo);
                }

                // The receipt-type check and the void reconciliation run even when no receipt is
                // wanted, so they can cause a false result on their own.
                if (userIntendsToPrintCustomerReceipt)
                {
                    if(printCustomerCopyCompact)
                        PrintCompactCustomerCopy();
                    else
                        PrintFullCustomerCopy();
                }

                return true;
            }
            catch(Exception e) 
            {
                // The exception is neither logged nor rethrown here, so callers learn of a failure
                // only through this false value.
                return false;
            }
        }
    }
}

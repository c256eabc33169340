/*
 * Builds the plain-text body of a tip receipt for one payment method and stores it in the receipt
 * DTO's ReceiptAreaDetails. It picks the order tip that belongs to this payment, then writes, in
 * order: the outlet name, a SALE or CREDIT REQ line, card details, tip amounts, an
 * acknowledgement, signature lines, the customer's name and phone, and optionally the outlet name
 * again. All widths come from receiptPrinterType.LineWidth. The method returns true once the text
 * is stored and false if any step throws.
 */
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Resources;
using POSApp.Extensions;

namespace POSApp
{
    public partial class PrintReciept
    {
        #region 
#pragma warning restore 1998

        /// <summary>
        /// Because the DTO is passed by ref, a null DTO is replaced by a new one that the caller
        /// also sees. If orderTips is empty, orderTips[0] throws, so the method returns false.
        /// </summary>
        private bool GetReceiptAreaDetailsForPrintTip(PaymentMethods2 paymenthod, ref ReceiptPrintDto ReceiptPrintDtoViewModel,List<OrderTips> orderTips)
        {
            try
            {
                // Both sides are compared as Int64, so a tip matches when its PaymentMethodId
                // holds the same number as this payment's method id.
                var currentTip = orderTips.Where(x => x.PaymentMethodId == Convert.ToInt64(paymenthod.Payment.PaymentMethodId)).ToList();
                // With no match, the first order tip supplies the card type, trace number and
                // cardholder name.
                var printTip = currentTip.Count > 0 ? currentTip[0] : orderTips[0];
                ReceiptPrintDtoViewModel = ReceiptPrintDtoViewModel ?? new ReceiptPrintDto();
                StringBuilder receiptAreaDetails = new StringBuilder();

                #region Print Outlet name

                receiptAreaDetails.AppendLine(
                    (ReceiptPrintDtoViewModel.OutletName + " ").AddCenterAllignTextIntoTable(receiptPrinterType
                        .LineWidth));

                receiptAreaDetails.AppendLine(" ".ToStringBufferWithWidth(receiptPrinterType.LineWidth, "-"));

                #endregion
                // Only the first payment method's Status is checked. When it equals the Void
                // status name, the label becomes "Void/SALE" or "Void/CREDIT REQ".
                bool isRefund =
                    Convert.ToBoolean(ReceiptPrintDtoViewModel.PaymentMethods[0].Status.Equals(CommonConstants
                        .PaymentMethodStatus.Void.ToString()));
                // SALE is printed when the order type is not Delivery and the own-delivery type
                // and pay-later type are not both Delivery and Credit. For example, an order with
                // OrderTypeId equal to Delivery always gets CREDIT REQ.
                if ((ReceiptPrintDtoViewModel.OwnDeliveryTypeId != Convert.ToInt64(CommonConstants
                         .AreasPublicToken.Delivery)
                     || ReceiptPrintDtoViewModel.PayLaterTypeId != Convert.ToInt64(CommonConstants
                         .PayLaterType.Credit)) && ReceiptPrintDtoViewModel.OrderTypeId !=
                    Convert.ToInt64(CommonConstants.AreasPublicToken.Delivery))
                {
                    receiptAreaDetails = PrintLabelAndValue(receiptAreaDetails,
                        Constants.AveilableString(ReceiptPrintDtoViewModel.Type),
                        Constants.AveilableString((isRefund ? "Void/" : "") + "SALE"));
                }
                else
                {
                    receiptAreaDetails = PrintLabelAndValue(receiptAreaDetails,
                        Constants.AveilableString(ReceiptPrintDtoViewModel.Type),
                        Constants.AveilableString((isRefund ? "Void/" : "") + "CREDIT REQ"));
                }

                receiptAreaDetails = AddNewLine(receiptAreaDetails);

                #region Credit Card Type

                // Card type, trace number and cardholder name come from the first tip of this
                // payment, or from the first entry of orderTips when none matches.
                receiptAreaDetails = PrintLabelAndValue(receiptAreaDetails,
                    Constants.AveilableString(ReceiptPrintDtoViewModel.StoreSettings.PrintLabel.Card),
                    printTip.PaymentMethod.card_type.ToCamelCase());

                #endregion

                #region Trace Number

                // The trace number line is left out when the card has no trace number.
                if (!string.IsNullOrEmpty(printTip.PaymentMethod.trace_number))
                {
                    receiptAreaDetails = PrintLabelAndValue(receiptAreaDetails,
                        ReceiptPrintDtoViewModel.StoreSettings.PrintLabel.TraceNumber,
                        Constants.AveilableString(printTip.PaymentMethod.trace_number));
                }

                #endregion

                #region Print terminal detail

                receiptAreaDetails.AppendLine(" ".ToStringBufferWithWidth(receiptPrinterType.LineWidth, "-"));
              
                // If no tip matches this payment, all of the order's tips are used instead. The
                // check below still keeps only those whose payment method matches the tip
                // chosen for this receipt.
                foreach (var tip in currentTip!=null && currentTip.Count>0 ?currentTip:ReceiptPrintDtoViewModel.OrderTips)
                {
                    // Tips with a null PaymentMethodId are skipped. Only tips on the same payment
                    // method as printTip are printed.
                    if (tip.PaymentMethodId != null && tip.PaymentMethodId.ToInt64() ==
                        printTip.PaymentMethodId.ToInt64())
                    {
                        // Each matching tip prints its own label and its amount, prefixed by the
                        // currency symbol and formatted with PriceFormat.
                        receiptAreaDetails = PrintLabelAndValue(receiptAreaDetails, tip.CustomLabel,
                            (Constants.CurrencySymbol +
                             tip.PaymentMethod.Amount.ToString(Constants.PriceFormat)));
                    }
                }

                #endregion
                receiptAreaDetails.AppendLine(" ".ToStringBufferWithWidth(receiptPrinterType.LineWidth, "-"));
                // The acknowledgement text is centred across the full line width, between two
                // dashed separators.
                receiptAreaDetails.AppendLine("I acknowledge the total above is my total tip.".AddCenterAllignTextIntoTable(receiptPrinterType
                    .LineWidth));

                receiptAreaDetails.AppendLine(" ".ToStringBufferWithWidth(receiptPrinterType.LineWidth, "-"));

                #region CardHolder Name

                if (!string.IsNullOrEmpty(printTip.PaymentMethod.card_holder_name))
                {
                    receiptAreaDetails = PrintLabelAndValue(receiptAreaDetails,
                        Constants.AveilableString(ReceiptPrintDtoViewModel.StoreSettings.PrintLabel.CardHolder + ""),
                        Constants.AveilableString(printTip.PaymentMethod.card_holder_name));
                }

                #endregion

                // An "X" followed by underscores across the line width gives the cardholder a
                // place to sign.
                receiptAreaDetails.AppendLine("X".ToStringBufferWithWidth(receiptPrinterType.LineWidth, "_"));

                #region CardHolder Name

                // The name and phone are each centred in half the line width, so together they
                // fill one line. A missing name or phone is passed on as null.
                receiptAreaDetails = PrintLabelAndValue(receiptAreaDetails,
                    (ReceiptPrintDtoViewModel.CustomerName)?.AddCenterAllignTextIntoTable(receiptPrinterType.LineWidth/2),
                         (ReceiptPrintDtoViewModel.CustomerPhone)?.AddCenterAllignTextIntoTable(receiptPrinterType.LineWidth/2));

                #endregion

                receiptAreaDetails.AppendLine("X".ToStringBufferWithWidth(receiptPrinterType.LineWidth, "_"));


                // A third signature line is added only when tips applied to this payment's Id
                // exist and their summed Amount, converted to an integer, is above zero.
                if (ReceiptPrintDtoViewModel.OrderTips.Count(x => x.AppliedToPaymentMethodId == paymenthod.Id) > 0 &&
                    ReceiptPrintDtoViewModel.OrderTips.Where(x =>
                        x.AppliedToPaymentMethodId == paymenthod.Id).Sum(y => y.Amount).ToInt32() > 0)
                {
                    receiptAreaDetails.AppendLine("X".ToStringBufferWithWidth(receiptPrinterType.LineWidth, "_"));
                }

                // When PrintTerms is anything other than 1, the outlet's name is printed at the
                // end. A non-empty name is trimmed first.
                if (ReceiptPrintDtoViewModel.StoreSettings.PrintTerms != 1)
                {
                    receiptAreaDetails.AppendLine(
                        string.IsNullOrEmpty(ReceiptPrintDtoViewModel.Outlet.Name)
                            ? Constants.AveilableString(ReceiptPrintDtoViewModel.Outlet.Name)
                            : Constants.AveilableString(ReceiptPrintDtoViewModel.Outlet.Name).Trim());
                }

                // The DTO receives the text only at this point, so a failure in any earlier step
                // leaves ReceiptAreaDetails as it was.
                ReceiptPrintDtoViewModel.ReceiptAreaDetails = receiptAreaDetails.ToString();

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is swallowed and reported only through the false return value.
                return false;
            }
        }

        #endregion
    }
}

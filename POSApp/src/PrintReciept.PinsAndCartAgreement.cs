/*
 * Sends receipts to a printer through System.Drawing.Printing, with each PrintPage handler drawing
 * one slip by hand. The voucher routine filters printData's successful sale payments and builds
 * one more PrintReciept for each credit voucher it finds. The pin and popup printers each attach
 * one generator to a fresh PrintDocument and report success as a bool. The cart agreement
 * generator reads printData, SlipWidth and the current booking fields, so these must be set before
 * printing. Every slip is laid out top-down by a running y offset that grows by each row's height
 * plus its margin.
 */
using Microsoft.Reporting.WinForms;
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Security;

namespace POSApp
{
    public partial class PrintReciept
    {
        /// <summary>
        /// Does nothing unless the PrintVoucherBalanceReceiptAfterUsage setting converts to true.
        /// Otherwise it produces one extra receipt per matching voucher payment in printData.
        /// </summary>
        public void PrintPaymentVoucherBalancesIfSettingIsEnabled()
        {
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.PrintVoucherBalanceReceiptAfterUsage))
            {
                // Only payments of type credit_voucher whose status is success and whose
                // transaction type is sale are kept. The filtered list is materialized before the
                // loop runs.
                foreach (var item in printData.PaymentMethods2.Where(y => y.Type == "credit_voucher" && y.Status == "success" && y.TransactionType == "sale").ToList())
                {
                    // Payment is read through dynamic, so a missing CreditVoucherId member fails
                    // only at runtime, inside this loop.
                    var payment = (dynamic)item.Payment;
                    if (payment.CreditVoucherId != null)
                    {
                        // The new object is discarded, so any output for this voucher has to
                        // happen while it is being constructed from the details loaded by id.
                        new PrintReciept(POSApp.Data.DataModels.Voucher.Details((long)payment.CreditVoucherId));
                    }
                }
                // Interclub payments go through the same filter, but their voucher id must also be
                // positive. An id of 0 or below is skipped without printing.
                foreach (var item in printData.PaymentMethods2.Where(y => y.Type == "interclub" && y.Status == "success" && y.TransactionType == "sale").ToList())
                {
                    var payment = (dynamic)item.Payment;
                    if (payment.CreditVoucherId != null)
                    {
                        var voucherId = (long)payment.CreditVoucherId;
                        if (voucherId > 0)
                        {
                            new PrintReciept(POSApp.Data.DataModels.Voucher.Details(voucherId));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns false on any exception, whether it comes from the printer or from the page
        /// handler, because Print raises PrintPage synchronously. A true result only means Print
        /// returned.
        /// </summary>
        public bool PrintCreditVoucherPopupUIReceipt()
        {
            try
            {
                PrintDocument printDocument = new PrintDocument();
                printDocument.PrintPage += generateCreditVoucherPopupUIReceipt;
                // The document uses default PrinterSettings, so output goes to the default
                // printer. HasMorePages is not set here, so the document prints a single page.
                printDocument.Print();
                return true;
            }
            catch (Exception ex)
            {

                // The exception is swallowed; callers learn of a failure only through the false
                // return.
                return false;
            }

        }
        /// <summary>
        /// Works like the popup printer, but the page is drawn by generatErangeReceipt.
        /// </summary>
        public bool PrintErangePin()
        {
            try
            {

                PrintDocument printDocument = new PrintDocument();
                printDocument.PrintPage += generatErangeReceipt;
                printDocument.Print();
                return true;
            }
            catch (Exception ex)
            {

                return false;
            }

        }
        /// <summary>
        /// Works like the other pin printers, with generatSelectPiReceipt as the page handler.
        /// </summary>
        public bool PrintSelectPiPin()
        {
            try
            {

                PrintDocument printDocument = new PrintDocument();
                printDocument.PrintPage += generatSelectPiReceipt;
                printDocument.Print();
                return true;
            }
            catch (Exception ex)
            {

                return false;
            }
        }
        /// <summary>
        /// Works like the other pin printers, with generatInRangeReceipt as the page handler.
        /// </summary>
        public bool PrintInRangePin()
        {
            try
            {

                PrintDocument printDocument = new PrintDocument();
                printDocument.PrintPage += generatInRangeReceipt;
                printDocument.Print();
                return true;
            }
            catch (Exception ex)
            {

                return false;
            }

        }
        /// <summary>
        /// Draws the cart agreement slip. It uses printData for the header, plus one or both of the
        /// member booking and group check-in sections when those fields are non-null. It ends with
        /// the configured agreement text, a signature line and footer lines.
        /// </summary>
        private void GeneratCartAgreementReceipt(Object sender, PrintPageEventArgs e)
        {
            var g = e.Graphics;
            string strdash = "-----------------------------------------------------------------------------------------------";

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            Font font_withoutbold_bigFont = new Font("Arial Narrow", 8);
            Font font_withoutbold = new Font("Arial", 8, FontStyle.Regular);
            // Centered rows span the full slip width. Label/value rows are drawn at fixed x
            // offsets 10, 120 and 140.
            int requiredwidth = SlipWidth;
            int sum = 5;
            int requiredheight = 25;
            // Traced layout: the title sits at y=5 with height 25. The address goes at 5+25+3=33,
            // the phone at 33+10+3=46 and the first dash line at 46+10+5=61.
            Rectangle rectangle = new Rectangle(0, sum, requiredwidth, requiredheight);
            g.DrawString(printData.Course.COURSE_NAME, new System.Drawing.Font("Arial", 15, FontStyle.Bold), new SolidBrush(Color.Black), rectangle, format);
            var margintop = 3;
            sum = sum + requiredheight + margintop;
            requiredheight = 10;
            rectangle = new Rectangle(0, sum, requiredwidth, requiredheight);
            g.DrawString(printData.Course.ADDRESS, font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            margintop = 3;
            sum = sum + requiredheight + margintop;
            requiredheight = 10;
            rectangle = new Rectangle(0, sum, requiredwidth, requiredheight);
            g.DrawString(printData.Course.PHONE, font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            margintop = 5;
            sum = sum + requiredheight + margintop;
            requiredheight = 10;
            rectangle = new Rectangle(0, sum, requiredwidth, requiredheight);
            g.DrawString(strdash, font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            margintop = 5;
            sum = sum + requiredheight + margintop;
            requiredheight = 10;
            // Continuing the trace, the sales number and date share y=61+10+5=76. The next dash
            // line is at 76+10+10=96, and the detail rows start at 116.
            g.DrawString("Sales No. #" + printData.ID.ToString(), new System.Drawing.Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 1, sum);
            var dtp = printData.OrderDate.ToLocalTime();
            var str = dtp.ToString("MM/dd/yyyy, h:mm tt");
            // The date is converted to local time and placed at x=120 on the same row, for example
            // 03/07/2024, 2:05 PM.
            g.DrawString("Date : " + str, new System.Drawing.Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 120, sum);
            margintop = 10;
            sum = sum + requiredheight + margintop;
            requiredheight = 10;
            rectangle = new Rectangle(0, sum, requiredwidth, requiredheight);
            g.DrawString(strdash, font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            margintop = 10;
            sum = sum + requiredheight + margintop;
            // The member section appears only when a group member is set. It also reads
            // currentBookingForPrintCartAgreements and uses the first of that booking's slots.
            if (currenTeeBookingGroupMembertForPrintCartAgreement != null)
            {
                var startername = ((!String.IsNullOrEmpty(currenTeeBookingGroupMembertForPrintCartAgreement.FirstName) ? currenTeeBookingGroupMembertForPrintCartAgreement.FirstName : String.Empty) + " " + (!String.IsNullOrEmpty(currenTeeBookingGroupMembertForPrintCartAgreement.LastName) ? currenTeeBookingGroupMembertForPrintCartAgreement.LastName : String.Empty));
                requiredheight = 10;

                g.DrawString("Name ", font_withoutbold, new SolidBrush(Color.Black), 10, sum);
                g.DrawString(":", font_withoutbold, new SolidBrush(Color.Black), 120, sum);
                g.DrawString(currentstartername, font_withoutbold, new SolidBrush(Color.Black), 140, sum);
                margintop = 10;
                TeeBooking currentTeeBooking = currentBookingForPrintCartAgreements;
                sum = sum + requiredheight + margintop;
                requiredheight = 10;

                g.DrawString("Tee Time Booked ", font_withoutbold, new SolidBrush(Color.Black), 10, sum);
                g.DrawString(":", font_withoutbold, new SolidBrush(Color.Black), 120, sum);
                // Indexing the first start time requires at least one TeeBookingSlot. With the
                // invariant culture, 07:05 in the morning prints as "07: 05 AM".
                var LocalStartTime = currentTeeBooking.TeeBookingSlots.Select(x => x.StartTime).ToList();
                g.DrawString(Convert.ToDateTime(LocalStartTime[0]).ToString("hh: mm tt",CultureInfo.InvariantCulture), font_withoutbold, new SolidBrush(Color.Black), 140, sum);
                sum = sum + requiredheight + margintop;
                requiredheight = 10;
                g.DrawString("Holes  ", font_withoutbold, new SolidBrush(Color.Black), 10, sum);
                g.DrawString(":", font_withoutbold, new SolidBrush(Color.Black), 120, sum);
                // A 9-hole booking shows NineUiValue and an 18-hole booking shows EighteenUiValue.
                // Any other count prints as its number, for example 27 prints as "27".
                g.DrawString(currentTeeBooking.Holes == 9 ? ApplicationData.Instance.NineUiValue : currentTeeBooking.Holes == 18 ? ApplicationData.Instance.EighteenUiValue : currentTeeBooking.Holes.ToString(), font_withoutbold, new SolidBrush(Color.Black), 140, sum);
                margintop = 10;
                sum = sum + requiredheight + margintop;
                requiredheight = 10;
                g.DrawString("Cart  ", font_withoutbold, new SolidBrush(Color.Black), 10, sum);
                g.DrawString(":", font_withoutbold, new SolidBrush(Color.Black), 120, sum);
                g.DrawString("Included", font_withoutbold, new SolidBrush(Color.Black), 140, sum);
                margintop = 10;
                sum = sum + requiredheight + margintop;
                requiredheight = 10;
                g.DrawString("Cart Number  ", font_withoutbold, new SolidBrush(Color.Black), 10, sum);
                g.DrawString(":", font_withoutbold, new SolidBrush(Color.Black), 120, sum);
                g.DrawString(currenTeeBookingGroupMembertForPrintCartAgreement.CartNumber, font_withoutbold, new SolidBrush(Color.Black), 140, sum);
                margintop = 10;
                sum = sum + requiredheight + margintop;

            }
            // The group check-in section is independent of the member section, so when both are
            // set, both print one after the other.
            if (currentTeeGroupBookingCheckin != null)
            {
                var currentTeeGroupBookingCheckin1 = currentTeeGroupBookingCheckin;
                // A null slot list is replaced by an empty one. With no slots, the Start Time row
                // is drawn with its label and colon but no value.
                var currentTeeGroupBookingSlot = currentTeeGroupBookingCheckin.TeeGroupBooking.TeeGroupBookingSlots ?? new List<TeeGroupBookingSlot>();
                requiredheight = 10;
                g.DrawString("Start Time ", font_withoutbold, new SolidBrush(Color.Black), 10, sum);
                g.DrawString(":", font_withoutbold, new SolidBrush(Color.Black), 120, sum);
                if (currentTeeGroupBookingSlot.Count > 0)
                {
                    g.DrawString(currentTeeGroupBookingSlot[0].StartTime.ToString(), font_withoutbold, new SolidBrush(Color.Black), 140, sum);
                }
                margintop = 10;
                sum = sum + requiredheight + margintop;
                requiredheight = 10;
                g.DrawString("Holes ", font_withoutbold, new SolidBrush(Color.Black), 10, sum);
                g.DrawString(":", font_withoutbold, new SolidBrush(Color.Black), 120, sum);
                g.DrawString(currentTeeGroupBookingCheckin1.TeeGroupBooking.Holes.ToString(), font_withoutbold, new SolidBrush(Color.Black), 140, sum);
                margintop = 10;
                sum = sum + requiredheight + margintop;
                requiredheight = 10;
                g.DrawString("Cart  ", font_withoutbold, new SolidBrush(Color.Black), 10, sum);
                g.DrawString(":", font_withoutbold, new SolidBrush(Color.Black), 120, sum);
                g.DrawString("Included", font_withoutbold, new SolidBrush(Color.Black), 140, sum);
                margintop = 10;
                sum = sum + requiredheight + margintop;
                requiredheight = 10;
                g.DrawString("Cart Number  ", font_withoutbold, new SolidBrush(Color.Black), 10, sum);
                g.DrawString(":", font_withoutbold, new SolidBrush(Color.Black), 120, sum);
                margintop = 10;
                sum = sum + requiredheight + margintop;
            }
            // This dash line comes after whichever sections were drawn, so its y depends on how
            // many rows were added above it.
            requiredheight = 10;
            rectangle = new Rectangle(0, sum, requiredwidth, requiredheight);
            g.DrawString(strdash, font_withoutbold, new SolidBrush(Color.Black), rectangle, format);

            margintop = 10;
            sum = sum + requiredheight + margintop;
            SizeF proposedSize = new SizeF();
            // The measurement is limited to the slip width, so the returned height reflects the
            // agreement text wrapped onto several lines.
            proposedSize = e.Graphics.MeasureString(ApplicationData.Instance.Settings.PrintCartAgreementReceiptText.ToString(), font_withoutbold, requiredwidth);
            // NoClip lets glyphs draw past the rectangle edge instead of being cut off. The
            // rectangle starts at x=10 while staying the full slip width wide.
            StringFormat strf = new StringFormat(StringFormatFlags.NoClip);
            strf.Alignment = StringAlignment.Near;
            // Rounds the measured height to whole pixels, for example 42.6 becomes 43. This sets
            // both the text box height and how far the next row moves down.
            requiredheight = Convert.ToInt32(proposedSize.Height);
            rectangle = new Rectangle(10, sum, requiredwidth, requiredheight);
            g.DrawString(ApplicationData.Instance.Settings.PrintCartAgreementReceiptText.ToString(), font_withoutbold, new SolidBrush(Color.Black), rectangle, strf);
            // The 40-pixel gap leaves space to sign above the shorter dash line, which has the
            // Signature label under it.
            margintop = 40;
            sum = sum + requiredheight + margintop;
            requiredheight = 10;
            rectangle = new Rectangle(0, sum, requiredwidth, requiredheight);
            var strdash1 = "-------------------------------------------------------";
            g.DrawString(strdash1, font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            margintop = 3;
            sum = sum + requiredheight + margintop;
            requiredheight = 10;
            rectangle = new Rectangle(0, sum, requiredwidth, requiredheight);
            g.DrawString("Signature", font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            margintop = 20;
            sum = sum + requiredheight + margintop;
            requiredheight = 10;
            rectangle = new Rectangle(0, sum, requiredwidth, requiredheight);
            // The two closing lines are centered captions. The final margin is assigned but is not
            // added to the offset, since nothing is drawn after it.
            g.DrawString("--- Cart Agreement  ---", font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            margintop = 10;
            sum = sum + requiredheight + margintop;
            requiredheight = 10;
            rectangle = new Rectangle(0, sum, requiredwidth, requiredheight);
            g.DrawString("*** Powered by Fennotra Synergy ***", font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            margintop = 10;

        }


    }
}

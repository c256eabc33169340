/*
 * Draws the small fixed-layout slips on a print page: PIN slips, credit voucher and punch card
 * slips, and one starter slip per group check-in. Each page handler starts with DrawSlipHeader at
 * y=5. It then threads a running y (sum) through DrawSlipRow calls that each return the next y,
 * and ends with DrawSlipFooter. Handlers read instance fields set by the constructors or, for
 * starters, by the loop just before each print. The two StringBuilder helpers build padded text
 * lines sized to the printer's line width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Text;
using POSApp.Common;
using POSApp.Data.DataModels;

namespace POSApp
{
    /// <summary>
    /// The small slips: PIN slips of the range systems, credit voucher and punch card slips, and
    /// the starter slips of a group check-in. They share the 270-wide layout of the other
    /// receipts: club heading, dashes, the slip's own rows, footer.
    /// </summary>
    public partial class PrintReciept
    {
        /// <summary>
        /// Separator drawn centred under the header and again at the top of the footer.
        /// </summary>
        private const string SlipDashes = "-----------------------------------------------------------------------------------------------";
        /// <summary>
        /// Width of every centred box on these slips; rows instead use fixed x offsets inside it.
        /// </summary>
        private const int SlipWidth = 270;

        private StringBuilder PrintLabelAndValue(StringBuilder receiptAreaDetails, string label, string value)
        {
            // Nulls become empty strings so the Length arithmetic below cannot throw.
            label = label ?? string.Empty;
            value = value ?? string.Empty;
            // Pads so the value ends at the line width; e.g. LineWidth 42, "Total" (5) and
            // "$12.00" (6) give a gap of 31 and a 42-character line. When label and value together
            // fill the width, one space is still kept and the line runs longer.
            int gap = Math.Max(1, receiptPrinterType.LineWidth - label.Length - value.Length);
            receiptAreaDetails.AppendLine(label + new string(' ', gap) + value);
            return receiptAreaDetails;
        }

        private StringBuilder AddNewLine(StringBuilder receiptAreaDetails)
        {
            // Returns the same builder so calls can be chained.
            receiptAreaDetails.AppendLine();
            return receiptAreaDetails;
        }

        /// <summary>
        /// Draws the course name, address and phone centred, then a dash line; returns the y below.
        /// </summary>
        private int DrawSlipHeader(Graphics g, int sum)
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            Font font_withoutbold = new Font("Arial", 8, FontStyle.Regular);
            // The heading comes from the selected course and its club, not from the order; the ?.
            // chains stop a missing course or club from throwing.
            var course = ApplicationData.Instance.SelectedCourse;
            // Each step adds the box height plus 3 or 5. From sum=5 the name is at 5 (25 high),
            // the address at 33, the phone at 46 and the dashes at 61, and the method returns 76.
            int requiredheight = 25;
            Rectangle rectangle = new Rectangle(0, sum, SlipWidth, requiredheight);
            g.DrawString(course?.COURSE_NAME, new Font("Arial", 15, FontStyle.Bold), new SolidBrush(Color.Black), rectangle, format);
            sum = sum + requiredheight + 3;
            requiredheight = 10;
            rectangle = new Rectangle(0, sum, SlipWidth, requiredheight);
            g.DrawString(course?.Club?.Address, font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            sum = sum + requiredheight + 3;
            rectangle = new Rectangle(0, sum, SlipWidth, requiredheight);
            g.DrawString(course?.Club?.Phone, font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            sum = sum + requiredheight + 5;
            rectangle = new Rectangle(0, sum, SlipWidth, requiredheight);
            g.DrawString(SlipDashes, font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            return sum + requiredheight + 5;
        }

        /// <summary>
        /// Draws a dash line, the centred caption and the footer line.
        /// </summary>
        private void DrawSlipFooter(Graphics g, int sum, string caption)
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            Font font_withoutbold = new Font("Arial", 8, FontStyle.Regular);
            int requiredheight = 10;
            Rectangle rectangle = new Rectangle(0, sum, SlipWidth, requiredheight);
            g.DrawString(SlipDashes, font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            sum = sum + requiredheight + 10;
            rectangle = new Rectangle(0, sum, SlipWidth, requiredheight);
            g.DrawString("--- " + caption + " ---", font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
            sum = sum + requiredheight + 10;
            rectangle = new Rectangle(0, sum, SlipWidth, requiredheight);
            g.DrawString("*** Powered by Fennotra Synergy ***", font_withoutbold, new SolidBrush(Color.Black), rectangle, format);
        }

        /// <summary>
        /// One row: label at x=10, colon at x=120, value at x=140, like the cart agreement slip.
        /// </summary>
        private int DrawSlipRow(Graphics g, int sum, string label, string value)
        {
            // Label at x=10, colon at x=120, value at x=140, all on the same y; the returned y is
            // 20 lower, the fixed row pitch.
            Font font_withoutbold = new Font("Arial", 8, FontStyle.Regular);
            g.DrawString(label, font_withoutbold, new SolidBrush(Color.Black), 10, sum);
            g.DrawString(":", font_withoutbold, new SolidBrush(Color.Black), 120, sum);
            // A null value is drawn as an empty string.
            g.DrawString(value ?? string.Empty, font_withoutbold, new SolidBrush(Color.Black), 140, sum);
            return sum + 10 + 10;
        }

        /// <summary>
        /// Shared layout of every PIN slip. The system argument only changes the footer caption,
        /// which becomes the system name plus " PIN".
        /// </summary>
        private void DrawPinSlip(PrintPageEventArgs e, string system)
        {
            var g = e.Graphics;
            int sum = DrawSlipHeader(g, 5);
            // The date printed is the moment of printing, not the time of the sale.
            g.DrawString("Date : " + DateTime.Now.ToString("MM/dd/yyyy, h:mm tt"), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 10, sum);
            sum = sum + 20;
            sum = DrawSlipRow(g, sum, "Item", pinItemName);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            Rectangle rectangle = new Rectangle(0, sum, SlipWidth, 25);
            // The PIN is drawn in 15pt bold, centred in a 25-high box, so the next element starts
            // 35 lower.
            g.DrawString("PIN : " + pinNumber, new Font("Arial", 15, FontStyle.Bold), new SolidBrush(Color.Black), rectangle, format);
            sum = sum + 25 + 10;
            DrawSlipFooter(g, sum, system + " PIN");
        }

        private void generatErangeReceipt(object sender, PrintPageEventArgs e)
        {
            DrawPinSlip(e, "eRange");
        }

        private void generatSelectPiReceipt(object sender, PrintPageEventArgs e)
        {
            DrawPinSlip(e, "Select Pi");
        }

        private void generatInRangeReceipt(object sender, PrintPageEventArgs e)
        {
            // A null or empty pinKind falls back to "InRange"; both kind null and kind "InRange"
            // give the caption "InRange PIN".
            DrawPinSlip(e, string.IsNullOrEmpty(pinKind) ? "InRange" : pinKind);
        }

        /// <summary>
        /// The credit voucher slip: number, holder, amount and the balance left.
        /// </summary>
        private void generateCreditVoucherPopupUIReceipt(object sender, PrintPageEventArgs e)
        {
            var g = e.Graphics;
            int sum = DrawSlipHeader(g, 5);
            g.DrawString("Date : " + DateTime.Now.ToString("MM/dd/yyyy, h:mm tt"), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 10, sum);
            sum = sum + 20;
            sum = DrawSlipRow(g, sum, "Voucher Number", creditVoucher.VoucherNumber);
            // The club voucher type is shown when set; the general VoucherType appears only when
            // it is null.
            sum = DrawSlipRow(g, sum, "Voucher Type", creditVoucher.ClubVoucherType ?? creditVoucher.VoucherType);
            // First and last names are joined with a space and trimmed, so one missing name leaves
            // no stray space and both missing give an empty value.
            string holder = ((creditVoucher.FirstName ?? string.Empty) + " " + (creditVoucher.LastName ?? string.Empty)).Trim();
            sum = DrawSlipRow(g, sum, "Name", holder);
            // A null amount prints as $0.00; "#,0.00" turns 1234.5 into 1,234.50.
            sum = DrawSlipRow(g, sum, "Voucher Amount", "$" + string.Format("{0:#,0.00}", creditVoucher.VoucherAmount ?? 0));
            sum = DrawSlipRow(g, sum, "Redeemed Amount", "$" + string.Format("{0:#,0.00}", creditVoucher.RedeemedAmount));
            sum = DrawSlipRow(g, sum, "Balance", "$" + string.Format("{0:#,0.00}", creditVoucher.VoucherBalance ?? 0));
            // The Valid Till row appears only when an end date is set; without it the footer sits
            // 20 higher.
            if (creditVoucher.ValidityEndDate.HasValue)
            {
                sum = DrawSlipRow(g, sum, "Valid Till", creditVoucher.ValidityEndDate.Value.ToString("MM/dd/yyyy"));
            }
            DrawSlipFooter(g, sum, "Credit Voucher");
        }

        private bool PrintPunchCardReceipt()
        {
            // Any exception thrown while printing, such as a printer error, is caught and returned
            // as false instead of being passed on.
            try
            {
                PrintDocument printDocument = new PrintDocument();
                printDocument.PrintPage += generatePunchCardReceipt;
                printDocument.Print();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The punch card slip: number, holder, type and the rounds still available.
        /// </summary>
        private void generatePunchCardReceipt(object sender, PrintPageEventArgs e)
        {
            var g = e.Graphics;
            int sum = DrawSlipHeader(g, 5);
            g.DrawString("Date : " + DateTime.Now.ToString("MM/dd/yyyy, h:mm tt"), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 10, sum);
            sum = sum + 20;
            sum = DrawSlipRow(g, sum, "Punch Card", punchCard.PunchcardNumber);
            // Title wins; the card type name is used only when Title is null.
            sum = DrawSlipRow(g, sum, "Title", punchCard.Title ?? punchCard.PunchCardTypeName);
            // A non-empty CustomerName is used as it is; otherwise first and last names are joined
            // and trimmed.
            string holder = !string.IsNullOrEmpty(punchCard.CustomerName) ? punchCard.CustomerName : ((punchCard.FirstName ?? string.Empty) + " " + (punchCard.LastName ?? string.Empty)).Trim();
            sum = DrawSlipRow(g, sum, "Name", holder);
            sum = DrawSlipRow(g, sum, "Available Rounds", punchCard.AvailableRound.ToString());
            if (punchCard.ExpirationDate.HasValue)
            {
                sum = DrawSlipRow(g, sum, "Expires", punchCard.ExpirationDate.Value.ToString("MM/dd/yyyy"));
            }
            DrawSlipFooter(g, sum, "Punch Card");
        }

        /// <summary>
        /// The register order's successful payment types, e.g. "cash, card"; without payments the
        /// order's payment type.
        /// </summary>
        private string generatePaytmentTypeStringFromPOSOrderData()
        {
            // Only payments with success status count, and Distinct keeps each type once: cash,
            // card and cash, all successful, give "cash, card". If payments exist but none
            // succeeded, the result is an empty string; the PaymentType fallback applies only to a
            // null or empty list.
            if (POSOrderData.PaymentMethods2 != null && POSOrderData.PaymentMethods2.Count > 0)
            {
                return string.Join(", ", POSOrderData.PaymentMethods2
                    .Where(x => x.Status == CommonConstants.PaymentMethodStatus.Success)
                    .Select(x => x.Type)
                    .Distinct());
            }
            return CommonConstants.PaymentMethod.GetFullPaymentMethod(POSOrderData.PaymentType);
        }

        private string generateMemberIDFromPOSOrderDataToPrint()
        {
            // MemberShipID is used when non-empty; otherwise MembershipId is used as it stands.
            return !string.IsNullOrEmpty(POSOrderData.MemberShipID) ? POSOrderData.MemberShipID : POSOrderData.MembershipId;
        }

        /// <summary>
        /// One slip per credit voucher sold in the order.
        /// </summary>
        private void PrintReceiptsForVouchersSold()
        {
            // Each voucher gets its own PrintReciept, whose voucher constructor prints right away.
            // A null CreditVouchers list prints nothing.
            foreach (Voucher voucher in printData.CreditVouchers ?? new List<Voucher>())
            {
                new PrintReciept(voucher);
            }
        }

        /// <summary>
        /// One slip per voucher deposit of the order, with the voucher's balance after it.
        /// </summary>
        private void PrintReceiptsForVoucherDeposits()
        {
            foreach (VoucherDeposit deposit in printData.VoucherDeposits ?? new List<VoucherDeposit>())
            {
                // The slip shows whatever Voucher.Details returns for the deposit's voucher id. A
                // null result prints nothing, because the voucher constructor skips null.
                new PrintReciept(Voucher.Details(deposit.CreditVoucherId));
            }
        }

        /// <summary>
        /// Prints one starter slip per group check-in of the order.
        /// </summary>
        public bool PrintTeeGroupBookingCheckinStarters()
        {
            // One print job per check-in. The first exception stops the remaining slips and
            // returns false; slips already sent are not undone.
            try
            {
                foreach (TeeGroupBookingCheckin checkin in printData.TeeGroupBookingCheckins ?? new List<TeeGroupBookingCheckin>())
                {
                    // The page handler reads this field, so it must be set before each Print call
                    // for that check-in's slip.
                    currentTeeGroupBookingCheckin = checkin;
                    PrintDocument printDocument = new PrintDocument();
                    printDocument.PrintPage += generateTeeGroupBookingCheckinStarterReceipt;
                    printDocument.Print();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void generateTeeGroupBookingCheckinStarterReceipt(object sender, PrintPageEventArgs e)
        {
            var g = e.Graphics;
            int sum = DrawSlipHeader(g, 5);
            // Sale number at x=1 and date at x=120 share one line. The date is the order time
            // converted to local time, unlike the other slips, which print the current time.
            g.DrawString("Sales No. #" + printData.ID.ToString(), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 1, sum);
            g.DrawString("Date : " + printData.OrderDate.ToLocalTime().ToString("MM/dd/yyyy, h:mm tt"), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 120, sum);
            sum = sum + 20;
            var groupBooking = currentTeeGroupBookingCheckin.TeeGroupBooking;
            sum = DrawSlipRow(g, sum, "Group", groupBooking?.Description);
            // Only the first slot's start time is printed; with no slots there is no Start Time
            // row.
            var slots = groupBooking?.TeeGroupBookingSlots ?? new List<TeeGroupBookingSlot>();
            if (slots.Count > 0)
            {
                // With the invariant culture, "hh: mm tt" prints 14:30 as "02: 30 PM", with a
                // space after the colon.
                sum = DrawSlipRow(g, sum, "Start Time", Convert.ToDateTime(slots[0].StartTime).ToString("hh: mm tt", CultureInfo.InvariantCulture));
            }
            // The group description and holes draw as empty when the group booking is null.
            sum = DrawSlipRow(g, sum, "Holes", groupBooking?.Holes?.ToString());
            sum = DrawSlipRow(g, sum, "Players", currentTeeGroupBookingCheckin.Players.ToString());
            // Anything other than true, including null, prints "Not Included".
            sum = DrawSlipRow(g, sum, "Cart", currentTeeGroupBookingCheckin.IncludesCart == true ? "Included" : "Not Included");
            DrawSlipFooter(g, sum, "Starter");
        }
    }
}

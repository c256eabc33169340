/*
 * Prints a one-page shift close-out report for an employee, and holds two small helpers for
 * voucher printing and course matching. PrintEmployeeShiftSummary creates a PrintDocument,
 * attaches generateEmployeeShiftSummary as its page handler and prints. The handler reads the
 * employeeShiftSummary field and ApplicationData.Instance.SelectedCourse, so both must be set
 * before printing starts. It lays out every row with one running vertical cursor, and it sums the
 * tip break-up rows as it draws them. PrintVouchersOnly runs two voucher receipt printers in a
 * fixed order and turns any failure into false after logging it.
 */
using System;
using System.Data.SqlTypes;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;

using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using POSApp.ViewModels;

using static log4net.Appender.RollingFileAppender;

using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using SystemFonts = System.Drawing.SystemFonts;
using PrintDocument = System.Drawing.Printing.PrintDocument;
using PrintPageEventArgs = System.Drawing.Printing.PrintPageEventArgs;



namespace POSApp
{
    public partial class PrintReciept
    {
        /// <summary>
        /// Returns true once Print returns. An exception raised while setting up or printing is
        /// swallowed and reported as false, without logging.
        /// </summary>
        private bool PrintEmployeeShiftSummary()
        {
            try
            {
                PrintDocument printDocument = new PrintDocument();
                // Only one page is produced, because the handler never sets e.HasMorePages.
                printDocument.PrintPage += generateEmployeeShiftSummary;
                printDocument.Print();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Layout uses three values: si is the top y of the next row, hi is that row's height and
        /// border is the gap after it, so each row ends with si += hi + border. Centred rows are
        /// drawn into a rectangle 0 to cnt wide using the centring format. Left-aligned rows are
        /// drawn at a fixed x point instead.
        /// </summary>
        private void generateEmployeeShiftSummary(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            Graphics gp = e.Graphics;
            string horizontalLine = "-----------------------------------------------------------------------------------------------";
            string horizontalLine2 = "________________________________________________________________________________________________________";

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            Font printFont1 = new Font("Arial Narrow", 8);
            Font printFontText = new Font("Arial", 8, FontStyle.Regular);

            // cnt is the width of the band used for centred text, si is the starting y, and hi is
            // the first row's height.
            int cnt = 300;
            int si = 5;
            int hi = 20;
            Rectangle rect = new Rectangle(0, si, cnt, hi);
            gp.DrawString(ApplicationData.Instance.SelectedCourse.COURSE_NAME, new Font("Arial", 15, FontStyle.Bold), new SolidBrush(Color.Black), rect, format);

            int border = 3;
            // Worked example: the course name occupies 5 to 25, so the address starts at 5 + 20 +
            // 3 = 28. The phone follows at 28 + 10 + 5 = 43, the title at 43 + 10 + 25 = 78, and
            // the first detail row at 78 + 20 + 15 = 113.
            si = si + hi + border;
            string selectedcourseCity = ApplicationData.Instance.SelectedCourse.Club.City != null ? ApplicationData.Instance.SelectedCourse.Club.City : string.Empty;
            string selectedcourseState = ApplicationData.Instance.SelectedCourse.Club.State != null ? ApplicationData.Instance.SelectedCourse.Club.State : string.Empty;
            string selectedcourseCountry = ApplicationData.Instance.SelectedCourse.Club.Country != null ? ApplicationData.Instance.SelectedCourse.Club.Country : string.Empty;
            hi = 10;
            rect = new Rectangle(0, si, cnt, hi);
            gp.DrawString($"{ApplicationData.Instance.SelectedCourse.Club.Address}, {selectedcourseCity}, {selectedcourseState},{selectedcourseCountry}", printFontText, new SolidBrush(Color.Black), rect, format);
            border = 5;
            si = si + hi + border;
            hi = 10;
            rect = new Rectangle(0, si, cnt, hi);
            gp.DrawString($"{ApplicationData.Instance.SelectedCourse.Club.Phone}", printFontText, new SolidBrush(Color.Black), rect, format);

            border = 25;
            si = si + hi + border;
            hi = 20;
            rect = new Rectangle(0, si, cnt, hi);
            gp.DrawString("Shift Close Out Report", new Font("Arial", 10, FontStyle.Bold), new SolidBrush(Color.Black), rect, format);
            border = 15;
            si = si + hi + border;

            // With a time-log entry the header shows the clock-in to clock-out range; otherwise it
            // shows only the selected date. border is still 15 here, so this row and the Store row
            // each advance the cursor by 25.
            if (employeeShiftSummary.EmployeeTimeLogEntry != null)
            {
                // If either time is null, Convert.ToDateTime yields DateTime.MinValue and prints
                // as 01/01/0001.
                string inTime = Convert.ToDateTime(employeeShiftSummary.EmployeeTimeLogEntry.ClockInTime).ToString("MM/dd/yyyy, h:mm tt");
                string outTime = Convert.ToDateTime(employeeShiftSummary.EmployeeTimeLogEntry.ClockOutTime).ToString("MM/dd/yyyy, h:mm tt");
                hi = 10;
                gp.DrawString("From : " + inTime + "  To : " + outTime, new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), 20, si);
                si = si + hi + border;
            }
            else
            {
                string selectedDate = Convert.ToDateTime(employeeShiftSummary.SelectedDate).ToString("MM/dd/yyyy");
                hi = 10;
                gp.DrawString("Date : " + selectedDate, new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), 20, si);
                si = si + hi + border;
            }

            gp.DrawString("Store : " + ApplicationData.Instance.SelectedCourse.COURSE_NAME, new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), 20, si);
            si = si + hi + border;
            hi = 10;
            gp.DrawString($"Printed At : {DateTime.Now.ToString("MM/dd/yyyy")} ({DateTime.Now.ToString("hh: mm tt")})", printFontText, new SolidBrush(Color.Black), 20, si);
            // From here the gap drops to 5, which packs the separator and employee rows more
            // tightly than the header rows.
            border = 5;
            si = si + hi + border;
            rect = new Rectangle(0, si, cnt, hi);
            gp.DrawString(horizontalLine, printFontText, new SolidBrush(Color.Black), rect, format);
            border = 5;
            si = si + hi + border;
            // The Role row appears only when a time-log entry exists. The advance below runs in
            // both cases, so the next separator always sits one row below the last printed line.
            gp.DrawString("Employee : " + employeeShiftSummary.AdminUser.FullName, new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), 20, si);
            if (employeeShiftSummary.EmployeeTimeLogEntry != null)
            {
                border = 5;
                si = si + hi + border;
                gp.DrawString("Role : " + employeeShiftSummary.EmployeeTimeLogEntry?.Role, new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), 20, si);
            }
            si = si + hi + border;
            hi = 10;
            rect = new Rectangle(0, si, cnt, hi);
            gp.DrawString(horizontalLine, printFontText, new SolidBrush(Color.Black), rect, format);
            border = 10;
            si = si + hi + border;
            // Column headings sit at x 20, 85 and 170. The values under them are drawn at 20, 110
            // and 185 or 190, so they do not line up exactly with the headings.
            gp.DrawString("Method", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 20, si);
            gp.DrawString("Tips/ Gratuity", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 85, si);
            gp.DrawString("Total(Incl. Gratuity)", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 170, si);
            // These are running totals for the Total row. With lifted nullable addition, a null
            // amount in any row makes its total null, and a null total prints as an empty string.
            decimal? tipsTotal = new decimal(0);
            decimal? totalAMountSum = new decimal(0);
            // The list is iterated as a snapshot. An empty break-up draws only the headings,
            // followed by a Total row of 0 and 0.
            foreach (var tips in employeeShiftSummary.TipBreakUp.ToList())
            {
                si = si + hi + border;
                int spacing = 190;
                // This is a rough right-alignment rule: amount text longer than four characters
                // shifts left 5 units. For example, "12.50" (5 characters) goes at 185 and "9.50"
                // (4 characters) at 190.
                if (tips.TotalAmount.ToString().Length > 4)
                {
                    spacing = 185;
                }

                gp.DrawString($"{tips.PaymentMethod}", new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), 20, si);
                gp.DrawString($"{tips.Tipamount.ToString()}", new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), 110, si);
                gp.DrawString($"{tips.TotalAmount.ToString()}", new Font("Arial", 8, FontStyle.Regular), new SolidBrush(Color.Black), spacing, si);
                tipsTotal = tipsTotal + tips.Tipamount;
                totalAMountSum = totalAMountSum + tips.TotalAmount;
            }
            // Only a 1-unit gap sits between the last row and the separator, which keeps the Total
            // row close to the figures it sums.
            si = si + hi + 1;
            rect = new Rectangle(0, si, cnt, hi);
            gp.DrawString(horizontalLine, printFontText, new SolidBrush(Color.Black), rect, format);
            si = si + hi + 1;
            int spacing1 = 190;
            // The same length rule places the summed total so it roughly lines up with the row
            // totals above it.
            if (totalAMountSum.ToString().Length > 4)
            {
                spacing1 = 185;
            }
            gp.DrawString("Total", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 40, si);
            gp.DrawString($"{tipsTotal.ToString()}", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 110, si);
            gp.DrawString($"{totalAMountSum.ToString()}", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), spacing1, si);
            si = si + hi + 2;
            rect = new Rectangle(0, si, cnt, hi);
            gp.DrawString(horizontalLine, printFontText, new SolidBrush(Color.Black), rect, format);
            si = si + hi + border;

            // The tipSummary figures are printed exactly as supplied and none are computed here.
            // If tipSummary is null, the first access throws a NullReferenceException, which
            // PrintEmployeeShiftSummary turns into false. Labels sit at x 15 and values at a fixed
            // x of 190, with no length adjustment.
            gp.DrawString("Cash Less Tips", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 15, si);
            gp.DrawString(employeeShiftSummary.tipSummary.CashLessTips.ToString(), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 190, si);
            si = si + hi + border;
            gp.DrawString("Cash Tips", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 15, si);
            gp.DrawString(employeeShiftSummary.tipSummary.CashTips.ToString(), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 190, si);
            si = si + hi + border;
            gp.DrawString("Declare Cash Tips", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 15, si);
            gp.DrawString(employeeShiftSummary.tipSummary.DeclareCashTips.ToString(), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 190, si);
            si = si + hi + border;
            gp.DrawString("Charge Tips", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 15, si);
            gp.DrawString(employeeShiftSummary.tipSummary.ChargeTips.ToString(), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 190, si);
            si = si + hi + border;
            gp.DrawString("Shared Tips", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 15, si);
            gp.DrawString(employeeShiftSummary.tipSummary.SharedTips.ToString(), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 190, si);
            si = si + hi + border;
            gp.DrawString("Total Tips", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 15, si);
            gp.DrawString(employeeShiftSummary.tipSummary.TotalTips.ToString(), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 190, si);
            si = si + hi + border;
            gp.DrawString("Total Less Tips", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 15, si);
            gp.DrawString(employeeShiftSummary.tipSummary.TotalLessTips.ToString(), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 190, si);
            si = si + hi + border;
            gp.DrawString("Total Less Tax", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 15, si);
            gp.DrawString(employeeShiftSummary.tipSummary.TotalLessTax.ToString(), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 190, si);
            si = si + hi + border;
            gp.DrawString("Total Less Tax Less Tips", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 15, si);
            gp.DrawString(employeeShiftSummary.tipSummary.TotalLessTaxLessTips.ToString(), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 190, si);
            si = si + hi + border;
            gp.DrawString("Total Cash Due", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 15, si);
            gp.DrawString(employeeShiftSummary.tipSummary.TotalCashDue.ToString(), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 190, si);
            si = si + hi + border;
            rect = new Rectangle(0, si, cnt, hi);
            // The underscore line closes the tip section. The footer row that follows is given a
            // height of 15 and is centred like the header.
            gp.DrawString(horizontalLine2, printFontText, new SolidBrush(Color.Black), rect, format);
            hi = 15;
            si = si + hi + border;
            rect = new Rectangle(0, si, cnt, hi);
            gp.DrawString($"*** Powered by Fairway Suite ***", printFontText, new SolidBrush(Color.Black), rect, format);
            
        }

        #region PrintCouponMaterial
        /// <summary>
        /// When the flag is false nothing is printed, but the method still returns true. Receipts
        /// for vouchers sold are printed before receipts for deposits, so an exception in the first
        /// call skips the second. It is logged at Info level with a fixed prefix, and the method
        /// returns false.
        /// </summary>
        public bool PrintVouchersOnly(bool shouldPrintVoucherReceipt)
        {
            try
            {
                if (shouldPrintVoucherReceipt)
                {
                    PrintReceiptsForVouchersSold();
                    PrintReceiptsForVoucherDeposits();
                }
                return true;

            }
            catch (Exception Ex)
            {
                ApplicationLogger.Info("PrintMultipleCreditBookDistributionVoucher - " + Ex.Message);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// A course matches when its ID equals the CourseId of currentBookingForPrint. A null
        /// course or a null booking throws.
        /// </summary>
        private bool IsCurrentBookingCourse(Course course)
        {
            return course.ID == currentBookingForPrint.CourseId;
        }
    }
}

/*
 * Prints a course summary as a slip through PrintDocument. Print and PrintReceipt start the job,
 * and GenerateReceipt, attached to PrintPage, draws all of the output. It draws the title, date
 * and a rule, then each Summary key and value, then, when PaymentSummary is present, a header and
 * one row per payment type. Every row moves a running offset down by a fixed line height.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using POSApp.Data.DataModels.Report;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Prints the daily course summary (its figures, then the payment breakdown when there is one)
    /// as a narrow slip on the default printer; the no-show summary prints its rows the same way.
    /// </summary>
    public class PrintDailyCourseSummaryReceipt
    {
        public DailyCourseSummaryData printData { get; set; }
        /// <summary>
        /// Drawn bold and centred on the first line; set it before printing to change the heading.
        /// </summary>
        public string Title { get; set; } = "Daily Course Summary";

        public PrintDailyCourseSummaryReceipt(DailyCourseSummaryData summary)
        {
            this.printData = summary;
        }

        public void Print()
        {
            // The success flag from PrintReceipt is discarded here, so a failed print goes
            // unreported to the caller.
            this.PrintReceipt();
        }

        /// <summary>
        /// Any exception, such as no printer being available, returns false.
        /// </summary>
        public bool PrintReceipt()
        {
            try
            {
                PrintDocument doc = new PrintDocument();
                // The handler must be attached before Print, because drawing happens inside
                // doc.Print() when PrintPage fires.
                doc.PrintPage += new PrintPageEventHandler(GenerateReceipt);
                doc.Print();
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void GenerateReceipt(object sender, PrintPageEventArgs e)
        {
            Graphics graphic = e.Graphics;
            string line = "------------------------------------------------------------------------------------------";
            Font drawFont = new Font("Arial", 8, FontStyle.Regular);
            Font boldFont = new Font("Arial", 8, FontStyle.Bold);
            SolidBrush brush = new SolidBrush(Color.Black);
            StringFormat center = new StringFormat { Alignment = StringAlignment.Center };
            // The printer Graphics uses hundredths of an inch by default, so the slip is 2.7 in
            // wide and lines are 0.15 in apart. The title sits at 5, the date at 20, the rule at
            // 35 and the first summary row at 50.
            int Width = 270, offset = 5, LineSpace = 15;

            graphic.DrawString(Title, boldFont, brush, new Rectangle(0, offset, Width, LineSpace), center);
            offset += LineSpace;
            graphic.DrawString(printData.Date, drawFont, brush, new Rectangle(0, offset, Width, LineSpace), center);
            offset += LineSpace;
            graphic.DrawString(line, drawFont, brush, new Rectangle(0, offset, Width, LineSpace), center);
            offset += LineSpace;

            if (printData.Summary != null)
            {
                foreach (DailyCourseSummary item in printData.Summary)
                {
                    // Two columns: key at x 5, value at x 180, both left-aligned.
                    graphic.DrawString(item.Key, drawFont, brush, 5, offset);
                    graphic.DrawString(item.Value, drawFont, brush, 180, offset);
                    offset += LineSpace;
                }
            }

            if (printData.PaymentSummary != null)
            {
                graphic.DrawString(line, drawFont, brush, new Rectangle(0, offset, Width, LineSpace), center);
                offset += LineSpace;
                // The header x positions of 5, 110, 160 and 220 match the value columns below.
                graphic.DrawString("Payment", boldFont, brush, 5, offset);
                graphic.DrawString("Sale", boldFont, brush, 110, offset);
                graphic.DrawString("Refund", boldFont, brush, 160, offset);
                graphic.DrawString("Total", boldFont, brush, 220, offset);
                offset += LineSpace;
                foreach (DailyCourseSummary item in printData.PaymentSummary)
                {
                    graphic.DrawString(item.PaymentType, drawFont, brush, 5, offset);
                    // Amounts are printed with Convert.ToString, with no currency or fixed decimal
                    // format applied here.
                    graphic.DrawString(Convert.ToString(item.SaleAmount), drawFont, brush, 110, offset);
                    graphic.DrawString(Convert.ToString(item.RefundAmount), drawFont, brush, 160, offset);
                    graphic.DrawString(Convert.ToString(item.TotalAmount), drawFont, brush, 220, offset);
                    offset += LineSpace;
                }
            }
            // HasMorePages is left false, so the job ends after this one page however many rows
            // were drawn.
            graphic.DrawString(line, drawFont, brush, new Rectangle(0, offset, Width, LineSpace), center);
        }
    }
}

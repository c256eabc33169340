/*
 * Prints a time-log summary on a narrow page through System.Drawing.Printing. PrintReceipt builds
 * a PrintDocument, sets nextRow to 0 and attaches GenerateReceipt to PrintPage before calling
 * Print. The PrintPage event is raised once per page. Each call redraws the header and column
 * titles, skips rows already printed, draws rows until the next one would pass the page bottom,
 * and then stores the resume index in nextRow and sets HasMorePages. The closing lines appear only
 * on the page where the row loop finishes.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
namespace POSApp.Models
{
    public class ClockTabReportPrintReceipt
    {
        public LogListOfAll printData { get; set; }

        /// <summary>
        /// Index of the first report row for the next page. It is shared between PrintPage calls
        /// for one print job and reset for each new job.
        /// </summary>
        private int nextRow;

        public ClockTabReportPrintReceipt(LogListOfAll Summary)
        {
            this.printData = Summary;
        }

        /// <summary>
        /// Discards the success flag returned by PrintReceipt.
        /// </summary>
        public void Print()
        {
            this.PrintReceipt();
        }

        /// <summary>
        /// Returns true once Print completes. Any exception raised while the document prints,
        /// including inside GenerateReceipt, is caught and turned into false.
        /// </summary>
        public bool PrintReceipt()
        {
            try
            {
                PrintDocument doc = new PrintDocument();
                // Rows past the page bottom continue on further pages via HasMorePages.
                nextRow = 0;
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
            string line = "---------------------------------------------------------------------------------------------------------------------------------------------------";
            StringFormat sFormat = new StringFormat();
            sFormat.Alignment = StringAlignment.Center;
            sFormat.LineAlignment = StringAlignment.Center;
            Font MyFont = new Font("Arial Narrow", 8),
            drawFont = new Font("Arial", 8, FontStyle.Regular),
            drawFont1 = new Font("Arial", 5, FontStyle.Regular),
            drawFontArial12Bold = new Font("Arial", 5, FontStyle.Regular);
            // Page layout runs in pixels down from the top. offset is the current y position, and
            // each block advances it by LineSpace plus Top_OffSet.
            int Width = 270,
            offset = 5,
            LineSpace = 20,
            Top_OffSet = 10;
            Rectangle textArea = new Rectangle(0, offset, Width, LineSpace);
            offset = offset + LineSpace + Top_OffSet;
            int BlankLineSpace = 0;
            int Blank_Line_Top_OffSet = 0;
            offset = offset + BlankLineSpace + Blank_Line_Top_OffSet;

            //
            // Blank Area
            //
            BlankLineSpace = 0;
            Blank_Line_Top_OffSet = 0;
            offset = offset + BlankLineSpace + Blank_Line_Top_OffSet;

            sFormat.Alignment = StringAlignment.Near;
            LineSpace = 10;
            textArea = new Rectangle(0, offset, Width, LineSpace);

            Top_OffSet = 20;
            offset = offset + LineSpace + Top_OffSet;

            sFormat.Alignment = StringAlignment.Center;
            LineSpace = 10;
            textArea = new Rectangle(0, offset, Width, LineSpace);

            // Following the steps, offset is 65 here: 5, plus 20 + 10 for the first block, plus 10
            // + 20.
            graphic.DrawString(line, drawFont, new
            SolidBrush(Color.Black), textArea, sFormat);

            Top_OffSet = 10;
            offset = offset + LineSpace + Top_OffSet;

            //
            // Title
            //
            LineSpace = 10;
            textArea = new Rectangle(0, offset, Width, LineSpace);
            graphic.DrawString("Users LogTime Summary", drawFont, new
            SolidBrush(Color.Black), textArea, sFormat);

            Top_OffSet = 10;
            offset = offset + LineSpace + Top_OffSet;

            LineSpace = 10;
            textArea = new Rectangle(0, offset, Width, LineSpace);
            graphic.DrawString(line, drawFont, new
            SolidBrush(Color.Black), textArea, sFormat);

            Top_OffSet = 10;
            offset = offset + LineSpace + Top_OffSet;

            LineSpace = 10;
            textArea = new Rectangle(0, offset, Width, LineSpace);
            graphic.DrawString(line, drawFont, new
            SolidBrush(Color.Black), textArea, sFormat);

            Top_OffSet = 10;
            offset = offset + LineSpace + Top_OffSet;

            //
            // Column headers
            //
            LineSpace = 10;
            // Column titles sit at y 145 after the rule, title and two rules at 10 + 10 each.
            // Their x positions differ from the value columns below.
            graphic.DrawString("InTime", new Font("Arial", 6, FontStyle.Bold), new
            SolidBrush(Color.Black), 30, offset);
            graphic.DrawString("OutTime", new Font("Arial", 6, FontStyle.Bold), new
            SolidBrush(Color.Black), 95, offset);
            graphic.DrawString("TimeSpend", new Font("Arial", 6, FontStyle.Bold), new
            SolidBrush(Color.Black), 145, offset);
            graphic.DrawString("TotalTip", new Font("Arial", 6, FontStyle.Bold), new
            SolidBrush(Color.Black), 200, offset);
            graphic.DrawString("Name", new Font("Arial", 6, FontStyle.Bold), new
            SolidBrush(Color.Black), 240, offset);
            Top_OffSet = 5;
            offset = offset + LineSpace + Top_OffSet;

            LineSpace = 10;
            textArea = new Rectangle(0, offset, Width, LineSpace);
            graphic.DrawString(line, drawFont, new
            SolidBrush(Color.Black), textArea, sFormat);

            Top_OffSet = 5;
            // The first entry row lands at y 175: headers at 145, plus 10 + 5 to the rule at 160,
            // plus 10 + 5. Each later row adds 20.
            offset = offset + LineSpace + Top_OffSet;

            //
            // Entries
            //
            LineSpace = 10;

            // row counts every list item seen on this page pass, including skipped ones. row - 1
            // is the zero-based index of the current item.
            int row = 0;
            foreach (ClockTabReport campanyPayrollDetailsList in printData.ClockTabReport)
            {
                // Skips rows already printed on earlier pages. With nextRow at 3, items 0 to 2 are
                // passed over.
                if (row++ < nextRow) continue;
                // The row - 1 > nextRow test means the first row of each page always prints, even
                // if the header alone reaches the bottom. This prevents an endless run of empty
                // pages. Example: nextRow 0 and the item at index 40 would end below Bottom, so
                // nextRow becomes 40 and the next page starts with that item.
                if (row - 1 > nextRow && offset + LineSpace > e.PageBounds.Bottom)
                {
                    nextRow = row - 1;
                    e.HasMorePages = true;
                    return;
                }
                string intime = campanyPayrollDetailsList.ClockInTime;
                string outtime = campanyPayrollDetailsList.ClockOutTime;
                string diff = campanyPayrollDetailsList.Diff;
                // Only FirstName goes into the name column, not the full name.
                string name = campanyPayrollDetailsList.FirstName;
                // CreditCashTotal is a nullable decimal, so this call uses
                // Convert.ToString(object), which yields an empty string when the value is null.
                string tip = Convert.ToString(campanyPayrollDetailsList.CreditCashTotal);

                sFormat.Alignment = StringAlignment.Near;
                LineSpace = 10;

                graphic.DrawString(intime, drawFont1, new
              SolidBrush(Color.Black), 5, offset);

                graphic.DrawString(outtime, drawFont1, new
              SolidBrush(Color.Black), 80, offset);

                graphic.DrawString(diff, drawFont1, new
              SolidBrush(Color.Black), 165, offset);
                graphic.DrawString(tip, drawFont1, new
              SolidBrush(Color.Black), 195, offset);

                graphic.DrawString(name, drawFont1, new
              SolidBrush(Color.Black), 240, offset);

                Top_OffSet = 10;
                offset = offset + LineSpace + Top_OffSet;

            }
            // Reached only after every row has printed. The closing rule and lines therefore
            // appear on the last page only.
            sFormat.Alignment = StringAlignment.Center;
            LineSpace = 10;
            textArea = new Rectangle(0, offset, Width, LineSpace);
            graphic.DrawString(line, drawFont, new
            SolidBrush(Color.Black), textArea, sFormat);

            Top_OffSet = 5;
            offset = offset + LineSpace + Top_OffSet;

            LineSpace = 25;
            textArea = new Rectangle(0, offset, Width, LineSpace);
            graphic.DrawString("THANK YOU!\n have a nice day.", drawFont,
            new SolidBrush(Color.Black), textArea, sFormat);
            Top_OffSet = 10;
            offset = offset + LineSpace + Top_OffSet;

            LineSpace = 10;
            textArea = new Rectangle(0, offset, Width, LineSpace);
            graphic.DrawString("*** Powered by Fennotra Synergy ***", drawFont, new
            SolidBrush(Color.Black), textArea, sFormat);
            Top_OffSet = 10;
        }
    }
}

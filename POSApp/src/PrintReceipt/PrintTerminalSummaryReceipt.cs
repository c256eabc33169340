/*
 * Prints a one-page terminal summary receipt with System.Drawing, in one of two modes chosen by
 * which constructor is called. The daily constructor stores ObservableCollection rows and one
 * DateTime, then prints through generateTerminalReceipt. The range constructor stores List rows
 * and two date strings, then prints through generateTerminalSummaryReportReceipt. Each constructor
 * sets every field its handler reads before printing, because the handler draws from instance
 * state plus the course and club details in ApplicationData.Instance.SelectedCourse. Both handlers
 * stack text top to bottom with a running y cursor: a header, a key/value summary table, a payment
 * breakdown table and a footer.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;

namespace POSApp.PrintReceipt
{
    /// <summary>
    /// Gets RaisePropertyChanged from ViewModelBase. Each instance serves one print job, since both
    /// constructors print before they return.
    /// </summary>
    public class PrintTerminalSummaryReceipt : ViewModelBase
    {
        private string _fromDate;
        private string _toDate;
        private string _terminalLocation;
        private string _selectedTerminal;

        /// <summary>
        /// Rows for the daily receipt, set only by the first constructor; the range constructor
        /// leaves both collections null.
        /// </summary>
        ObservableCollection<TerminalDailySummary> terminalDailySummaryCollection;
        ObservableCollection<TerminalDailySummary> terminalDailyPaymentBreakdownCollection;
        /// <summary>
        /// Rows for the range report, set only by the second constructor.
        /// </summary>
        private List<Summary> _terminalSummaryCollection;
        private List<PaymentSummary> _paymentSummaryCollection;
        private List<Summary> _terminalActivitySummary;
        /// <summary>
        /// Summary day for the daily receipt; the range constructor leaves it at default(DateTime).
        /// </summary>
        private DateTime Date { get; set; }
        /// <summary>
        /// Kept as text and parsed only when the range report is drawn, so a value that does not
        /// parse fails at print time, not when it is assigned.
        /// </summary>
        public string FromDate 
        { 
            get { return _fromDate; }
            set
            {
                _fromDate = value;
                RaisePropertyChanged("FromDate");
            }
        }

        public string ToDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
                RaisePropertyChanged("ToDate");
            }
        }
        /// <summary>
        /// Unlike the other public properties, this setter and SelectedTerminal's raise no change
        /// notification.
        /// </summary>
        public string TerminalLocation 
        {
            get { return _terminalLocation; }
            set { _terminalLocation = value; }
        }
        public string SelectedTerminal 
        {
            get { return _selectedTerminal; }
            set { _selectedTerminal = value; }
        }
        public ObservableCollection<TerminalDailySummary> TerminalDailySummaryCollection
        {
            get
            {
                return terminalDailySummaryCollection;
            }
            set
            {
                terminalDailySummaryCollection = value;
                RaisePropertyChanged("TerminalDailySummaryCollection");
            }
        }

        public ObservableCollection<TerminalDailySummary> TerminalDailyPaymentBreakdownCollection
        {
            get
            {
                return terminalDailyPaymentBreakdownCollection;
            }
            set
            {
                terminalDailyPaymentBreakdownCollection = value;
                RaisePropertyChanged("TerminalDailyPaymentBreakdownCollection");
            }
        }

        public List<Summary> TerminalSummaryCollection
        {
            get
            {
                return _terminalSummaryCollection;
            }
            set
            {
                _terminalSummaryCollection = value;
                RaisePropertyChanged("TerminalSummaryCollection");
            }
        }

        public List<PaymentSummary> PaymentSummaryCollection
        {
            get
            {
                return _paymentSummaryCollection;
            }
            set
            {
                _paymentSummaryCollection = value;
                RaisePropertyChanged("PaymentSummaryCollection");
            }
        }

        public List<Summary> TerminalActivitySummary
        {
            get
            {
                return _terminalActivitySummary;
            }
            set
            {
                _terminalActivitySummary = value;
                RaisePropertyChanged("TerminalActivitySummary");
            }
        }

        /// <summary>
        /// Daily-mode constructor. Note the argument order: the terminal comes before the location
        /// here but after it in the range constructor.
        /// </summary>
        public PrintTerminalSummaryReceipt(ObservableCollection<TerminalDailySummary> TerminalDailySummaryCollection,
            ObservableCollection<TerminalDailySummary> TerminalDailyPaymentBreakdownCollection,
            DateTime Date,
            string selectedTerminal,
            string terminalLocation)
        {
            this.TerminalDailySummaryCollection = TerminalDailySummaryCollection;
            this.TerminalDailyPaymentBreakdownCollection = TerminalDailyPaymentBreakdownCollection;
            this.SelectedTerminal = selectedTerminal;
            this.TerminalLocation = terminalLocation;
            this.Date = Date;
            // Every field above must be assigned first, because the layout handler reads them
            // during this call. The bool result is discarded, so a failed print is silent to the
            // caller.
            PrintTerminalReceipt();
        }

        /// <summary>
        /// Creates a fresh PrintDocument with default printer settings, attaches the daily layout
        /// and prints. Any exception is caught and reported as false, including one thrown inside
        /// the handler, such as from a null row collection or missing course details.
        /// </summary>
        public bool PrintTerminalReceipt()
        {
            try
            {
                PrintDocument pD = new PrintDocument();
                pD.PrintPage += generateTerminalReceipt;
                // Print runs the PrintPage handler before returning. The handler never sets
                // HasMorePages, so only one page is produced and rows past the page bottom are not
                // continued.
                pD.Print();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Range-mode constructor: stores the List-based rows with the location, terminal and date
        /// strings, then prints at once and discards the result.
        /// </summary>
        public PrintTerminalSummaryReceipt(List<Summary> TerminalSummaryCollection,
            List<PaymentSummary> PaymentSummaryCollection,
            List<Summary> terminalActivitySummary,
            string terminalLocation,
            string selectedTerminal,
            string fromDate,
            string toDate)
        {
            this.TerminalSummaryCollection = TerminalSummaryCollection;
            this.PaymentSummaryCollection = PaymentSummaryCollection;
            this.TerminalActivitySummary = terminalActivitySummary;
            this.TerminalLocation = terminalLocation;
            this.SelectedTerminal = selectedTerminal;
            this.FromDate = fromDate;
            this.ToDate = toDate;
            PrintTerminalSummaryReportReceipt();
        }

        /// <summary>
        /// Same pattern as PrintTerminalReceipt but wired to the range layout. A FromDate or ToDate
        /// that Convert.ToDateTime rejects throws inside the handler and ends here as false.
        /// </summary>
        public bool PrintTerminalSummaryReportReceipt()
        {
            try
            {
                PrintDocument pD = new PrintDocument();
                pD.PrintPage += generateTerminalSummaryReportReceipt;
                pD.Print();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Draws the daily receipt. After drawing an element of height h, the cursor yAxis moves
        /// down by h plus a gap chosen for that spot. Table rows take their height from
        /// MeasureString, so wrapped text pushes later rows down. Centered items go into a box 270
        /// wide starting at x = 0; left-aligned labels are drawn at a point with x = 10.
        /// </summary>
        private void generateTerminalReceipt(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;

            // Dash rule reused for every separator; each use draws it into a centered box 270 wide
            // and 10 high.
            string line = "-----------------------------------------------------------------------------------------------------------------------------------------------------";

            // format centers text both ways in its box; it is used for header lines, titles, rules
            // and footer.
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            // format2 anchors text at the top-left, so wrapped keys and payment types grow
            // downward from the row's y.
            StringFormat format2 = new StringFormat();
            format2.Alignment = StringAlignment.Near;
            format2.LineAlignment = StringAlignment.Near;

            Font font = new Font("Arial Narrow", 8);
            Font printFont = new Font("Arial", 8, FontStyle.Regular);

            // Trace of the cursor: starting at 5 with height 10 and gap 3, the course name,
            // address and phone land at y = 5, 18 and 31.
            int width = 270;
            int yAxis = 5;
            int height = 10;
            Rectangle r1 = new Rectangle(0, yAxis, width, height);
            // Course name, address and phone come from the global SelectedCourse and its Club; if
            // either is null the access throws and the print reports false.
            g.DrawString(ApplicationData.Instance.SelectedCourse.COURSE_NAME, new Font("Arial", 10, FontStyle.Bold), new SolidBrush(Color.Black), r1, format);

            int gap = 3;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(ApplicationData.Instance.SelectedCourse.Club.Address, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 3;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(ApplicationData.Instance.SelectedCourse.Club.Phone, printFont, new SolidBrush(Color.Black), r1, format);

            // The larger gap of 25 separates the centered header from the details: the cursor
            // moves from 31 to 31 + 10 + 25 = 66 for the Location line.
            gap = 25;
            yAxis = yAxis + height + gap;
            height = 10;
            // Drawn at a point rather than in a box, so this text is neither wrapped nor clipped
            // to the column width.
            g.DrawString("Location : " + TerminalLocation, printFont, new SolidBrush(Color.Black), 10, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            g.DrawString("Terminal : " + SelectedTerminal, printFont, new SolidBrush(Color.Black), 10, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            // MM-dd-yyyy puts the month first, with two-digit month and day and a four-digit year.
            g.DrawString("Summary Date : " + Date.ToString("MM-dd-yyyy"), printFont, new SolidBrush(Color.Black), 10, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            // Uses DateTime.Now at render time; "hh: mm tt" gives a 12-hour clock with a space
            // after the colon and an AM/PM designator.
            g.DrawString("Printed At : " + DateTime.Now.ToString("MM-dd-yyyy") + " (" + DateTime.Now.ToString("hh: mm tt") + ")", printFont, new SolidBrush(Color.Black), 10, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            // Continuing the trace: Terminal at 81, Summary Date at 96, Printed At at 111, and
            // this rule at 126.
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;
            // Section titles get a 20-high box, so the cursor moves from 141 by 20 + 3 to 164 for
            // the next rule.
            height = 20;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString("TERMINAL SUMMARY", new Font("Arial", 10, FontStyle.Bold), new SolidBrush(Color.Black), r1, format);

            gap = 3;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            // Column headers at x = 10 and x = 200 match where each row's key and value are drawn
            // below.
            g.DrawString("Key", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 10, yAxis);
            g.DrawString("Value", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 200, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            // Table rows start here, at y = 209 in the trace.
            yAxis = yAxis + height + gap;

            string key = string.Empty;
            string value = string.Empty;
            // One row per summary entry; a null collection throws here and the whole print reports
            // false.
            foreach (TerminalDailySummary item in TerminalDailySummaryCollection)
            {
                // A fresh zero-sized box each row; it gains a size only when a key is drawn, and
                // the value reuses it.
                RectangleF rect = new RectangleF();
                key = item.Key;
                value = item.Value;
                // A null or empty key skips measuring. height then keeps the previous row's value
                // (or 10 from the header before the first row), and the value is drawn with a
                // zero-sized box.
                if (!string.IsNullOrEmpty(key))
                {
                    height = 0;
                    using (Font fontPD = new Font("Arial", 8, FontStyle.Regular))
                    {
                        rect.Location = new Point(10, yAxis);
                        // Measures the key wrapped at 150 wide. If it measures 24, the next row
                        // starts 24 + 5 = 29 lower, so long keys push the table down rather than
                        // overlap.
                        height = (int)e.Graphics.MeasureString(key, fontPD, 150, StringFormat.GenericTypographic).Height;
                        rect.Size = new Size(150, height);
                        // The key's font is disposed by the using block. The 150-wide box from x =
                        // 10 wraps keys before they reach the value column at x = 200.
                        g.DrawString(key, fontPD, new SolidBrush(Color.Black), rect, format2);
                    }
                }

                // The value shares the row's y and, when a key was drawn, its box size, so it
                // lines up with the key's first line.
                rect.Location = new Point(200, yAxis);
                g.DrawString(value, printFont, new SolidBrush(Color.Black), rect);

                gap = 5;
                yAxis = yAxis + height + gap;
            }


            // Reset to 10 because the loop left height at the last row's measured value.
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 20;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString("PAYMENT BREAKDOWN", new Font("Arial", 10, FontStyle.Bold), new SolidBrush(Color.Black), r1, format);

            gap = 3;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            // Four columns: payment type at x = 0, sale at 80, refund at 145, total at 203. The
            // row loop draws at the same x values.
            g.DrawString("Payment", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 0, yAxis);
            g.DrawString("Sale", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 80, yAxis);
            g.DrawString("Refund", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 145, yAxis);
            g.DrawString("Total", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 203, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;

            string paymentType = string.Empty;
            string salePayment = string.Empty;
            string refundPayment = string.Empty;
            string totalPayment = string.Empty;
            // One row per payment type; the amounts are already strings and are printed as given,
            // with no formatting or totalling here.
            foreach (TerminalDailySummary item in TerminalDailyPaymentBreakdownCollection)
            {
                paymentType = item.PaymentType;
                salePayment = item.SaleAmount;
                refundPayment = item.RefundAmount;
                totalPayment = item.TotalAmount;

                RectangleF rect = new RectangleF();
                // An empty payment type leaves height unchanged from the previous row, as in the
                // summary table.
                if (!string.IsNullOrEmpty(paymentType))
                {
                    height = 0;
                    using (Font fontPD = new Font("Arial", 8, FontStyle.Regular))
                    {
                        rect.Location = new Point(0, yAxis);
                        // The payment type wraps at 70 wide so it stays clear of the Sale column
                        // at x = 80.
                        height = (int)e.Graphics.MeasureString(paymentType, fontPD, 70, StringFormat.GenericTypographic).Height;
                        rect.Size = new Size(70, height);
                        g.DrawString(paymentType, fontPD, new SolidBrush(Color.Black), rect, format2);
                    }
                }

                // Each amount moves the same box, so all three share the payment type's measured
                // size.
                rect.Location = new Point(80, yAxis);
                g.DrawString(salePayment, printFont, new SolidBrush(Color.Black), rect);

                rect.Location = new Point(145, yAxis);
                g.DrawString(refundPayment, printFont, new SolidBrush(Color.Black), rect);

                rect.Location = new Point(203, yAxis);
                g.DrawString(totalPayment, printFont, new SolidBrush(Color.Black), rect);

                // Payment rows are spaced by 10 rather than 5; a type measured at 12 advances the
                // cursor by 22.
                gap = 10;
                yAxis = yAxis + height + gap;
            }

            // height back to 10 for the closing rule.
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            // Two identical advances leave a blank band: with height 10 the cursor moves 15 twice,
            // 30 in all, before the thank-you line.
            gap = 5;
            yAxis = yAxis + height + gap;
            gap = 5;
            yAxis = yAxis + height + gap;
            // The thank-you line is centered in a 30-high box, and the credit line after it in a
            // 15-high box.
            height = 30;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString("THANK YOU! Have a nice day.", printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;
            // The credit line is the last element drawn on the page.
            height = 15;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString("*** Powered by Fennotra Synergy ***", printFont, new SolidBrush(Color.Black), r1, format);
            gap = 10;
        }

        /// <summary>
        /// Draws the range report with the same coordinates as generateTerminalReceipt. It reads
        /// TerminalSummaryCollection and PaymentSummaryCollection and prints a From/To pair instead
        /// of one date. The extra line shifts every later element down by 15, so table rows start
        /// at y = 224, not 209.
        /// </summary>
        private void generateTerminalSummaryReportReceipt(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;

            string line = "---------------------------------------------------------------------------------------------------------------------------------------------------";

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            StringFormat format2 = new StringFormat();
            format2.Alignment = StringAlignment.Near;
            format2.LineAlignment = StringAlignment.Near;

            Font font = new Font("Arial Narrow", 8);
            Font printFont = new Font("Arial", 8, FontStyle.Regular);

            int width = 270;
            int yAxis = 5;
            int height = 10;
            Rectangle r1 = new Rectangle(0, yAxis, width, height);
            // The header again depends on ApplicationData.Instance.SelectedCourse and its Club
            // being set.
            g.DrawString(ApplicationData.Instance.SelectedCourse.COURSE_NAME, new Font("Arial", 10, FontStyle.Bold), new SolidBrush(Color.Black), r1, format);

            int gap = 3;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(ApplicationData.Instance.SelectedCourse.Club.Address, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 3;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(ApplicationData.Instance.SelectedCourse.Club.Phone, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 25;
            yAxis = yAxis + height + gap;
            height = 10;
            g.DrawString("Location : " + TerminalLocation, printFont, new SolidBrush(Color.Black), 10, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            g.DrawString("Terminal : " + SelectedTerminal, printFont, new SolidBrush(Color.Black), 10, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            // Convert.ToDateTime parses with the current culture, and the result is reformatted
            // month-first. A null string yields DateTime.MinValue; text that does not parse throws
            // FormatException, which PrintTerminalSummaryReportReceipt turns into false.
            g.DrawString("From Date : " + Convert.ToDateTime(FromDate).ToString("MM-dd-yyyy"), printFont, new SolidBrush(Color.Black), 10, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            // ToDate is parsed the same way, independently of FromDate.
            g.DrawString("To Date : " + Convert.ToDateTime(ToDate).ToString("MM-dd-yyyy"), printFont, new SolidBrush(Color.Black), 10, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            g.DrawString("Printed At : " + DateTime.Now.ToString("MM-dd-yyyy") + " (" + DateTime.Now.ToString("hh: mm tt") + ")", printFont, new SolidBrush(Color.Black), 10, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            // From this rule on the layout matches the daily receipt, each element 15 lower
            // because of the extra date line.
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 20;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString("TERMINAL SUMMARY", new Font("Arial", 10, FontStyle.Bold), new SolidBrush(Color.Black), r1, format);

            gap = 3;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            g.DrawString("Key", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 10, yAxis);
            g.DrawString("Value", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 200, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;

            string key = string.Empty;
            string value = string.Empty;
            // Rows come from the Summary list; a null list throws and the print returns false.
            foreach (Summary item in TerminalSummaryCollection)
            {
                RectangleF rect = new RectangleF();
                key = item.Key;
                value = item.Value;
                // Empty keys keep the previous height and draw the value with a zero-sized box, as
                // in the daily layout.
                if (!string.IsNullOrEmpty(key))
                {
                    height = 0;
                    using (Font fontPD = new Font("Arial", 8, FontStyle.Regular))
                    {
                        rect.Location = new Point(10, yAxis);
                        height = (int)e.Graphics.MeasureString(key, fontPD, 150, StringFormat.GenericTypographic).Height;
                        rect.Size = new Size(150, height);
                        g.DrawString(key, fontPD, new SolidBrush(Color.Black), rect, format2);
                    }
                }

                rect.Location = new Point(200, yAxis);
                g.DrawString(value, printFont, new SolidBrush(Color.Black), rect);

                gap = 5;
                yAxis = yAxis + height + gap;
            }


            // Reset after the rows, because the loop leaves height at the last measured value.
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 20;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString("PAYMENT BREAKDOWN", new Font("Arial", 10, FontStyle.Bold), new SolidBrush(Color.Black), r1, format);

            gap = 3;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            g.DrawString("Payment", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 0, yAxis);
            g.DrawString("Sale", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 80, yAxis);
            g.DrawString("Refund", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 145, yAxis);
            g.DrawString("Total", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 203, yAxis);

            gap = 5;
            yAxis = yAxis + height + gap;
            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;

            string paymentType = string.Empty;
            string salePayment = string.Empty;
            string refundPayment = string.Empty;
            string totalPayment = string.Empty;
            // Payment rows come from PaymentSummary, and their amounts print as the strings
            // supplied.
            foreach (PaymentSummary item in PaymentSummaryCollection)
            {
                paymentType = item.PaymentType;
                salePayment = item.SaleAmount;
                refundPayment = item.RefundAmount;
                totalPayment = item.TotalAmount;

                RectangleF rect = new RectangleF();
                if (!string.IsNullOrEmpty(paymentType))
                {
                    height = 0;
                    using (Font fontPD = new Font("Arial", 8, FontStyle.Regular))
                    {
                        rect.Location = new Point(0, yAxis);
                        // The payment type wraps at 70 wide to stay left of the Sale column.
                        height = (int)e.Graphics.MeasureString(paymentType, fontPD, 70, StringFormat.GenericTypographic).Height;
                        rect.Size = new Size(70, height);
                        g.DrawString(paymentType, fontPD, new SolidBrush(Color.Black), rect, format2);
                    }
                }

                rect.Location = new Point(80, yAxis);
                g.DrawString(salePayment, printFont, new SolidBrush(Color.Black), rect);

                rect.Location = new Point(145, yAxis);
                g.DrawString(refundPayment, printFont, new SolidBrush(Color.Black), rect);

                rect.Location = new Point(203, yAxis);
                g.DrawString(totalPayment, printFont, new SolidBrush(Color.Black), rect);

                // Each row advances by the payment type's measured height plus 10.
                gap = 10;
                yAxis = yAxis + height + gap;
            }

            height = 10;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString(line, printFont, new SolidBrush(Color.Black), r1, format);

            // The same 30-unit blank band comes before the thank-you line.
            gap = 5;
            yAxis = yAxis + height + gap;
            gap = 5;
            yAxis = yAxis + height + gap;
            height = 30;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString("THANK YOU! Have a nice day.", printFont, new SolidBrush(Color.Black), r1, format);

            gap = 5;
            yAxis = yAxis + height + gap;
            // The credit line closes the page; HasMorePages stays false, so this is the only page
            // printed.
            height = 15;
            r1 = new Rectangle(0, yAxis, width, height);
            g.DrawString("*** Powered by Fennotra Synergy ***", printFont, new SolidBrush(Color.Black), r1, format);
            gap = 10;
        }
    }
}

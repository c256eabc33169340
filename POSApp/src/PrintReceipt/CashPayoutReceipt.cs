/*
 * Prints a single-page cash payout slip to the printer as soon as an instance is built. The
 * constructor stores the payout and calls PrintCashPayoutReceipt. That method attaches
 * GenerateCashPayoutReceipt as the PrintPage handler and starts the print job. The handler draws
 * the course header from ApplicationData, then the payout fields, by moving a running y cursor
 * down the page one row at a time.
 */
using POSApp.Data;
using POSApp.Data.DataModels;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Resources;

namespace POSApp.PrintReceipt
{
    public class CashPayoutReceipt
    {
        CashPayout cashPayout;
        public CashPayout CashPayout
        {
            get { return cashPayout; }
            set { cashPayout = value; }
        }
        /// <summary>
        /// Printing starts inside the constructor, and the bool result is thrown away, so a failed
        /// print does not reach the caller of new.
        /// </summary>
        public CashPayoutReceipt(CashPayout cashPayout)
        {
            CashPayout = cashPayout;
            PrintCashPayoutReceipt();
        }

        /// <summary>
        /// Prints the cash payout receipt.
        /// </summary>
        public bool PrintCashPayoutReceipt()
        {
            try
            {
                PrintDocument printDocument = new PrintDocument();

                // The handler never sets HasMorePages, so each print job produces exactly one
                // page.
                printDocument.PrintPage += new PrintPageEventHandler(this.GenerateCashPayoutReceipt);
                // No printer settings are changed, so the job goes to the document's default
                // printer; any exception here makes the method return false instead of throwing.
                printDocument.Print();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Generate the cash payout receipt based on print document page event argument.
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">Print page event arguments</param>
        private void GenerateCashPayoutReceipt(object sender,
          System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Each row follows the same pattern: y advances by the previous row's height h plus a
            // gap, then the row is drawn either centred in a 270-wide box starting at x 0 or
            // left-aligned at a fixed x.
            Graphics graphicsObj = e.Graphics;
            string dotSeprator = "-----------------------------------------------------------------------------------------------";
            StringFormat cformat = new StringFormat();
            cformat.Alignment = StringAlignment.Center; // Center
            cformat.LineAlignment = StringAlignment.Center; // Center

            Font TitleFontArialNarrow = new Font("Arial Narrow", 8);
            Font ContainFont = new Font("Arial", 8, FontStyle.Regular);

            int x = 270;
            int y = 5; // start point y
            int h = 10;
            // Rows are placed like this: the course name box starts at y 5 and is 10 high, so the
            // address goes to 5+10+3 = 18 and the phone to 31.
            Rectangle PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString(ApplicationData.Instance.SelectedCourse.COURSE_NAME, new Font("Arial", 10, FontStyle.Bold), new SolidBrush(Color.Black), PosrectCoures, cformat);

            int space = 3;
            y = y + h + space;
            h = 10;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString(ApplicationData.Instance.SelectedCourse.Club.FullAddrress(), ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);

            space = 3;
            y = y + h + space;
            h = 10;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString(ApplicationData.Instance.SelectedCourse.Club.Phone, ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);

            // The larger 25 gap separates the header from the details: after the phone row at 31
            // the date lands at 31+10+25 = 66 and the Id at 86.
            space = 25;
            y = y + h + space;
            h = 10;
            // The date prints as month/day/four-digit year, then a 12-hour time with an AM/PM
            // marker; a null CreatedAt leaves the value blank after the label.
            string printdt = CashPayout.CreatedAt!=null ? Convert.ToDateTime(CashPayout.CreatedAt).ToString("MM/dd/yyyy, h:mm tt") : String.Empty;
            graphicsObj.DrawString("Payout Date : " + printdt, ContainFont, new SolidBrush(Color.Black), 10, y);

            space = 10;
            y = y + h + space;
            h = 10;
            string printdtId = CashPayout.Id != null ? CashPayout.Id.ToString() : String.Empty;
            graphicsObj.DrawString("Payout Id : " + printdtId, ContainFont, new SolidBrush(Color.Black), 10, y);

            space = 10;
            y = y + h + space;
            h = 10;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString(dotSeprator, ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);

            string name = string.Empty;

            // The recipient name is built only from the parts that are present; if only the first
            // name is set, the result has a trailing space.
            space = 5;
            if (!string.IsNullOrEmpty(CashPayout.RecipientFirstName))
            { 
                name += CashPayout.RecipientFirstName + " ";
            }
            if (!string.IsNullOrEmpty(CashPayout.RecipientLastName))
            { 
                name += CashPayout.RecipientLastName;
            }
            y = y + h + space;
            h = 10;
            // The detail rows use three columns: the label at x 10, the colon at 90 and the value
            // at 120, starting at y 121 for the name.
            graphicsObj.DrawString("Name ", ContainFont, new SolidBrush(Color.Black), 10, y);
            graphicsObj.DrawString(":", ContainFont, new SolidBrush(Color.Black), 90, y);
            graphicsObj.DrawString(name, ContainFont, new SolidBrush(Color.Black), 120, y);
            
            space = 5;
            y = y + h + space;
            h = 10;
            graphicsObj.DrawString("Amount ", ContainFont, new SolidBrush(Color.Black), 10, y);
            graphicsObj.DrawString(":", ContainFont, new SolidBrush(Color.Black), 90, y);
            // The pattern "#,0.00" groups thousands and keeps two decimals using the current
            // culture, so 1234.5 prints as "$ 1,234.50"; a null amount leaves the value blank.
            string AmountIs = CashPayout.Amount != null ? "$ " + String.Format("{0:#,0.00}", Convert.ToDouble(CashPayout.Amount)) : String.Empty;
            graphicsObj.DrawString(AmountIs, ContainFont, new SolidBrush(Color.Black), 120, y);

            space = 5;
            y = y + h + space;
            h = 10;
            graphicsObj.DrawString("Notes", ContainFont, new SolidBrush(Color.Black), 10, y);
            graphicsObj.DrawString(":", ContainFont, new SolidBrush(Color.Black), 90, y);
            string notes = !string.IsNullOrEmpty(CashPayout.Notes) ? CashPayout.Notes : String.Empty;
            graphicsObj.DrawString(notes, ContainFont, new SolidBrush(Color.Black), 120, y);

            space = 5;
            y = y + h + space;
            h = 10;
            graphicsObj.DrawString("Type", ContainFont, new SolidBrush(Color.Black), 10, y);
            graphicsObj.DrawString(":", ContainFont, new SolidBrush(Color.Black), 90, y);
            string type = !string.IsNullOrEmpty(CashPayout.Type) ? CashPayout.Type : String.Empty;
            graphicsObj.DrawString(type, ContainFont, new SolidBrush(Color.Black), 120, y);

            space = 10;
            y = y + h + space;
            h = 10;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString(dotSeprator, ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);

            space = 5;
            y = y + h + space;
            // The thank-you box is 30 high rather than 10, so the centred text sits in a taller
            // band; the footer then starts at y 236.
            h = 30;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString("THANK YOU! Have a nice day.", ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);

            space = 5;
            y = y + h + space;
            h = 10;
            PosrectCoures = new Rectangle(0, y, x, h);
            graphicsObj.DrawString("*** Powered by Fennotra Synergy ***", ContainFont, new SolidBrush(Color.Black), PosrectCoures, cformat);

            space = 10;
        }
    }
}

/*
 * Prints a one-page opening-register receipt with the current date and time on the default printer
 * as soon as the class is constructed. Printing attaches a page handler to a new PrintDocument and
 * calls Print, which raises PrintPage; the handler stacks centered text rows downward. Any
 * exception while printing yields false instead of propagating.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;

namespace POSApp.PrintReceipt
{
    public class PrintOpenRegisterReceipt
    {
        public PrintOpenRegisterReceipt()
        {
            // The bool result is discarded here, so a failed print goes unreported to whoever
            // constructs the object.
            PrintOpenRegisterReceiptMethod();
        }

        public bool PrintOpenRegisterReceiptMethod()
        {
            try
            {
                PrintDocument document = new PrintDocument();
                // The handler must be attached before Print, because Print raises PrintPage to
                // obtain the page content.
                document.PrintPage += new PrintPageEventHandler(generateOpneRegisterReceipt);
                document.Print();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// HasMorePages is left false, so printing ends after this single page.
        /// </summary>
        private void generateOpneRegisterReceipt(object sender, PrintPageEventArgs e)
        {
            Graphics graphic = e.Graphics;

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
          
            Font NarrowFont = new Font("Arial Narrow", 8);
            Font newFont = new Font("Arial", 8, FontStyle.Regular);
            int width = 270;
            int axis = 0;
            int height = 15;
            Rectangle rect = new Rectangle(0, axis, width, height);
            graphic.DrawString("Open Register", new Font("Arial", 10, FontStyle.Bold), new SolidBrush(Color.Black), rect, sf);


            
            int gap = 5;
            // Each row starts below the previous one: title spans 0 to 15, plus gap 5 puts the
            // date at 20, and 20+10+10 puts the time at 40.
            axis = axis + height + gap;
            height = 10;
            rect = new Rectangle(0, axis, width, height);
            graphic.DrawString(DateTime.Now.ToString("dddd, dd MMMM yyyy"), newFont, new SolidBrush(Color.Black), rect, sf);


            gap = 10;
            axis = axis + height + gap;
            height = 10;
            rect = new Rectangle(0, axis, width, height);
            graphic.DrawString(DateTime.Now.ToString("hh:mm tt"), newFont, new SolidBrush(Color.Black), rect, sf);

            gap = 10;
            axis = axis + height + gap;
            height = 20;
            rect = new Rectangle(0, axis, width, height);
            graphic.DrawString("  ", newFont, new SolidBrush(Color.Black), rect, sf);

        }

    }
}

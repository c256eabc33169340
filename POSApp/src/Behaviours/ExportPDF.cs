/*
 * Writes a DataTable of orders into a PDF table in the user's Downloads folder with iTextSharp,
 * then opens the file. ExportToPdf adds a row of column names followed by one table row per data
 * row. It must close the document before OpenPdf launches the file.
 */
using System;
using System.Data;
using System.Linq;

namespace POSApp.Behaviours
{
    public class ExportPDF
    {
        public static void ExportToPdf(DataTable dt)
        {
            iTextSharp.text.Document Doc = new iTextSharp.text.Document();
            string downloadFolderPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            // The file name puts day, month, two-digit year, 12-hour clock hour, minutes and
            // seconds after Orders_.
            string path = downloadFolderPath + "\\" + "Orders_" + @DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";
            iTextSharp.text.pdf.PdfWriter.GetInstance(Doc, new System.IO.FileStream(path,
            System.IO.FileMode.Create));
            Doc.Open();
            //Create a table in pdf file
            iTextSharp.text.Font font = iTextSharp.text.FontFactory.GetFont("Helvetica", 10);
            iTextSharp.text.pdf.PdfPTable table = new iTextSharp.text.pdf.PdfPTable(dt.Columns.Count);
            // iTextSharp rejects a widths array whose length differs from the table's column
            // count, so the DataTable must have exactly nine columns. Nine equal values of 4 give
            // each column a ninth of the page width.
            float[] widths = new float[] { 4f, 4f, 4f, 4f, 4f, 4f, 4f, 4f, 4f };
            table.SetWidths(widths);
            table.WidthPercentage = 100;
            //Create Header Title in PDF file
            iTextSharp.text.pdf.PdfPCell cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase
            ("Orders"));
            cell.Colspan = dt.Columns.Count;
            // Column names fill the first nine cells, which make up the table's first row.
            foreach (DataColumn c in dt.Columns)
            {
                table.AddCell(new iTextSharp.text.Phrase(c.ColumnName, font));
            }
            foreach (DataRow r in dt.Rows)
            {
                if (dt.Rows.Count > 0)
                {
                    
                    // Cells are read by position 0 to 8, so column order in the DataTable sets the
                    // order in the PDF. Each value is written with ToString.
                    table.AddCell(new iTextSharp.text.Phrase(r[0].ToString(), font));
                    table.AddCell(new iTextSharp.text.Phrase(r[1].ToString(), font));
                    table.AddCell(new iTextSharp.text.Phrase(r[2].ToString(), font));
                    table.AddCell(new iTextSharp.text.Phrase(r[3].ToString(), font));
                    table.AddCell(new iTextSharp.text.Phrase(r[4].ToString(), font));
                    table.AddCell(new iTextSharp.text.Phrase(r[5].ToString(), font));
                    table.AddCell(new iTextSharp.text.Phrase(r[6].ToString(), font));
                    table.AddCell(new iTextSharp.text.Phrase(r[7].ToString(), font));
                    table.AddCell(new iTextSharp.text.Phrase(r[8].ToString(), font));
                }
            }
            Doc.Add(table);
            // Closing finishes the PDF before OpenPdf runs, so the viewer receives a complete
            // file.
            Doc.Close();
            OpenPdf(path);
        }
        /// <summary>
        /// Starts a process whose FileName is the PDF itself, relying on shell execution to open it
        /// with the associated viewer.
        /// </summary>
        static void OpenPdf(string path)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo s = new System.Diagnostics.ProcessStartInfo();
            p.StartInfo = s;
            s.FileName = path;
            p.Start();
        }
    }
}

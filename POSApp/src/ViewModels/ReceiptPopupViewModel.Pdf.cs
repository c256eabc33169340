/*
 * Turns the receipt values held by this view model into a one-table A4 PDF, and can ask the
 * operating system to open a file path. GeneratePdf writes the sale number and date, then one
 * numbered row per menu line with its option rows beneath it, then the totals. It reads
 * SaleNumber, SaleDate, MenuItems, TotalItems, TotalAmount, TaxAmount, GrandTotal and Paid as they
 * stand, so those must be filled first. The PDF is complete only once GeneratePdf has closed the
 * stream, so OpenPdf on that file must come after it.
 */
namespace POSApp.ViewModels
{
    using System.Diagnostics;
    using System.IO;
    using iTX = iTextSharp.text;
    using iTXpdf = iTextSharp.text.pdf;
    using ViewModelBase = POSApp.ViewModelBase;

    public partial class ReceiptPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Writes the receipt (sale number, date, lines with their options and the totals) as a
        /// PDF into fs and closes it.
        /// </summary>
        private void GeneratePdf(FileStream fs)
        {
            // A4 page with margins of 25 points left and right and 30 points top and bottom.
            iTX::Document doc = new iTX::Document(iTX::PageSize.A4, 25, 25, 30, 30);
            iTX::pdf.PdfWriter writer = iTX::pdf.PdfWriter.GetInstance(doc, fs);
            doc.AddSubject("Receipt");
            // Subject and title are added before Open, because the document info is fixed once the
            // document is open.
            doc.AddTitle("Receipt");
            doc.Open();
            iTXpdf.PdfPTable tableLayout = new iTXpdf.PdfPTable(4);
            // Relative column widths are 9:30:30:30, and the product text spans the middle two, so
            // it gets 60 of 99 parts. Every row below fills exactly four columns (4, 1+2+1, 2+1+1
            // or 3+1), which keeps the cells lined up.
            float[] headers = { 9, 30, 30, 30 };
            tableLayout.SetWidths(headers);
            tableLayout.WidthPercentage = 80;
            // Built-in Helvetica with Windows-1252 encoding, not embedded in the file; style 1
            // below is bold and 0 is normal.
            var baseFont = iTXpdf.BaseFont.CreateFont(iTXpdf.BaseFont.HELVETICA, iTXpdf.BaseFont.CP1252, false);
            iTX.Font fntHead = new iTX.Font(baseFont, 12, 1);
            iTX.Font fntNormal = new iTX.Font(baseFont, 11, 0);
            // The two header rows use the default font rather than fntHead. Alignment 1 centres, 0
            // aligns left and 2 aligns right, and Border 0 draws no lines.
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Sale No : " + SaleNumber)) { Colspan = 4, Border = 0, PaddingBottom = 20f, HorizontalAlignment = 1 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Date : " + SaleDate)) { Colspan = 4, Border = 0, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("#", fntHead)) { Border = 0, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Product", fntHead)) { Border = 0, Colspan = 2, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("SubTotal", fntHead)) { Border = 0, PaddingBottom = 7f, HorizontalAlignment = 2 });
            // Numbers the menu lines from 1; option rows don't advance it.
            int cnt = 1;
            if (MenuItems != null)
            {
                foreach (var menuItem in MenuItems)
                {
                    // Border 1 is the top edge only, so each item starts with a rule above it,
                    // while its option rows use Border 0 and sit beneath it without one.
                    tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(cnt.ToString(), fntNormal)) { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 0 });
                    tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(menuItem.Title, fntNormal)) { Colspan = 2, Border = 1, PaddingBottom = 7f, HorizontalAlignment = 0 });
                    // The $ in the format is literal: an amount of 12.5 prints as $12.50, with the
                    // decimal separator of the current culture.
                    tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(menuItem.Amount.ToString("$0.00"), fntNormal)) { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 2 });
                    if (menuItem.OrderMenuOptionDetail != null)
                    {
                        foreach (var item in menuItem.OrderMenuOptionDetail)
                        {
                            // The blank first cell keeps the option name under the product column
                            // and its price under the subtotal column.
                            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(" ", fntNormal)) { Border = 0, PaddingBottom = 7f, HorizontalAlignment = 0 });
                            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(item.MenuOptionName, fntNormal)) { Border = 0, Colspan = 2, PaddingBottom = 7f, HorizontalAlignment = 0 });
                            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(((decimal)item.MenuOptionPrice).ToString("$0.00"), fntNormal)) { Border = 0, PaddingBottom = 7f, HorizontalAlignment = 2 });
                        }
                    }
                    cnt++;
                }
            }
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Total Items", fntHead)) { Border = 1, Colspan = 2, PaddingBottom = 7f, HorizontalAlignment = 0 });
            // With TotalItems 3 this cell reads "3   Total", and the next cell carries
            // TotalAmount.
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(TotalItems.ToString() + "   Total", fntNormal)) { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(TotalAmount.ToString("$0.00"), fntNormal)) { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 2 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Tax", fntHead)) { Border = 1, Colspan = 3, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(TaxAmount.ToString("$0.00"), fntNormal)) { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 2 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Grand Total", fntHead)) { Border = 1, Colspan = 3, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(GrandTotal.ToString("$0.00"), fntNormal)) { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 2 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase("Paid", fntHead)) { Border = 1, Colspan = 3, PaddingBottom = 7f, HorizontalAlignment = 0 });
            tableLayout.AddCell(new iTXpdf.PdfPCell(new iTX.Phrase(Paid.ToString("$0.00"), fntNormal)) { Border = 1, PaddingBottom = 7f, HorizontalAlignment = 2 });
            doc.Add(tableLayout);
            // Closing the document writes out the finished PDF; the writer and then the caller's
            // stream are closed after it, so fs can't be used once this method returns.
            doc.Close();
            writer.Close();
            fs.Close();
        }

        /// <summary>
        /// Starts a process whose FileName is the path itself, with every other start setting left
        /// at its default, so what opens the file depends on how the system handles that path.
        /// </summary>
        private void OpenPdf(string path)
        {
            Process myProcess = new Process();
            ProcessStartInfo myProcessStartInfo = new ProcessStartInfo();
            myProcess.StartInfo = myProcessStartInfo;
            myProcessStartInfo.FileName = path;
            myProcess.Start();
        }
    }
}

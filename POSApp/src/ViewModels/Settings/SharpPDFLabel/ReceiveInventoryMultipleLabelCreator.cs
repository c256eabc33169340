/*
 * Builds an in-memory PDF of label sheets from item contents and quantities. It sets up an
 * iTextSharp document with the stock's page size and margins, then a fixed-width table whose
 * columns alternate label and gap widths. The items are expanded into a flat list of label slots.
 * Each slot becomes one cell, with gap cells between labels and an optional gap row after each
 * full row. The stream is returned open and rewound for the caller to read.
 */
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace POSApp.ViewModels.Settings.SharpPDFLabel
{
    /// <summary>
    /// Lays received items out on a sheet of labels: the first startAt - 1 labels are left
    /// blank, then each item fills as many labels as its quantity, until totalLabels labels are
    /// used. New pages follow as the sheet fills.
    /// </summary>
    public class ReceiveInventoryMultipleLabelCreator
    {
        private readonly Label label;

        public ReceiveInventoryMultipleLabelCreator(Label label)
        {
            this.label = label;
        }

        public Stream CreateMultipleLabelPDF(int totalLabels, int startAt, List<KeyValuePair<List<IElement>, long?>> items)
        {
            // Any page size other than A4 falls back to Letter.
            var pageSize = label.PageSize == Enums.PageSize.A4 ? PageSize.A4 : PageSize.Letter;
            var document = new Document(pageSize,
                Utilities.MillimetersToPoints((float)label._PageMarginLeft),
                Utilities.MillimetersToPoints((float)label._PageMarginRight),
                Utilities.MillimetersToPoints((float)label._PageMarginTop),
                Utilities.MillimetersToPoints((float)label._PageMarginBottom));
            var output = new MemoryStream();
            var writer = PdfWriter.GetInstance(document, output);
            // Without this, closing the document would also close the MemoryStream and the caller
            // could not read the result.
            writer.CloseStream = false;
            document.Open();

            // Label columns alternate with gap columns: label, gap, label, ...
            int columns = label.LabelsPerRow * 2 - 1;
            var widths = new float[columns];
            for (int i = 0; i < columns; i++)
            {
                widths[i] = Utilities.MillimetersToPoints((float)(i % 2 == 0 ? label._Width : label._HorizontalGapWidth));
            }
            var table = new PdfPTable(columns);
            float totalWidth = 0;
            foreach (var width in widths)
            {
                totalWidth += width;
            }
            // LockedWidth fixes the table at the sum of its columns instead of stretching it to
            // the page; e.g. three 63.5 mm labels with 2.5 mm gaps give 3×63.5 + 2×2.5 = 195.5 mm,
            // in points.
            table.TotalWidth = totalWidth;
            table.LockedWidth = true;
            table.SetWidths(widths);

            var labels = new List<List<IElement>>();
            // A startAt of 1 or less adds no blank slots; startAt 3 adds two null slots, which are
            // written as empty labels.
            for (int i = 1; i < startAt; i++)
            {
                labels.Add(null);
            }
            foreach (var item in items)
            {
                // The cap counts the blank slots too, so at most totalLabels filled labels are
                // added; e.g. startAt 3 and totalLabels 4 with items A×3 and B×5 give [blank,
                // blank, A, A, A, B]. A null quantity adds nothing.
                for (long n = 0; n < (item.Value ?? 0) && labels.Count < totalLabels + startAt - 1; n++)
                {
                    labels.Add(item.Key);
                }
            }

            int column = 0;
            foreach (var content in labels)
            {
                // A gap cell goes before every label except the first in a row, matching the
                // label, gap, label column pattern.
                if (column > 0)
                {
                    table.AddCell(EmptyCell(label._Height));
                }
                var cell = EmptyCell(label._Height);
                if (content != null)
                {
                    foreach (var element in content)
                    {
                        cell.AddElement(element);
                    }
                }
                table.AddCell(cell);
                column++;
                if (column == label.LabelsPerRow)
                {
                    column = 0;
                    // The gap row spans every column, so it takes a table row of its own, and
                    // column counting starts again at zero.
                    if (label._VerticalGapHeight > 0)
                    {
                        var gap = EmptyCell(label._VerticalGapHeight);
                        gap.Colspan = columns;
                        table.AddCell(gap);
                    }
                }
            }
            // The last row is completed with blank labels so the table can be written.
            while (column > 0 && column < label.LabelsPerRow)
            {
                // Each pass adds a gap cell and a label cell; e.g. with 3 per row and 7 labels,
                // the last row holds one label, and two passes add four cells to make the five
                // columns.
                table.AddCell(EmptyCell(label._Height));
                table.AddCell(EmptyCell(label._Height));
                column++;
            }

            document.Add(table);
            document.Close();
            output.Position = 0;
            return output;
        }

        private static PdfPCell EmptyCell(double heightMillimeters)
        {
            return new PdfPCell
            {
                Border = Rectangle.NO_BORDER,
                FixedHeight = Utilities.MillimetersToPoints((float)heightMillimeters)
            };
        }
    }
}

// Stand-in for PdfiumViewer's PdfDocument, a PDF opened through the native PDFium renderer.
using System;
using System.Drawing;

namespace PdfiumViewer
{
    /// <summary>
    /// PDFium is not part of this build, so Load always fails and no document is ever opened.
    /// </summary>
    public class PdfDocument : IDisposable
    {
        private PdfDocument()
        {
        }

        public int PageCount => 0;

        public static PdfDocument Load(string path)
        {
            throw new NotSupportedException("No PDF renderer (PDFium) is available in this build; " + path + " was not opened.");
        }

        public Image Render(int page, float dpiX, float dpiY, bool forPrinting)
        {
            throw new NotSupportedException("No PDF renderer (PDFium) is available in this build.");
        }

        public void Dispose()
        {
        }
    }
}

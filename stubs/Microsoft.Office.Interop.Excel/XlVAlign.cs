// Stand-in for Excel's XlVAlign: the vertical alignment of cells (values as Excel defines them).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlVAlign
    {
        xlVAlignCenter = -4108,
        xlVAlignTop = -4160,
    }
}

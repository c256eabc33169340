// Stand-in for Excel's XlHAlign: the horizontal alignment of cells (values as Excel defines them).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign
    {
        xlHAlignCenter = -4108,
        xlHAlignLeft = -4131,
    }
}

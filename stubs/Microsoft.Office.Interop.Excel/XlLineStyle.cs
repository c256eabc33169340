// Stand-in for Excel's XlLineStyle: the line style of borders (values as Excel defines them).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlLineStyle
    {
        xlContinuous = 1,
    }
}

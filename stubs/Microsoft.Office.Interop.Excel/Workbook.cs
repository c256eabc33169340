// Stand-in for Excel's Workbook: an open workbook.
namespace Microsoft.Office.Interop.Excel
{
    public interface Workbook : _Workbook
    {
    }
}

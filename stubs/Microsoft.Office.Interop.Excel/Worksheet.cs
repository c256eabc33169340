// Stand-in for Excel's Worksheet: one sheet of a workbook.
namespace Microsoft.Office.Interop.Excel
{
    public interface Worksheet : _Worksheet
    {
    }
}

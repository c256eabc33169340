// Stand-in for Excel's Sheets collection: the sheets of a workbook, by 1-based index or name.
namespace Microsoft.Office.Interop.Excel
{
    public interface Sheets
    {
        dynamic this[object Index] { get; }
    }
}

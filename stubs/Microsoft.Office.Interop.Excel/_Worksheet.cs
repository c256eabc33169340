// Stand-in for Excel's _Worksheet, the members of one sheet.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Range[Cell1, Cell2] and get_Range(Cell1, Cell2) are the range between two cells; Cells[row,
    /// column] is one cell.
    /// </summary>
    public interface _Worksheet
    {
        Range Cells { get; }

        Range Range { get; }

        Range get_Range(object Cell1, object Cell2 = null);

        Range Columns { get; }

        string Name { get; set; }
    }
}

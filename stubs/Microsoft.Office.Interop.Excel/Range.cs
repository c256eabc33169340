// Stand-in for Excel's Range: a cell or block of cells, indexed [row, column] like Excel's Item.
namespace Microsoft.Office.Interop.Excel
{
    public interface Range
    {
        dynamic this[object RowIndex, object ColumnIndex = null] { get; set; }

        Range Cells { get; }

        Range Columns { get; }

        Range EntireColumn { get; }

        Range EntireRow { get; }

        // Font, Interior and Borders are the program's own embedded interop types.
        dynamic Font { get; }

        dynamic Interior { get; }

        dynamic Borders { get; }

        object HorizontalAlignment { get; set; }

        object VerticalAlignment { get; set; }

        object ColumnWidth { get; set; }

        object WrapText { get; set; }

        object AutoFit();

        void Merge(object Across = null);
    }
}

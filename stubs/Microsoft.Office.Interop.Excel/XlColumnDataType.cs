// Stand-in for Excel's XlColumnDataType: the format OpenText gives a column (values as Excel defines them).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlColumnDataType
    {
        xlTextFormat = 2,
    }
}

// Stand-in for Excel's XlSaveAsAccessMode: the access mode for SaveAs (values as Excel defines them).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
    }
}

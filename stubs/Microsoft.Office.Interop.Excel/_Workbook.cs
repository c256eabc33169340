// Stand-in for Excel's _Workbook: the members of an open workbook.
namespace Microsoft.Office.Interop.Excel
{
    public interface _Workbook
    {
        dynamic ActiveSheet { get; }

        Sheets Worksheets { get; }

        /// <summary>
        /// Omitted object arguments are null here; Excel's interop passes Type.Missing.
        /// </summary>
        void SaveAs(object Filename = null, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange,
            object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null,
            object Local = null);
    }
}

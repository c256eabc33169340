// Stand-in for Excel's Workbooks collection: opens, creates and imports workbooks.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Omitted object arguments arrive as null in this stub, whereas Excel's interop passes
    /// Type.Missing for them.
    /// </summary>
    public interface Workbooks
    {
        Workbook Add(object Template = null);

        Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null, object Password = null,
            object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object Origin = null, object Delimiter = null,
            object Editable = null, object Notify = null, object Converter = null, object AddToMru = null, object Local = null,
            object CorruptLoad = null);

        void OpenText(string Filename, object Origin = null, object StartRow = null, object DataType = null,
            XlTextQualifier TextQualifier = XlTextQualifier.xlTextQualifierNone, object ConsecutiveDelimiter = null, object Tab = null,
            object Semicolon = null, object Comma = null, object Space = null, object Other = null, object OtherChar = null,
            object FieldInfo = null, object TextVisualLayout = null, object DecimalSeparator = null, object ThousandsSeparator = null,
            object TrailingMinusNumbers = null, object Local = null);
    }
}

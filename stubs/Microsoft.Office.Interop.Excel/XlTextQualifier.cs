// Stand-in for Excel's XlTextQualifier: the quote character OpenText recognises (values as Excel defines them).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlTextQualifier
    {
        xlTextQualifierNone = -4142,
    }
}

// Stand-in for Excel's XlTextParsingType: how OpenText splits a text file into columns (values as Excel defines them).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlTextParsingType
    {
        xlDelimited = 1,
    }
}

// Stand-in for Excel's Application (Microsoft.Office.Interop.Excel), the Excel program reached through COM.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Excel is not part of this build, so it can never be started: the constructor throws a
    /// COMException (class not registered).
    /// </summary>
    public class Application
    {
        private const int ClassNotRegistered = unchecked((int)0x80040154);

        public Application()
        {
            throw new COMException("Microsoft Excel is not available in this build; it cannot be started.", ClassNotRegistered);
        }

        public Workbooks Workbooks { get; }

        public Sheets Worksheets { get; }

        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        public void Quit()
        {
        }
    }
}

/*
 * Sends a fixed raw byte sequence through the Windows spooler API to each receipt printer marked
 * to open its cash drawer. OpenDrawer filters the connections and calls SendBytes once per
 * printer. SendBytes opens the printer, starts a RAW document and page, writes the bytes, ends the
 * page and the document, and closes the handle in a finally block. A failure shows only in
 * SendBytes's return value, which OpenDrawer ignores, so one unreachable printer does not stop the
 * others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using POSApp.Printing;

namespace POSApp.Events
{
    /// <summary>
    /// Opens the cash drawers wired to receipt printers by sending them the ESC/POS drawer kick.
    /// </summary>
    public static class OpenCashDrawer
    {
        private static readonly byte[] DrawerKick = { 27, 112, 0, 25, 250 };

        /// <summary>
        /// Kicks the drawer of every connection marked OpenCashDrawer; a printer that cannot be
        /// reached is skipped.
        /// </summary>
        public static void OpenDrawer(IEnumerable<PrinterConnection> connections)
        {
            if (connections == null)
                return;
            // Connections with no printer name are skipped, since the spooler opens printers by
            // name.
            foreach (var connection in connections.Where(c => c.OpenCashDrawer == true && !string.IsNullOrEmpty(c.PrinterName)))
            {
                SendBytes(connection.PrinterName, DrawerKick);
            }
        }

        /// <summary>
        /// Passed at level 1, so the fields follow the spooler's DOC_INFO_1 layout, and sequential
        /// layout with Unicode strings is needed for marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class DocInfo
        {
            public string DocName;
            public string OutputFile;
            public string DataType;
        }

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool OpenPrinter(string printerName, out IntPtr printer, IntPtr defaults);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr printer);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool StartDocPrinter(IntPtr printer, int level, [In] DocInfo docInfo);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool WritePrinter(IntPtr printer, byte[] bytes, int count, out int written);

        private static bool SendBytes(string printerName, byte[] bytes)
        {
            IntPtr printer;
            if (!OpenPrinter(printerName, out printer, IntPtr.Zero))
                return false;
            try
            {
                // The RAW data type has the spooler send the bytes to the printer without driver
                // rendering; a null OutputFile sends them to the printer itself.
                if (!StartDocPrinter(printer, 1, new DocInfo { DocName = "Cash drawer", DataType = "RAW" }))
                    return false;
                int written = 0;
                if (StartPagePrinter(printer))
                {
                    WritePrinter(printer, bytes, bytes.Length, out written);
                    EndPagePrinter(printer);
                }
                EndDocPrinter(printer);
                // True only when every byte was written; if StartPagePrinter fails, written stays
                // 0 and the result is false, and every return still runs the finally that closes
                // the handle.
                return written == bytes.Length;
            }
            finally
            {
                ClosePrinter(printer);
            }
        }
    }
}

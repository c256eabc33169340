namespace POSApp.Printing
{
    public class Printer
    {
        public string PrinterName { get; set; }
        /// <summary>
        /// 1 for an active printer.
        /// </summary>
        public int Active { get; set; }
    }
}

/*
 * Name and connection ids of one printer in a list of printers.
 */
namespace POSApp.Printing
{
    public class ListOfPrinters
    {
        public string PrinterName { get; set; }
        public int PrinterConnId_Id { get; set; }
        public string PrinterConID { get; set; }
    }
}

namespace POSApp.Printing
{
    /// <summary>
    /// A printer connection of a print group; Printerconnection_Id is the id the service sends,
    /// PrinterConnection1Id the one kept in the group's list.
    /// </summary>
    public class PrinterConnection
    {
        public int Printerconnection_Id { get; set; }
        public int PrinterConnection1Id { get; set; }
        public string PrinterConnection1 { get; set; }
        public string PrinterName { get; set; }
        public bool? AutoPrint { get; set; }
        public string OrientationOverride { get; set; }
        public string PrintersBins { get; set; }
        public int? HostId { get; set; }
        public string Host { get; set; }
        public bool? OpenCashDrawer { get; set; }
        public string PrintGroup { get; set; }
    }
}

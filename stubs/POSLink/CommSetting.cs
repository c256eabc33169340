// Stand-in for PAX POSLink's CommSetting: how to reach the terminal (type, address, port, timeout).
namespace POSLink
{
    public class CommSetting
    {
        public string CommType { get; set; }

        public string DestIP { get; set; }

        public string DestPort { get; set; }

        public string SerialPort { get; set; }

        public string TimeOut { get; set; }
    }
}

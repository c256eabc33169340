// Stand-in for PAX POSLink's LogManagement: whether and where POSLink writes its log.
namespace POSLink
{
    public class LogManagement
    {
        public bool LogSwitchMode { get; set; }

        public string LogFileName { get; set; }

        public string LogFilePath { get; set; }
    }
}

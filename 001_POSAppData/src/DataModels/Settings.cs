using POSApp.Models;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Response envelope holding the Record payload together with a Status code and a Message.
    /// </summary>
    public class RootObject
    {
        public Record Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
    /// <summary>
    /// One named setting, with its value held as text.
    /// </summary>
    public class Setting
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}

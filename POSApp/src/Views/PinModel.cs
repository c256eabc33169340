/*
 * Defines response shapes that pair a status and message with a record holding a Valid flag and a
 * user. The three pairs differ only in their record type. The last pair carries a
 * POSApp.Data.DataModels.User instead of a CourseUser.
 */
using POSApp.Data.DataModels.Settings;

namespace POSApp.Views
{
    public class PinModel
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public Record record { get; set; }
    }
    public class Record
    {
        /// <summary>
        /// Valid is a public field rather than a property, so WPF data binding, which works on
        /// properties, cannot bind to it.
        /// </summary>
        public bool Valid;
        public CourseUser AdminUser { get; set; }
    }

    public class UniquePinModel
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public UniqueRecord record { get; set; }
    }
    public class UniqueRecord
    {
        public bool Valid;
        public CourseUser AdminUser { get; set; }
    }

    public class UniquePinModel2
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public UniqueRecord2 record { get; set; }
    }
    public class UniqueRecord2
    {
        public bool Valid;
        public POSApp.Data.DataModels.User User { get; set; }
    }
}

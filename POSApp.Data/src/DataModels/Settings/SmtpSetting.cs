/*
 * Holds a course's SMTP mail settings and the update response that returns them. ID is nullable
 * and the port is a string, so the port must be parsed before use.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class SmtpSetting
    {
        public int? ID { get; set; }
        public string AdminEmail { get; set; }
        public int CourseID { get; set; }
        public bool EnableSsl { get; set; }
        public bool EnableTls { get; set; }
        public string FromEmail { get; set; }
        public string ReplyEmail { get; set; }
        public string SMTPHost { get; set; }
        public string SMTPPassword { get; set; }
        public string SMTPPort { get; set; }
        public string EmailId { get; set; }
    }

    public class SmtpSettingUpdateResponse : BaseResponseBody
    {
        public SmtpSetting Record { get; set; }
    }
}

/*
 * Printer settings reply that declares its own Status and Message instead of inheriting
 * BaseResponseBody.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class SubDepartmentPrinterSettingResponse
    {
        public SubDepartmentPrinterSetting Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
}

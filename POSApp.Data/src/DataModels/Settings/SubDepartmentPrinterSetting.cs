namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// The receipt printer and the kitchen display printer a sub-department's orders go to.
    /// </summary>
    public class SubDepartmentPrinterSetting
    {
        public long? CourseMenuId { get; set; }

        public string Printer { get; set; }

        public string KdsPrinter { get; set; }
    }
}

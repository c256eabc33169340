namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The category an item is reported under (see ApplicationData.GetObjectCategoryName).
    /// </summary>
    public class ObjectCategory
    {
        public string category_report_code { get; set; }
    }
}

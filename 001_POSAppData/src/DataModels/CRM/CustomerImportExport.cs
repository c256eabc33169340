namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// Answer of a bulk import; the nested types mirror the JSON shapes of its record.
    /// </summary>
    public class CustomerImportExport : BaseResponseBody
    {
        public class CustomerImport
        {
        }
    }
}

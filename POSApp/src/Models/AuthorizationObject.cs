namespace POSApp.Models
{
    /// <summary>
    /// Envelope of the accounting system's authorization status; Record is null while the
    /// authorization is not completed.
    /// </summary>
    public class AuthorizationObject
    {
        public QBOImportDetailsResponse Record { get; set; }
        public string Message { get; set; }
    }
}

/*
 * Defines two generic internal reply shapes with an untyped Record.
 */
namespace POSApp.Models
{
    class Response
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public object Record { get; set; }
    }
    /// <summary>
    /// Record here is a public field, while Response exposes it as a property.
    /// </summary>
    class StandardPOSAPIResponse
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public object Record;

    }
}

/*
 * One error entry of an error reply: the key and its message.
 */
namespace POSApp.Models
{
    public class ErrorDetails
    {
        public string key { get; set; }
        public string message { get; set; }
    }
}

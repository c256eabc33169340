/*
 * Tip reply of a CardConnect call, with the tip kept as a string.
 */
namespace POSApp.Models
{
    public class CCReadTipResponse
    {
        public string tip { get; set; }
    }
}

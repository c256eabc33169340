/*
 * Icon record holding an id, a name and string data; the debugger shows each instance as Id:Name.
 */
namespace POSApp.Models
{
    [System.Diagnostics.DebuggerDisplay("{Id}:{Name}")]
    public class SvgIcon
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Data { get; set; }
    }

}

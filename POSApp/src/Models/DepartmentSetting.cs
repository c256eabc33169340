/*
 * Department tag with a checked flag. The debugger shows it as Tag:IsChecked.
 */
namespace POSApp.Models
{
    [System.Diagnostics.DebuggerDisplay("{Tag}:{IsChecked}")]
    public class DepartmentSetting
    {
        public int? Id { get; set; }
        public string Tag { get; set; }
        public bool IsChecked { get; set; }
    }
}

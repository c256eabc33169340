/*
 * Sub-department tag mapped to a printer name. The debugger shows it as Tag:Printer.
 */
using System.Diagnostics;

namespace POSApp.Models
{
    [DebuggerDisplay("{Tag}:{Printer}")]
    public class SubDepartmentSetting
    {
        public int? Id { get; set; }
        public string Tag { get; set; }
        public string Printer { get; set; }
    }
}

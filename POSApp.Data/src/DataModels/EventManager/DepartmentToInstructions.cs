using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// The instructions of one department, grouped for the function sheet.
    /// </summary>
    public class DepartmentToInstructions
    {
        public string Department { get; set; }
        public List<Instruction> Instructions { get; set; }
    }
}

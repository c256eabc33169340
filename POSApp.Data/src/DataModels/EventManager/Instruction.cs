/*
 * A single instruction name, as DepartmentToInstructions lists them.
 */
namespace POSApp.Data.DataModels.EventManager
{
    public class Instruction
    {
        public string Name { get; set; }
    }
}

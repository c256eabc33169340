/*
 * One drawer action entry naming the employee and terminal both by ID and by display text, with
 * nullable created and updated times.
 */
using System;


namespace POSApp.Data.DataModels.Report
{
    public class DrawerActionList
    {
        public int Id { get; set; }
        public long? ClubId { get; set; }
        public long? EmployeeId { get; set; }
        public long? TerminalId { get; set; }
        public string EmployeeName { get; set; }
        public string Terminal { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }

    }
}

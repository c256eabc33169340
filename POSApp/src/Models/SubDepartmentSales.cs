namespace POSApp.Models
{
    /// <summary>
    /// Class for dashboard Sales by SubDepartment
    /// </summary>
    public class SubDepartmentSales
    {
        public string SubDepartment { get; set; }

        /// <summary>
        /// Nullable, so a missing total stays apart from a real zero.
        /// </summary>
        public decimal? TotalSales { get; set; }
    }
}

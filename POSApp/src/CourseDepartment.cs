namespace POSApp
{
    /// <summary>
    /// A department of the course's staff, as the lock screen filters users by it.
    /// </summary>
    public class CourseDepartment
    {
        public int? DepartmentId { get; set; }
        public string Description { get; set; }
    }
}

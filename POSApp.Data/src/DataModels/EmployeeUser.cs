namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The signed-in staff user printed on deposit receipts.
    /// </summary>
    public class EmployeeUser : User
    {
    }
}

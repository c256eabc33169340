/*
 * Holds a first name, a last name and an email as plain settable strings.
 */
namespace POSApp.ViewModels.CRM
{
    public class ModelTemp
    {
        public string FirstName { get; set; }
        public string Lastname { get; set; }
        public string Email { get; set; }
    }
}

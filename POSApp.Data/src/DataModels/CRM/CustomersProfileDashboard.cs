/*
 * Customer dashboard figures, with ProjectedRounds held as text rather than a number.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CustomersProfileDashboard
    {
        public string ProjectedRounds { get; set; }
    }
}

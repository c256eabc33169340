/*
 * Groups a course's gateway accounts under an int CourseId.
 */
using System.Collections.Generic;
namespace POSApp.Data.DataModels.Settings
{
    public class AuthorizeNetAccountsInfo
    {
        public int CourseId { get; set; }
        public List<AuthorizeNetAccount> AuthorizeNetAccounts { get; set; }
    }
}

/*
 * Authorize.Net credentials for one course: API login id, transaction key, production flag and
 * account type; Id is nullable, CourseId is not.
 */
namespace POSApp.Data.DataModels
{
  public  class AuthorizeNetAccount
    {
        public int CourseId { get; set; }
        public int? Id { get; set; }
        public string APILoginID { get; set; }
        public string APITransactionKey { get; set; }
        public bool? IsProduction { get; set; }
        public string AccountType { get; set; }
    }
}

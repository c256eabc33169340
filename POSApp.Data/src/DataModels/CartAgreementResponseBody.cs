/*
 * Response shapes for cart agreement signatures: a paged list nested in DetailedRecords, a single
 * signature, and a report list that takes its paging fields from a shared base. A waiver check
 * returns only a boolean.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
  public  class CartAgreementResponseBody : BaseResponseBody
    {
        /// <summary>
        /// The signatures are not a direct list here; they sit in
        /// DetailedRecords.MembershipInvoices.
        /// </summary>
        public DetailedRecords Record { get; set; }
        public int TotalRecords { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }

    public class CartAgreementDetailResponseBody : BaseResponseBody
    {
        public CartAgreementSignature Record { get; set; }
        public int TotalRecords { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }

    /// <summary>
    /// Paging fields come from BaseResponseBodyWithPagingSupport instead of being declared as in
    /// the two classes above.
    /// </summary>
    public class CartAgreementReportDetailsResponseBody : BaseResponseBodyWithPagingSupport
    {
        public List<CartAgreementSignature> Record { get; set; }
    }

    public class DetailedRecords
    {
        public List<CartAgreementSignature> MembershipInvoices { get; set; }
    }

    public class CheckWaiverResponseBody  : BaseResponseBody
    {
        /// <summary>
        /// Result of the waiver check as true or false.
        /// </summary>
        public bool Record { get; set; }
    }
    
}

/*
 * One signed cart agreement, with the signer's name, cart number, tee date and start time.
 * CartAgreementSignatureResponce wraps a single such record in a BaseResponseBody.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class CartAgreementSignature
    {
        public long Id { get; set; }
        /// <summary>
        /// Club, course, customer and reservation links are all nullable, so a signature may lack
        /// any of them.
        /// </summary>
        public long? ClubId { get; set; }
        public long? CourseId { get; set; }
        public long? CustomerId { get; set; }
        public long? ReservationId { get; set; }
        public long? ReservationParticipantId { get; set; }
        public string CartAgreement { get; set; }
        public string signature { get; set; }
        public string SignatureType { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CartNumber { get; set; }
        public DateTime TeeDate { get; set; }
        public DateTime StartTime { get; set; }
    }

    public class CartAgreementSignatureResponce: BaseResponseBody
    {
        public CartAgreementSignature Record { get; set; }
    }

}

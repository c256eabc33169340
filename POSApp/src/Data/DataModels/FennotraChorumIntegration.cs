/*
 * Plain data shapes for one club's integration settings: the settings record itself, a wrapper
 * that holds it in a public field, and a response that carries the wrapper with an integer status
 * and a message.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class FennotraChorumIntegration
    {
        public long Id { get; set; }                 // id
        public long ClubId { get; set; }             // clubId
        public string ServiceUrl { get; set; }       // serviceUrl
        public string PartnerCode { get; set; }      // partnerCode
        public string HotelCode { get; set; }        // hotelCode
        public string PartnerToken { get; set; }     // partnerToken
        /// <summary>
        /// Not nullable, so it reads 0 when no value is given, unlike ChartOfAccountID below.
        /// </summary>
        public long CustomPaymentType { get; set; }  // customPaymentType
        public DateTime? CreatedAt { get; set; }     // createdAt
        public DateTime? UpdatedAt { get; set; }     // updatedAt
        public string DepartmentCode { get; set; }   // departmentCode
        public long? ChartOfAccountID { get; set; }  // chartOfAccountID
        public string MemberChargeCode { get; set; } // memberChargeCode
    }

    public class FennotraChorumRecord
    {
        /// <summary>
        /// A public field rather than a property; the empty constructor leaves it null until
        /// something assigns it.
        /// </summary>
        public FennotraChorumIntegration fennotraChorumIntegration;

        public FennotraChorumRecord()
        {
        }
    }

    public class FennotraChorumResponse
    {
        public FennotraChorumRecord Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
}

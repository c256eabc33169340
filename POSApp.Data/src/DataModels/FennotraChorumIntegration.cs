/*
 * Integration settings for a club (service URL, partner, hotel, department and member charge
 * codes, and a token) and a response that nests them under a record.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class FennotraChorumIntegration
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public string ServiceUrl { get; set; }
        public string PartnerCode { get; set; }
        public string HotelCode { get; set; }
        public string PartnerToken { get; set; }
        public string DepartmentCode { get; set; }
        public string MemberChargeCode { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }

    public class FennotraChorumRecord
    {
        /// <summary>
        /// Public field in camel case. Json.NET matches member names case-insensitively when
        /// reading, so a PascalCase key also fills it.
        /// </summary>
        public FennotraChorumIntegration fennotraChorumIntegration;
    }

    public class FennotraChorumResponse
    {
        public FennotraChorumRecord Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
}

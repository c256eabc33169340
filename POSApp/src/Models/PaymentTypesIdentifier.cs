/*
 * Holds payment type sections and their wrappers. Each section pairs text and numeric identifiers
 * with optional terminal, location and custom payment type ids. Either a list or a single section
 * is delivered under Record, next to a status and message.
 */
using System.Collections.Generic;

namespace POSApp.Models
{
    public class PaymentTypesSectionlist
    {
        public int Id { get; set; }
        public int ClubId { get; set; }
        public string Identifier { get; set; }
        public string NumericIdentifier { get; set; }
        public string Title { get; set; }
        public int? DisplayOrder { get; set; }
        public int? TerminalLocationId { get; set; }
        public int? TerminalId { get; set; }
		public string Data { get; set; }
        /// <summary>
        /// Declared as long? here, while Identifiers.CustomPaymentTypeId is int?.
        /// </summary>
        public long? CustomPaymentTypeId { get; set; }
	}

    public class ClubPaymentTypesSectionList
    {
        public List<PaymentTypesSectionlist> PaymentTypeSectionlist { get; set; }
    }
    public class ClubPaymentTypesSection
    {
        public PaymentTypesSectionlist PaymentTypeSectionObject { get; set; }
    }

    public class ClubPaymentTypesSectionResponse
    {
        public ClubPaymentTypesSectionList Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class ClubPaymentTypesSectionObj
    {
        public ClubPaymentTypesSection Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

}

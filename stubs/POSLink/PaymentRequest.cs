// Stand-in for PAX POSLink's PaymentRequest: the fields of one payment sent to the terminal.
using System;
using System.Collections.Generic;

namespace POSLink
{
    public class PaymentRequest
    {
        // This stand-in's own numbering of the names it is given; unknown names parse to -1.
        private static readonly List<string> TenderTypeNames = new List<string> { "ALL", "CREDIT", "DEBIT", "CHECK", "GIFT", "LOYALTY", "CASH" };
        private static readonly List<string> TransTypeNames = new List<string> { "MENU", "SALE", "RETURN", "AUTH", "POSTAUTH", "FORCEAUTH", "ADJUST", "VOID", "VOID SALE", "VOID RETURN", "VERIFY" };

        public int TenderType { get; set; }

        public int TransType { get; set; }

        /// <summary>In cents, as a whole-number string.</summary>
        public string Amount { get; set; }

        public string ECRRefNum { get; set; }

        public string OrigRefNum { get; set; }

        public string AuthCode { get; set; }

        public string ExtData { get; set; }

        public int ParseTenderType(string tenderType)
        {
            return Parse(TenderTypeNames, tenderType);
        }

        public int ParseTransType(string transType)
        {
            return Parse(TransTypeNames, transType);
        }

        private static int Parse(List<string> names, string name)
        {
            return name == null ? -1 : names.FindIndex(n => string.Equals(n, name.Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }
}

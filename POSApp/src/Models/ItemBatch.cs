/*
 * Plain data classes nested three deep: the root pairs a status and a message with a record whose
 * Batch list holds ItemBatch entries, each combining debit and credit account numbers and names
 * with amounts, a date range, a class, a memo and an order id.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Models
{
    public class ItemRecord
    {
        /// <summary>
        /// Batch has no initializer, so it stays null until assigned, and code that iterates it
        /// must check first.
        /// </summary>
        public List<ItemBatch> Batch { get; set; }
    }

    public class ItemBatch
    {
        public long ClubId { get; set; }
        public DateTime Startdate { get; set; }
        public DateTime EndDate { get; set; }
        public double Amount { get; set; }
        public double CostPrice { get; set; }
        public DateTime TransactionDate { get; set; }
        public string DebitAccountNumber { get; set; }
        public string DebitAccountName { get; set; }
        public string CreditAccountNumber { get; set; }
        public string CreditAccountName { get; set; }
        public string Class { get; set; }
        public string VendorQBId { get; set; }
        public string Memo { get; set; }
        public bool UseItemCost { get; set; }
        public long LastSyncOrderId { get; set; }
    }

    public class ItemRootObject
    {
        public ItemRecord Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

}

/*
 * The record part of a batch reply: the list of journal postings.
 */
using System.Collections.Generic;

namespace POSApp.Models
{
    public class BatchRecord
    {
        public List<Batch> Batch { get; set; }
    }
}

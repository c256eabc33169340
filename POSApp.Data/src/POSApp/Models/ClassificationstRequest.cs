using System.Collections.Generic;

namespace POSApp.Models
{
    /// <summary>
    /// The QuickBooks classes of one club, imported in a single request.
    /// </summary>
    public class ClassificationstRequest
    {
        public long ClubID { get; set; }
        public List<Classifications> Classifications { get; set; }
    }
}

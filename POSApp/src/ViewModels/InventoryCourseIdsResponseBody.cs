/*
 * Shapes a response that holds a status code, a message, and a record containing a list of course
 * ids.
 */
using System.Collections.Generic;

namespace POSApp.ViewModels
{
    public class InventoryCourseIdsResponseBody
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public InventoryCourseIdsRecord Record { get; set; }
    }

    public class InventoryCourseIdsRecord
    {
        public List<long> CourseIds { get; set; }
    }
}

/*
 * Holds a list of DrawerActionList rows and extends BaseResponseBodyWithPagingSupport.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class DrawerActionResponseBody : BaseResponseBodyWithPagingSupport
    {
        public List<DrawerActionList> Record { get; set; }
    }
}

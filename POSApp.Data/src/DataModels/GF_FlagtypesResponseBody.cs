/*
 * Server reply whose Record is the list of flag types.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class GF_FlagtypesResponseBody : BaseResponseBody
    {
        public List<GF_Flagtypes> Record { get; set; }
    }
}

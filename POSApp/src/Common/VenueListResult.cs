using POSApp.Data.DataModels;
using System.Collections.Generic;

namespace POSApp.Common
{
    /// <summary>
    /// The tee locations of the venue the register serves.
    /// </summary>
    public static class VenueListResult
    {
        public static List<TeeLocation> TeeLocation { get; set; } = new List<TeeLocation>();
    }
}

using System;

namespace POSApp.Models
{
    /// <summary>
    /// Request body of values sent in order, serialized as Item1, ...
    /// </summary>
    public class ClubIntegratedApplication<T1> : Tuple<T1>
    {
        public ClubIntegratedApplication(T1 item1) : base(item1) { }
    }
}

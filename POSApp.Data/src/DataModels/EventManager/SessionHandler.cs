using System;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// Request body of one value, serialized as Item1.
    /// </summary>
    public class SessionHandler<T1> : Tuple<T1>
    {
        public SessionHandler(T1 item1) : base(item1) { }
    }
}

using System;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// Request body of values sent in order, serialized as Item1, Item2, ...
    /// </summary>
    public class dm<T1, T2, T3> : Tuple<T1, T2, T3>
    {
        public dm(T1 item1, T2 item2, T3 item3) : base(item1, item2, item3) { }
    }
}

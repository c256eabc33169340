using System;

namespace POSApp.Models
{
    /// <summary>
    /// Request body of values sent in order, serialized as Item1, Item2, ...
    /// </summary>
    public class gc<T1, T2, T3, T4> : Tuple<T1, T2, T3, T4>
    {
        public gc(T1 item1, T2 item2, T3 item3, T4 item4) : base(item1, item2, item3, item4) { }
    }
}

using System;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Request body of values sent in order, serialized as Item1, Item2, ...
    /// </summary>
    public class ApiRequest<T1, T2, T3, T4, T5> : Tuple<T1, T2, T3, T4, T5>
    {
        public ApiRequest(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5) : base(item1, item2, item3, item4, item5) { }
    }
}

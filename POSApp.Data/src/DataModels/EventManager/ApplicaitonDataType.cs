using System;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// Request body of ids sent in order, serialized as Item1, Item2, ...
    /// </summary>
    public class ApplicaitonDataType<T1, T2, T3> : Tuple<T1, T2, T3>
    {
        public ApplicaitonDataType(T1 item1, T2 item2, T3 item3) : base(item1, item2, item3) { }
    }

    public class ApplicaitonDataType<T1, T2, T3, T4, T5> : Tuple<T1, T2, T3, T4, T5>
    {
        public ApplicaitonDataType(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5) : base(item1, item2, item3, item4, item5) { }
    }
}

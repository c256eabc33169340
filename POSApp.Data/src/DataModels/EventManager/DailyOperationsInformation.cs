using System;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// Request body of values sent in order, serialized as Item1, Item2, ...
    /// </summary>
    public class DailyOperationsInformation<T1> : Tuple<T1>
    {
        public DailyOperationsInformation(T1 item1) : base(item1) { }
    }

    public class DailyOperationsInformation<T1, T2, T3, T4, T5, T6, T7> : Tuple<T1, T2, T3, T4, T5, T6, T7>
    {
        public DailyOperationsInformation(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6, T7 item7) : base(item1, item2, item3, item4, item5, item6, item7) { }
    }
}

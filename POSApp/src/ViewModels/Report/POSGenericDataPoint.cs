namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// A single value handed to a report request.
    /// </summary>
    public class POSGenericDataPoint<T>
    {
        public T Value { get; set; }

        public POSGenericDataPoint(T value)
        {
            Value = value;
        }
    }
}

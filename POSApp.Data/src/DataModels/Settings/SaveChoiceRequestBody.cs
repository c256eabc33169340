namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A request body that carries one chosen value, such as the club whose choices are asked
    /// for.
    /// </summary>
    public class SaveChoiceRequestBody<T>
    {
        public SaveChoiceRequestBody(T value)
        {
            Value = value;
        }

        public T Value { get; set; }
    }
}

namespace POSApp.Views
{
    /// <summary>
    /// An ID and a display name, e.g. a course offered in a combo box.
    /// </summary>
    public class IdNamePair<T1, T2>
    {
        public IdNamePair(T1 id, T2 name)
        {
            ID = id;
            Name = name;
        }

        public T1 ID { get; set; }
        public T2 Name { get; set; }
    }
}

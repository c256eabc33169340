namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A settings row that can undo an edit: Backup keeps a copy of the row, Reset puts back every
    /// property value saved by the last Backup call. The read-only mode of the row is announced, so
    /// the screen switches between showing and editing it.
    /// </summary>
    public abstract class ResettableRow : Bindable
    {
        private object _backup;
        public void Backup()
        {
            _backup = MemberwiseClone();
        }
        public void Reset()
        {
            if (_backup == null)
            {
                return;
            }
            foreach (var property in GetType().GetProperties())
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(this, property.GetValue(_backup));
                }
            }
        }
    }
}

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A settings row that can undo an edit: Backup keeps a copy of the row, Reset puts back every
    /// property value saved by the last Backup call.
    /// </summary>
    public abstract class ResettableRow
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

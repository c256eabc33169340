using POSApp.Models;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Response envelope holding the Record payload together with a Status code and a Message.
    /// </summary>
    public class RootObject
    {
        public Record Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
    /// <summary>
    /// One named setting, with its value held as text.
    /// </summary>
    public class Setting : Bindable
    {
        public string Name { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// The terminal settings' own fields: the variable a setting sets, its choices (1 marks
        /// an active choice or setting) and the module it belongs to.
        /// </summary>
        public string VariableName { get; set; }
        public int Active { get; set; }
        public int? SortOrder { get; set; }
        public SettingValue[] SettingValues { get; set; }
        public SettingModule Module { get; set; }
        public SettingModule ModuleGroup { get; set; }
    }

    public class SettingValue
    {
        public string SettingValueName { get; set; }
        public int Active { get; set; }
    }

    public class SettingModule
    {
        public string Name { get; set; }
        public int Active { get; set; }
    }
}

using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// Which week days a weekly repetition may use: a day is enabled when every rate rule allows it,
    /// so every day is enabled until rate rules are loaded. Each change is announced, because the
    /// rules arrive after the repeat window shows its day boxes.
    /// </summary>
    public class RepetWeeklyCheckBoxStatus : Bindable
    {
        [DefaultValue(true)] public bool IsMondayEnable { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [DefaultValue(true)] public bool IsTuesdayEnable { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [DefaultValue(true)] public bool IsWednesdayEnable { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [DefaultValue(true)] public bool IsThursdayEnable { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [DefaultValue(true)] public bool IsFridayEnable { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [DefaultValue(true)] public bool IsSaturdayEnable { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [DefaultValue(true)] public bool IsSundayEnable { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
    }
}

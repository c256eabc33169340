/*
 * Pairs the class rule settings list with the ClassRateSchedule rows; nothing here links one list
 * to the other.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class ClassRuleSettingsRecord
    {
        public List<ClassRuleInfo> Settings { get; set; }
        public List<ClassRateSchedule> ClassScheduleRatemapList { get; set; }
    }
}

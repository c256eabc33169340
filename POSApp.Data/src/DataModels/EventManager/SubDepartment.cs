/*
 * A sub-department with its categories and the name of the department above it. It also carries
 * its chart-of-accounts mapping and the lists that mapping is chosen from.
 */
using POSApp.Data.DataModels.Settings;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class SubDepartment
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public List<Category> Categories { get; set; }
        public long? ChartOfAccountId { get; set; }
        public long? ChartOfAccountClassificationId { get; set; }
        public bool? IsQuickBookSync { get; set; }
        /// <summary>
        /// ObservableCollection raises change notices when items are added or removed, so lists
        /// bound to these two stay current.
        /// </summary>
        public ObservableCollection<ChartOfAccounts> AccountNames { get; set; }
        public ObservableCollection<ChartOfAccountClassifications> ClassNames { get; set; }
        public ChartOfAccounts SelectedAccount { get; set; }
        public ChartOfAccountClassifications SelectedAccountClassification { get; set; }
        /// <summary>
        /// Nullable link to a course menu; it stays null when none is set.
        /// </summary>
        public long? CourseMenuID { get; set; }
        public string Department { get; set; }
    }
}

/*
 * Selectable key-value option for the tee sheet; Value and IsSelected notify bindings, while Key
 * does not.
 */
namespace POSApp.Data.DataModels
{
    public class TeesheetResourceTypes : Bindable
    {
        private  string value;
        private bool isSelected;

        public string Key { get; set; }

        public bool IsSelected
        {
            get {  return isSelected; } set { isSelected = value; RaisePropertyChanged("IsSelected"); }
        }

        /// <summary>
        /// The field is also named value, so this.value keeps it apart from the setter's value.
        /// </summary>
        public string Value { get { return value; } set { this.value = value;  RaisePropertyChanged("Value"); } }
    }
}

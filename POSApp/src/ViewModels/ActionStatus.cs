/*
 * Bindable item pairing an integer Id with an Action string; both properties read and write
 * through the base class's GetPropertyValue and SetPropertyValue helpers instead of backing
 * fields.
 */
using System.ComponentModel;

namespace POSApp.ViewModels
{
    public class ActionStatus : Bindable
    {
        public int Id
        {
            get
            {
                return GetPropertyValue<int>();
            }
            set
            {
                SetPropertyValue<int>(value);
            }
        }

        public string Action
        {
            get
            {
                return GetPropertyValue<string>();
            }
            set
            {
                SetPropertyValue<string>(value);
            }
        }
    }
}

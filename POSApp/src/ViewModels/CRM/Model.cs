/*
 * Holds a name and a collection of ModelTemp items as plain get-and-set properties over private
 * fields, with no validation and no change notification raised when either value is replaced.
 */
using System.Collections.ObjectModel;


namespace POSApp.ViewModels.CRM
{
    public class Model
    {
        private string name;
        private ObservableCollection<ModelTemp> tempColl;
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public ObservableCollection<ModelTemp> TempColl
        {
            get
            {
                return tempColl;
            }

            set
            {
                tempColl = value;
            }
        }
    }
}

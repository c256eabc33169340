/*
 * Turns a collection of any type into a DataTable by reflection. It makes one column per public
 * instance property, named after that property, and one row per item.
 */
using System.Collections.ObjectModel;
using System.Data;

namespace POSApp.ViewModels
{
    public class StarterListtoDataTable
    {
        public DataTable ToDataTable<T>(ObservableCollection<T> items)
        {
            DataTable dataTable = new DataTable(typeof(T).Name);

            //Get column names
            System.Reflection.PropertyInfo[] Props = typeof(T).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (System.Reflection.PropertyInfo prop in Props)
            {
                // Columns added by name alone get the default string type; an empty collection
                // still yields these columns with no rows.
                dataTable.Columns.Add(prop.Name);
            }
            foreach (T item in items)
            {
                // Each value sits at the same index as its property in Props, so it lands in the
                // matching column.
                var values = new object[Props.Length];

                for (int i = 0; i < Props.Length; i++)
                {
                    values[i] = Props[i].GetValue(item, null);
                }

                dataTable.Rows.Add(values);
            }
            return dataTable;
        }
    }
}

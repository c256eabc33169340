/*
 * Turns an ObservableCollection into a DataTable by reflection, with one column per public
 * instance property and one row per item.
 */
using System.Collections.ObjectModel;
using System.Data;


namespace POSApp.ViewModels
{
    public class ListtoDataTable
    {
        /// <summary>
        /// The table is named after the type's name. An empty collection gives a table with columns
        /// but no rows.
        /// </summary>
        public DataTable ToDataTable<T>(ObservableCollection<T> items)
        {
            DataTable dataTable = new DataTable(typeof(T).Name);
            //Get all the properties
            System.Reflection.PropertyInfo[] Props = typeof(T).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            foreach (System.Reflection.PropertyInfo prop in Props)
            {
                //Setting column names as Property names
                dataTable.Columns.Add(prop.Name);
            }
            foreach (T item in items)
            {
                var values = new object[Props.Length];
                // values[i] lines up with column i because both loops walk Props in the same
                // order.
                for (int i = 0; i < Props.Length; i++)
                {
                    //inserting property values to datatable rows
                    values[i] = Props[i].GetValue(item, null);
                }
                dataTable.Rows.Add(values);
            }
            return dataTable;
        }
       
    }
 
}

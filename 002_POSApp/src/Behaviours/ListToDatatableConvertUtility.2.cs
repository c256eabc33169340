using System;
using System.Collections.Generic;
using System.Data;

namespace POSApp.Behaviours
{
    public class ListToDatatableConvertUtility
    {
        /// <summary>
        /// Builds one column per property of T, in TypeDescriptor order, and one row per item. An
        /// empty list gives the columns with no rows.
        /// </summary>
        public static DataTable ConvertToDataTable<T>(IList<T> data)
        {
            System.ComponentModel.PropertyDescriptorCollection properties =
                System.ComponentModel.TypeDescriptor.GetProperties(typeof(T));

            DataTable table = new DataTable();

            // Nullable properties are unwrapped because a DataColumn cannot be typed as
            // Nullable<T>. Null values are stored as DBNull.
            foreach (System.ComponentModel.PropertyDescriptor prop in properties)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);

            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (System.ComponentModel.PropertyDescriptor prop in properties)
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;

        }
    }
}

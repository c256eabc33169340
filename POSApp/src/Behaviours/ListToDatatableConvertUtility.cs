/*
 * Turns a typed list into a DataTable by reflection. It makes one column for each property that
 * TypeDescriptor reports for T, then one row per item, and stores null property values as
 * DBNull.Value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;

namespace POSApp.Behaviours
{
  public static class ListToDatatableConvertUtility
  {
    public static DataTable ConvertToDataTable<T>(this IList<T> data)
    {
      PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof (T));
      DataTable dataTable = new DataTable("DataTableName");
      foreach (PropertyDescriptor propertyDescriptor in properties)
        dataTable.Columns.Add(propertyDescriptor.Name, Nullable.GetUnderlyingType(propertyDescriptor.PropertyType) ?? propertyDescriptor.PropertyType);
      foreach (T dataRow in (IEnumerable<T>) data)
      {
        DataRow row = dataTable.NewRow();
        foreach (PropertyDescriptor propertyDescriptor in properties)
          row[propertyDescriptor.Name] = propertyDescriptor.GetValue((object) dataRow) ?? (object) DBNull.Value;
        dataTable.Rows.Add(row);
      }
      return dataTable;
    }
  }
}

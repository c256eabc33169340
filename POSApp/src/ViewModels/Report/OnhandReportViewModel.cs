/*
 * Fills three cascading WPF filter combo boxes (department, sub-department, category) for an
 * on-hand report from the product data of the selected course's club. LoadData fetches and parses
 * the data, then on the UI thread calls DepartmentList, which calls SubDepartmentList, which calls
 * CategoryList. Each level puts an "All" entry at the front of its list and selects it.
 * SubDepartmentList and CategoryList read the parent combo's SelectedItem, so they must run after
 * the parent combo is filled.
 */
using MvvmValidation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSLink;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace POSApp.ViewModels.Report
{
    public class OnhandReportViewModel: ViewModelBase
    {
        public WatermarkTextBox txtSearch = new WatermarkTextBox();
        private List<InventoryDepartment> Departments { get; set; }
        public ComboBox cmbDepartment = new ComboBox();
        private InventoryDepartment SelectedDepartment { get; set; }
        private List<InventorySubDepartment> SubDepartments { get; set; }
        private InventorySubDepartment SelectedSubDepartment { get; set; }
        public ComboBox cmbSubDepartment = new ComboBox();
        private List<InventoryCategory> Categories { get; set; }
        private InventoryCategory SelectedCategories { get; set; }
        public ComboBox cmbCategory = new ComboBox();
        public DatePicker dtDate = new DatePicker();
        public void LoadData()
        {
            // The callback returns on Unauthorized, and any status other than OK also leaves all
            // lists unchanged.
            POSDataAccess.GetProducts(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    return;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    InventoryManagementResponseBody ResponseObject = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
                    Departments = ResponseObject.Record.Departments;
                    // The "All" entry is inserted into the deserialized list itself. It has no
                    // SubDepartments, so at startup the sub-department and category combos each
                    // hold only "All".
                    Departments.Insert(0, new InventoryDepartment() { Name = "All" });
                    SelectedDepartment = Departments.FirstOrDefault();
                    // Controls are updated through the dispatcher because WPF controls may only be
                    // changed on the thread that owns them.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { DepartmentList(); }));
                }

            });
        }
        public void DepartmentList()
        {
            cmbDepartment.ItemsSource = Departments;
            cmbDepartment.SelectedValuePath = "Id";
            cmbDepartment.DisplayMemberPath = "Name";
            if (SelectedDepartment != null)
                cmbDepartment.SelectedIndex = 0;
            SubDepartmentList();
        }
        public void SubDepartmentList()
        {
            // A new list is built and the items are copied into it, so inserting "All" below does
            // not change SelectedDepartment.SubDepartments.
            SubDepartments = new List<InventorySubDepartment>();
            if (cmbDepartment.SelectedItem != null)
            {
                // The current selection is read back from the combo box, so calling this again
                // after the user picks a department rebuilds the lists below it.
                SelectedDepartment = (InventoryDepartment)cmbDepartment.SelectedItem;
                if (SelectedDepartment.SubDepartments != null)
                    SelectedDepartment.SubDepartments.ForEach(u => SubDepartments.Add(u));

            }
            if (SubDepartments == null)
                SubDepartments = new List<InventorySubDepartment>();
            SubDepartments.Insert(0, new InventorySubDepartment() { Name = "All" });
            SelectedSubDepartment = SubDepartments.FirstOrDefault();
            cmbSubDepartment.ItemsSource = SubDepartments;
            cmbSubDepartment.SelectedValuePath = "ID";
            cmbSubDepartment.DisplayMemberPath = "Name";
            // Selecting index 0 picks "All" before CategoryList reads SelectedItem. For example, a
            // department with two sub-departments gives three items here.
            cmbSubDepartment.SelectedIndex = 0;
            CategoryList();
        }
        public void CategoryList()
        {
            // This follows the same copy-then-insert pattern as SubDepartmentList, one level down,
            // with the selected sub-department as the source.
            Categories = new List<InventoryCategory>();
            if (cmbSubDepartment.SelectedItem != null)
            {
                SelectedSubDepartment = (InventorySubDepartment)cmbSubDepartment.SelectedItem;
                if (SelectedSubDepartment.Categories != null)
                    SelectedSubDepartment.Categories.ForEach(u => Categories.Add(u));
            }
            if (Categories == null)
                Categories = new List<InventoryCategory>();
            Categories.Insert(0, new InventoryCategory() { Name = "All" });
            SelectedCategories = Categories.FirstOrDefault();
            cmbCategory.ItemsSource = Categories;
            cmbCategory.SelectedValuePath = "ID";
            cmbCategory.DisplayMemberPath = "Name";
            cmbCategory.SelectedIndex = 0;
        }
    }
}

/*
 * Shows a dialog that edits a tab's name and hands back a customer. The constructor puts the given
 * name into the text box. Submit copies the text into TabName and sets Customer, then clears
 * crossClickedToClose so that Window_Closing leaves Customer as set. Any other close keeps
 * crossClickedToClose true, and Window_Closing sets Customer back to the customer passed in.
 * TabName stays unset in that case, because the constructor's name goes only to the text box.
 */
namespace POSApp.DialogWindows
{
    using System;
    using System.Net.Http;
    using POSApp.Config;
    using POSApp.Controls;
    using POSApp.Data;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Events;
    using POSApp.Data.DataModels;
    using POSApp.Data.Repository;
    using System.Web;
    using System.ComponentModel;
    using RestSharp;
    using Newtonsoft.Json;
    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.ServiceLocation;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for RenameTabTable.xaml
    /// </summary>
    public partial class RenameTabTable : Window
    {
        private string tabName;
        private Customer orignalCustomer;
        /// <summary>
        /// True unless Submit closed the window. It is public so the caller can tell a Submit close
        /// from any other close.
        /// </summary>
        public Boolean crossClickedToClose;
        public event PropertyChangedEventHandler PropertyChanged;
        private Customer customer;

        public RenameTabTable(Customer selectedCustomer, string tabName)
        {

            crossClickedToClose = true;
            this.orignalCustomer = selectedCustomer;
            this.InitializeComponent();
            RenameTabTableText.Text = tabName;
        }

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. The TabName setter is its caller
        /// here.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string TabName
        {
            get => this.tabName;
            set
            {
                this.tabName = value;
                this.RaisePropertyChanged("TabName");
            }
        }

        public Customer Customer
        {
            get => this.customer;
            private set => this.customer = value;
        }
        private void CloseRenameWindow_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // With no customer passed in, Submit returns a placeholder with zero ids and empty
            // strings, so the caller still gets a non-null Customer.
            if (this.orignalCustomer == null)
            {
                Customer = new Customer { GolferId = 0, CustomerId = 0, Email = "", FirstName="",LastName="", MobileNo="", Gender="" };
            }else
            {
                Customer = orignalCustomer;
            }
            this.TabName = RenameTabTableText.Text;
            this.crossClickedToClose = false;
            this.Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs on every close path. For a non-Submit close, Customer becomes the customer passed
        /// to the constructor, which may be null.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (crossClickedToClose)
            {
                this.Customer = this.orignalCustomer;
            }


        }
    }
}

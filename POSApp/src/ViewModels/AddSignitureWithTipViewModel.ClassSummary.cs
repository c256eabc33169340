using POSApp.Data;
using POSApp.Data.DataModels.Sales;
using POSApp.Models;
using POSApp.Views;
using System.ComponentModel.Composition;
using POSApp.Properties;
using System.Windows;
using System.Runtime.Remoting.Messaging;
using System.ServiceModel;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Web.Configuration;
using RestSharp;
using Newtonsoft.Json;

using POSApp;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Exported under its own concrete type, so it must be requested as
    /// AddSignitureWithTipViewModel rather than as ViewModelBase. NonShared gives every request a
    /// fresh instance, so tip and signature state never carries over between checkouts.
    /// </summary>
    public partial class AddSignitureWithTipViewModel : ViewModelBase
    {
    }
}

using POSApp.Data;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Users;
using POSApp.Models;
using POSApp.Views;
using System.ComponentModel.Composition;
using POSApp.Services;
using POSApp.Properties;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Runtime.Remoting.Messaging;
using POSApp.Utils;
using MouseKeyboardLibrary;
using POSApp.Data.DataModels.Payment;
using POSApp.Printing;
using System.ServiceModel;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Web.Configuration;
using RestSharp;
using POSApp.Data.DataModels.Base;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Jobs;

using POSApp;
using PosLinkCore.Response;
using POSApp.Data.DataModels.OTHER;
using PosLink.DataProtocol.Containers;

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

using log4net;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CoreAPICard;
using POSApp.Data.DataModels.Sales;
using POSApp.Models;
using POSApp.Utilities;
using POSApp.Views;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.ViewModels
{
    [Export(typeof(AddSignitureWithTipViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AddSignitureWithTipViewModel : ViewModelBase
    {
    }
}

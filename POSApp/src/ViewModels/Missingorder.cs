/*
 * Adds an integer orderNo to CustomerOrder; with no access modifier the class is internal to its
 * assembly.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.OnDemand;

namespace POSApp.ViewModels
{
    class Missingorder : CustomerOrder
    {
        public int orderNo { get; set; }
    }
}

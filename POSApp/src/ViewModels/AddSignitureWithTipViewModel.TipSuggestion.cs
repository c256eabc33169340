/*
 * Adds no members to the partial signature-with-tip view model, and defines a plain data class
 * that carries one tip suggestion as three settable strings with no checks.
 */
using System.Windows;
using POSApp.Models;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using static POSApp.ViewModels.AddSignitureWithTipViewModel;
using Telerik.Windows.Controls;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Web.WebView2.Core;
using System.Printing;
namespace POSApp.ViewModels
{
    public partial class AddSignitureWithTipViewModel : ViewModelBase
    {
    }

    public class TipSuggestioninUi
    {
        public string VisualSuggestion { get; set; }
        public string Suggestion { get; set; }

        /// <summary>
        /// Any string is accepted, including null.
        /// </summary>
        public string TipType { get; set; }

    }
}

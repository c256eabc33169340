/*
 * Lists the colours plotting can use; with no explicit values, Red is 0 and Silver is 8.
 */
using POSApp.Data;
using System.Windows;
using System.Windows.Controls;
using POSApp.Helpers;

namespace POSApp.ViewModels
{
    public enum PlottingColors
    {
        Red,
        Green,
        Yellow,
        Blue,
        Gray,
        Orange,
        Voilet,
        Pink,
        Silver
    }
}

/*
 * Link data keyed by strings; CustomPartManager stores its route points in the Points property of
 * this data.
 */
namespace POSApp.Views
{
    using Northwoods.GoXam;
    using Northwoods.GoXam.Model;
    using Northwoods.GoXam.Tool;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    [Serializable]
    public class MyLinkData : GraphLinksModelLinkData<string, string>
    {
    }
}

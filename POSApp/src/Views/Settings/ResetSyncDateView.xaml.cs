/*
 * Shows the sync history used to reset the sync date and loads it in pages. The constructor
 * creates a JournalEntrySetupViewModel, binds it and runs its history command for the first load.
 * Scrolling gvSyncWithQuickbooks to its end then asks the view model for further pages until
 * TotalPages is reached.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls;
using Xceed.Wpf.Toolkit.Primitives;
using CheckComboBox = Xceed.Wpf.Toolkit.CheckComboBox;


namespace POSApp.Views.Settings;
/// <summary>
/// Reset sync date view 
/// </summary>
[Export]
public partial class ResetSyncDateView : UserControl
{
    public JournalEntrySetupViewModel objJournalEntryViewModel { get; set; }
    private int currentpage;

    public ResetSyncDateView()
    {
        objJournalEntryViewModel = new JournalEntrySetupViewModel();
        // DataContext is set before InitializeComponent, so the XAML bindings resolve against this
        // view model from the start.
        this.DataContext = objJournalEntryViewModel;
        this.InitializeComponent();

        objJournalEntryViewModel.ResetSyncDate = ResetSyncDate;
        // Loads the sync history while the view is being constructed.
        objJournalEntryViewModel.GetSyncHistoryCommand.Execute(objJournalEntryViewModel.GetSyncHistoryCommand);
    }



    #region Private Methods

    private void gvSyncWithQuickbooks_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(gvSyncWithQuickbooks);
        double verticalOffset = scrollViewer.VerticalOffset;
        // For example, extent 1000 and viewport 400 give 600, so an offset of 600 means the list
        // is at its end; a negative value means all content fits without scrolling.
        double maxScrollableHeight = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
        if (maxScrollableHeight < 0 || verticalOffset == maxScrollableHeight)
        {
            // Fetches another page only while pages remain, for example when CurrentPage is 2 and
            // TotalPages is 5.
            if (objJournalEntryViewModel.CurrentPage < objJournalEntryViewModel.TotalPages)
            {
                objJournalEntryViewModel.GetNextPage();
                ++currentpage;
            }
        }
        else if (verticalOffset == 0)
        {
            if (objJournalEntryViewModel.CurrentPage > 1)
            {
                --currentpage;
            }
        }
    }

    /// <summary>
    /// To find child element of type T within given parent
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="parent"></param>
    /// <returns></returns>
    private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
    {
        T child = default(T);
        int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
        for (int i = 0; i < numVisuals; i++)
        {
            // Depth first: each child is tested and its whole subtree searched before the next
            // sibling, so the first match in that order is returned, or null when there is none.
            Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
            child = v as T;
            if (child == null)
            {
                child = GetVisualChild<T>(v);
            }
            if (child != null)
            {
                break;
            }
        }
        return child;
    }

    #endregion
}

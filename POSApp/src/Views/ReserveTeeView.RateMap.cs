/*
 * Builds the rate map grid in code and then asks the view model to fill it. It clears the grid's
 * columns and adds a time column and five fixed-width text columns. Each column binds to a
 * property under FrontSlotDetails on the row item. The fifth column's cell background and
 * foreground come from its own value through CountToColor. The view model's addRateMapData is
 * called only after all columns exist.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for ReserveTee.xaml
    /// </summary>
    public partial class ReserveTeeView : UserControl, IPartImportsSatisfiedNotification
    {
        // Panel 2 Rate Map
        private void loadRateMapData()
        {
            Style RightTextAlignProp = new Style();
            RightTextAlignProp.Setters.Add(new Setter(TextBox.TextAlignmentProperty, System.Windows.TextAlignment.Left));
            RightTextAlignProp.Setters.Add(new Setter(TextBox.TextAlignmentProperty, System.Windows.TextAlignment.Center));
            // Clearing first means a repeated call rebuilds the same six columns instead of
            // appending duplicates.
            RateMapDataGridView.Columns.Clear();

            // Binding paths are resolved against each row item, so every row needs a
            // FrontSlotDetails object exposing TimeFront and col1Front through col5Front.
            DataGridTextColumn timeColumn = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time",
                Binding = new System.Windows.Data.Binding("FrontSlotDetails.TimeFront"),
                CellStyle = RightTextAlignProp
            };
            RateMapDataGridView.Columns.Add(timeColumn);

            // Setting MinWidth and MaxWidth to the same value fixes the width. The path is built
            // by concatenation, for example "FrontSlotDetails.col" + "1" + "Front" gives
            // "FrontSlotDetails.col1Front".
            DataGridTextColumn column1 = new DataGridTextColumn()
            {
                MinWidth = 55,
                MaxWidth = 55,
                Header = "9 Holes\nMinRate",
                Binding = new System.Windows.Data.Binding("FrontSlotDetails.col" + 1.ToString() + "Front"),
                CellStyle = RightTextAlignProp
            };
            RateMapDataGridView.Columns.Add(column1);

            DataGridTextColumn column2 = new DataGridTextColumn()
            {
                MinWidth = 55,
                MaxWidth = 55,
                Header = "9 Holes\nMaxRate",
                Binding = new System.Windows.Data.Binding("FrontSlotDetails.col" + 2.ToString() + "Front"),
                CellStyle = RightTextAlignProp
            };
            RateMapDataGridView.Columns.Add(column2);
            DataGridTextColumn column3 = new DataGridTextColumn()
            {
                MinWidth = 55,
                MaxWidth = 55,
                Header = "18 Holes\nMinRate",
                Binding = new System.Windows.Data.Binding("FrontSlotDetails.col" + 3.ToString() + "Front"),
                CellStyle = RightTextAlignProp
            };
            RateMapDataGridView.Columns.Add(column3);
            DataGridTextColumn column4 = new DataGridTextColumn()
            {
                MinWidth = 55,
                MaxWidth = 55,
                Header = "18 Holes\nMaxRate",
                Binding = new System.Windows.Data.Binding("FrontSlotDetails.col" + 4.ToString() + "Front"),
                CellStyle = RightTextAlignProp
            };
            RateMapDataGridView.Columns.Add(column4);
            // No CellStyle is set here, because its style depends on bindings that are built below
            // and assigned before the column is added.
            DataGridTextColumn column5 = new DataGridTextColumn()
            {
                MinWidth = 55,
                MaxWidth = 55,
                Header = "   Open\n   Slots",
                Binding = new System.Windows.Data.Binding("FrontSlotDetails.col" + 5.ToString() + "Front"),

            };

            Style CenterTextAlignWithBGProp = new Style();
            CenterTextAlignWithBGProp.Setters.Add(new Setter(TextBox.TextAlignmentProperty, System.Windows.TextAlignment.Center));
            // The background binding reads the same col5Front value the cell displays and passes
            // it through CountToColor. The full path string is handed over as ConverterParameter.
            CenterTextAlignWithBGProp.Setters.Add(new Setter(TextBox.BackgroundProperty, new System.Windows.Data.Binding("FrontSlotDetails.col" + 5.ToString() + "Front")
            {
                Converter = new CountToColor(),
                ConverterParameter = "FrontSlotDetails.col" + 5.ToString() + "Front"
            }));
            // The foreground uses a second CountToColor instance with the same path and parameter
            // as the background.
            CenterTextAlignWithBGProp.Setters.Add(new Setter(TextBox.ForegroundProperty, new System.Windows.Data.Binding("FrontSlotDetails.col" + 5.ToString() + "Front")
            {
                Converter = new CountToColor(),
                ConverterParameter = "FrontSlotDetails.col" + 5.ToString() + "Front"
            }));


            column5.CellStyle = CenterTextAlignWithBGProp;
            RateMapDataGridView.Columns.Add(column5);
            // Runs after the columns are added, so the data the view model supplies meets a grid
            // whose bindings are already defined.
            viewModel.addRateMapData();

        }

        /// <summary>
        /// Has the signature of a load event handler and uses neither of its arguments. It only
        /// reads and writes panel2.IsExpanded.
        /// </summary>
        private void HideUnhideRateMap(object sender,LoadEventArgs e)
        {
            
            if (panel2.IsExpanded == false)
            {
                panel2.IsExpanded = false;
            }
        }
    }
}

using MahApps.Metro.SimpleChildWindow;
using Newtonsoft.Json;
using POSApp.ViewModels;
using POSApp.Views.PopUpViews;
using RestSharp.Extensions;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for ReserveTeeView.xaml
    /// </summary>
    public partial class ReserveTeeView : UserControl, IPartImportsSatisfiedNotification, IComponentConnector
    {
        /// <summary>
        /// Fields below are filled only by Connect as the XAML loader meets each named element.
        /// They stay null until InitializeComponent has run, so code that runs before loading must
        /// not touch them.
        /// </summary>
        internal ReserveTeeView ucCntrl;
        internal RadBusyIndicator parent;
        internal DatePicker dt;
        internal Button btnPrevious;
        internal Button btnNext;
        internal Button ButtonCurrentDate;
        internal Button ButtonTomorrow;
        internal Button ButtonSaturday;
        internal Button ButtonSunday;
        internal Xceed.Wpf.Toolkit.WatermarkTextBox txtSearchPlayerName;
        internal TextBlock TxtDaysOut;
        internal Xceed.Wpf.Toolkit.WatermarkTextBox AddNote;
        internal RadExpander panel1;
        internal DataGrid HeatMapDataGridView;
        internal RadExpander panel2;
        internal Grid Panel2Grid;
        internal Button Refersh;
        internal DataGrid RateMapDataGridView;
        internal Grid CoursesGrid;
        internal Grid myGrid;
        internal ColumnDefinition Front;
        internal ColumnDefinition GridSpliter1;
        internal ColumnDefinition Middle;
        internal ColumnDefinition GridSpliter2;
        internal ColumnDefinition Back;
        internal ColumnDefinition TestColumn;
        internal RadScheduleView scheduleView;
        internal RadMenuItem AddMultiplayerBookingbtn;
        internal DayViewDefinition dv1;
        internal RadScheduleView ScheduleView2;
        internal RadMenuItem AddMultiplayerBooking2btn;
        internal DayViewDefinition dv3;
        internal RadScheduleView ScheduleView1;
        internal RadMenuItem AddMultiplayerBooking1btn;
        internal DayViewDefinition dv2;
        internal RadBusyIndicator parent2;
        internal DatePicker dtDistribution;
        internal Button btnPreviousC;
        internal Button btnNextC;
        internal RadioButton rbtn18;
        internal RadioButton rbtn9;
        internal CheckBox checkbtnCart;
        internal CheckBox checkbtnWalk;
        internal RadExpander panel12;
        internal DataGrid HeatMapDataGridView2;
        internal RadGridView ChannelViewDataGrid;
        internal RadContextMenu channelRadContextMenu;
        internal RadMenuItem CreateBlock;
        internal RadMenuItem RemoveBlock;
        internal RadMenuItem ViewFeeDetails;
        internal RadMenuItem ViewOverrideDetails;
        internal RadMenuItem CreateOverrideRate;
        internal ChildWindow chld;
        internal RadBusyIndicator children;
        internal RadDateTimePicker BookingTime;
        internal Grid tb1;
        internal RadRadioButton rd9Hole;
        internal RadRadioButton rd18Hole;
        internal ListView plrSerialNumLst;
        internal DataGrid lstBox;
        internal RadDateTimePicker TeeTurnStartTime;
        internal RadRadioButton btnQuickPay;
        internal RadRadioButton btnAddBooking;
        internal RadRadioButton btnSplitReserve;
        internal RadRadioButton btnReserve;
        internal RadRadioButton btnEditBooking;
        internal Grid CreateaAndCancelled;
        internal ChildWindow blockDialog;
        internal RadRadioButton blockBookingClose;
        internal ChildWindow BookMultipleSlotsDialog;
        internal ScrollViewer grdParent;
        internal RadRadioButton rd9HoleRMTT;
        internal RadRadioButton rd18HoleRMTT;
        internal TextBox NumberOfGolflerTextBox;
        internal TextBox Group1PriceDefaultTextBox;
        internal TextBox GroupPrice2DefaultTextBox;
        internal TextBox GroupPrice1TextBox;
        internal TextBox GroupPrice2TextBox;
        internal ScrollViewer grdParent1;
        internal RadButton btnViewCustomerprofile;
        internal RadRadioButton BookMultipleSlotsClose;
        internal MultipleCheckinView MultiBookingDialogPage;
        internal ChildWindow ShotGunBookingDialog;
        internal TextBox NumberOfShotGunGolflerTextBox;
        internal RadRadioButton rd9HoleShotGun;
        internal RadRadioButton rd18HoleShotGun;
        internal TextBox ShotGunDisplayNameTextBoc;
        internal RadRadioButton ShotGunBookingDialogClose;
        internal ChildWindow ImportResponseChildWindow;

        /// <summary>
        /// Called by the WPF markup loader once per connectable element in ReserveTeeView.xaml.
        /// connectionId is the order in which the loader met that element. Editing the XAML in a
        /// way that adds, removes or reorders named or event-bearing elements renumbers these ids,
        /// and every case below must then match again. A mismatch shows up as an
        /// InvalidCastException at load time.
        /// </summary>
        void IComponentConnector.Connect(int connectionId, object target)
        {
            // Each case casts target to the exact element type declared in the XAML. If a case's
            // cast and the XAML element type disagree, the cast throws.
            switch (connectionId)
            {
                // Id 1 is the root UserControl itself, so ucCntrl refers to this same instance.
                case 1:
                    ucCntrl = (ReserveTeeView)target;
                    break;
                // Ids jump from 1 to 59. Ids in that gap are never handled by a case here and fall
                // to the default branch.
                case 59:
                    parent = (RadBusyIndicator)target;
                    break;
                case 60:
                    dt = (DatePicker)target;
                    // Changing the date reloads the schedule, so any code that sets
                    // dt.SelectedDate also triggers this handler.
                    dt.SelectedDateChanged += Dt_SelectedDateChanged;
                    break;
                case 61:
                    btnPrevious = (Button)target;
                    btnPrevious.Click += BtnPrevious_Click;
                    break;
                case 62:
                    btnNext = (Button)target;
                    btnNext.Click += BtnNext_Click;
                    break;
                case 63:
                    ButtonCurrentDate = (Button)target;
                    ButtonCurrentDate.Click += ButtonCurrentDate_Click;
                    break;
                case 64:
                    ButtonTomorrow = (Button)target;
                    ButtonTomorrow.Click += ButtonTomorrow_Click;
                    break;
                case 65:
                    ButtonSaturday = (Button)target;
                    ButtonSaturday.Click += ButtonSaturday_Click;
                    break;
                case 66:
                    ButtonSunday = (Button)target;
                    ButtonSunday.Click += ButtonSunday_Click;
                    break;
                case 67:
                    txtSearchPlayerName = (Xceed.Wpf.Toolkit.WatermarkTextBox)target;
                    break;
                // These three check boxes keep no field. Their state can only be read through the
                // sender passed to each handler.
                case 68:
                    ((CheckBox)target).Click += CheckBox_Click;
                    break;
                case 69:
                    ((CheckBox)target).Click += CheckBox_Click_1;
                    break;
                case 70:
                    ((CheckBox)target).Click += CheckBox_Click_2;
                    break;
                case 71:
                    TxtDaysOut = (TextBlock)target;
                    break;
                case 72:
                    AddNote = (Xceed.Wpf.Toolkit.WatermarkTextBox)target;
                    break;
                case 73:
                    panel1 = (RadExpander)target;
                    // Three expanders (panel1, panel2, panel12) share this one handler. It must
                    // work out which panel raised the event from the sender, not from a fixed
                    // field.
                    panel1.Expanded += panel1_Expanded;
                    break;
                case 74:
                    HeatMapDataGridView = (DataGrid)target;
                    // Double-click and left-button-up both fire on a double-click. The mouse-up
                    // handler therefore runs before and alongside the double-click handler for the
                    // same gesture.
                    HeatMapDataGridView.MouseDoubleClick += HeatMapDataGridView_MouseDoubleClick;
                    HeatMapDataGridView.MouseLeftButtonUp += HeatMapDataGridView_MouseLeftButtonUp;
                    break;
                case 75:
                    panel2 = (RadExpander)target;
                    panel2.Expanded += panel1_Expanded;
                    break;
                case 76:
                    Panel2Grid = (Grid)target;
                    break;
                case 77:
                    Refersh = (Button)target;
                    break;
                case 78:
                    RateMapDataGridView = (DataGrid)target;
                    RateMapDataGridView.MouseDoubleClick += RateMapDataGridView_MouseDoubleClick;
                    RateMapDataGridView.MouseLeftButtonUp += RateMapDataGridView_MouseLeftButtonUp;
                    break;
                case 79:
                    CoursesGrid = (Grid)target;
                    break;
                case 80:
                    myGrid = (Grid)target;
                    break;
                case 81:
                    // Front, Middle and Back are the three course-section columns. GridSpliter1
                    // and GridSpliter2 hold the splitters between them. Resizing or hiding a
                    // section goes through these column definitions.
                    Front = (ColumnDefinition)target;
                    break;
                case 82:
                    GridSpliter1 = (ColumnDefinition)target;
                    break;
                case 83:
                    Middle = (ColumnDefinition)target;
                    break;
                case 84:
                    GridSpliter2 = (ColumnDefinition)target;
                    break;
                case 85:
                    Back = (ColumnDefinition)target;
                    break;
                case 86:
                    TestColumn = (ColumnDefinition)target;
                    break;
                case 87:
                    // Front section schedule. The Middle (ScheduleView2) and Back (ScheduleView1)
                    // cases below wire the same event set. A new event added to one section
                    // normally needs adding to all three.
                    scheduleView = (RadScheduleView)target;
                    scheduleView.ShowDialog += scheduleView_ShowDialog;
                    scheduleView.AppointmentDeleted += scheduleView_AppointmentDeleted;
                    scheduleView.MouseDoubleClick += scheduleView_MouseDoubleClick;
                    // The same handler is attached to both KeyDown and KeyUp. One key press
                    // therefore calls it twice, and the handler must tell the two apart or
                    // tolerate the repeat.
                    scheduleView.KeyDown += scheduleView_KeyEnterFront;
                    scheduleView.KeyUp += scheduleView_KeyEnterFront;
                    // All three schedules share one visibility handler, which must identify the
                    // schedule from its sender.
                    scheduleView.IsVisibleChanged += scheduleView_IsVisibleChanged;
                    break;
                // Ids 88, 106 and 124 are the context menus of the Front, Middle and Back
                // schedules. All use RadContextMenu_Opening, so the handler decides the section
                // from the menu's target.
                case 88:
                    ((RadContextMenu)target).Opening += RadContextMenu_Opening;
                    break;
                case 89:
                    ((RadMenuItem)target).Click += MenuItem_Click;
                    break;
                case 90:
                    AddMultiplayerBookingbtn = (RadMenuItem)target;
                    AddMultiplayerBookingbtn.Click += AddMultiplayerBookingbtn_Click;
                    break;
                // Five menu items (91-95) share one handler per section. The handler has to tell
                // them apart through the clicked item, for example its header or tag. The same
                // holds for 109-113 and 127-131.
                case 91:
                case 92:
                case 93:
                case 94:
                case 95:
                    ((RadMenuItem)target).Click += Front_Blocks_Holes_Click;
                    break;
                case 96:
                    ((RadMenuItem)target).Click += Front_Add_Instructions_Click;
                    break;
                case 97:
                    ((RadMenuItem)target).Click += Front_BookMultipleSlots_MenuItem_Click;
                    break;
                case 98:
                    ((RadMenuItem)target).Click += Front_GolfOuting_Event_MenuItem_Click;
                    break;
                case 99:
                    ((RadMenuItem)target).Click += Front_GolfLeague_Event_MenuItem_Click;
                    break;
                case 100:
                    ((RadMenuItem)target).Click += Front_ShotGunBooking_MenuItem_Click;
                    break;
                // The paste handlers are shared by all three sections (101/102, 119/120, 137/138).
                // The target section must come from the menu's context, not the handler.
                case 101:
                    ((RadMenuItem)target).Click += Paste_TeeBooking_MenuItem_Click;
                    break;
                case 102:
                    ((RadMenuItem)target).Click += Paste_For_Club_TeeBooking_MenuItem_Click;
                    break;
                case 103:
                    dv1 = (DayViewDefinition)target;
                    break;
                // Id 104 is skipped and falls to the default branch, as do 122 and 140 further
                // down.
                case 105:
                    ScheduleView2 = (RadScheduleView)target;
                    // ScheduleView2 is the Middle section, yet it reuses the selection handler
                    // named after ScheduleView1 (Back). Its ShowDialog, double-click and key
                    // handlers, by contrast, are Middle-specific.
                    ScheduleView2.AppointmentSelectionChanged += ScheduleView1_AppointmentSelectionChanged;
                    ScheduleView2.ShowDialog += scheduleView2_ShowDialog;
                    ScheduleView2.AppointmentDeleted += scheduleView_AppointmentDeleted;
                    ScheduleView2.MouseDoubleClick += ScheduleView2_MouseDoubleClick;
                    ScheduleView2.KeyDown += scheduleView_KeyEnterMiddle;
                    ScheduleView2.KeyUp += scheduleView_KeyEnterMiddle;
                    ScheduleView2.IsVisibleChanged += scheduleView_IsVisibleChanged;
                    break;
                case 106:
                    ((RadContextMenu)target).Opening += RadContextMenu_Opening;
                    break;
                case 107:
                    ((RadMenuItem)target).Click += MenuItem_Click;
                    break;
                case 108:
                    AddMultiplayerBooking2btn = (RadMenuItem)target;
                    // All three "add multiplayer booking" items share one handler. The named
                    // fields (AddMultiplayerBookingbtn, 2btn, 1btn) let the handler compare the
                    // sender against each field.
                    AddMultiplayerBooking2btn.Click += AddMultiplayerBookingbtn_Click;
                    break;
                case 109:
                case 110:
                case 111:
                case 112:
                // The Middle section routes its five hole items to Middle_Hole_Only_Click. The
                // Front and Back sections use their own *_Blocks_Holes_Click handlers.
                case 113:
                    ((RadMenuItem)target).Click += Middle_Hole_Only_Click;
                    break;
                case 114:
                    ((RadMenuItem)target).Click += Middle_Add_Instructions_Click;
                    break;
                case 115:
                    ((RadMenuItem)target).Click += Middle_BookMultipleSlots_MenuItem_Click;
                    break;
                case 116:
                    ((RadMenuItem)target).Click += Middle_GolfOuting_Event_MenuItem_Click;
                    break;
                case 117:
                    ((RadMenuItem)target).Click += Middle_GolfLeague_Event_MenuItem_Click;
                    break;
                case 118:
                    ((RadMenuItem)target).Click += Middle_ShotGunBooking_MenuItem_Click;
                    break;
                case 119:
                    ((RadMenuItem)target).Click += Paste_TeeBooking_MenuItem_Click;
                    break;
                case 120:
                    ((RadMenuItem)target).Click += Paste_For_Club_TeeBooking_MenuItem_Click;
                    break;
                case 121:
                    dv3 = (DayViewDefinition)target;
                    break;
                // ScheduleView1 is the Back section, despite the numbering: dv2 and the
                // *KeyEnterBack handler belong to it.
                case 123:
                    ScheduleView1 = (RadScheduleView)target;
                    ScheduleView1.AppointmentSelectionChanged += ScheduleView1_AppointmentSelectionChanged;
                    ScheduleView1.ShowDialog += scheduleView1_ShowDialog;
                    ScheduleView1.AppointmentDeleted += scheduleView_AppointmentDeleted;
                    ScheduleView1.MouseDoubleClick += ScheduleView1_MouseDoubleClick;
                    ScheduleView1.KeyDown += scheduleView_KeyEnterBack;
                    ScheduleView1.KeyUp += scheduleView_KeyEnterBack;
                    ScheduleView1.IsVisibleChanged += scheduleView_IsVisibleChanged;
                    break;
                case 124:
                    ((RadContextMenu)target).Opening += RadContextMenu_Opening;
                    break;
                case 125:
                    ((RadMenuItem)target).Click += MenuItem_Click;
                    break;
                case 126:
                    AddMultiplayerBooking1btn = (RadMenuItem)target;
                    AddMultiplayerBooking1btn.Click += AddMultiplayerBookingbtn_Click;
                    break;
                case 127:
                case 128:
                case 129:
                case 130:
                case 131:
                    ((RadMenuItem)target).Click += Back_Blocks_Holes_Click;
                    break;
                case 132:
                    ((RadMenuItem)target).Click += Back_Add_Instructions_Click;
                    break;
                case 133:
                    ((RadMenuItem)target).Click += Back_BookMultipleSlots_MenuItem_Click;
                    break;
                case 134:
                    ((RadMenuItem)target).Click += Back_GolfOuting_Event_MenuItem_Click;
                    break;
                case 135:
                    ((RadMenuItem)target).Click += Back_GolfLeague_Event_MenuItem_Click;
                    break;
                case 136:
                    ((RadMenuItem)target).Click += Back_ShotGunBooking_MenuItem_Click;
                    break;
                case 137:
                    ((RadMenuItem)target).Click += Paste_TeeBooking_MenuItem_Click;
                    break;
                case 138:
                    ((RadMenuItem)target).Click += Paste_For_Club_TeeBooking_MenuItem_Click;
                    break;
                case 139:
                    dv2 = (DayViewDefinition)target;
                    break;
                // From here on the ids cover the channel distribution tab and then the dialogs.
                case 141:
                    parent2 = (RadBusyIndicator)target;
                    break;
                case 142:
                    // dtDistribution gets no SelectedDateChanged handler here. Date moves on this
                    // tab happen through btnPreviousC and btnNextC.
                    dtDistribution = (DatePicker)target;
                    break;
                case 143:
                    btnPreviousC = (Button)target;
                    btnPreviousC.Click += btnPreviousC_Click;
                    break;
                case 144:
                    btnNextC = (Button)target;
                    btnNextC.Click += btnNextC_Click;
                    break;
                case 145:
                    // The 18/9-hole radio buttons and the cart/walk check boxes have no handlers.
                    // They are read when needed rather than reacting on change.
                    rbtn18 = (RadioButton)target;
                    break;
                case 146:
                    rbtn9 = (RadioButton)target;
                    break;
                case 147:
                    checkbtnCart = (CheckBox)target;
                    break;
                case 148:
                    checkbtnWalk = (CheckBox)target;
                    break;
                case 149:
                    panel12 = (RadExpander)target;
                    panel12.Expanded += panel1_Expanded;
                    break;
                case 150:
                    HeatMapDataGridView2 = (DataGrid)target;
                    HeatMapDataGridView2.MouseDoubleClick += HeatMapDataGridView_MouseDoubleClick;
                    HeatMapDataGridView2.MouseLeftButtonUp += HeatMapDataGridView_MouseLeftButtonUp;
                    break;
                case 151:
                    // Selection in the channel grid drives what the channel context menu below
                    // offers when it opens.
                    ChannelViewDataGrid = (RadGridView)target;
                    ChannelViewDataGrid.SelectedCellsChanged += ChannelViewDataGrid_SelectedCellsChanged;
                    break;
                case 152:
                    channelRadContextMenu = (RadContextMenu)target;
                    channelRadContextMenu.Opening += RadContextMenu_Opening_1;
                    break;
                case 153:
                    CreateBlock = (RadMenuItem)target;
                    CreateBlock.Click += CreateBlockRadMenuItem_Click;
                    break;
                // RemoveBlock gets no Click handler in this method.
                case 154:
                    RemoveBlock = (RadMenuItem)target;
                    break;
                case 155:
                    ViewFeeDetails = (RadMenuItem)target;
                    ViewFeeDetails.Click += FeeDetailsRadMenuItem_Click;
                    break;
                case 156:
                    ViewOverrideDetails = (RadMenuItem)target;
                    ViewOverrideDetails.Click += OverrideFeeDetailsRadMenuItem_Click;
                    break;
                case 157:
                    CreateOverrideRate = (RadMenuItem)target;
                    CreateOverrideRate.Click += CreateOverrideRate_Click;
                    break;
                case 158:
                    chld = (ChildWindow)target;
                    break;
                case 159:
                    children = (RadBusyIndicator)target;
                    break;
                case 160:
                    BookingTime = (RadDateTimePicker)target;
                    break;
                case 161:
                    tb1 = (Grid)target;
                    break;
                case 162:
                    rd9Hole = (RadRadioButton)target;
                    break;
                case 163:
                    rd18Hole = (RadRadioButton)target;
                    break;
                // Id 164 comes before 165, and ids 166-168 are skipped, so they fall to the
                // default branch.
                case 164:
                    plrSerialNumLst = (ListView)target;
                    break;
                case 165:
                    lstBox = (DataGrid)target;
                    // LoadingRow fires for each row as the grid realises it, including when rows
                    // are virtualised and reused during scrolling. The handler can therefore run
                    // many times for the same data item.
                    lstBox.LoadingRow += lstBox_LoadingRow;
                    // PreviewKeyDown is the tunnelling event, so this handler sees keys before the
                    // DataGrid's own key handling, such as Enter moving to the next row.
                    lstBox.PreviewKeyDown += lstBox_KeyEnterBack;
                    break;
                case 169:
                    TeeTurnStartTime = (RadDateTimePicker)target;
                    break;
                case 170:
                    btnQuickPay = (RadRadioButton)target;
                    break;
                case 171:
                    btnAddBooking = (RadRadioButton)target;
                    break;
                case 172:
                    btnSplitReserve = (RadRadioButton)target;
                    break;
                case 173:
                    btnReserve = (RadRadioButton)target;
                    break;
                case 174:
                    btnEditBooking = (RadRadioButton)target;
                    break;
                case 175:
                    ((RadRadioButton)target).Click += CancelPopUp_Click;
                    break;
                case 176:
                    CreateaAndCancelled = (Grid)target;
                    break;
                case 177:
                    blockDialog = (ChildWindow)target;
                    break;
                // Every RadDateTimePicker in the block, multi-slot and shot-gun dialogs (178-179,
                // 183-184, 187-188, 199, 201-202, 205-206) shares one TouchEnter handler and keeps
                // no field. Their values can only be reached through the sender or bindings.
                case 178:
                case 179:
                    ((RadDateTimePicker)target).TouchEnter += RadDateTimePicker_TouchEnter;
                    break;
                case 180:
                    blockBookingClose = (RadRadioButton)target;
                    blockBookingClose.Click += blockBookingClose_Click;
                    break;
                case 181:
                    BookMultipleSlotsDialog = (ChildWindow)target;
                    break;
                case 182:
                    grdParent = (ScrollViewer)target;
                    break;
                case 183:
                case 184:
                    ((RadDateTimePicker)target).TouchEnter += RadDateTimePicker_TouchEnter;
                    break;
                case 185:
                    rd9HoleRMTT = (RadRadioButton)target;
                    break;
                case 186:
                    rd18HoleRMTT = (RadRadioButton)target;
                    break;
                case 187:
                case 188:
                    ((RadDateTimePicker)target).TouchEnter += RadDateTimePicker_TouchEnter;
                    break;
                case 189:
                    NumberOfGolflerTextBox = (TextBox)target;
                    NumberOfGolflerTextBox.KeyDown += NumberOfGolflerTextBox_KeyDown;
                    // The golfer count is handled both on KeyDown and again on LostFocus. A value
                    // typed and then tabbed away from passes through both paths.
                    NumberOfGolflerTextBox.LostFocus += golflers_LostFocus;
                    break;
                case 190:
                    // The default and the edited price box of each group share one KeyDown
                    // handler: group 1 on 190 and 192, group 2 on 191 and 193.
                    Group1PriceDefaultTextBox = (TextBox)target;
                    Group1PriceDefaultTextBox.KeyDown += GroupPrice1TextBox_KeyDown;
                    break;
                case 191:
                    GroupPrice2DefaultTextBox = (TextBox)target;
                    GroupPrice2DefaultTextBox.KeyDown += GroupPrice2TextBox_KeyDown;
                    break;
                case 192:
                    GroupPrice1TextBox = (TextBox)target;
                    GroupPrice1TextBox.KeyDown += GroupPrice1TextBox_KeyDown;
                    break;
                case 193:
                    GroupPrice2TextBox = (TextBox)target;
                    GroupPrice2TextBox.KeyDown += GroupPrice2TextBox_KeyDown;
                    break;
                case 194:
                    grdParent1 = (ScrollViewer)target;
                    break;
                case 195:
                    btnViewCustomerprofile = (RadButton)target;
                    break;
                case 196:
                    BookMultipleSlotsClose = (RadRadioButton)target;
                    BookMultipleSlotsClose.Click += BookMultipleSlotsClose_Click;
                    break;
                case 197:
                    // MultiBookingDialogPage is a nested MultipleCheckinView hosted inside the
                    // multi-slot dialog, not a separate window.
                    MultiBookingDialogPage = (MultipleCheckinView)target;
                    break;
                case 198:
                    ShotGunBookingDialog = (ChildWindow)target;
                    break;
                case 199:
                    ((RadDateTimePicker)target).TouchEnter += RadDateTimePicker_TouchEnter;
                    break;
                case 200:
                    NumberOfShotGunGolflerTextBox = (TextBox)target;
                    NumberOfShotGunGolflerTextBox.KeyDown += NumberOfShotGunGolflerTextBox_KeyDown;
                    NumberOfShotGunGolflerTextBox.LostFocus += shotGunGolflers_LostFocus;
                    break;
                case 201:
                case 202:
                    ((RadDateTimePicker)target).TouchEnter += RadDateTimePicker_TouchEnter;
                    break;
                case 203:
                    rd9HoleShotGun = (RadRadioButton)target;
                    break;
                case 204:
                    rd18HoleShotGun = (RadRadioButton)target;
                    break;
                case 205:
                case 206:
                    ((RadDateTimePicker)target).TouchEnter += RadDateTimePicker_TouchEnter;
                    break;
                case 207:
                    ShotGunDisplayNameTextBoc = (TextBox)target;
                    break;
                case 208:
                    ShotGunBookingDialogClose = (RadRadioButton)target;
                    ShotGunBookingDialogClose.Click += ShotGunBookingDialogClose_Click;
                    break;
                case 209:
                    ImportResponseChildWindow = (ChildWindow)target;
                    // Closing fires before the child window closes. Its handler runs every time
                    // this window closes, whichever way it is closed.
                    ImportResponseChildWindow.Closing += ImportResponseChildWindow_Closing;
                    break;
                // Any id without a case, including the skipped ids noted above, ends here. It sets
                // _contentLoaded to true and wires nothing.
                default:
                    _contentLoaded = true;
                    break;
            }
        }
    }
}

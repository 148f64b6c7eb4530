/*
 * Shows 3D and 2D data frames in a user control, either in one main view (a 3D displayer or a 2D
 * displayer, one visible at a time) or in a four-tile grid, and fills the bottom panels with frame
 * rate, frame header fields and per-pixel values. Producers call a Display overload from any
 * thread; it stores the frame in the slot for its type under InputLocker, timestamps it and raises
 * NewDataFlag. A worker thread started by the constructor polls that flag and the other dirty
 * flags, clears them and calls UpdateDisplay, which runs its body on the UI thread through Invoke
 * to enable modes, rebuild the channel list, render and refresh labels. Property setters for mode,
 * colour range, channel and auto range only change state and raise a flag, and the InXxxAssign
 * guards stop the control events they cause from calling back into the setters. Close must be
 * called to end the worker loop.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using BraveTro;

namespace EvveLin
{
    public partial class MPDisplayModule : UserControl
    {
        /// <summary>
        /// Modes of the single main view. UpdateDisplay shows Displayer3D only for Display3DModel
        /// and Displayer2D for every other mode. In tile mode only the Valid and HDR mask radios
        /// stay enabled, and they choose which mask the mask tile shows.
        /// </summary>
        public enum DisplayModeType { Display3DModel, DisplayDepthImage, DisplayValidMask, DisplayHDRMask, DisplayGray}

        /// <summary>
        /// Signature of the colour range event; the handler receives the range that was just
        /// stored.
        /// </summary>
        public delegate void ColorDepthRangeChangedEventHandler(Object sender, ColorDepthRangeStruct ColorDepthRange);
        /// <summary>
        /// Raised by the ColorDepthRange setter only after the range really changes and passes the
        /// Min &lt; Max check. It runs on whatever thread made the assignment, which is the UI
        /// thread both for textbox edits and for auto ranging inside UpdateDisplay.
        /// </summary>
        public event ColorDepthRangeChangedEventHandler ColorDepthRangeChanged;

        /// <summary>
        /// Property grid docked into PropertyPnl. UpdatePropertyGrid gives it the last frame
        /// header, and only while ShowProperty is true.
        /// </summary>
        private MPPropertyGrid PropertyPtg;
        /// <summary>
        /// Main 3D view. It shares DisplayAreaPnl with Displayer2D, and UpdateDisplay swaps their
        /// Visible flags when the mode moves to or from Display3DModel.
        /// </summary>
        private MPDisplayer3D Displayer3D;
        /// <summary>
        /// Main 2D view for depth, mask and gray images. Its Bitmap is also where the centre
        /// overlay is drawn, and its pixel-change event drives the pixel info panel.
        /// </summary>
        private MPDisplayer2D Displayer2D;

        /// <summary>
        /// Tile views, filled only by UpdateTileDisplay while TileDisplayEnable is true. The 3D
        /// tile has no pixel event, while each 2D tile reports its cursor to UpdatePixelInfo.
        /// </summary>
        private MPDisplayer3D TileDisplayer3D;
        private MPDisplayer2D TileDisplayer2DGray;
        private MPDisplayer2D TileDisplayer2DMask;
        private MPDisplayer2D TileDisplayer2DColorDepth;

        /// <summary>
        /// Length of the SnapTime history. Once full, the frame cycle is averaged over 19 intervals
        /// between 20 stamps.
        /// </summary>
        const int FPSCalcTimes = 20;
        /// <summary>
        /// Worker that runs DisplayUpdateThreadFn. Thread defaults to a foreground thread, so the
        /// process keeps running until Close ends the loop.
        /// </summary>
        private Thread DisplayUpdateThread;
        /// <summary>
        /// Loop condition of the worker. The constructor sets it true and only Close sets it false.
        /// </summary>
        private Boolean DisplayUpdateThreadEn;
        /// <summary>
        /// Arrival time of the previous Display call, read and rewritten under InputLocker.
        /// </summary>
        private DateTime InputTimeLast;
        /// <summary>
        /// Milliseconds between the two latest Display calls. The very first call measures from the
        /// default DateTime.
        /// </summary>
        private double InputCycleTime;

        /// <summary>
        /// Dirty flags that wake the worker. Any one of them set leads to a single UpdateDisplay
        /// pass, and all of them are cleared before that pass starts.
        /// </summary>
        private Boolean NewColorDepthRangeFlag;
        private Boolean NewGrayIndexFlag;
        private Boolean NewDisplayModeFlag;
        private Boolean NewAutoColorDepthRangeFlag;
        /// <summary>
        /// True while the DisplayMode setter runs. Checking a radio inside the setter raises
        /// CheckedChanged on that radio and on the one being unchecked, and the handlers return
        /// early instead of re-entering the setter.
        /// </summary>
        private Boolean InDisplayModeAssign;
        /// <summary>
        /// Set during GrayIndex assignment. The combo handler does not read it; the second
        /// GrayIndex call it makes stops because the value is already equal.
        /// </summary>
        private Boolean InGrayIndexAssign;
        /// <summary>
        /// Guard so that syncing ShowPropertyCkb from the ShowProperty setter does not feed back
        /// through ShowPropertyCkb_CheckedChanged.
        /// </summary>
        private Boolean InShowPropertyAssign;
        /// <summary>
        /// Guard so that syncing AutoColorDepthRangeCkb from its property does not feed back
        /// through AutoColorDepthRangeCkb_CheckedChanged.
        /// </summary>
        private Boolean InAutoColorDepthRangeAssign;

        /// <summary>
        /// Backing store for TileDisplayEnable. It is read on the UI thread inside UpdateDisplay to
        /// choose between the main area and the tile grid.
        /// </summary>
        private Boolean m_TileDisplayEnable = false;

        /// <summary>
        /// Default of 3D model matches DisplayMode3DRbt, which the designer creates checked.
        /// </summary>
        private DisplayModeType m_DisplayMode = DisplayModeType.Display3DModel;

        /// <summary>
        /// While true, the next UpdateDisplay runs an automatic colour range once even with auto
        /// ranging off, then clears this flag. The first frame therefore gets a fitted range
        /// instead of the default -10 to 10.
        /// </summary>
        private Boolean m_IsFirstOpen = true;
        public Boolean IsFirstOpen
        {
            get { return m_IsFirstOpen; }
            set { m_IsFirstOpen = value; }
        }

        /// <summary>
        /// Switching tile mode does no layout work directly; SetDisplayPnl raises flags so the next
        /// worker pass rebuilds the layout.
        /// </summary>
        public Boolean TileDisplayEnable
        {
            get { return m_TileDisplayEnable; }
            set { m_TileDisplayEnable = value; SetDisplayPnl(); }
        }

        /// <summary>
        /// Current view mode. The setter rejects modes the latest frame type cannot show and then
        /// mirrors the choice onto the radios.
        /// </summary>
        public DisplayModeType DisplayMode
        {
            get { return m_DisplayMode; }
            set
            {
                // Raised before any check so that every radio change below, and every early
                // return, happens under the guard.
                InDisplayModeAssign = true;
                // Assigning the current mode is a no-op and raises no redraw.
                if (value != m_DisplayMode)
                {
                    // Before any frame has arrived no mode change is accepted, so a mode set ahead
                    // of the first Display call is dropped silently.
                    if (NewDisplayDataType == null)
                    {
                        InDisplayModeAssign = false;
                        return;
                    }
                    // Plain 2D frames can only be shown as Gray; every other mode request is
                    // ignored.
                    if ( (NewDisplayDataType == typeof(UnmanagedDataFrame2DStruct) || NewDisplayDataType == typeof(ManagedDataFrame2DStruct)) )
                    {
                        if ((value == DisplayModeType.Display3DModel || value == DisplayModeType.DisplayDepthImage || value == DisplayModeType.DisplayHDRMask || value == DisplayModeType.DisplayValidMask))
                        {
                            InDisplayModeAssign = false;
                            return;
                        }
                    }
                    // FixZMapSimple frames have no HDR mask view, so that request is ignored.
                    if((NewDisplayDataType == typeof(UnmanagedDataFrameFixZMapSimpleStruct) || NewDisplayDataType == typeof(ManagedDataFrameFixZMapSimpleStruct)))
                    {
                        if (value == DisplayModeType.DisplayHDRMask)
                        {
                            InDisplayModeAssign = false;
                            return;
                        }
                    }
                    // Moving into or out of the 3D view re-docks Displayer2D to fill the area
                    // before the worker swaps the views' visibility.
                    if ((value == DisplayModeType.Display3DModel  || m_DisplayMode == DisplayModeType.Display3DModel))
                    {
                        Displayer2D.Dock = DockStyle.Fill;
                    }
                    // Stored before the radio is checked so that any code reading DisplayMode
                    // during the radio events already sees the new mode.
                    m_DisplayMode = value;
                    // Mirror the mode onto its radio. Checking one radio unchecks the others in
                    // the same group box, and all of those events hit the guard.
                    if (value == DisplayModeType.Display3DModel)
                    {
                        DisplayMode3DRbt.Checked = true;
                    }
                    else if (value == DisplayModeType.DisplayDepthImage)
                    {
                        DisplayModeDepthImageRbt.Checked = true;
                    }
                    else if (value == DisplayModeType.DisplayValidMask)
                    {
                        DisplayModeValidMaskRbt.Checked = true;
                    }
                    else if (value == DisplayModeType.DisplayHDRMask)
                    {
                        DisplayModeHDRMaskRbt.Checked = true;
                    }
                    else if (value == DisplayModeType.DisplayGray)
                    {
                        DisplayModeGrayRbt.Checked = true;
                    }
                    // Wakes the worker so the next pass renders in the new mode.
                    NewDisplayModeFlag = true;
                }
                // Cleared on the accepted path as well; each early return above clears it itself.
                InDisplayModeAssign = false;
            }
        }

        private Boolean m_ShowProperty = false;
        /// <summary>
        /// Shows or hides the right-hand property panel and keeps ShowPropertyCkb in step.
        /// </summary>
        public Boolean ShowProperty
        {
            get { return m_ShowProperty; }
            set
            {
                // Only a real change does work, which also ends the loop through
                // ShowPropertyCkb_CheckedChanged.
                if(value != m_ShowProperty)
                {
                    InShowPropertyAssign = true;
                    m_ShowProperty = value;
                    TopRightPnl.Visible = value;
                    ShowPropertyCkb.Checked = value;
                    // Fills the grid at once from the last processed header when it is turned on.
                    // This is skipped while UpdateDisplay is running, because UpdateFormUI
                    // refreshes the grid itself, and skipped before any frame has been processed.
                    if (!InUpdate && LastDisplayDataType != null)
                    {
                        UpdatePropertyGrid(LastDisplayDataInfo);
                    }

                    InShowPropertyAssign = false;
                }
            }
        }

        /// <summary>
        /// Same -10 to 10 range the designer gives the two textboxes.
        /// </summary>
        private ColorDepthRangeStruct m_ColorDepthRange = new ColorDepthRangeStruct { Min = -10, Max = 10 };
        /// <summary>
        /// Depth span mapped onto the colour scale of depth images and of the 3D view. The getter
        /// returns the unrounded values, while the textboxes show three decimals.
        /// </summary>
        public ColorDepthRangeStruct ColorDepthRange
        {
            get{return m_ColorDepthRange;}
            set
            {
                // Catches the Min >= Max throw below and any failure while syncing the textboxes,
                // so a bad assignment leaves the earlier range in place and raises nothing.
                try
                {
                    // An unchanged range does nothing: no event, no redraw.
                    if(value.Max != m_ColorDepthRange.Max || value.Min != m_ColorDepthRange.Min)
                    {
                        // Equal bounds are also rejected; for example Min 5, Max 5 throws and is
                        // swallowed, so the previous range stays.
                        if (value.Min >= value.Max)
                        {
                            throw new ArgumentOutOfRangeException("Invalid input. Min should be smaller than Max");
                        }
                        m_ColorDepthRange = value;
                        // The 3D view gets the new limits straight away, while 2D depth images
                        // pick them up on the next pass through m_ColorDepthRange.
                        Displayer3D.ColorDepthImageMin = value.Min;
                        Displayer3D.ColorDepthImageMax = value.Max;
                        // The textbox shows a value rounded to three decimals while the field
                        // keeps the raw one; for example 1.23456 shows as 1.235.
                        ColorDepthRangeMinFVTbx.Value = (float)Math.Round(value.Min, 3);
                        // Each box's bound follows the other box's value, so the Max box cannot go
                        // below Min and the Min box cannot go above Max. Min is written first and
                        // Max second, each followed by the bound it sets on the other box.
                        ColorDepthRangeMaxFVTbx.MinValue = ColorDepthRangeMinFVTbx.Value;
                        ColorDepthRangeMaxFVTbx.Value = (float)Math.Round(value.Max, 3);
                        ColorDepthRangeMinFVTbx.MaxValue = ColorDepthRangeMaxFVTbx.Value;

                        // Wakes the worker so depth images are regenerated with the new range.
                        NewColorDepthRangeFlag = true;
                        if (ColorDepthRangeChanged != null)
                        {
                            ColorDepthRangeChanged(this, m_ColorDepthRange);
                        }
                    }
                }
                catch
                {
                    //ignore exceptions
                }
            }
        }

        private byte m_GrayIndex = 0;
        /// <summary>
        /// Channel shown in 2D mode, as a position in GrayIndexCbx. For 2D frames it is also the
        /// image plane used by GetGrayBitmap and by the pixel lookup.
        /// </summary>
        public byte GrayIndex
        {
            get { return m_GrayIndex; }
            set
            {
                InGrayIndexAssign = true;
                if (value != m_GrayIndex)
                {
                    // The index must name an existing combo item. This throw is not caught here,
                    // so callers see ArgumentOutOfRangeException; with an empty list any nonzero
                    // value throws.
                    if (value >= GrayIndexCbx.Items.Count)
                    {
                        throw new ArgumentOutOfRangeException("Invalid input. Index out of range");
                    }
                    m_GrayIndex = value;
                    // Setting SelectedIndex raises GrayIndexCbx_SelectedIndexChanged, which
                    // assigns the same value back; the equality test above ends that call.
                    GrayIndexCbx.SelectedIndex = value;
                    // Wakes the worker so the new channel is drawn.
                    NewGrayIndexFlag = true;
                }
                InGrayIndexAssign = false;
            }
        }

        private Boolean m_AutoColorDepthRange = false;
        /// <summary>
        /// When true, every UpdateDisplay pass refits the colour range to the frame being shown.
        /// </summary>
        public Boolean AutoColorDepthRange
        {
            get { return m_AutoColorDepthRange; }
            set
            {
                InAutoColorDepthRangeAssign = true;
                // Unlike the other setters this one has no equality check, so assigning the same
                // value still raises a redraw.
                m_AutoColorDepthRange = value;
                AutoColorDepthRangeCkb.Checked = value;
                InAutoColorDepthRangeAssign = false;
                NewAutoColorDepthRangeFlag = true;
            }
        }

        /// <summary>
        /// Direct pass-through to the main 3D displayer; the tile 3D displayer is not affected.
        /// </summary>
        public MPDisplayer3D.RotateModeEnumType Displayer3DRotateMode
        {
            get { return Displayer3D.RotateMode; }
            set { Displayer3D.RotateMode = value; }
        }
        public Single Displayer3DRotatePhase
        {
            get { return Displayer3D.RotatePhase; }
            set { Displayer3D.RotatePhase = value; }
        }
        /// <summary>
        /// Screenshot comes from the main 3D view only.
        /// </summary>
        public Bitmap Displayer3DScreenshot
        {
            get { return Displayer3D.Screenshot; }
        }
        public MPDisplayer3D.ViewMatrixStruct Displayer3DViewMatrix
        {
            set { Displayer3D.ViewMatrix = value; }
            get { return Displayer3D.ViewMatrix; }
        }
        /// <summary>
        /// Redraws the main 3D view on request, outside the worker's update cycle.
        /// </summary>
        public void Displayer3DRefresh()
        {
            Displayer3D.Refresh();
        }

        /// <summary>
        /// The bitmap currently held by the main 2D view, including any centre overlay drawn into
        /// it.
        /// </summary>
        public Bitmap Displayer2DBitmap
        {
            get { return Displayer2D.Bitmap; }
        }
        /// <summary>
        /// Write-only. Any assignment, true or false, hides the property panel; true also hides the
        /// whole bottom strip of controls.
        /// </summary>
        public Boolean FullScreenMode
        { set { ShowProperty = false; BottomPnl.Visible = !value; } }

        private Boolean mShowCenterCircle = false;
        /// <summary>
        /// When true, UpdateDisplay draws two horizontal lines and a circle into the main 2D bitmap
        /// after each render.
        /// </summary>
        public Boolean ShowCenterCircle
        {
            get { return mShowCenterCircle;  }
            set{ mShowCenterCircle = value; }
        }

        private int mCenterCircleRadius = 40;
        /// <summary>
        /// Overlay radius in bitmap pixels, not screen pixels. No range check is made.
        /// </summary>
        public int CenterCircleRadius
        {
            get { return mCenterCircleRadius; }
            set { mCenterCircleRadius = value; }
        }

        /// <summary>
        /// True from a Display call until the worker picks the frame up and clears NewDataFlag.
        /// </summary>
        public Boolean DuringUpdate { get { return NewDataFlag; } }

        /// <summary>
        /// Serialises the Display overloads so that the frame slot, type tag and FPS history are
        /// written together.
        /// </summary>
        private Object InputLocker = new Object();
        /// <summary>
        /// Serialises UpdateDisplay passes.
        /// </summary>
        private Object UpdateLocker = new Object();

        /// <summary>
        /// One slot per frame type. Only the slot named by NewDisplayDataType holds the current
        /// frame; the other slots keep whatever was stored last.
        /// </summary>
        private UnmanagedDataFrameFloat3DStruct DisplayData_UnmanagedFloat3D;
        private UnmanagedDataFrameFix3DStruct DisplayData_UnmanagedFix3D;
        private UnmanagedDataFrameFixZMapStruct DisplayData_UnmanagedFixZMap;
        private UnmanagedDataFrameFixZMapSimpleStruct DisplayData_UnmanagedFixZMapSimple;
        private UnmanagedDataFrame2DStruct DisplayData_Unmanaged2D;
        private ManagedDataFrameFloat3DStruct DisplayData_ManagedFloat3D;
        private ManagedDataFrameFix3DStruct DisplayData_ManagedFix3D;
        private ManagedDataFrameFixZMapStruct DisplayData_ManagedFixZMap;
        private ManagedDataFrameFixZMapSimpleStruct DisplayData_ManagedFixZMapSimple;
        private ManagedDataFrame2DStruct DisplayData_Managed2D;
        /// <summary>
        /// Set by every Display overload and cleared by the worker just before it renders.
        /// </summary>
        private Boolean NewDataFlag = false;
        /// <summary>
        /// Type of the latest frame received; null until the first Display call.
        /// </summary>
        private Type NewDisplayDataType = null;
        /// <summary>
        /// Type of the frame UpdateDisplay last processed. It is compared with NewDisplayDataType
        /// to detect a change of frame type, and it selects the slot used for pixel info and auto
        /// ranging.
        /// </summary>
        private Type LastDisplayDataType = null;
        private HeadPackStructType NewDisplayDataInfo;
        private HeadPackStructType LastDisplayDataInfo;
        /// <summary>
        /// Channel count used to build GrayIndexCbx; the list is rebuilt only when this count
        /// changes.
        /// </summary>
        private Byte LastDataNumber = 0;

        /// <summary>
        /// Auxiliary image chosen for Gray mode, recomputed from the combo selection on each pass.
        /// </summary>
        private Auxiliary2DType m_Auxiliary2DType = Auxiliary2DType.Gray;
        public Auxiliary2DType Auxiliary2DType { get { return m_Auxiliary2DType; } }

        /// <summary>
        /// True while the Invoke body of UpdateDisplay runs on the UI thread.
        /// </summary>
        private Boolean InUpdate = false;
        /// <summary>
        /// Forces the layout and mode block in UpdateDisplay to run even when the frame type has
        /// not changed.
        /// </summary>
        private Boolean newDisplayModeSetFlag = false;
        /// <summary>
        /// Only wakes the worker; the layout work is driven by newDisplayModeSetFlag.
        /// </summary>
        private Boolean tileDisplayEnableChangeFlag = false;
        /// <summary>
        /// Number of filled SnapTime entries, capped at FPSCalcTimes.
        /// </summary>
        private int FPSBeginCount = 0;
        /// <summary>
        /// Arrival times with the newest at index 0. It is created on the first RecordFPS call.
        /// </summary>
        private DateTime[] SnapTime;
        /// <summary>
        /// Maps a language code to a map from English text to the translated text.
        /// </summary>
        private Dictionary<String, Dictionary<String, String>> mLanguageDictionary;
        /// <summary>
        /// Default code. It has no dictionary, so Translate returns English keys unchanged.
        /// </summary>
        private String mLanguage = "en-us";

        /// <summary>
        /// Only ends the worker loop; a pass already in progress finishes first.
        /// </summary>
        public void Close()
        {
            DisplayUpdateThreadEn = false;
        }
        public MPDisplayModule()
        {
            // Must come first, because the panels built here are the parents of the displayers
            // created below.
            InitializeComponent();
            PropertyPtg = new MPPropertyGrid() ;
            PropertyPtg.Parent = PropertyPnl;
            PropertyPtg.Dock= DockStyle.Fill;
            PropertyPtg.Height = 2530;
            PropertyPtg.HelpVisible = false;
            PropertyPtg.ToolbarVisible = false;
            PropertyPtg.PropertySort = PropertySort.NoSort;

            // The 3D view is visible at start, matching the default Display3DModel mode.
            Displayer3D = new MPDisplayer3D();
            
            Displayer3D.Parent = DisplayAreaPnl;
            Displayer3D.Dock = DockStyle.Fill;
            Displayer2D = new MPDisplayer2D();
            Displayer2D.BackColor = Color.Black;
            // Hidden until a mode other than 3D is chosen; UpdateDisplay swaps visibility.
            Displayer2D.Visible = false;
            Displayer2D.Parent = DisplayAreaPnl;
            Displayer2D.Dock = DockStyle.Fill;
            // Moving the cursor over the main 2D view refreshes the pixel info panel.
            Displayer2D.PixelCordChange += Displayer2D_PixelCordChange;

            // The grid stays hidden until UpdateDisplay sees TileDisplayEnable on.
            TileDisplayPnl.Visible = false;
            TileDisplayer3D = new MPDisplayer3D();

            TileDisplayer3D.Parent = TileDisplayer3DPnl;
            TileDisplayer3D.Dock = DockStyle.Fill;
            TileDisplayer2DGray = new MPDisplayer2D();
            TileDisplayer2DGray.Parent = TileDisplayer2D_GrayPnl;
            TileDisplayer2DGray.Dock = DockStyle.Fill;
            TileDisplayer2DGray.PixelCordChange += TileDisplayer2DGray_PixelCordChange;
            TileDisplayer2DMask = new MPDisplayer2D();
            TileDisplayer2DMask.Parent = TileDisplayer2D_MaskPnl;
            TileDisplayer2DMask.Dock = DockStyle.Fill;
            TileDisplayer2DMask.PixelCordChange += TileDisplayer2DMask_PixelCordChange;
            TileDisplayer2DColorDepth = new MPDisplayer2D();
            TileDisplayer2DColorDepth.Parent = TileDisplayer2D_ColorDepthPnl;
            TileDisplayer2DColorDepth.Dock = DockStyle.Fill;
            TileDisplayer2DColorDepth.PixelCordChange += TileDisplayer2DColorDepth_PixelCordChange;

            // Started before the flags below are raised; the first pass happens once a frame
            // arrives or SetDisplayPnl's flags are seen.
            DisplayUpdateThread = new Thread(this.DisplayUpdateThreadFn);
            DisplayUpdateThreadEn = true;
            DisplayUpdateThread.Start();

            // With tile mode off this only raises the layout flags, so the first pass lays out the
            // main view.
            SetDisplayPnl();

            // BuildLanguage must run before ApplyLanguage, because Translate reads the dictionary
            // it creates.
            BuildLanguage();
            ApplyLanguage();
        }
        /// <summary>
        /// Asks the next worker pass to redo layout and mode selection. In tile mode it first
        /// selects Valid Mask, since only the mask radios stay enabled there.
        /// </summary>
        private void SetDisplayPnl()
        {
            if(TileDisplayEnable)
            {
                // Checking the radio outside the guard fires its handler, which also sets
                // DisplayMode. If no frame has arrived yet the setter refuses, so the radio shows
                // Valid Mask while m_DisplayMode keeps its old value.
                DisplayModeValidMaskRbt.Checked = true;
                DisplayMode = DisplayModeType.DisplayValidMask;
            }
            newDisplayModeSetFlag = true;
            tileDisplayEnableChangeFlag = true;
        }
        /// <summary>
        /// Fills the four tiles from the current frame slot: the 3D view, a colour depth image, the
        /// auxiliary image and a mask. For 3D frame types the mask tile follows whichever of the
        /// Valid or HDR mask radios is checked and is left as it was if neither is. Plain 2D frames
        /// hide three tiles and show only channel 0 in the gray tile, and an unknown or null type
        /// leaves every tile as it was.
        /// </summary>
        private void UpdateTileDisplay()
        {
            // Point-cloud frame: all four tiles are shown.
            if(NewDisplayDataType == typeof(UnmanagedDataFrameFloat3DStruct))
            {
                TileDisplayer3D.Visible = true;
                TileDisplayer2DColorDepth.Visible = true;
                TileDisplayer2DMask.Visible = true;

                TileDisplayer3D.Display(this.DisplayData_UnmanagedFloat3D);
                TileDisplayer2DGray.Bitmap = DisplayData_UnmanagedFloat3D.GetAuxiliaryBitmap( m_Auxiliary2DType);
                // The colour depth bitmap takes Max before Min, the same order as in the
                // single-view depth image.
                TileDisplayer2DColorDepth.Bitmap = DisplayData_UnmanagedFloat3D.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                if (DisplayModeValidMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_UnmanagedFloat3D.GetValidMaskBitmap();
                }
                else if (DisplayModeHDRMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_UnmanagedFloat3D.GetHDRMaskBitmap();
                }
            }
            else if(NewDisplayDataType == typeof(ManagedDataFrameFloat3DStruct))
            {
                TileDisplayer3D.Visible = true;
                TileDisplayer2DColorDepth.Visible = true;
                TileDisplayer2DMask.Visible = true;

                TileDisplayer3D.Display(this.DisplayData_ManagedFloat3D);
                TileDisplayer2DGray.Bitmap = DisplayData_ManagedFloat3D.GetAuxiliaryBitmap(m_Auxiliary2DType);
                TileDisplayer2DColorDepth.Bitmap = DisplayData_ManagedFloat3D.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                if (DisplayModeValidMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_ManagedFloat3D.GetValidMaskBitmap();
                }
                else if (DisplayModeHDRMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_ManagedFloat3D.GetHDRMaskBitmap();
                }
            }
            else if (NewDisplayDataType == typeof(UnmanagedDataFrameFix3DStruct))
            {
                TileDisplayer3D.Visible = true;
                TileDisplayer2DColorDepth.Visible = true;
                TileDisplayer2DMask.Visible = true;

                TileDisplayer3D.Display(this.DisplayData_UnmanagedFix3D);
                TileDisplayer2DGray.Bitmap = DisplayData_UnmanagedFix3D.GetAuxiliaryBitmap(m_Auxiliary2DType);
                TileDisplayer2DColorDepth.Bitmap = DisplayData_UnmanagedFix3D.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                if (DisplayModeValidMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_UnmanagedFix3D.GetValidMaskBitmap();
                }
                else if (DisplayModeHDRMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_UnmanagedFix3D.GetHDRMaskBitmap();
                }
            }
            else if (NewDisplayDataType == typeof(ManagedDataFrameFix3DStruct))
            {
                TileDisplayer3D.Visible = true;
                TileDisplayer2DColorDepth.Visible = true;
                TileDisplayer2DMask.Visible = true;

                TileDisplayer3D.Display(this.DisplayData_ManagedFix3D);
                TileDisplayer2DGray.Bitmap = DisplayData_ManagedFix3D.GetAuxiliaryBitmap(m_Auxiliary2DType);
                TileDisplayer2DColorDepth.Bitmap = DisplayData_ManagedFix3D.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                if (DisplayModeValidMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_ManagedFix3D.GetValidMaskBitmap();
                }
                else if (DisplayModeHDRMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_ManagedFix3D.GetHDRMaskBitmap();
                }
            }
            else if(NewDisplayDataType == typeof(UnmanagedDataFrameFixZMapStruct))
            {
                TileDisplayer3D.Visible = true;
                TileDisplayer2DColorDepth.Visible = true;
                TileDisplayer2DMask.Visible = true;

                TileDisplayer3D.Display(this.DisplayData_UnmanagedFixZMap);
                TileDisplayer2DGray.Bitmap = DisplayData_UnmanagedFixZMap.GetAuxiliaryBitmap(m_Auxiliary2DType);
                TileDisplayer2DColorDepth.Bitmap = DisplayData_UnmanagedFixZMap.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                if (DisplayModeValidMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_UnmanagedFixZMap.GetValidMaskBitmap();
                }
                else if (DisplayModeHDRMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_UnmanagedFixZMap.GetHDRMaskBitmap();
                }
            }
            else if(NewDisplayDataType == typeof(ManagedDataFrameFixZMapStruct))
            {
                TileDisplayer3D.Visible = true;
                TileDisplayer2DColorDepth.Visible = true;
                TileDisplayer2DMask.Visible = true;

                TileDisplayer3D.Display(this.DisplayData_ManagedFixZMap);
                TileDisplayer2DGray.Bitmap = DisplayData_ManagedFixZMap.GetAuxiliaryBitmap(m_Auxiliary2DType);
                TileDisplayer2DColorDepth.Bitmap = DisplayData_ManagedFixZMap.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                if (DisplayModeValidMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_ManagedFixZMap.GetValidMaskBitmap();
                }
                else if (DisplayModeHDRMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_ManagedFixZMap.GetHDRMaskBitmap();
                }
            }
            else if (NewDisplayDataType == typeof(UnmanagedDataFrameFixZMapSimpleStruct))
            {
                // Simplified depth maps have no HDR branch, which matches HDR mask being disabled
                // for them.
                TileDisplayer3D.Visible = true;
                TileDisplayer2DColorDepth.Visible = true;
                TileDisplayer2DMask.Visible = true;

                TileDisplayer3D.Display(this.DisplayData_UnmanagedFixZMapSimple);
                TileDisplayer2DGray.Bitmap = DisplayData_UnmanagedFixZMapSimple.GetAuxiliaryBitmap(m_Auxiliary2DType);
                TileDisplayer2DColorDepth.Bitmap = DisplayData_UnmanagedFixZMapSimple.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                if (DisplayModeValidMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_UnmanagedFixZMapSimple.GetValidMaskBitmap();
                }
            }
            else if (NewDisplayDataType == typeof(ManagedDataFrameFixZMapSimpleStruct))
            {
                TileDisplayer3D.Visible = true;
                TileDisplayer2DColorDepth.Visible = true;
                TileDisplayer2DMask.Visible = true;

                TileDisplayer3D.Display(this.DisplayData_ManagedFixZMapSimple);
                TileDisplayer2DGray.Bitmap = DisplayData_ManagedFixZMapSimple.GetAuxiliaryBitmap(m_Auxiliary2DType);
                TileDisplayer2DColorDepth.Bitmap = DisplayData_ManagedFixZMapSimple.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                if (DisplayModeValidMaskRbt.Checked)
                {
                    TileDisplayer2DMask.Bitmap = DisplayData_ManagedFixZMapSimple.GetValidMaskBitmap();
                }
            }
            else if (NewDisplayDataType == typeof(ManagedDataFrame2DStruct))
            {
                // 2D frames have no 3D data, so only the gray tile stays visible and it always
                // shows plane 0, whatever GrayIndex says.
                TileDisplayer3D.Visible = false;
                TileDisplayer2DColorDepth.Visible = false;
                TileDisplayer2DMask.Visible = false;
                TileDisplayer2DGray.Bitmap = DisplayData_Managed2D.GetGrayBitmap(0); 
            }
            else if (NewDisplayDataType == typeof(UnmanagedDataFrame2DStruct))
            {
                TileDisplayer3D.Visible = false;
                TileDisplayer2DColorDepth.Visible = false;
                TileDisplayer2DMask.Visible = false;
                TileDisplayer2DGray.Bitmap = DisplayData_Unmanaged2D.GetGrayBitmap(0);
            }
        }
        /// <summary>
        /// Converts an untyped frame by its header format and forwards it to the typed overload. A
        /// format outside the five handled cases is dropped without any display.
        /// </summary>
        public void Display(UnmanagedDataFrameUndefinedStruct DataFrame)
        {
            switch(DataFrame.FrameInfo.DataInfo.DataFormat)
            {
                case DataFormatType.FloatPointCloud:
                    Display(DataFrame.ToUnmanagedFloat3D());
                    break;
                case DataFormatType.FixPointCloud:
                    Display(DataFrame.ToUnmanagedFix3D());
                    break;
                case DataFormatType.FixZMap:
                    Display(DataFrame.ToUnmanagedFixZMap());
                    break;
                case DataFormatType.FixZMapSimple:
                    Display(DataFrame.ToUnmanagedFixZMapSimple());
                    break;
                case DataFormatType.Image2D:
                    Display(DataFrame.ToUnmanaged2D());
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Hands a frame to the display pipeline. Each typed overload follows the same steps: under
        /// InputLocker it stamps the arrival time, records it for the FPS average, stores the frame
        /// in its own slot, tags the type and raises NewDataFlag. The frame is drawn later by the
        /// worker; when several arrive between passes only the last one is drawn.
        /// </summary>
        public void Display(ManagedDataFrameFloat3DStruct DataFrame)
        {
            lock (InputLocker)
            {
                // Local time stamp; the field of the same name is the FPS history that RecordFPS
                // fills.
                DateTime SnapTime = DateTime.Now;
                InputCycleTime = (SnapTime - InputTimeLast).TotalMilliseconds;
                InputTimeLast = SnapTime;

                // Done inside the lock so that concurrent producers cannot interleave the shifting
                // of the history array.
                RecordFPS();

                DisplayData_ManagedFloat3D = DataFrame;

                // Header used by the labels and the property grid on the next pass.
                NewDisplayDataInfo = DataFrame.FrameInfo;
                // The type tag decides which slot the worker reads and which modes it enables.
                NewDisplayDataType = typeof(ManagedDataFrameFloat3DStruct);
                // Raised last, after slot, header and type are all written.
                NewDataFlag = true;
            }
        }
        /// <summary>
        /// Fixed-point point cloud; pixel info scales its integer coordinates by the header
        /// increments.
        /// </summary>
        public void Display(ManagedDataFrameFix3DStruct DataFrame)
        {
            lock (InputLocker)
            {
                DateTime SnapTime = DateTime.Now;
                InputCycleTime = (SnapTime - InputTimeLast).TotalMilliseconds;
                InputTimeLast = SnapTime;

                RecordFPS();

                DisplayData_ManagedFix3D = DataFrame;

                NewDisplayDataInfo = DataFrame.FrameInfo;
                NewDisplayDataType = typeof(ManagedDataFrameFix3DStruct);
                NewDataFlag = true;
            }
        }
        /// <summary>
        /// Depth map without stored X and Y; pixel info derives them from the pixel position and
        /// sensor geometry.
        /// </summary>
        public void Display(ManagedDataFrameFixZMapStruct DataFrame)
        {
            lock (InputLocker)
            {
                DateTime SnapTime = DateTime.Now;
                InputCycleTime = (SnapTime - InputTimeLast).TotalMilliseconds;
                InputTimeLast = SnapTime;

                RecordFPS();

                DisplayData_ManagedFixZMap = DataFrame;

                NewDisplayDataInfo = DataFrame.FrameInfo;
                NewDisplayDataType = typeof(ManagedDataFrameFixZMapStruct);
                NewDataFlag = true;
            }
        }
        /// <summary>
        /// Simplified depth map: only Z values per pixel, with the mask taken from each Z value.
        /// </summary>
        public void Display(ManagedDataFrameFixZMapSimpleStruct DataFrame)
        {
            lock (InputLocker)
            {
                DateTime SnapTime = DateTime.Now;
                InputCycleTime = (SnapTime - InputTimeLast).TotalMilliseconds;
                InputTimeLast = SnapTime;

                RecordFPS();

                DisplayData_ManagedFixZMapSimple = DataFrame;

                NewDisplayDataInfo = DataFrame.FrameInfo;
                NewDisplayDataType = typeof(ManagedDataFrameFixZMapSimpleStruct);
                NewDataFlag = true;
            }
        }
        /// <summary>
        /// Plain 2D image. Its tag limits the view to Gray and makes the channel list numbered
        /// planes.
        /// </summary>
        public void Display(ManagedDataFrame2DStruct DataFrame)
        {
            lock (InputLocker)
            {
                DateTime SnapTime = DateTime.Now;
                InputCycleTime = (SnapTime - InputTimeLast).TotalMilliseconds;
                InputTimeLast = SnapTime;

                RecordFPS();

                DisplayData_Managed2D = DataFrame;

                NewDisplayDataInfo = DataFrame.FrameInfo;
                // After this tag the DisplayMode setter accepts only DisplayGray.
                NewDisplayDataType = typeof(ManagedDataFrame2DStruct);
                NewDataFlag = true;
            }
        }
        /// <summary>
        /// Unmanaged counterpart of the point-cloud overload; rendering and pixel lookup treat the
        /// managed and unmanaged forms alike.
        /// </summary>
        public void Display(UnmanagedDataFrameFloat3DStruct DataFrame)
        {
            lock (InputLocker)
            {
                DateTime SnapTime = DateTime.Now;
                InputCycleTime = (SnapTime - InputTimeLast).TotalMilliseconds;
                InputTimeLast = SnapTime;

                RecordFPS();

                DisplayData_UnmanagedFloat3D = DataFrame;

                NewDisplayDataInfo = DataFrame.FrameInfo;
                NewDisplayDataType = typeof(UnmanagedDataFrameFloat3DStruct);
                NewDataFlag = true;
            }
        }
        public void Display(UnmanagedDataFrameFix3DStruct DataFrame)
        {
            lock (InputLocker)
            {
                DateTime SnapTime = DateTime.Now;
                InputCycleTime = (SnapTime - InputTimeLast).TotalMilliseconds;
                InputTimeLast = SnapTime;

                RecordFPS();

                DisplayData_UnmanagedFix3D = DataFrame;

                NewDisplayDataInfo = DataFrame.FrameInfo;
                NewDisplayDataType = typeof(UnmanagedDataFrameFix3DStruct);
                NewDataFlag = true;
            }
        }
        public void Display(UnmanagedDataFrameFixZMapStruct DataFrame)
        {
            lock (InputLocker)
            {
                DateTime SnapTime = DateTime.Now;
                InputCycleTime = (SnapTime - InputTimeLast).TotalMilliseconds;
                InputTimeLast = SnapTime;

                RecordFPS();

                DisplayData_UnmanagedFixZMap = DataFrame;

                NewDisplayDataInfo = DataFrame.FrameInfo;
                NewDisplayDataType = typeof(UnmanagedDataFrameFixZMapStruct);
                NewDataFlag = true;
            }
        }
        /// <summary>
        /// Unmanaged simplified depth map.
        /// </summary>
        public void Display(UnmanagedDataFrameFixZMapSimpleStruct DataFrame)
        {
            lock (InputLocker)
            {
                DateTime SnapTime = DateTime.Now;
                InputCycleTime = (SnapTime - InputTimeLast).TotalMilliseconds;
                InputTimeLast = SnapTime;

                RecordFPS();

                DisplayData_UnmanagedFixZMapSimple = DataFrame;

                NewDisplayDataInfo = DataFrame.FrameInfo;
                // After this tag the DisplayMode setter rejects DisplayHDRMask.
                NewDisplayDataType = typeof(UnmanagedDataFrameFixZMapSimpleStruct);
                NewDataFlag = true;
            }
        }
        /// <summary>
        /// Unmanaged 2D image, handled like the managed one.
        /// </summary>
        public void Display(UnmanagedDataFrame2DStruct DataFrame)
        {
            lock (InputLocker)
            {
                DateTime SnapTime = DateTime.Now;
                InputCycleTime = (SnapTime - InputTimeLast).TotalMilliseconds;
                InputTimeLast = SnapTime;

                RecordFPS();

                DisplayData_Unmanaged2D = DataFrame;

                NewDisplayDataInfo = DataFrame.FrameInfo;
                NewDisplayDataType = typeof(UnmanagedDataFrame2DStruct);
                NewDataFlag = true;
            }
        }

        /// <summary>
        /// Worker loop. It spins on the dirty flags and runs one UpdateDisplay for any of them.
        /// Flags are cleared before the pass, so a flag raised during the pass causes another pass
        /// right after.
        /// </summary>
        private void DisplayUpdateThreadFn()
        {
            while (DisplayUpdateThreadEn)
            {
                if(NewDataFlag || NewColorDepthRangeFlag || NewGrayIndexFlag || NewDisplayModeFlag || NewAutoColorDepthRangeFlag || tileDisplayEnableChangeFlag)
                {
                    NewDataFlag = false;
                    NewColorDepthRangeFlag = false;
                    NewGrayIndexFlag = false;
                    NewDisplayModeFlag = false;
                    NewAutoColorDepthRangeFlag = false;
                    tileDisplayEnableChangeFlag = false;

                    // Blocks this thread until the UI thread has finished the Invoke body.
                    UpdateDisplay();
                }
            }
        }
        /// <summary>
        /// Renders the latest frame. Under UpdateLocker it runs one body on the UI thread that, in
        /// order, redoes layout and mode choice on a type change, rebuilds the channel list, maps
        /// the channel to an auxiliary image type, swaps the main views, refits the colour range if
        /// asked, renders to the main view or the tiles, draws the overlay and refreshes the
        /// labels. If Invoke throws, for example once the control has no window handle, the pass
        /// ends through the catch.
        /// </summary>
        private void UpdateDisplay()
        {
            lock (UpdateLocker)
            {
                //Update displayer
                try
                {
                    this.Invoke(new Action(() =>
                    {
                        // Lets the ShowProperty setter know the grid will be refreshed by this
                        // pass.
                        InUpdate = true;
                        byte DataNumber = 0;

                        // True when the last processed frame was a plain 2D image.
                        Boolean LastDataType2DFlag = LastDisplayDataType == typeof(ManagedDataFrame2DStruct) || LastDisplayDataType == typeof(UnmanagedDataFrame2DStruct);
                        // True when the last processed frame was a 2D image or no frame has been
                        // processed yet.
                        Boolean LastDataTypeSimpleFlag = LastDisplayDataType == typeof(ManagedDataFrame2DStruct) || LastDisplayDataType == typeof(UnmanagedDataFrame2DStruct) || LastDisplayDataType == null;
                        // True when the new frame is a plain 2D image.
                        Boolean NewDataType2DFlag = NewDisplayDataType == typeof(ManagedDataFrame2DStruct) || NewDisplayDataType == typeof(UnmanagedDataFrame2DStruct);
                        // True when the new frame is any non-2D type, that is, one with depth
                        // data.
                        Boolean NewDataTypeSimpleFlag = NewDisplayDataType != typeof(ManagedDataFrame2DStruct) && NewDisplayDataType != typeof(UnmanagedDataFrame2DStruct) && NewDisplayDataType != null;
                        // True only for simplified depth maps, which lack HDR masks and a
                        // per-pixel gray value.
                        Boolean DataTypeSimpleFlag = NewDisplayDataType == typeof(UnmanagedDataFrameFixZMapSimpleStruct) || NewDisplayDataType == typeof(ManagedDataFrameFixZMapSimpleStruct);
                        // Runs on the first frame, on any change of frame type, and when
                        // SetDisplayPnl forced it.
                        if (NewDisplayDataType != LastDisplayDataType || newDisplayModeSetFlag) //First time of enter a new type DataFrame
                        {
                            if (TileDisplayEnable == false)
                            {
                                TileDisplayPnl.Visible = false;
                                DisplayAreaPnl.Visible = true;

                                // The 3D and depth views need depth data, so 2D frames disable
                                // them; Gray is always available in single view.
                                DisplayMode3DRbt.Enabled = NewDataTypeSimpleFlag;
                                DisplayModeDepthImageRbt.Enabled = NewDataTypeSimpleFlag;
                                DisplayModeGrayRbt.Enabled = true;
                            }
                            else
                            {
                                DisplayAreaPnl.Visible = false;
                                TileDisplayPnl.Visible = true;

                                // In tile mode the 3D, depth and gray views are all shown as
                                // tiles, so only the mask radios stay enabled, choosing the mask
                                // tile content.
                                DisplayMode3DRbt.Enabled = false;
                                DisplayModeDepthImageRbt.Enabled = false;
                                DisplayModeGrayRbt.Enabled = false;
                            }

                            DisplayModeValidMaskRbt.Enabled = NewDataTypeSimpleFlag;
                            // HDR mask needs depth data and is not offered for simplified depth
                            // maps.
                            DisplayModeHDRMaskRbt.Enabled = NewDataTypeSimpleFlag && (DataTypeSimpleFlag == false);
                            
                            
                            // Picks a starting mode for the new type. 2D frames go to Gray; coming
                            // from 2D or from nothing goes to 3D; a simplified depth map replacing
                            // a frame shown as HDR mask goes to 3D; and a forced pass in single
                            // view resets to 3D. Example: turning tile mode on during point clouds
                            // keeps Valid Mask, because the last branch needs tile mode off, and
                            // turning it off again resets to 3D.
                            if (NewDataTypeSimpleFlag == false)
                            {
                                DisplayMode = DisplayModeType.DisplayGray;
                            }
                            else if (LastDataTypeSimpleFlag)
                            {
                                DisplayMode = DisplayModeType.Display3DModel;
                            }
                            else if((DataTypeSimpleFlag && (DisplayMode == DisplayModeType.DisplayHDRMask)) || (newDisplayModeSetFlag && (TileDisplayEnable == false)))
                            {
                                DisplayMode = DisplayModeType.Display3DModel;
                            }
                            // Cleared here so that later passes only run this block on a type
                            // change.
                            if(newDisplayModeSetFlag)
                            {
                                newDisplayModeSetFlag = false;
                            }
                        }

                        // 2D frames take their plane count from the header.
                        if (NewDataType2DFlag)
                        {
                            if (NewDisplayDataType == typeof(ManagedDataFrame2DStruct))
                            {
                                DataNumber = DisplayData_Managed2D.FrameInfo.DataInfo.DataNumber;
                            }
                            else
                            {
                                DataNumber = DisplayData_Unmanaged2D.FrameInfo.DataInfo.DataNumber;
                            }
                        }
                        else if(NewDataTypeSimpleFlag && DataTypeSimpleFlag == false)
                        {
                            // Full 3D frames carry one gray value per pixel, counted as one
                            // channel; simplified maps start from zero.
                            DataNumber = 1;
                        }


                        Boolean whiteFlag = NewDisplayDataInfo.HasAuxiliaryWhiteImage;
                        Boolean RGBFlag = NewDisplayDataInfo.HasAuxiliaryRGBImage;
                        // A white image adds one channel and an RGB image three. Example: a point
                        // cloud with both gives 1 + 1 + 3 = 5, and the list then gets six items
                        // because an RGB composite entry is added too.
                        if (whiteFlag) DataNumber += 1;
                        if (RGBFlag) DataNumber += 3;


                        // The list is rebuilt only when the count changes or the frame switches
                        // between 2D and 3D, so the user's channel choice survives across frames
                        // of the same layout.
                        if (DataNumber != LastDataNumber || LastDataType2DFlag != NewDataType2DFlag)
                        {
                            // Clearing sets SelectedIndex to -1; the handler ignores negative
                            // indexes.
                            GrayIndexCbx.Items.Clear();

                            // With zero or one channel there is nothing to choose, so the list is
                            // hidden and the channel reset.
                            if( DataNumber == 0 || DataNumber == 1)
                            {//Gray image or no image
                                GrayIndexCbx.Visible = false;
                                m_GrayIndex = 0;
                            }
                            else
                            {
                                if (NewDataType2DFlag)
                                {
                                    // 2D planes are listed by number, 0 to DataNumber-1.
                                    for (int i = 0; i < DataNumber; i++)
                                    {
                                        GrayIndexCbx.Items.Add(i.ToString());
                                    }
                                }                                    
                                else
                                {
                                    // Items are added in a fixed order: Gray, White, then Red,
                                    // Green, Blue and the RGB composite. The mapping below relies
                                    // on that order.
                                    if (DataTypeSimpleFlag == false)
                                    {
                                        GrayIndexCbx.Items.Add(Translate("Gray Channel"));
                                    }
                                    if (whiteFlag)
                                    {
                                        GrayIndexCbx.Items.Add(Translate("White Channel"));
                                    }
                                    if(RGBFlag)
                                    {
                                        GrayIndexCbx.Items.Add(Translate("Red Channel"));
                                        GrayIndexCbx.Items.Add(Translate("Green Channel"));
                                        GrayIndexCbx.Items.Add(Translate("Blue Channel"));
                                        GrayIndexCbx.Items.Add(Translate("RGB Channel"));
                                    }
                                }
                                
                                // Zeroed before SelectedIndex so that the handler's GrayIndex = 0
                                // finds the value unchanged and raises no extra redraw.
                                m_GrayIndex = 0;
                                GrayIndexCbx.SelectedIndex = 0; //于此同时会触发GrayIndex值的改变
                                GrayIndexCbx.Visible = true;
                            }
                            LastDataNumber = DataNumber;
                        }

                        // Converts the list position to an Auxiliary2DType. The shifts add back
                        // entries the list leaves out, treating the enum as numbered Gray 0, W 1,
                        // R 2, G 3, B 4, RGB 5. A hidden or empty list gives -1, which counts as
                        // 0.
                        Int32 tempAux2DType = GrayIndexCbx.SelectedIndex;
                        if (tempAux2DType < 0) tempAux2DType = 0;
                        // Simplified maps have no Gray item, so every position moves up one.
                        if (DataTypeSimpleFlag && (whiteFlag || RGBFlag))
                        {
                            tempAux2DType++;
                        }
                        // Without a white image the list has no White item, so positions from Red
                        // on move up one more. Example: a point cloud with RGB only and "Green
                        // Channel" at position 2 becomes 3; a simplified map with RGB only and
                        // "Red Channel" at position 0 gets +1 twice and becomes 2.
                        if (whiteFlag == false)
                        {
                            if (RGBFlag)
                            {
                                if (DataTypeSimpleFlag || GrayIndexCbx.SelectedIndex > 0)
                                {
                                    tempAux2DType++;
                                }
                            }
                        }
                        m_Auxiliary2DType = (Auxiliary2DType)(tempAux2DType);
                        // Updated before rendering so that the auto range below and any pixel
                        // lookup use the new frame's slot.
                        LastDisplayDataType = NewDisplayDataType;

                        // Each swap happens only when the wrong view is visible, so an unchanged
                        // mode causes no flicker.
                        if (DisplayMode == DisplayModeType.Display3DModel && Displayer3D.Visible == false)
                        {
                            Displayer3D.Visible = true;
                            Displayer2D.Visible = false;
                        }
                        else if (DisplayMode != DisplayModeType.Display3DModel && Displayer2D.Visible == false)
                        {
                            Displayer2D.Visible = true;
                            Displayer3D.Visible = false;
                        }

                        // Refits the colour range on every pass in auto mode and once on the first
                        // pass. The range setter raises NewColorDepthRangeFlag, which is cleared
                        // again because this pass already renders with the new range.
                        if (m_AutoColorDepthRange || m_IsFirstOpen)
                        {
                            m_IsFirstOpen = false;
                            ExecuteColorDepthRangeAuto(3, 0.002F, 0.05F);
                            NewColorDepthRangeFlag = false;
                        }

                        // Stays true unless single view meets an unknown frame type; only then are
                        // the labels left alone.
                        Boolean autoFlag = true;
                        if (TileDisplayEnable)
                        {
                            UpdateTileDisplay();
                        }
                        else
                        {
                            if (NewDisplayDataType == typeof(UnmanagedDataFrameFloat3DStruct))
                            {
                                // A zero binning state means unbinned; any other value switches
                                // the 2D view to binned display.
                                if (NewDisplayDataInfo.BasicSetings.BinningState == 0)
                                {
                                    Displayer2D.Binning = false;
                                }
                                else
                                {
                                    Displayer2D.Binning = true;
                                }
                                // Exactly one view is updated per pass, chosen by the current
                                // mode.
                                switch (DisplayMode)
                                {
                                    case DisplayModeType.Display3DModel:
                                        Displayer3D.Display(this.DisplayData_UnmanagedFloat3D);
                                        break;
                                    case DisplayModeType.DisplayDepthImage:
                                        // Colour depth image built with the current range, Max
                                        // first and Min second.
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFloat3D.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                                        break;
                                    case DisplayModeType.DisplayValidMask:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFloat3D.GetValidMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayHDRMask:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFloat3D.GetHDRMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayGray:
                                        // Auxiliary image chosen by the channel list mapping
                                        // above.
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFloat3D.GetAuxiliaryBitmap(m_Auxiliary2DType);
                                        break;
                                }
                            }
                            else if (NewDisplayDataType == typeof(UnmanagedDataFrameFix3DStruct))
                            {
                                if (NewDisplayDataInfo.BasicSetings.BinningState == 0)
                                {
                                    Displayer2D.Binning = false;
                                }
                                else
                                {
                                    Displayer2D.Binning = true;
                                }
                                switch (DisplayMode)
                                {
                                    case DisplayModeType.Display3DModel:
                                        Displayer3D.Display(this.DisplayData_UnmanagedFix3D);
                                        break;
                                    case DisplayModeType.DisplayDepthImage:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFix3D.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                                        break;
                                    case DisplayModeType.DisplayValidMask:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFix3D.GetValidMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayHDRMask:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFix3D.GetHDRMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayGray:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFix3D.GetAuxiliaryBitmap(m_Auxiliary2DType);
                                        break;
                                }
                            }
                            else if (NewDisplayDataType == typeof(UnmanagedDataFrameFixZMapStruct))
                            {
                                if (NewDisplayDataInfo.BasicSetings.BinningState == 0)
                                {
                                    Displayer2D.Binning = false;
                                }
                                else
                                {
                                    Displayer2D.Binning = true;
                                }
                                switch (DisplayMode)
                                {
                                    case DisplayModeType.Display3DModel:
                                        Displayer3D.Display(this.DisplayData_UnmanagedFixZMap);
                                        break;
                                    case DisplayModeType.DisplayDepthImage:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFixZMap.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                                        break;
                                    case DisplayModeType.DisplayValidMask:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFixZMap.GetValidMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayHDRMask:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFixZMap.GetHDRMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayGray:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFixZMap.GetAuxiliaryBitmap(m_Auxiliary2DType);
                                        break;
                                }
                            }
                            else if (NewDisplayDataType == typeof(UnmanagedDataFrameFixZMapSimpleStruct))
                            {
                                if (NewDisplayDataInfo.BasicSetings.BinningState == 0)
                                {
                                    Displayer2D.Binning = false;
                                }
                                else
                                {
                                    Displayer2D.Binning = true;
                                }
                                // No HDR case here, because the mode setter and the disabled radio
                                // keep simplified maps out of HDR mask mode.
                                switch (DisplayMode)
                                {
                                    case DisplayModeType.Display3DModel:
                                        Displayer3D.Display(this.DisplayData_UnmanagedFixZMapSimple);
                                        break;
                                    case DisplayModeType.DisplayDepthImage:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFixZMapSimple.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                                        break;
                                    case DisplayModeType.DisplayValidMask:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFixZMapSimple.GetValidMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayGray:
                                        Displayer2D.Bitmap = DisplayData_UnmanagedFixZMapSimple.GetAuxiliaryBitmap(m_Auxiliary2DType);
                                        break;
                                }
                            }
                            else if (NewDisplayDataType == typeof(UnmanagedDataFrame2DStruct))
                            {
                                if (NewDisplayDataInfo.BasicSetings.BinningState == 0)
                                {
                                    Displayer2D.Binning = false;
                                }
                                else
                                {
                                    Displayer2D.Binning = true;
                                }
                                // 2D frames only ever reach Gray mode, so that is the only case
                                // handled.
                                switch (DisplayMode)
                                {                                    
                                    case DisplayModeType.DisplayGray:
                                        // Exposure prediction frames get their own colour
                                        // rendering in place of a plain gray plane.
                                        if (DisplayData_Unmanaged2D.FrameInfo.BasicSetings.WorkingMode == WorkingModeType.ExposurePrediction2D) //if it is pre-exposure , then display it as colored graph
                                        {
                                            Displayer2D.Bitmap = DisplayData_Unmanaged2D.GetExposurePredictionBitmap();
                                        }
                                        else
                                        {
                                            // m_GrayIndex chooses which plane of a multi-plane 2D
                                            // frame is shown.
                                            Displayer2D.Bitmap = DisplayData_Unmanaged2D.GetGrayBitmap(this.m_GrayIndex);
                                        }
                                        break;
                                }
                            }
                            else if (NewDisplayDataType == typeof(ManagedDataFrameFloat3DStruct))
                            {
                                if (NewDisplayDataInfo.BasicSetings.BinningState == 0)
                                {
                                    Displayer2D.Binning = false;
                                }
                                else
                                {
                                    Displayer2D.Binning = true;
                                }
                                switch (DisplayMode)
                                {
                                    case DisplayModeType.Display3DModel:
                                        Displayer3D.Display(this.DisplayData_ManagedFloat3D);
                                        break;
                                    case DisplayModeType.DisplayDepthImage:
                                        Displayer2D.Bitmap = DisplayData_ManagedFloat3D.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                                        break;
                                    case DisplayModeType.DisplayValidMask:
                                        Displayer2D.Bitmap = DisplayData_ManagedFloat3D.GetValidMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayHDRMask:
                                        Displayer2D.Bitmap = DisplayData_ManagedFloat3D.GetHDRMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayGray:
                                        Displayer2D.Bitmap = DisplayData_ManagedFloat3D.GetAuxiliaryBitmap(m_Auxiliary2DType);
                                        break;
                                }
                            }
                            else if (NewDisplayDataType == typeof(ManagedDataFrameFix3DStruct))
                            {
                                if (NewDisplayDataInfo.BasicSetings.BinningState == 0)
                                {
                                    Displayer2D.Binning = false;
                                }
                                else
                                {
                                    Displayer2D.Binning = true;
                                }
                                switch (DisplayMode)
                                {
                                    case DisplayModeType.Display3DModel:
                                        Displayer3D.Display(this.DisplayData_ManagedFix3D);
                                        break;
                                    case DisplayModeType.DisplayDepthImage:
                                        Displayer2D.Bitmap = DisplayData_ManagedFix3D.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                                        break;
                                    case DisplayModeType.DisplayValidMask:
                                        Displayer2D.Bitmap = DisplayData_ManagedFix3D.GetValidMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayHDRMask:
                                        Displayer2D.Bitmap = DisplayData_ManagedFix3D.GetHDRMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayGray:
                                        Displayer2D.Bitmap = DisplayData_ManagedFix3D.GetAuxiliaryBitmap(m_Auxiliary2DType);
                                        break;
                                }
                            }
                            else if (NewDisplayDataType == typeof(ManagedDataFrameFixZMapStruct))
                            {
                                if (NewDisplayDataInfo.BasicSetings.BinningState == 0)
                                {
                                    Displayer2D.Binning = false;
                                }
                                else
                                {
                                    Displayer2D.Binning = true;
                                }
                                switch (DisplayMode)
                                {
                                    case DisplayModeType.Display3DModel:
                                        Displayer3D.Display(this.DisplayData_ManagedFixZMap);
                                        break;
                                    case DisplayModeType.DisplayDepthImage:
                                        Displayer2D.Bitmap = DisplayData_ManagedFixZMap.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                                        break;
                                    case DisplayModeType.DisplayValidMask:
                                        Displayer2D.Bitmap = DisplayData_ManagedFixZMap.GetValidMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayHDRMask:
                                        Displayer2D.Bitmap = DisplayData_ManagedFixZMap.GetHDRMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayGray:
                                        Displayer2D.Bitmap = DisplayData_ManagedFixZMap.GetAuxiliaryBitmap(m_Auxiliary2DType);
                                        break;
                                }
                            }
                            else if (NewDisplayDataType == typeof(ManagedDataFrameFixZMapSimpleStruct))
                            {
                                if (NewDisplayDataInfo.BasicSetings.BinningState == 0)
                                {
                                    Displayer2D.Binning = false;
                                }
                                else
                                {
                                    Displayer2D.Binning = true;
                                }
                                switch (DisplayMode)
                                {
                                    case DisplayModeType.Display3DModel:
                                        Displayer3D.Display(this.DisplayData_ManagedFixZMapSimple);
                                        break;
                                    case DisplayModeType.DisplayDepthImage:
                                        Displayer2D.Bitmap = DisplayData_ManagedFixZMapSimple.GetColorDepthBitmap(m_ColorDepthRange.Max, m_ColorDepthRange.Min);
                                        break;
                                    case DisplayModeType.DisplayValidMask:
                                        Displayer2D.Bitmap = DisplayData_ManagedFixZMapSimple.GetValidMaskBitmap();
                                        break;
                                    case DisplayModeType.DisplayGray:
                                        Displayer2D.Bitmap = DisplayData_ManagedFixZMapSimple.GetAuxiliaryBitmap(m_Auxiliary2DType);
                                        break;
                                }
                            }
                            else if (NewDisplayDataType == typeof(ManagedDataFrame2DStruct))
                            {
                                if (NewDisplayDataInfo.BasicSetings.BinningState == 0)
                                {
                                    Displayer2D.Binning = false;
                                }
                                else
                                {
                                    Displayer2D.Binning = true;
                                }
                                switch (DisplayMode)
                                {
                                    case DisplayModeType.DisplayGray:
                                        if (DisplayData_Managed2D.FrameInfo.BasicSetings.WorkingMode == WorkingModeType.ExposurePrediction2D) //if it is pre - exposure , then display it as colored graph
                                        {
                                            Displayer2D.Bitmap = DisplayData_Managed2D.GetExposurePredictionBitmap();
                                        }
                                        else
                                        {
                                            Displayer2D.Bitmap = DisplayData_Managed2D.GetGrayBitmap(this.m_GrayIndex);
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Reached when no frame type matches, for example before any frame
                                // in single view; labels are then not refreshed.
                                autoFlag = false;
                            }
                        }

                        // The overlay is drawn into the bitmap itself, so Displayer2DBitmap
                        // includes it. Example: for a 640 x 480 bitmap and radius 40 the lines run
                        // at y = 200 and y = 280, and the circle fills the box from (280, 200)
                        // with size 80 x 80.
                        if (ShowCenterCircle)
                        {
                            if (Displayer2D.Bitmap != null)
                            {
                                int radius = CenterCircleRadius;
                                int width = Displayer2D.Bitmap.Width;
                                int height = Displayer2D.Bitmap.Height;
                                System.Drawing.Pen MyPen = Pens.Red;
                                System.Drawing.Graphics MyGraph = System.Drawing.Graphics.FromImage(Displayer2D.Bitmap);

                                MyGraph.DrawLine(MyPen, 0, height / 2 - radius, width, height / 2 - radius);
                                MyGraph.DrawLine(MyPen, 0, height / 2 + radius, width, height / 2 + radius);
                                MyGraph.DrawEllipse(MyPen, width / 2 - radius, height / 2 - radius, 2 * radius, 2 * radius);
                            }
                        }

                        if (autoFlag)
                        {
                            // Uses the header of the frame just rendered for rates, format,
                            // resolution and TSN.
                            UpdateFormUI(NewDisplayDataInfo);
                        }

                        // Kept so that the ShowProperty setter can fill the grid later without a
                        // new frame.
                        LastDisplayDataInfo = NewDisplayDataInfo;

                        // Lets pending UI messages, such as cursor events from the displayers, run
                        // before the worker resumes.
                        Application.DoEvents();
                    }));
                }
                catch
                {
                    return;
                }
                // Reached only when Invoke returned normally.
                InUpdate = false;
            }
            // A full collection after every pass, outside UpdateLocker.
            GC.Collect();
        }

        /// <summary>
        /// Maps a mouse point in a PictureBox to image pixels, assuming the image is scaled to fit
        /// with its aspect ratio kept and centred. If the control is relatively wider than the
        /// image, the image fills the height with side bars; otherwise it fills the width with bars
        /// above and below. Points over the bars map outside the image and are not clamped.
        /// </summary>
        private Point ConvertFromPcbCordToBmpCord(PictureBox TargetControl, Point MouseCoordinate)
        {
            float W1, H1, W2, H2;
            float ratio, ratioTH;
            Boolean Hlong;

            W1 = TargetControl.Image.Width;
            H1 = TargetControl.Image.Height;
            ratio = (float)W1 / (float)H1;
            ratioTH = (float)TargetControl.Width / (float)TargetControl.Height;
            // Example: a 640 x 480 image in an 800 x 480 box gives ratios 1.333 and 1.667, so the
            // height branch is taken.
            Hlong = ratioTH > ratio;

            float ratio1,off1,off2;
            int Bmpx, BmpY;

            if (Hlong)
            {
                H2 = TargetControl.Height;
                W2 = H2 * ratio;
                ratio1 = H2 / H1;
                // In that example W2 is 640 and the side bar is 80 px, so the mouse point (100,
                // 50) maps to pixel (20, 50).
                off1 = (int)Math.Round((TargetControl.Width - W2) / 2.0f);
                off2 = 0;
                float V1 = off1 + W2;
                float V2 = TargetControl.Height;

                Bmpx = (int)Math.Round((MouseCoordinate.X - off1) / ratio1);
                BmpY = (int)Math.Round((MouseCoordinate.Y) / ratio1);
            }
            else
            {
                W2 = TargetControl.Width;
                H2 = W2 / ratio;
                ratio1 = W2 / W1;
                off1 = 0;
                // Example: the same image in a 640 x 960 box takes this branch with a top bar of
                // 240 px, so the mouse point (10, 300) maps to pixel (10, 60).
                off2 = (int)Math.Round((TargetControl.Height - H2) / 2.0f);

                float V1 = TargetControl.Width;
                float V2 = off2 + H2;

                Bmpx = (int)Math.Round((MouseCoordinate.X) / ratio1);
                BmpY = (int)Math.Round((MouseCoordinate.Y - off2) / ratio1);

            }
            return new Point(Bmpx, BmpY);
        }

        /// <summary>
        /// Shifts the arrival history one slot toward older entries and puts now at index 0; the
        /// oldest stamp drops out once 20 are held. Callers hold InputLocker.
        /// </summary>
        private void RecordFPS()
        {
            if(SnapTime == null)
            {
                SnapTime = new DateTime[FPSCalcTimes];
            }
            for (int i = FPSCalcTimes - 1; i > 0; i--)
            {
                SnapTime[i] = SnapTime[i - 1];
            }
            SnapTime[0] = DateTime.Now;
            if (FPSBeginCount < FPSCalcTimes) FPSBeginCount++;            
        }
        private void Displayer3DCoordUpdateHandler(Point PixelCoord)
        {
            
        }
        /// <summary>
        /// Refreshes the info labels, the property grid and the pixel panel after a render. Any
        /// exception leaves the labels as they were.
        /// </summary>
        private void UpdateFormUI(HeadPackStructType FrameInfo)
        {
            try
            {
                DateTime SmallestTime, LargestTime;
                float FrameCycleTimeMS, FrameRate;

                LargestTime = SnapTime[0];
                SmallestTime = SnapTime[FPSCalcTimes - 1];

                // Until the history is full, the span from the newest stamp to the oldest filled
                // one is divided by FPSBeginCount.
                if (FPSBeginCount < FPSCalcTimes)
                {
                    TimeSpan TimeSpaneTemp = SnapTime[0] - SnapTime[FPSBeginCount - 1];
                    FrameCycleTimeMS = (float)(TimeSpaneTemp.TotalMilliseconds / FPSBeginCount);
                }
                else
                {
                    // Full history: the span of 19 intervals, divided by 19. Example: stamps 50 ms
                    // apart give 950 ms / 19 = 50 ms, shown as 50.0 ms and 20.0 FPS.
                    FrameCycleTimeMS = (float)((SnapTime[0] - SnapTime[FPSCalcTimes - 1]).TotalMilliseconds / (FPSCalcTimes - 1));
                }
                FrameRate = 1000 / FrameCycleTimeMS;
                // Cycles over ten seconds show NaN for both the cycle time and the rate.
                if (FrameCycleTimeMS > 10000)
                {
                    FrameCycleTimeLbl.Text = "NaN";
                    FrameRateLbl.Text = "NaN";
                }
                else
                {
                    // Values under 100 get one decimal and larger ones none; for example 33.3 ms
                    // stays 33.3 while 250 ms shows as 250.
                    FrameCycleTimeLbl.Text = FrameCycleTimeMS < 100 ? FrameCycleTimeMS.ToString("F1") : FrameCycleTimeMS.ToString("F0");
                    FrameRateLbl.Text = FrameRate < 100 ? FrameRate.ToString("F1") : FrameRate.ToString("F0");
                }
               

                // The format enum name is also a translation key, so the four point-cloud and
                // depth-map formats are translated.
                DataFrameInfoFormatLbl.Text = Translate(FrameInfo.DataInfo.DataFormat.ToString());
                DataFrameInfoResolutionLbl.Text = FrameInfo.DataInfo.XPixResolution.ToString() + " x " + FrameInfo.DataInfo.YPixResolution.ToString();
                DataFrameInfoTSNLbl.Text = FrameInfo.DataInfo.TSN.ToString();

                UpdatePropertyGrid(FrameInfo);

                // Re-reads the value under the cursor of the main 2D view so the panel follows the
                // new frame without a mouse move.
                Point pixelTemp = Displayer2D.CurPixelCord;
                UpdatePixelInfo(pixelTemp, Displayer2D);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Fills the grid only while the property panel is shown; a hidden panel keeps its stale
        /// content until it is shown again.
        /// </summary>
        private void UpdatePropertyGrid(HeadPackStructType FrameInfo)
        {
            try
            {
                if(m_ShowProperty)
                {
                    PropertyPtg.SelectedObject = FrameInfo;
                    PropertyPtg.ExpandAllGridItems();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Pins the managed array so the pointer overload can index it. A null or empty array gives
        /// a null pointer, and the result is "NaN".
        /// </summary>
        private unsafe String GetAuxiliary2DPixelInfo(Byte[] image,int imgWidth, int imgHeight,Point pixelCord, Auxiliary2DType type)
        {
            fixed (byte* imagePtr = image)
            {
                return GetAuxiliary2DPixelInfo(imagePtr, imgWidth, imgHeight, pixelCord, type);
            }
        }
        /// <summary>
        /// Text of an auxiliary image at a pixel: the W value, the value of one RGB plane, or
        /// "r, g, b" for the colour image. The RGB block holds three width*height planes.
        /// </summary>
        private unsafe String GetAuxiliary2DPixelInfo(Byte* image, int imgWidth, int imgHeight, Point pixelCord, Auxiliary2DType type)
        {
            if (image == null) return "NaN";
            // Example: for a 4 x 3 image and pixel (1, 2), index = 2 * 4 + 1 = 9 and size = 12.
            int index = pixelCord.Y * imgWidth + pixelCord.X, size = imgWidth * imgHeight;
            switch (type)
            {
                case Auxiliary2DType.RGB:
                    return image[index] + ", " + image[index + size] + ", " + image[index + 2 * size];
                case Auxiliary2DType.R:
                case Auxiliary2DType.G:
                case Auxiliary2DType.B:
                    // The offset counts planes from R; in the 4 x 3 example, G reads byte 9 + 1 *
                    // 12 = 21.
                    return image[index + (type - Auxiliary2DType.R) * size].ToString();
                default:
                    return image[index].ToString();
            }
        }


        /// <summary>
        /// Decodes the frame value under a pixel of a 2D view and writes it to the pixel panel. It
        /// uses the slot of the last processed type, shows X, Y and Z with the valid and HDR fields
        /// for depth frames, shows gray or an exposure value for 2D frames, and shows NaN for
        /// cursors off the image. Any exception leaves the labels as they were.
        /// </summary>
        private unsafe void UpdatePixelInfo(Point PixelCord, MPDisplayer2D Displayer)
        {
            lock (new Object())
            {
                float x, y, z;
                byte mask;
                String gray;

                Boolean HDRFlag = false;
                Boolean MoreInfoFlag = false;
                Boolean Suc;
                try
                {
                    x = 0;
                    y = 0;
                    z = 0;
                    mask = 0;
                    gray = "0";
                    MoreInfoFlag = false;
                    HDRFlag = false;
                    // Displayers report negative coordinates when the cursor is off the image.
                    if (PixelCord.X < 0 || PixelCord.Y < 0)
                    {
                        Suc = false;
                    }
                    else
                    {
                        Suc = true;
                    }

                    // Before any frame has been processed nothing is written, so the designer
                    // placeholders stay.
                    if (LastDisplayDataType == null)
                    {
                        return;
                    }
                    // Bounds are checked against the displayer's bitmap; a point outside it blanks
                    // every field to NaN.
                    if (!Suc || Displayer.Bitmap == null || PixelCord.X < 0 || PixelCord.X >= Displayer.Bitmap.Width || PixelCord.Y < 0 || PixelCord.Y >= Displayer.Bitmap.Height)
                    {
                        PixelInfoPixelLbl.Text = "NaN";
                        PixelInfoGrayLbl.Text = "NaN";
                        PixelInfoXLbl.Text = "NaN";
                        PixelInfoYLbl.Text = "NaN";
                        PixelInfoZLbl.Text = "NaN";
                        PixelInfoValidLbl.Text = "NaN";
                        PixelInfoHDRLbl.Text = "NaN";

                    }
                    else
                    {
                        if (LastDisplayDataType == typeof(UnmanagedDataFrameFloat3DStruct))
                        {
                            // Point-cloud data is stored row by row, XPixResolution points per
                            // row.
                            int index = DisplayData_UnmanagedFloat3D.FrameInfo.DataInfo.XPixResolution * PixelCord.Y + PixelCord.X;
                            x = DisplayData_UnmanagedFloat3D.Data[index].X;
                            y = DisplayData_UnmanagedFloat3D.Data[index].Y;
                            z = DisplayData_UnmanagedFloat3D.Data[index].Z;

                            mask = DisplayData_UnmanagedFloat3D.Data[index].Mask;
                            gray = m_Auxiliary2DType == Auxiliary2DType.Gray ? DisplayData_UnmanagedFloat3D.Data[index].Gray.ToString() : GetAuxiliary2DPixelInfo((m_Auxiliary2DType == Auxiliary2DType.W ? DisplayData_UnmanagedFloat3D.AuxiliaryWhite : DisplayData_UnmanagedFloat3D.AuxiliaryRGB), (int)DisplayData_UnmanagedFloat3D.FrameInfo.DataInfo.XPixResolution, (int)DisplayData_UnmanagedFloat3D.FrameInfo.DataInfo.YPixResolution, PixelCord, m_Auxiliary2DType);
                            MoreInfoFlag = true;
                        }
                        else if (LastDisplayDataType == typeof(UnmanagedDataFrameFix3DStruct))
                        {
                            int index = DisplayData_UnmanagedFix3D.FrameInfo.DataInfo.XPixResolution * PixelCord.Y + PixelCord.X;
                            // Fixed-point values are scaled into real units. Example: raw X 100
                            // with XIncrement 0.01 and X0Pos -5 gives -4.
                            x = DisplayData_UnmanagedFix3D.Data[index].X * DisplayData_UnmanagedFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement + DisplayData_UnmanagedFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
                            y = DisplayData_UnmanagedFix3D.Data[index].Y * DisplayData_UnmanagedFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement + DisplayData_UnmanagedFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
                            z = DisplayData_UnmanagedFix3D.Data[index].Z * DisplayData_UnmanagedFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement + DisplayData_UnmanagedFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;

                            mask = DisplayData_UnmanagedFix3D.Data[index].Mask;
                            gray = m_Auxiliary2DType == Auxiliary2DType.Gray ? DisplayData_UnmanagedFix3D.Data[index].Gray.ToString() : GetAuxiliary2DPixelInfo((m_Auxiliary2DType == Auxiliary2DType.W ? DisplayData_UnmanagedFix3D.AuxiliaryWhite : DisplayData_UnmanagedFix3D.AuxiliaryRGB), (int)DisplayData_UnmanagedFix3D.FrameInfo.DataInfo.XPixResolution, (int)DisplayData_UnmanagedFix3D.FrameInfo.DataInfo.YPixResolution, PixelCord, m_Auxiliary2DType);
                            MoreInfoFlag = true;


                        }
                        else if (LastDisplayDataType == typeof(UnmanagedDataFrameFixZMapStruct))
                        {
                            HeadPackStructType headInfo = DisplayData_UnmanagedFixZMap.FrameInfo;

                            // Sensor size follows the binning state, since binned frames cover a
                            // smaller grid of pixels.
                            UInt32 SensorWidth = headInfo.BasicSetings.BinningState == 1 ? headInfo.DeviceInfo.SensorBinningWidth : headInfo.DeviceInfo.SensorWidth;
                            UInt32 SensorHeight = headInfo.BasicSetings.BinningState == 1 ? headInfo.DeviceInfo.SensorBinningHeight : headInfo.DeviceInfo.SensorHeight;
                            Int32 ImageWidth = headInfo.DataInfo.XPixResolution;
                            Int32 ImageHeight = headInfo.DataInfo.YPixResolution;
                            // X spans twice |X0Pos| across the sensor width. Example: X0Pos -20 on
                            // a 1000-pixel sensor gives 0.04 per pixel.
                            float X_Resolution = Math.Abs(headInfo.PostProcessSettings.PointScaleSetting.X0Pos * 2) / SensorWidth;
                            // Y steps are negative, so Y decreases as the row number grows.
                            float Y_Resolution = -Math.Abs(headInfo.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / SensorHeight;
                            float Z_Resolution = headInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
                            // The offset moves to the ROI start, with ROIX0Ratio read as a
                            // fraction of 255 and capped so the image still fits. Example: a
                            // 1000-pixel sensor, ratio 51 and a 600-pixel image give min(200, 400)
                            // = 200, so X_Offset = -20 + 0.04 * 200 = -12 and pixel column 10 maps
                            // to -11.6.
                            float X_Offset = headInfo.PostProcessSettings.PointScaleSetting.X0Pos + X_Resolution * Math.Min(SensorWidth * headInfo.BasicSetings.ROIX0Ratio / 255, SensorWidth - ImageWidth);
                            float Y_Offset = -headInfo.PostProcessSettings.PointScaleSetting.Y0Pos + Y_Resolution * Math.Min(SensorHeight * headInfo.BasicSetings.ROIY0Ratio / 255, SensorHeight - ImageHeight);
                            float Z_Offset = headInfo.PostProcessSettings.PointScaleSetting.Z0Pos;

                            int index = ImageWidth * PixelCord.Y + PixelCord.X;
                            x = PixelCord.X * X_Resolution + X_Offset;
                            y = PixelCord.Y * Y_Resolution + Y_Offset;
                            // Only Z comes from the data; X and Y come from the pixel position.
                            z = DisplayData_UnmanagedFixZMap.Data[index].Z * Z_Resolution + Z_Offset;

                            mask = DisplayData_UnmanagedFixZMap.Data[index].Mask;
                            gray = m_Auxiliary2DType == Auxiliary2DType.Gray ? DisplayData_UnmanagedFixZMap.Data[index].Gray.ToString() : GetAuxiliary2DPixelInfo((m_Auxiliary2DType == Auxiliary2DType.W ? DisplayData_UnmanagedFixZMap.AuxiliaryWhite : DisplayData_UnmanagedFixZMap.AuxiliaryRGB), (int)DisplayData_UnmanagedFixZMap.FrameInfo.DataInfo.XPixResolution, (int)DisplayData_UnmanagedFixZMap.FrameInfo.DataInfo.YPixResolution, PixelCord, m_Auxiliary2DType);
                            MoreInfoFlag = true;
                        }
                        else if (LastDisplayDataType == typeof(UnmanagedDataFrameFixZMapSimpleStruct))
                        {
                            // Same geometry as the full depth map, but the frame holds only a Z
                            // array.
                            HeadPackStructType headInfo = DisplayData_UnmanagedFixZMapSimple.FrameInfo;

                            UInt32 SensorWidth = headInfo.BasicSetings.BinningState == 1 ? headInfo.DeviceInfo.SensorBinningWidth : headInfo.DeviceInfo.SensorWidth;
                            UInt32 SensorHeight = headInfo.BasicSetings.BinningState == 1 ? headInfo.DeviceInfo.SensorBinningHeight : headInfo.DeviceInfo.SensorHeight;
                            Int32 ImageWidth = headInfo.DataInfo.XPixResolution;
                            Int32 ImageHeight = headInfo.DataInfo.YPixResolution;
                            float X_Resolution = Math.Abs(headInfo.PostProcessSettings.PointScaleSetting.X0Pos * 2) / SensorWidth;
                            float Y_Resolution = -Math.Abs(headInfo.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / SensorHeight;
                            float Z_Resolution = headInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
                            float X_Offset = headInfo.PostProcessSettings.PointScaleSetting.X0Pos + X_Resolution * Math.Min(SensorWidth * headInfo.BasicSetings.ROIX0Ratio / 255, SensorWidth - ImageWidth);
                            float Y_Offset = -headInfo.PostProcessSettings.PointScaleSetting.Y0Pos + Y_Resolution * Math.Min(SensorHeight * headInfo.BasicSetings.ROIY0Ratio / 255, SensorHeight - ImageHeight);
                            float Z_Offset = headInfo.PostProcessSettings.PointScaleSetting.Z0Pos;

                            int index = ImageWidth * PixelCord.Y + PixelCord.X;
                            x = PixelCord.X * X_Resolution + X_Offset;
                            y = PixelCord.Y * Y_Resolution + Y_Offset;
                            z = DisplayData_UnmanagedFixZMapSimple.Z[index] * Z_Resolution + Z_Offset;

                            // The validity and HDR bits are taken from the Z value itself.
                            mask = UnmanagedDataFrameFixZMapSimpleStruct.GetMaskValue(DisplayData_UnmanagedFixZMapSimple.Z[index]);
                            // There is no per-pixel gray value here, so Gray shows "0"; the
                            // auxiliary images are still read.
                            gray = m_Auxiliary2DType == Auxiliary2DType.Gray ? "0" : GetAuxiliary2DPixelInfo((m_Auxiliary2DType == Auxiliary2DType.W ? DisplayData_UnmanagedFixZMapSimple.AuxiliaryWhite : DisplayData_UnmanagedFixZMapSimple.AuxiliaryRGB), (int)headInfo.DataInfo.XPixResolution, (int)headInfo.DataInfo.YPixResolution, PixelCord, m_Auxiliary2DType);
                            MoreInfoFlag = true;
                        }
                        else if (LastDisplayDataType == typeof(UnmanagedDataFrame2DStruct))
                        {
                            // Planes are stored one after another. Example: a 640 x 480 frame,
                            // plane 2 and pixel (3, 1) give 614400 + 640 + 3 = 615043.
                            int index = DisplayData_Unmanaged2D.FrameInfo.DataInfo.XPixResolution * DisplayData_Unmanaged2D.FrameInfo.DataInfo.YPixResolution*m_GrayIndex + DisplayData_Unmanaged2D.FrameInfo.DataInfo.XPixResolution * PixelCord.Y + PixelCord.X;
                            if (DisplayData_Unmanaged2D.FrameInfo.BasicSetings.WorkingMode == WorkingModeType.ExposurePrediction2D)
                            {
                                // The exposure value goes into z and is shown with the "E:"
                                // caption below.
                                z = Utils.GetExposureValueFromExposurePredictionData(DisplayData_Unmanaged2D.Data[index]);
                                HDRFlag = true;
                            }                            
                            else
                            {
                                gray = DisplayData_Unmanaged2D.Data[index].ToString();
                            }
                            // 2D frames have no depth, so the valid and HDR fields stay NaN.
                            MoreInfoFlag = false;
                        }
                        else if (LastDisplayDataType == typeof(ManagedDataFrameFloat3DStruct))
                        {
                            int index = DisplayData_ManagedFloat3D.FrameInfo.DataInfo.XPixResolution * PixelCord.Y + PixelCord.X;
                            x = DisplayData_ManagedFloat3D.Data[index].X;
                            y = DisplayData_ManagedFloat3D.Data[index].Y;
                            z = DisplayData_ManagedFloat3D.Data[index].Z;

                            mask = DisplayData_ManagedFloat3D.Data[index].Mask;
                            gray = m_Auxiliary2DType == Auxiliary2DType.Gray ? DisplayData_ManagedFloat3D.Data[index].Gray.ToString() : GetAuxiliary2DPixelInfo((m_Auxiliary2DType == Auxiliary2DType.W ? DisplayData_ManagedFloat3D.AuxiliaryWhite : DisplayData_ManagedFloat3D.AuxiliaryRGB), (int)DisplayData_ManagedFloat3D.FrameInfo.DataInfo.XPixResolution, (int)DisplayData_ManagedFloat3D.FrameInfo.DataInfo.YPixResolution, PixelCord, m_Auxiliary2DType);
                            MoreInfoFlag = true;
                        }
                        else if (LastDisplayDataType == typeof(ManagedDataFrameFix3DStruct))
                        {
                            int index = DisplayData_ManagedFix3D.FrameInfo.DataInfo.XPixResolution * PixelCord.Y + PixelCord.X;
                            x = DisplayData_ManagedFix3D.Data[index].X * DisplayData_ManagedFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement + DisplayData_ManagedFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
                            y = DisplayData_ManagedFix3D.Data[index].Y * DisplayData_ManagedFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement + DisplayData_ManagedFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
                            z = DisplayData_ManagedFix3D.Data[index].Z * DisplayData_ManagedFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement + DisplayData_ManagedFix3D.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;

                            mask = DisplayData_ManagedFix3D.Data[index].Mask;
                            gray = m_Auxiliary2DType == Auxiliary2DType.Gray ? DisplayData_ManagedFix3D.Data[index].Gray.ToString() : GetAuxiliary2DPixelInfo((m_Auxiliary2DType == Auxiliary2DType.W ? DisplayData_ManagedFix3D.AuxiliaryWhite : DisplayData_ManagedFix3D.AuxiliaryRGB), (int)DisplayData_ManagedFix3D.FrameInfo.DataInfo.XPixResolution, (int)DisplayData_ManagedFix3D.FrameInfo.DataInfo.YPixResolution, PixelCord, m_Auxiliary2DType);
                            MoreInfoFlag = true;
                        }
                        else if (LastDisplayDataType == typeof(ManagedDataFrameFixZMapStruct))
                        {
                            HeadPackStructType headInfo = DisplayData_ManagedFixZMap.FrameInfo;

                            UInt32 SensorWidth = headInfo.BasicSetings.BinningState == 1 ? headInfo.DeviceInfo.SensorBinningWidth : headInfo.DeviceInfo.SensorWidth;
                            UInt32 SensorHeight = headInfo.BasicSetings.BinningState == 1 ? headInfo.DeviceInfo.SensorBinningHeight : headInfo.DeviceInfo.SensorHeight;
                            Int32 ImageWidth = headInfo.DataInfo.XPixResolution;
                            Int32 ImageHeight = headInfo.DataInfo.YPixResolution;
                            float X_Resolution = Math.Abs(headInfo.PostProcessSettings.PointScaleSetting.X0Pos * 2) / SensorWidth;
                            float Y_Resolution = -Math.Abs(headInfo.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / SensorHeight;
                            float Z_Resolution = headInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
                            float X_Offset = headInfo.PostProcessSettings.PointScaleSetting.X0Pos + X_Resolution * Math.Min(SensorWidth * headInfo.BasicSetings.ROIX0Ratio / 255, SensorWidth - ImageWidth);
                            float Y_Offset = -headInfo.PostProcessSettings.PointScaleSetting.Y0Pos + Y_Resolution * Math.Min(SensorHeight * headInfo.BasicSetings.ROIY0Ratio / 255, SensorHeight - ImageHeight);
                            float Z_Offset = headInfo.PostProcessSettings.PointScaleSetting.Z0Pos;

                            int index = ImageWidth * PixelCord.Y + PixelCord.X;
                            x = PixelCord.X * X_Resolution + X_Offset;
                            y = PixelCord.Y * Y_Resolution + Y_Offset;
                            z = DisplayData_ManagedFixZMap.Data[index].Z * Z_Resolution + Z_Offset;

                            mask = DisplayData_ManagedFixZMap.Data[index].Mask;
                            gray = m_Auxiliary2DType == Auxiliary2DType.Gray ? DisplayData_ManagedFixZMap.Data[index].Gray.ToString() : GetAuxiliary2DPixelInfo((m_Auxiliary2DType == Auxiliary2DType.W ? DisplayData_ManagedFixZMap.AuxiliaryWhite : DisplayData_ManagedFixZMap.AuxiliaryRGB), (int)DisplayData_ManagedFixZMap.FrameInfo.DataInfo.XPixResolution, (int)DisplayData_ManagedFixZMap.FrameInfo.DataInfo.YPixResolution, PixelCord, m_Auxiliary2DType);
                            MoreInfoFlag = true;
                        }
                        else if (LastDisplayDataType == typeof(ManagedDataFrameFixZMapSimpleStruct))
                        {
                            HeadPackStructType headInfo = DisplayData_ManagedFixZMapSimple.FrameInfo;

                            UInt32 SensorWidth = headInfo.BasicSetings.BinningState == 1 ? headInfo.DeviceInfo.SensorBinningWidth : headInfo.DeviceInfo.SensorWidth;
                            UInt32 SensorHeight = headInfo.BasicSetings.BinningState == 1 ? headInfo.DeviceInfo.SensorBinningHeight : headInfo.DeviceInfo.SensorHeight;
                            Int32 ImageWidth = headInfo.DataInfo.XPixResolution;
                            Int32 ImageHeight = headInfo.DataInfo.YPixResolution;
                            float X_Resolution = Math.Abs(headInfo.PostProcessSettings.PointScaleSetting.X0Pos * 2) / SensorWidth;
                            float Y_Resolution = -Math.Abs(headInfo.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / SensorHeight;
                            float Z_Resolution = headInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
                            float X_Offset = headInfo.PostProcessSettings.PointScaleSetting.X0Pos + X_Resolution * Math.Min(SensorWidth * headInfo.BasicSetings.ROIX0Ratio / 255, SensorWidth - ImageWidth);
                            float Y_Offset = -headInfo.PostProcessSettings.PointScaleSetting.Y0Pos + Y_Resolution * Math.Min(SensorHeight * headInfo.BasicSetings.ROIY0Ratio / 255, SensorHeight - ImageHeight);
                            float Z_Offset = headInfo.PostProcessSettings.PointScaleSetting.Z0Pos;

                            int index = ImageWidth * PixelCord.Y + PixelCord.X;
                            x = PixelCord.X * X_Resolution + X_Offset;
                            y = PixelCord.Y * Y_Resolution + Y_Offset;
                            z = DisplayData_ManagedFixZMapSimple.Z[index] * Z_Resolution + Z_Offset;

                            mask = UnmanagedDataFrameFixZMapSimpleStruct.GetMaskValue(DisplayData_ManagedFixZMapSimple.Z[index]);
                            gray = m_Auxiliary2DType == Auxiliary2DType.Gray ? "0" : GetAuxiliary2DPixelInfo((m_Auxiliary2DType == Auxiliary2DType.W ? DisplayData_ManagedFixZMapSimple.AuxiliaryWhite : DisplayData_ManagedFixZMapSimple.AuxiliaryRGB), (int)DisplayData_ManagedFixZMapSimple.FrameInfo.DataInfo.XPixResolution, (int)DisplayData_ManagedFixZMapSimple.FrameInfo.DataInfo.YPixResolution, PixelCord, m_Auxiliary2DType);
                            MoreInfoFlag = true;
                        }
                        else if (LastDisplayDataType == typeof(ManagedDataFrame2DStruct))
                        {
                            // Same plane arithmetic as the unmanaged 2D case.
                            int index = DisplayData_Managed2D.FrameInfo.DataInfo.XPixResolution * DisplayData_Managed2D.FrameInfo.DataInfo.YPixResolution * m_GrayIndex + DisplayData_Managed2D.FrameInfo.DataInfo.XPixResolution * PixelCord.Y + PixelCord.X;
                            if (DisplayData_Managed2D.FrameInfo.BasicSetings.WorkingMode == WorkingModeType.ExposurePrediction2D) //if it is pre-exposure , then display it as colored graph
                            {
                                z = Utils.GetExposureValueFromExposurePredictionData(DisplayData_Managed2D.Data[index]);
                                HDRFlag = true;
                            }
                            else
                            {
                                gray = DisplayData_Managed2D.Data[index].ToString();
                            }
                            MoreInfoFlag = false;
                        }
                        // The pixel position is shown whenever it is inside the bitmap, whatever
                        // the frame type.
                        PixelInfoPixelLbl.Text = "(" + PixelCord.X.ToString() + "," + PixelCord.Y.ToString() + ")";
                        // Exposure display: only the value is meaningful, and a value of 0 shows
                        // as NaN.
                        if(HDRFlag)
                        {
                            ZLbl.Text = "E: ";
                            PixelInfoXLbl.Text = "NaN";
                            PixelInfoYLbl.Text = "NaN";
                            if(z == 0f)
                            {
                                PixelInfoZLbl.Text = "NaN";
                            }
                            else
                            {
                                PixelInfoZLbl.Text = string.Format("{0:F3}", Math.Round(z, 3));
                            }
                            PixelInfoGrayLbl.Text = "NaN";
                            PixelInfoValidLbl.Text = "NaN";
                            PixelInfoHDRLbl.Text = "NaN";
                        }
                        else if (MoreInfoFlag)
                        {
                            // The low three bits hold the validity state and the remaining bits
                            // the HDR value. Example: mask 0x1A gives validity 2 and HDR 3.
                            ValidMaskType validMask = (ValidMaskType)(mask & 0x07);
                            byte hdr = (byte)(mask >> 3);
                            ZLbl.Text = "Z: ";
                            PixelInfoGrayLbl.Text = gray.ToString();
                            // Coordinates are shown only for valid points; other states show NaN,
                            // but gray, validity and HDR are still filled.
                            if (validMask == ValidMaskType.OK)
                            {
                                PixelInfoXLbl.Text = string.Format("{0:F3}", Math.Round(x, 3));
                                PixelInfoYLbl.Text = string.Format("{0:F3}", Math.Round(y, 3));
                                PixelInfoZLbl.Text = string.Format("{0:F3}", Math.Round(z, 3));
                            }
                            else
                            {
                                PixelInfoXLbl.Text = "NaN";
                                PixelInfoYLbl.Text = "NaN";
                                PixelInfoZLbl.Text = "NaN";
                            }
                            PixelInfoValidLbl.Text = validMask.ToString();
                            PixelInfoHDRLbl.Text = hdr.ToString();
                        }
                        else
                        {
                            // Plain 2D pixel: only the gray value has meaning.
                            ZLbl.Text = "Z: ";
                            PixelInfoGrayLbl.Text = gray.ToString();
                            PixelInfoXLbl.Text = "NaN";
                            PixelInfoYLbl.Text = "NaN";
                            PixelInfoZLbl.Text = "NaN";
                            PixelInfoValidLbl.Text = "NaN";
                            PixelInfoHDRLbl.Text = "NaN";
                        }
                    }
                }
                catch
                {
                }
            }
        }

        private void ShowPropertyCkb_CheckedChanged(object sender, EventArgs e)
        {
            // Ignores the event raised by the ShowProperty setter's own sync.
            if (InShowPropertyAssign) return;
            ShowProperty = ShowPropertyCkb.Checked;
        }

        /// <summary>
        /// Each radio handler runs for both the checked and the unchecked radio but acts only for
        /// the checked one. The DisplayMode setter may still refuse the mode for the current frame
        /// type.
        /// </summary>
        private void DisplayMode3DRbt_CheckedChanged(object sender, EventArgs e)
        {
            if(InDisplayModeAssign) return;
            if (DisplayMode3DRbt.Checked)
            {
                DisplayMode = DisplayModeType.Display3DModel;
            }
        }

        private void DisplayModeDepthImageRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (InDisplayModeAssign) return;
            if (DisplayModeDepthImageRbt.Checked)
            {
                DisplayMode = DisplayModeType.DisplayDepthImage;
            }
        }

        private void DisplayModeValidMaskRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (InDisplayModeAssign) return;
            if (DisplayModeValidMaskRbt.Checked)
            {
                DisplayMode = DisplayModeType.DisplayValidMask;
            }
        }

        private void DisplayModeHDRMaskRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (InDisplayModeAssign) return;
            if (DisplayModeHDRMaskRbt.Checked)
            {
                DisplayMode = DisplayModeType.DisplayHDRMask;
            }
        }

        private void DisplayModeGrayRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (InDisplayModeAssign) return;
            if (DisplayModeGrayRbt.Checked)
            {
                DisplayMode = DisplayModeType.DisplayGray;
            }
        }

        /// <summary>
        /// Either textbox edit rebuilds the range from both boxes, tightens each box's bound to the
        /// other's value, and passes the pair through the ColorDepthRange setter, which rejects Min
        /// &gt;= Max.
        /// </summary>
        private void ColorDepthRangeFVTbx_ValueChanged(object sender, EventArgs e)
        {
            var TempR = new ColorDepthRangeStruct();
            TempR.Min = ColorDepthRangeMinFVTbx.Value;
            TempR.Max = ColorDepthRangeMaxFVTbx.Value;
            ColorDepthRangeMaxFVTbx.MinValue = ColorDepthRangeMinFVTbx.Value;
            ColorDepthRangeMinFVTbx.MaxValue = ColorDepthRangeMaxFVTbx.Value;
            ColorDepthRange = TempR;
        }

        private void AutoColorDepthRangeCkb_CheckedChanged(object sender, EventArgs e)
        {
            // Ignores the event raised by the AutoColorDepthRange setter's own sync.
            if (InAutoColorDepthRangeAssign) return;
            AutoColorDepthRange = AutoColorDepthRangeCkb.Checked;
        }

        /// <summary>
        /// One-off refit with the same settings as auto mode, from the last processed frame, on the
        /// UI thread.
        /// </summary>
        private void ColorDepthRangeAutoOnceBtn_Click(object sender, EventArgs e)
        {
            ExecuteColorDepthRangeAuto(3, 0.002F,0.05F);
        }

        private void GrayIndexCbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 occurs after the list is cleared and is ignored; every other position is below
            // Items.Count, so the GrayIndex range check passes.
            if(GrayIndexCbx.SelectedIndex >= 0)
            {
                GrayIndex = (byte)GrayIndexCbx.SelectedIndex;
            }
        }
        /// <summary>
        /// Each 2D view reports its own cursor, and the panel decodes it against that view's bitmap
        /// size.
        /// </summary>
        private void Displayer2D_PixelCordChange(object sender, EventArgs e)
        {
            Point PixelTemp = Displayer2D.CurPixelCord;
            UpdatePixelInfo(PixelTemp, Displayer2D);
        }
        private void TileDisplayer2DGray_PixelCordChange(object sender, EventArgs e)
        {
            Point PixelTemp = TileDisplayer2DGray.CurPixelCord;
            UpdatePixelInfo(PixelTemp, TileDisplayer2DGray);
        }

        private void TileDisplayer2DMask_PixelCordChange(object sender, EventArgs e)
        {
            Point PixelTemp = TileDisplayer2DMask.CurPixelCord;
            UpdatePixelInfo(PixelTemp, TileDisplayer2DMask);
        }

        private void TileDisplayer2DColorDepth_PixelCordChange(object sender, EventArgs e)
        { 
            Point PixelTemp = TileDisplayer2DColorDepth.CurPixelCord;
            UpdatePixelInfo(PixelTemp, TileDisplayer2DColorDepth);
        }
        /// <summary>
        /// When the group box is wider than 620 px the header block docks left and the rate block
        /// right; otherwise both undock and return to the places the designer gave them.
        /// </summary>
        private void DataFrameInfoGpb_Resize(object sender, EventArgs e)
        {
            if (DataFrameInfoGpb.Width > 620)
            {
                DataFrameInfoTopPnl.Dock = DockStyle.Left;
                DataFrameInfoBottomPnl.Dock = DockStyle.Right;
            }
            else
            {
                DataFrameInfoTopPnl.Dock = DockStyle.None;
                DataFrameInfoBottomPnl.Dock = DockStyle.None;
            }
        }
        /// <summary>
        /// Asks a helper in Utils for a colour range fitted to the last processed depth frame and
        /// applies it through the ColorDepthRange setter, which syncs the textboxes, raises the
        /// event and flags a redraw. 2D frames and the no-frame case return without change. Stride,
        /// DropRatio and ReservedRatio are passed through unchanged.
        /// </summary>
        private unsafe void ExecuteColorDepthRangeAuto(int Stride = 3, float DropRatio = 0.002F, float ReservedRatio = 0.05F)
        {
            try
            {
                if (LastDisplayDataType == null || LastDisplayDataType == typeof(UnmanagedDataFrame2DStruct) || LastDisplayDataType == typeof(ManagedDataFrame2DStruct))
                {
                    return;
                }
                ColorDepthRangeStruct tempRange;
                if (LastDisplayDataType == typeof(UnmanagedDataFrameFloat3DStruct))
                {
                    tempRange = Utils.GetAutoColorDepthRange(DisplayData_UnmanagedFloat3D.FrameInfo, DisplayData_UnmanagedFloat3D.Data, Stride, DropRatio, ReservedRatio);
                }
                else if (LastDisplayDataType == typeof(UnmanagedDataFrameFix3DStruct))
                {
                    tempRange = Utils.GetAutoColorDepthRange(DisplayData_UnmanagedFix3D.FrameInfo, DisplayData_UnmanagedFix3D.Data, Stride, DropRatio, ReservedRatio);
                }
                else if (LastDisplayDataType == typeof(UnmanagedDataFrameFixZMapStruct))
                {
                    tempRange = Utils.GetAutoColorDepthRange(DisplayData_UnmanagedFixZMap.FrameInfo, DisplayData_UnmanagedFixZMap.Data, Stride, DropRatio, ReservedRatio);
                }
                else if (LastDisplayDataType == typeof(UnmanagedDataFrameFixZMapSimpleStruct))
                {
                    // Simplified maps pass their Z array in place of full point data.
                    tempRange = Utils.GetAutoColorDepthRange(DisplayData_UnmanagedFixZMapSimple.FrameInfo, DisplayData_UnmanagedFixZMapSimple.Z, Stride, DropRatio, ReservedRatio);
                }
                else if (LastDisplayDataType == typeof(ManagedDataFrameFloat3DStruct))
                {
                    tempRange = Utils.GetAutoColorDepthRange(DisplayData_ManagedFloat3D.FrameInfo, DisplayData_ManagedFloat3D.Data, Stride, DropRatio, ReservedRatio);
                }
                else if (LastDisplayDataType == typeof(ManagedDataFrameFix3DStruct))
                {
                    tempRange = Utils.GetAutoColorDepthRange(DisplayData_ManagedFix3D.FrameInfo, DisplayData_ManagedFix3D.Data, Stride, DropRatio, ReservedRatio);
                }
                else if (LastDisplayDataType == typeof(ManagedDataFrameFixZMapStruct))
                {
                    tempRange = Utils.GetAutoColorDepthRange(DisplayData_ManagedFixZMap.FrameInfo, DisplayData_ManagedFixZMap.Data, Stride, DropRatio, ReservedRatio);
                }
                else if (LastDisplayDataType == typeof(ManagedDataFrameFixZMapSimpleStruct))
                {
                    tempRange = Utils.GetAutoColorDepthRange(DisplayData_ManagedFixZMapSimple.FrameInfo, DisplayData_ManagedFixZMapSimple.Z, Stride, DropRatio, ReservedRatio);
                }
                else
                {
                    return;
                }
                // A fitted range with Min >= Max is rejected inside the setter, leaving the old
                // range.
                ColorDepthRange = tempRange;
            }
            catch 
            {
                return;
            }
        }
        public void SetLanguage(String lan)
        {
            // Only these two codes are accepted; any other value falls back to English.
            if (lan != "zh-cn" && lan != "en-us")
            {
                lan = "en-us";
            }
            mLanguage = lan;
            // Captions change at once; the format label changes on the next frame.
            ApplyLanguage();
        }
        /// <summary>
        /// Re-captions every translatable control and forwards the language code to the main 3D
        /// displayer; the tile 3D displayer is not told.
        /// </summary>
        private void ApplyLanguage()
        {
            this.Displayer3D.SetLanguage(mLanguage);

            this.DisplayControlGpb.Text = Translate("Display Control");
            this.DisplayMode3DRbt.Text = Translate("3D Model");
            this.DisplayModeDepthImageRbt.Text = Translate("Depth Image");
            this.DisplayModeValidMaskRbt.Text = Translate("Valid Mask");
            this.DisplayModeHDRMaskRbt.Text = Translate("HDR Mask");
            this.DisplayModeGrayRbt.Text = Translate("2D Image");
            this.ShowPropertyCkb.Text = Translate("Show Property");
            this.ColorDepthRangeLbl.Text = Translate("Color Depth Range");
            this.MinLbl.Text = Translate("Min");
            this.MaxLbl.Text = Translate("Max");
            this.AutoColorDepthRangeCkb.Text = Translate("Auto");
            this.ColorDepthRangeAutoOnceBtn.Text = Translate("AT Once");
            this.DataFrameInfoGpb.Text = Translate("Data Frame Info");
            this.FormatLbl.Text = Translate("Format:");
            this.ResolutionLbl.Text = Translate("Resolution:");
            this.TSNLbl.Text = Translate("TSN:");
            this.PixelInfoGbp.Text = Translate("Pixel Info");
            this.PixelLbl.Text = Translate("Pixel:");
            this.GrayLbl.Text = Translate("Gray:");
            this.ValidLbl.Text = Translate("Valid:");
            this.DataFramePropertyLbl.Text = Translate("Data Frame Property");
        }
        /// <summary>
        /// Returns the translation for the current language, or the key itself when the language
        /// has no dictionary or the key is missing. English has no dictionary, so it always returns
        /// the key.
        /// </summary>
        private String Translate(String key)
        {
            String result = key;
            if(mLanguage != null)
            {
                if(mLanguageDictionary.ContainsKey(mLanguage))
                {
                    Dictionary<String, String> tempDictionary = mLanguageDictionary[mLanguage];
                    if(tempDictionary.ContainsKey(key))
                    {
                        result = tempDictionary[key];
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Flat list of pairs: each even position holds an English key and the next position its
        /// translation.
        /// </summary>
        private String[] zh_cnLan = new String[]{ "Display Control", "显示控制"
                                           ,"3D Model", "3D模型"
                                           , "Depth Image", "深度图"
                                           ,"Valid Mask", "有效状态掩码"
                                           , "HDR Mask", "HDR掩码"
                                           , "2D Image", "2D图"
                                           , "Show Property", "显示数据帧属性"
                                           , "Color Depth Range", "色谱深度范围"
                                           , "Min", "最小", "Max", "最大"
                                           , "Auto", "自动", "AT Once", "执行自动"


                                           , "Data Frame Info", "数据帧信息"
                                           , "Format:", "格式:"
                                           , "Resolution:","分辨率:"
                                           , "TSN:","触发序列号:"

                                           , "Pixel Info", "像素信息"
                                           , "Pixel:", "像素:"
                                           , "Gray:", "灰度:"
                                           , "Valid:", "有效:"

                                           , "Data Frame Property", "数据帧属性"

                                           , "FloatPointCloud","浮点数点云"
                                           , "FixPointCloud","定点数点云"

                                              , "FixZMap", "深度图"
                                            ,"FixZMapSimple", "简化的深度图"

                                           , "Gray Channel", "灰度通道"
                                           , "White Channel", "白色通道"

                                          , "Red Channel", "红色通道"
                                          , "Green Channel", "绿色通道"
                                          , "Blue Channel", "蓝色通道"
                                          , "RGB Channel", "RGB通道"
        };

        /// <summary>
        /// Turns each flat pair list into a dictionary keyed by language code.
        /// </summary>
        private void BuildLanguage()
        {
            mLanguageDictionary = new Dictionary<string, Dictionary<string, string>>();


            // Parallel arrays: the language code at position i goes with the pair list at position
            // i.
            String[] supportedLan = new String[] { "zh-cn" };
            String[][] lanArray = new String[][] { this.zh_cnLan };

            for (int i = 0;i< supportedLan.Length;i++)
            {
                String lan = supportedLan[i];
                String[] tempArray = lanArray[i];

                var tempDictionary = new Dictionary<String, String>();
                // Steps by two and stops before a trailing unpaired entry, which is ignored.
                for (int j = 0; j < tempArray.Length - 1; j += 2)
                {
                    String from = tempArray[j];
                    String to = tempArray[j + 1];
                    // When a key appears twice, the first translation is kept.
                    if (tempDictionary.ContainsKey(from)==false)
                    {
                        tempDictionary.Add(from, to);
                    }
                }

                // Adding the same language code twice would throw; each code appears once here.
                mLanguageDictionary.Add(lan, tempDictionary);
            }
        }
    }
}

/*
 * Provides a Windows Forms control that loads simplified depth frames from .mpdat files, shows
 * them as a chosen 2D channel and optionally in 3D, and lets the user place marks or rectangular
 * regions on the image. Double-clicking a file assigns DataFrame, whose setter keeps a fixed-Z
 * copy, rebuilds the channel bitmaps and redraws. Marks live in mPoints, with width, height and
 * threshold lists kept parallel in region mode. They can be exported to or read from .mpbp,
 * old-style .txt or .mpmr files, and reading a file can run plane correction or region mending
 * through Process and save the result. Loading a plane-correction file also labels pixels by grid
 * cell, and the mouse-move handler then shows which marks feed the plane fit of the hovered cell
 * until PointsChanged marks that labelling stale.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using BraveTro;

namespace EvveLin
{
  public partial class SPIBaseTool : UserControl, IDisposable
  {
    /// <summary>
    /// Mark positions as entered, without the mark offset. The offset is added when marks are drawn
    /// or handed to Process and subtracted when a click is stored.
    /// </summary>
    private IContainer components = null;
    /// <summary>
    /// In PlaneCorrect mode each entry is the top-left corner of a rectWidth by rectHeight square.
    /// In MendByRegion mode it is the top-left corner of a region whose size is held at the same
    /// index in the region lists.
    /// </summary>
    private List<Point> mPoints = new List<Point>();
    /// <summary>
    /// In MendByRegion mode these four lists run parallel to mPoints: entry i of each belongs to
    /// region i. Every add or remove must touch all five lists together.
    /// </summary>
    private List<int> mRegionWidthList = new List<int>();
    private List<int> mRegionHeightList = new List<int>();
    /// <summary>
    /// Z limits per region, written to .mpmr files and passed to Process.PostProcessRegionMend; new
    /// regions copy the current LowThresholdFsi and HighThresholdFsi values.
    /// </summary>
    private List<float> mLowThresholdList = new List<float>();
    private List<float> mHighThresholdList = new List<float>();
    /// <summary>
    /// Pixel size of the current frame, set in the DataFrame setter; it sizes mPartionsResult and
    /// bounds the mouse lookup.
    /// </summary>
    private int mImageWidth;
    private int mImageHeight;
    /// <summary>
    /// Starting folder for both file lists and the export dialog; it ends with a backslash.
    /// </summary>
    private string mDefaultDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\MPControlCenter\\";
    /// <summary>
    /// Initial text of ExportFilePathTb; post-processed frames are saved to that text with the
    /// selected file name appended.
    /// </summary>
    private string mDefaultSaveDataDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\MPControlCenter\\AfterCorrectProcess\\";
    /// <summary>
    /// Unmanaged data buffer of the frame now shown, kept so it can be freed when a later frame
    /// replaces it.
    /// </summary>
    private IntPtr mLoadDataPtr = IntPtr.Zero;
    /// <summary>
    /// Full paths bound as DataSource of the file list boxes; the move buttons swap entries in
    /// these lists and rebind.
    /// </summary>
    private List<string> mMPDatFileList = new List<string>();
    private List<string> mPointFileList = new List<string>();
    private List<string> mPartionFileList = new List<string>();
    /// <summary>
    /// Partition label for each pixel, indexed x + y * mImageWidth. It is read only while
    /// mPartionsResultReady is true.
    /// </summary>
    private unsafe int* mPartionsResult = (int*) null;
    /// <summary>
    /// Set true only at the end of DrawPartions and cleared by PointsChanged and plane
    /// post-processing; it gates both the cell readout on mouse move and the grid overlays.
    /// </summary>
    private bool mPartionsResultReady = false;
    /// <summary>
    /// Mark indices that feed the plane fit of the hovered cell, base marks first and extra marks
    /// after them; marks listed here are drawn filled.
    /// </summary>
    private List<int> mCurPartionCorners = new List<int>();
    /// <summary>
    /// Number of leading entries in mCurPartionCorners that are base marks. The entries after it
    /// are extra marks and are drawn blue instead of red.
    /// </summary>
    private int mContainIndex = 0;
    /// <summary>
    /// Grid cell last shown under the cursor, so the mark lists are only recomputed when the cursor
    /// enters a new cell.
    /// </summary>
    private int mCurPartIndex = 0;
    /// <summary>
    /// Shows the full text of the selected row of PointsListBox.
    /// </summary>
    private ToolTip toolTip = new ToolTip();
    /// <summary>
    /// Channel images of the current frame, rebuilt on each frame. A null auxiliary bitmap means
    /// the frame lacks that channel, and ChannelCbx then does not offer it.
    /// </summary>
    private Bitmap mColorDepthBitmap = null;
    private Bitmap mRGBBitmap = null;
    private Bitmap mRBitmap = null;
    private Bitmap mGBitmap = null;
    private Bitmap mBBitmap = null;
    private Bitmap mWBitmap = null;
    private Bitmap mGrayBitmap = null;
    /// <summary>
    /// Channel bitmaps with yellow grid lines, built by DrawPartions; the DataFrame setter drops
    /// the auxiliary and gray ones when a new frame arrives.
    /// </summary>
    private Bitmap mColorDepthBitmapWithPartions = null;
    private Bitmap mRGBBitmapWithPartions = null;
    private Bitmap mRBitmapWithPartions = null;
    private Bitmap mGBitmapWithPartions = null;
    private Bitmap mBBitmapWithPartions = null;
    private Bitmap mWBitmapWithPartions = null;
    private Bitmap mGrayBitmapWithPartions = null;
    /// <summary>
    /// Grid lines on a blank bitmap, shown when the grid is on and mixing with the image is off.
    /// </summary>
    private Bitmap mPartionsBitmap = null;
    /// <summary>
    /// Range passed to GetColorDepthBitmap; a new value only shows once the color-depth bitmap is
    /// rebuilt.
    /// </summary>
    private float ColorMin = -10f;
    private float ColorMax = 10f;
    /// <summary>
    /// The two corner clicks of the region being set in MendByRegion mode, in image pixels with the
    /// offset included.
    /// </summary>
    private Point mFirstPoint = new Point(0, 0);
    private Point mSecondPoint = new Point(0, 0);
    /// <summary>
    /// Size of the square drawn for each plane-correction mark; updated from the width and height
    /// text boxes.
    /// </summary>
    private int rectWidth = 20;
    private int rectHeight = 20;
    /// <summary>
    /// Side of a square grid cell in pixels, read from GridSizeTb and shared by DrawPartions,
    /// DrawGrid, the mouse readout and PostProcessPlaneCorrection.
    /// </summary>
    private int gridSize = 240;
    /// <summary>
    /// Ratios read from text boxes and handed unchanged to Process.GetGridNearestMarkList and
    /// PostProcessPlaneCorrection.
    /// </summary>
    private float minPlaneMarkDistanceRatio = 1.1f;
    private float minGridPointsDistanceRatio = 1f;
    /// <summary>
    /// Source of every channel bitmap and the 3D view.
    /// </summary>
    private UnmanagedDataFrameFixZMapSimpleStruct mLastDataFixZMapSimple;
    /// <summary>
    /// The 2D view is created in the constructor; the 3D view is created on the first load made
    /// while 3D display is enabled.
    /// </summary>
    private MPDisplayer2D displayer2D;
    private MPDisplayer3D displayer3D;
    private UnmanagedDataFrameUndefinedStruct mDataFrame;
    /// <summary>
    /// Corner clicks of the region under construction: 0 means none yet, 1 means the first corner
    /// is held in mFirstPoint.
    /// </summary>
    private int mCurSetRectPointNum;
    /// <summary>
    /// Rectangle of the most recently completed region, normalised by GetRectFromTwoPoints.
    /// </summary>
    private System.Drawing.Rectangle mCurRect;
    /// <summary>
    /// Pixel shift between stored marks and the image, taken from MarkOffsetXIsi and
    /// MarkOffsetYIsi, which limit it to -200 to 200.
    /// </summary>
    private short mMarkOffsetX;
    private short mMarkOffsetY;
    /// <summary>
    /// Decides how clicks, the list box, export, import and drawing read mPoints. It starts as
    /// PlaneCorrect, and switching it clears every mark.
    /// </summary>
    private SPIBaseTool.SetRegionModeEnum mSetRegionMode;
    private Button ResetBtn;
    private Button ExportBtn;
    private Label label3;
    /// <summary>
    /// Region size text. The mouse readout parses it with int.Parse, and export writes it as typed
    /// on the first line of a .mpbp file.
    /// </summary>
    private TextBox mcRegionWidthTb;
    private Label label4;
    private TextBox mcRegionHeightTb;
    private Panel panel1;
    private GroupBox SetRectROIGb;
    /// <summary>
    /// Rows match mPoints by index, which DeleteBtn_Click relies on.
    /// </summary>
    private ListBox PointsListBox;
    private Button DeleteBtn;
    private Label InstructionsTextLbl;
    private TableLayoutPanel tableLayoutPanel1;
    private GroupBox mcLoadGb;
    private GroupBox mcMPDatFileGb;
    /// <summary>
    /// Image files as full paths. The selected row names the output file of post-processing and
    /// picks the point file at the same index.
    /// </summary>
    private ListBox mcMPDatFileLst;
    private TextBox mcMPDatFileDirTb;
    private Button mcChsMPDatDirBtn;
    private CheckBox mcAutoLoadPointsCb;
    private GroupBox mcPointFileGb;
    /// <summary>
    /// Point files for the current mode and format; the selected row is read on auto-load and by
    /// the import button.
    /// </summary>
    private ListBox mcPointFileLst;
    private TextBox mcPointFileDirTb;
    private Button mcChsPointDirBtn;
    private Button mcUpdatePointDirBtn;
    private Button mcMoveDownPointBtn;
    private Button mcMoveUpPointBtn;
    private Button mcUpdateMPdatDirBtn;
    private Button mcMoveDownMPdatBtn;
    private Button mcMoveUpMPdatBtn;
    private Button mcLoadNxtFileBtn;
    private Button mcLoadPreFileBtn;
    private GroupBox mcDisplaySettingGb;
    /// <summary>
    /// Grid display is on by default; the overlays appear only once a partition result exists.
    /// </summary>
    private CheckBox mcDisplayGridCb;
    private CheckBox mMix2DAndResultCb;
    private Button LoadPointsFileBtn;
    private CheckBox AutoClearCkb;
    private Label ChannelChooseLbl;
    /// <summary>
    /// Holds Display2DType values, not strings; the redraw casts SelectedItem back to that enum.
    /// </summary>
    private ComboBox ChannelCbx;
    private GroupBox CalPartionsGb;
    private Label GridSizeLbl;
    private Label MinDistanceLbl;
    private TextBox GridSizeTb;
    private TextBox MinPlaneMarkDistanceRatioTb;
    private GroupBox CurPixelInfoGb;
    private Label PixelPositionLbl;
    private Label PixelPositionValueLbl;
    private Label ZLbl;
    private Label ZValueLbl;
    private GroupBox PostProcessGb;
    /// <summary>
    /// When checked, loading a point file also corrects or mends the frame and saves it to the
    /// export folder.
    /// </summary>
    private CheckBox PostProcessEnableCkb;
    private Button ExportFileBtn;
    private TextBox ExportFilePathTb;
    private Panel panel2;
    private CheckBox Show3DEnableCkb;
    private Label ColorDepthRangeLbl;
    /// <summary>
    /// Validation boxes for the color-depth range, starting at -10 and 10 like ColorMin and
    /// ColorMax.
    /// </summary>
    private MPFloatValidationTextBox ColorDepthRangeMaxFVTbx;
    private MPFloatValidationTextBox ColorDepthRangeMinFVTbx;
    private Label label1;
    private Label MaxLbl;
    private Label label2;
    private Label MinLbl;
    /// <summary>
    /// Mark offset settings; a change invalidates the partition result and redraws.
    /// </summary>
    private MPIntSettingItem MarkOffsetXIsi;
    private MPIntSettingItem MarkOffsetYIsi;
    private Label SetRegionModeLbl;
    /// <summary>
    /// Mode buttons, both wired to SetRegionModeRtb_CheckedChanged.
    /// </summary>
    private RadioButton PlaneCorrectRbt;
    private RadioButton MendByRegionRtb;
    private GroupBox MendByRegionSetting;
    /// <summary>
    /// Threshold settings between -5 and 5 in steps of 0.001; any change is applied to all existing
    /// regions.
    /// </summary>
    private MPFloatSettingItem LowThresholdFsi;
    private MPFloatSettingItem HighThresholdFsi;
    private Panel panel3;
    /// <summary>
    /// Parsed as uint and passed to PostProcessRegionMend as the valid point count.
    /// </summary>
    private TextBox ValidPointNumTb;
    private Label ValidPointNumLbl;
    /// <summary>
    /// Switches both the extension listed by UpdatePointDir and the parser used by LoadPoints
    /// between .mpbp and the old .txt layout.
    /// </summary>
    private CheckBox LoadOldParamEnableCkb;
    /// <summary>
    /// Shows the mark indices of the hovered cell as base indices, a bar, then extra indices.
    /// </summary>
    private Label PartIndexLbl;
    private Label label5;
    private TextBox MinDistanceTb;
    private Label label6;

    /// <summary>
    /// Assigning a frame is the main way data enters the control: it refreshes the image size, the
    /// fixed-Z copy, the bitmaps and the view.
    /// </summary>
    public UnmanagedDataFrameUndefinedStruct DataFrame
    {
      get => this.mDataFrame;
      set
      {
        // Only simplified raw XYZ frames are accepted. Any other format is silently ignored, and
        // the previous frame and bitmaps stay in place.
        if (value.FrameInfo.DataInfo.DataFormat != DataFormatType.FixZMapSimple)
          return;
        this.mDataFrame = value;
        this.mImageWidth = this.mDataFrame.FrameInfo.DataInfo.XPixResolution;
        this.mImageHeight = this.mDataFrame.FrameInfo.DataInfo.YPixResolution;
        // Every later lookup reads this fixed-Z copy rather than mDataFrame: pixel info,
        // post-processing and the 3D view.
        this.mLastDataFixZMapSimple = this.mDataFrame.ToUnmanagedFixZMapSimple();
        // The partition overlays were drawn on the old image, so they are dropped and rebuilt for
        // the new one.
        this.mRGBBitmapWithPartions = null;
        this.mRBitmapWithPartions = null;
        this.mGBitmapWithPartions = null;
        this.mBBitmapWithPartions = null;
        this.mWBitmapWithPartions = null;
        this.mGrayBitmapWithPartions = null;
        // Both calls marshal to the UI thread when needed. When queued they run in this order, so
        // the redraw sees the new bitmaps.
        this.UpdateChannelCbxAndBitmap();
        this.UpdateDisplay(this.mDataFrame);
      }
    }

    /// <summary>
    /// Builds the designer controls, places the 2D viewer in panel1 and wires its events, then
    /// fills both file lists from the default folder.
    /// </summary>
    unsafe public SPIBaseTool()
    {
      this.InitializeComponent();
      this.displayer2D = new MPDisplayer2D();
      this.displayer2D.Parent = this.panel1;
      this.displayer2D.Dock = DockStyle.Fill;
      // Double-clicks edit marks; mouse moves drive the grid-cell readout.
      this.displayer2D.MouseDoubleClick += new MouseEventHandler(this.Displayer2DDoubleClick);
      this.displayer2D.MouseMove += new MouseEventHandler(this.displayer2D_MouseMove);
      this.UpdatePointsListBoxDisplay();
      this.InstructionsTextLbl.Text = "使用说明:\n1. 此界面只可对简化深度图进行处理 2. 设置矩形ROI区域的宽度和高度 3. 区域设置模式为基准面矫正时,在右侧图像中双击左键可设置矩形区域的左上角点;双击右键可撤回上一次设置的点; 区域设置模式为修补(基于区域时), 双击鼠标左键设置矩形区域的第一个点,再次双击设置第二个点, 此时会将两点组成矩形区域,双击右键可撤回上一次设置 4. 导出点坐标文件至指定目录";
      this.mcMPDatFileDirTb.Text = this.mDefaultDir;
      this.mcPointFileDirTb.Text = this.mDefaultDir;
      this.ExportFilePathTb.Text = this.mDefaultSaveDataDir;
      // A missing folder leaves the lists empty, because both scans swallow their errors.
      this.UpdateMPDatFileDir();
      this.UpdatePointDir();
      // Cursor moves over image pixels update the position and height labels.
      this.displayer2D.PixelCordChange += new EventHandler(this.Displayer2D_PixelCordChange);
      // Applies the checkbox's initial state, so the 3D panel starts hidden unless it is checked.
      this.UpdateShow3DEnableDisplay(this.Show3DEnableCkb.Checked);
    }

    private void Displayer2D_PixelCordChange(object sender, EventArgs e)
    {
      // CurPixelCord is in image pixels, which is what UpdatePixelInfoDisplay indexes with.
      this.UpdatePixelInfoDisplay(this.displayer2D.CurPixelCord);
    }

    private void UpdateChannelCbxAndBitmap()
    {
      // From another thread the work is queued with BeginInvoke, and this method returns before
      // the bitmaps are rebuilt.
      if (this.InvokeRequired)
      {
        this.BeginInvoke((Action) (() => this.UpdateChannelCbxAndBitmapHandle()));
      }
      else
      {
        this.UpdateChannelCbxAndBitmapHandle();
      }
    }

    /// <summary>
    /// Rebuilds the channel bitmaps of the current frame and offers in ChannelCbx only the
    /// channels it carries; the selected channel stays selected when the new frame has it.
    /// </summary>
    private void UpdateChannelCbxAndBitmapHandle()
    {
      // Saved before the items are cleared, because clearing drops the selection.
      object selected = this.ChannelCbx.SelectedItem;
      // Uses the current ColorMax and ColorMin, so range edits take effect here.
      this.mColorDepthBitmap = this.mLastDataFixZMapSimple.GetColorDepthBitmap(this.ColorMax, this.ColorMin);
      this.mGrayBitmap = this.mLastDataFixZMapSimple.GetGrayBitmap();
      this.mWBitmap = this.mLastDataFixZMapSimple.GetAuxiliaryBitmap(Auxiliary2DType.W);
      this.mRGBBitmap = this.mLastDataFixZMapSimple.GetAuxiliaryBitmap(Auxiliary2DType.RGB);
      this.mRBitmap = this.mLastDataFixZMapSimple.GetAuxiliaryBitmap(Auxiliary2DType.R);
      this.mGBitmap = this.mLastDataFixZMapSimple.GetAuxiliaryBitmap(Auxiliary2DType.G);
      this.mBBitmap = this.mLastDataFixZMapSimple.GetAuxiliaryBitmap(Auxiliary2DType.B);
      this.ChannelCbx.Items.Clear();
      this.ChannelCbx.Items.Add(SPIBaseTool.Display2DType.ColorDepth);
      if (this.mWBitmap != null)
        this.ChannelCbx.Items.Add(SPIBaseTool.Display2DType.W);
      // R, G and B are offered together with RGB, keyed on the RGB bitmap alone.
      if (this.mRGBBitmap != null)
        this.ChannelCbx.Items.AddRange(new object[] { SPIBaseTool.Display2DType.RGB, SPIBaseTool.Display2DType.R, SPIBaseTool.Display2DType.G, SPIBaseTool.Display2DType.B });
      // A changed selection raises ChannelCbx_SelectedIndexChanged, which redraws.
      this.ChannelCbx.SelectedItem = selected != null && this.ChannelCbx.Items.Contains(selected) ? selected : SPIBaseTool.Display2DType.ColorDepth;
    }

    /// <summary>
    /// Labels every pixel with its plane-fit grid cell, counted gridX + columns * gridY as the
    /// mouse readout counts them, and draws the grid lines alone and over each channel bitmap.
    /// </summary>
    unsafe private void DrawPartions()
    {
      // Frees the label buffer of an earlier run before allocating the new one.
      if (this.mPartionsResult != null)
        Marshal.FreeHGlobal((IntPtr) this.mPartionsResult);
      // Four bytes per int label; a 1000 by 800 image needs 3,200,000 bytes.
      this.mPartionsResult = (int*) Marshal.AllocHGlobal(this.mImageWidth * this.mImageHeight * 4);
      // Integer ceiling, (1000 + 239) / 240 = 5 columns, the same count the mouse handler gets
      // with Math.Ceiling.
      int gridColumns = (this.mImageWidth + this.gridSize - 1) / this.gridSize;
      for (int y = 0; y < this.mImageHeight; ++y)
      {
        for (int x = 0; x < this.mImageWidth; ++x)
          this.mPartionsResult[x + y * this.mImageWidth] = x / this.gridSize + gridColumns * (y / this.gridSize);
      }
      // Grid lines on a fresh blank bitmap, for showing the partitions alone.
      this.mPartionsBitmap = this.DrawGrid(new Bitmap(this.mImageWidth, this.mImageHeight));
      this.mColorDepthBitmapWithPartions = this.DrawGrid(this.mColorDepthBitmap);
      // DrawGrid returns null for a missing channel, so that channel's overlay stays null.
      this.mRGBBitmapWithPartions = this.DrawGrid(this.mRGBBitmap);
      this.mRBitmapWithPartions = this.DrawGrid(this.mRBitmap);
      this.mGBitmapWithPartions = this.DrawGrid(this.mGBitmap);
      this.mBBitmapWithPartions = this.DrawGrid(this.mBBitmap);
      this.mWBitmapWithPartions = this.DrawGrid(this.mWBitmap);
      this.mGrayBitmapWithPartions = this.DrawGrid(this.mGrayBitmap);
      // Set last, so the readout and the overlays are used only after labels and bitmaps are
      // complete.
      this.mPartionsResultReady = true;
    }

    /// <summary>
    /// Draws on a copy so the source channel bitmap stays free of grid lines.
    /// </summary>
    private Bitmap DrawGrid(Bitmap source)
    {
      if (source == null)
        return null;
      Bitmap bitmap = new Bitmap(source);
      using (Graphics graphics = Graphics.FromImage(bitmap))
      {
        using (Pen pen = new Pen(Color.Yellow, 3f))
        {
          // Lines start at gridSize, so only inner cell borders are drawn; a 1000 px wide image
          // with gridSize 240 gets vertical lines at 240, 480, 720 and 960.
          for (int x = this.gridSize; x < bitmap.Width; x += this.gridSize)
            graphics.DrawLine(pen, x, 0, x, bitmap.Height);
          for (int y = this.gridSize; y < bitmap.Height; y += this.gridSize)
            graphics.DrawLine(pen, 0, y, bitmap.Width, y);
        }
      }
      return bitmap;
    }

    /// <summary>
    /// Shows the position and height of the pixel under the cursor. Positions outside the image
    /// leave the labels unchanged.
    /// </summary>
    unsafe private void UpdatePixelInfoDisplay(Point position)
    {
      // Bounds come from the header of the same fixed-Z copy whose Z array is read below.
      HeadPackStructType frameInfo = this.mLastDataFixZMapSimple.FrameInfo;
      if (position.X < 0 || position.Y < 0 || position.X >= frameInfo.DataInfo.XPixResolution || position.Y >= frameInfo.DataInfo.YPixResolution)
        return;
      // Row-major index. For example, with an image width of 1000, pixel (3, 2) maps to 2 * 1000 +
      // 3 = 2003.
      int index = position.Y * frameInfo.DataInfo.XPixResolution + position.X;
      this.PixelPositionValueLbl.Text = string.Format("({0:G}, {1:G})", position.X, position.Y);
      float zIncrement = frameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
      float z0Pos = frameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
      // Z is stored scaled. The height is raw * ZIncrement + Z0Pos, so raw 100 with increment 0.01
      // and Z0Pos -5 gives -4.
      float zValue = this.mLastDataFixZMapSimple.Z[index] * zIncrement + z0Pos;
      this.ZValueLbl.Text = string.Format("{0:G}", zValue);
    }

    /// <summary>
    /// Shows which marks feed the plane fit for the grid cell under the cursor. It only works once
    /// a partition result exists.
    /// </summary>
    unsafe private void displayer2D_MouseMove(object sender, MouseEventArgs e)
    {
      if (!this.mPartionsResultReady)
        return;
      // CurPixelCord is used rather than e.Location because the lookup needs image pixels, not
      // control coordinates.
      Point curPixelCord = this.displayer2D.CurPixelCord;
      int x = curPixelCord.X;
      curPixelCord = this.displayer2D.CurPixelCord;
      int y = curPixelCord.Y;
      if (x < 0 || y < 0 || x >= this.mImageWidth || y >= this.mImageHeight)
        return;
      int partionValue = this.mPartionsResult[x + y * this.mImageWidth];
      ushort[] src_marksX = new ushort[this.mPoints.Count];
      ushort[] src_marksY = new ushort[this.mPoints.Count];
      for (int index = 0; index < this.mPoints.Count; ++index)
      {
        // The offset is applied here because mPoints are stored without it.
        src_marksX[index] = (ushort) (this.mPoints[index].X + this.mMarkOffsetX);
        src_marksY[index] = (ushort) (this.mPoints[index].Y + this.mMarkOffsetY);
      }
      // Uses the region size from the text boxes and the current gridSize; this runs on every move
      // inside the image, while the nearest-mark lookups below run only on a new cell.
      short[][] markCoordinates = Process.calculateMarkCoordinates(this.mImageWidth, this.mImageHeight, src_marksX, src_marksY, this.mPoints.Count, int.Parse(this.mcRegionWidthTb.Text), int.Parse(this.mcRegionHeightTb.Text), this.gridSize);
      // Grid columns round up so that a partial cell at the right edge still counts. A width of
      // 1000 with gridSize 240 gives 5 columns.
      int gridColumns = (int) Math.Ceiling((double) (this.mImageWidth * 1f / this.gridSize));
      double gridRows = Math.Ceiling((double) (this.mImageHeight * 1f / this.gridSize));
      int gridX = (int) Math.Floor((double) (x * 1f / this.gridSize));
      int gridY = (int) Math.Floor((double) (y * 1f / this.gridSize));
      // Cell number in row-major order. Pixel (500, 300) with gridSize 240 lies in cell (2, 1), so
      // its index is 2 + 5 * 1 = 7.
      int partIndex = gridX + gridColumns * gridY;
      if (partIndex != this.mCurPartIndex)
      {
        this.mCurPartIndex = partIndex;
        // The first list uses no distance limit and gives the base marks. The second adds
        // minGridPointsDistanceRatio and supplies the extra marks after the base ones.
        List<short> nearestMarkList1 = Process.GetGridNearestMarkList(this.mImageWidth, this.mImageHeight, markCoordinates, gridX, gridY, this.gridSize, this.minPlaneMarkDistanceRatio, float.MaxValue);
        List<short> nearestMarkList2 = Process.GetGridNearestMarkList(this.mImageWidth, this.mImageHeight, markCoordinates, gridX, gridY, this.gridSize, this.minPlaneMarkDistanceRatio, this.minGridPointsDistanceRatio);
        // If either list is empty, mCurPartionCorners and mContainIndex keep their previous
        // contents and only the label changes.
        if (nearestMarkList1.Count != 0 && nearestMarkList2.Count != 0)
        {
          string indexText = "";
          foreach (short markIndex in nearestMarkList1)
          {
            int markNumber = markIndex;
            indexText += string.Format("{0} ", markNumber);
          }
          indexText += "| ";
          this.mContainIndex = nearestMarkList1.Count;
          // Only entries past the base count are listed after the "|". This relies on the second
          // list beginning with the same entries as the first.
          for (int index = nearestMarkList1.Count; index < nearestMarkList2.Count; ++index)
            indexText += string.Format("{0} ", nearestMarkList2[index]);
          this.PartIndexLbl.Text = indexText;
          // Holds every entry of the second list, so the base marks are its first mContainIndex
          // entries.
          this.mCurPartionCorners.Clear();
          for (int index = 0; index < nearestMarkList2.Count; ++index)
            this.mCurPartionCorners.Add(nearestMarkList2[index]);
        }
        else
          this.PartIndexLbl.Text = "区域距离mark点较远，平面参数由附近平面计算！";
        // Redraws so the marks of the new cell appear filled.
        this.UpdateRectBitmapDisplay();
      }
    }

    /// <summary>
    /// Only clears the flag; the label buffer stays allocated until DrawPartions frees and replaces
    /// it. The grid is rebuilt only when a point file is loaded.
    /// </summary>
    private void PointsChanged() => this.mPartionsResultReady = false;

    /// <summary>
    /// Redraws from the cached bitmaps of the current frame.
    /// </summary>
    private void UpdateDisplay(UnmanagedDataFrameUndefinedStruct dataFrame)
    {
      this.UpdateRectBitmapDisplay();
    }

    /// <summary>
    /// Builds a rectangle from any two opposite corners. For example, (10, 40) and (30, 5) give x
    /// 10, y 5, width 20, height 35.
    /// </summary>
    private System.Drawing.Rectangle GetRectFromTwoPoints(Point firstPoint, Point secondPoint)
    {
      int x1;
      int y1;
      int x2;
      int y2;
      if (firstPoint.X > secondPoint.X)
      {
        x1 = secondPoint.X;
        x2 = firstPoint.X;
      }
      else
      {
        x1 = firstPoint.X;
        x2 = secondPoint.X;
      }
      if (firstPoint.Y > secondPoint.Y)
      {
        y1 = secondPoint.Y;
        y2 = firstPoint.Y;
      }
      else
      {
        y1 = firstPoint.Y;
        y2 = secondPoint.Y;
      }
      // Width and height are plain differences, so two clicks on the same pixel give a 0 by 0
      // region.
      return new System.Drawing.Rectangle(x1, y1, x2 - x1, y2 - y1);
    }

    /// <summary>
    /// A left double-click adds a mark, or one corner of a region. A right double-click removes the
    /// most recent mark or region.
    /// </summary>
    private void Displayer2DDoubleClick(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        // Clicks off the image report negative pixel coordinates.
        if (this.displayer2D.CurPixelCord.X < 0 || this.displayer2D.CurPixelCord.Y < 0)
        {
          MessageBox.Show(string.Format("请在图像数据上选点"));
        }
        else
        {
          Point curPixelCord;
          if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.PlaneCorrect)
          {
            curPixelCord = this.displayer2D.CurPixelCord;
            // The offset is removed before storing so that the drawn square lands where the user
            // clicked.
            Point point = new Point(curPixelCord.X - this.mMarkOffsetX, curPixelCord.Y - this.mMarkOffsetY);
            this.mPoints.Add(point);
            // Each mark change leaves the partition stale until the next point-file load rebuilds
            // it.
            this.PointsChanged();
            this.UpdatePointsListBoxDisplay();
            this.UpdateRectBitmapDisplay();
          }
          else
          {
            if (this.mSetRegionMode != SPIBaseTool.SetRegionModeEnum.MendByRegion)
              return;
            // In region mode it takes two double-clicks to make one region. The counter resets to
            // 0 after the second, so the next click starts a new region.
            ++this.mCurSetRectPointNum;
            if (this.mCurSetRectPointNum == 1)
            {
              this.mFirstPoint = this.displayer2D.CurPixelCord;
              return;
            }
            if (this.mCurSetRectPointNum != 2)
              return;
            this.mSecondPoint = this.displayer2D.CurPixelCord;
            // The corners are ordered, so the region is the same whichever corner is clicked
            // first.
            this.mCurRect = this.GetRectFromTwoPoints(this.mFirstPoint, this.mSecondPoint);
            // The top-left corner, less the offset, is stored as the mark, as in plane mode.
            curPixelCord = new Point(this.mCurRect.X, this.mCurRect.Y);
            curPixelCord.X -= this.mMarkOffsetX;
            curPixelCord.Y -= this.mMarkOffsetY;
            this.mPoints.Add(curPixelCord);
            // Width and height are sizes and take no offset.
            this.mRegionWidthList.Add(this.mCurRect.Width);
            this.mRegionHeightList.Add(this.mCurRect.Height);
            // Each region keeps the threshold values in force when it was made.
            // ZRangeThresholdFsi_ValueChanged later overwrites them all.
            this.mLowThresholdList.Add(this.LowThresholdFsi.Value);
            this.mHighThresholdList.Add(this.HighThresholdFsi.Value);
            this.UpdatePointsListBoxDisplay();
            this.UpdateRectBitmapDisplay();
            this.mCurSetRectPointNum = 0;
          }
        }
      }
      else if (e.Button == MouseButtons.Right && this.mPoints.Count != 0)
      {
        // Undo removes the most recent entry; a right double-click with no marks does nothing.
        if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.PlaneCorrect)
        {
          this.mPoints.RemoveAt(this.mPoints.Count - 1);
          this.PointsChanged();
          this.UpdatePointsListBoxDisplay();
          this.UpdateRectBitmapDisplay();
        }
        else
        {
          if (this.mSetRegionMode != SPIBaseTool.SetRegionModeEnum.MendByRegion)
            return;
          // Removes the last region from every parallel list so the indices stay aligned.
          this.mPoints.RemoveAt(this.mPoints.Count - 1);
          this.mRegionWidthList.RemoveAt(this.mRegionWidthList.Count - 1);
          this.mRegionHeightList.RemoveAt(this.mRegionHeightList.Count - 1);
          this.mLowThresholdList.RemoveAt(this.mLowThresholdList.Count - 1);
          this.mHighThresholdList.RemoveAt(this.mHighThresholdList.Count - 1);
          this.UpdatePointsListBoxDisplay();
          this.UpdateRectBitmapDisplay();
        }
      }
    }

    /// <summary>
    /// Rebuilds the text of every row from mPoints, so row i always describes mark i.
    /// </summary>
    private void UpdatePointsListBoxDisplay()
    {
      this.PointsListBox.Items.Clear();
      if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.PlaneCorrect)
      {
        int itemIndex = 0;
        foreach (Point mPoint in this.mPoints)
        {
          // Shows stored coordinates without the offset; for example "0. (120, 45)".
          string text = itemIndex.ToString() + ". (" + mPoint.X.ToString() + ", " + mPoint.Y.ToString() + ")";
          this.PointsListBox.Items.Add(text);
          ++itemIndex;
        }
      }
      else
      {
        if (this.mSetRegionMode != SPIBaseTool.SetRegionModeEnum.MendByRegion)
          return;
        int itemIndex = 0;
        foreach (Point mPoint in this.mPoints)
        {
          // Indexes the parallel lists by the mark's position. This needs them to be the same
          // length as mPoints.
          string text = itemIndex.ToString() + ". (" + mPoint.X.ToString() + ", " + mPoint.Y.ToString() + ")W: " + this.mRegionWidthList[itemIndex].ToString() + " H: " + this.mRegionHeightList[itemIndex].ToString() + " Lth: " + this.mLowThresholdList[itemIndex].ToString() + " Hth: " + this.mHighThresholdList[itemIndex].ToString();
          this.PointsListBox.Items.Add(text);
          ++itemIndex;
        }
      }
    }

    /// <summary>
    /// Draws the marks over a copy of the bitmap for the selected channel, or over its partition
    /// overlay, and hands the copy to the 2D view.
    /// </summary>
    private void UpdateRectBitmapDisplayHandle()
    {
      // The gray bitmap exists once a frame has been loaded; before that there is nothing to draw
      // on.
      if (this.mGrayBitmap == null)
        return;
      Bitmap bitmap;
      // Overlay bitmaps are used only when partitions are ready, the grid is shown and mixing is
      // on. The RGB overlay must also exist; that check stands in for all channels.
      if (this.mPartionsResultReady && this.mcDisplayGridCb.Checked && this.mMix2DAndResultCb.Checked && this.mRGBBitmapWithPartions != null && (SPIBaseTool.Display2DType) this.ChannelCbx.SelectedItem == SPIBaseTool.Display2DType.ColorDepth)
        bitmap = (Bitmap) this.mColorDepthBitmapWithPartions.Clone();
      else if (this.mPartionsResultReady && this.mcDisplayGridCb.Checked && this.mMix2DAndResultCb.Checked && this.mRGBBitmapWithPartions != null && (SPIBaseTool.Display2DType) this.ChannelCbx.SelectedItem == SPIBaseTool.Display2DType.RGB)
        bitmap = (Bitmap) this.mRGBBitmapWithPartions.Clone();
      else if (this.mPartionsResultReady && this.mcDisplayGridCb.Checked && this.mMix2DAndResultCb.Checked && this.mRGBBitmapWithPartions != null && (SPIBaseTool.Display2DType) this.ChannelCbx.SelectedItem == SPIBaseTool.Display2DType.R)
        bitmap = (Bitmap) this.mRBitmapWithPartions.Clone();
      else if (this.mPartionsResultReady && this.mcDisplayGridCb.Checked && this.mMix2DAndResultCb.Checked && this.mRGBBitmapWithPartions != null && (SPIBaseTool.Display2DType) this.ChannelCbx.SelectedItem == SPIBaseTool.Display2DType.G)
        bitmap = (Bitmap) this.mGBitmapWithPartions.Clone();
      else if (this.mPartionsResultReady && this.mcDisplayGridCb.Checked && this.mMix2DAndResultCb.Checked && this.mRGBBitmapWithPartions != null && (SPIBaseTool.Display2DType) this.ChannelCbx.SelectedItem == SPIBaseTool.Display2DType.B)
        bitmap = (Bitmap) this.mBBitmapWithPartions.Clone();
      else if (this.mPartionsResultReady && this.mcDisplayGridCb.Checked && this.mMix2DAndResultCb.Checked && this.mRGBBitmapWithPartions != null && (SPIBaseTool.Display2DType) this.ChannelCbx.SelectedItem == SPIBaseTool.Display2DType.W)
        bitmap = (Bitmap) this.mWBitmapWithPartions.Clone();
      else if (this.mPartionsResultReady && this.mcDisplayGridCb.Checked && !this.mMix2DAndResultCb.Checked && this.mPartionsBitmap != null)
        bitmap = (Bitmap) this.mPartionsBitmap.Clone();
      else if ((SPIBaseTool.Display2DType) this.ChannelCbx.SelectedItem == SPIBaseTool.Display2DType.ColorDepth)
        bitmap = (Bitmap) this.mColorDepthBitmap.Clone();
      else if ((SPIBaseTool.Display2DType) this.ChannelCbx.SelectedItem == SPIBaseTool.Display2DType.RGB)
        bitmap = (Bitmap) this.mRGBBitmap.Clone();
      else if ((SPIBaseTool.Display2DType) this.ChannelCbx.SelectedItem == SPIBaseTool.Display2DType.R)
        bitmap = (Bitmap) this.mRBitmap.Clone();
      else if ((SPIBaseTool.Display2DType) this.ChannelCbx.SelectedItem == SPIBaseTool.Display2DType.G)
        bitmap = (Bitmap) this.mGBitmap.Clone();
      else if ((SPIBaseTool.Display2DType) this.ChannelCbx.SelectedItem == SPIBaseTool.Display2DType.B)
        bitmap = (Bitmap) this.mBBitmap.Clone();
      else if ((SPIBaseTool.Display2DType) this.ChannelCbx.SelectedItem == SPIBaseTool.Display2DType.W)
        bitmap = (Bitmap) this.mWBitmap.Clone();
      else
        bitmap = (Bitmap) this.mGrayBitmap.Clone();
      // A clone is drawn on so the cached channel bitmaps stay free of marks.
      Graphics graphics = Graphics.FromImage(bitmap);
      Pen redPen = new Pen(Color.Red, 3f);
      Pen bluePen = new Pen(Color.Blue, 3f);
      float fontSize = 50f;
      // Font for the index label drawn beside each mark.
      Font font = new Font("宋体", fontSize);
      PointF textPosition = default(PointF);
      for (int index = 0; index < this.mPoints.Count; ++index)
      {
        Point markPoint = this.mPoints[index];
        // The offset is added so each drawing lands on the image pixels it refers to.
        markPoint.X += this.mMarkOffsetX;
        markPoint.Y += this.mMarkOffsetY;
        if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.PlaneCorrect)
        {
          // Without a ready partition each plane mark is an outlined square; with one, only marks
          // of the hovered cell are filled.
          if (this.mPartionsResultReady && this.mCurPartionCorners.Contains(index))
          {
            bool isExtraPoint = false;
            // Corners from mContainIndex onward are extra marks and are filled blue. Earlier
            // corners are base marks and are filled red.
            if (this.mCurPartionCorners.Count != this.mContainIndex)
            {
              for (int cornerIndex = this.mContainIndex; cornerIndex < this.mCurPartionCorners.Count; ++cornerIndex)
              {
                if (this.mCurPartionCorners[cornerIndex] == index)
                  isExtraPoint = true;
              }
            }
            if (isExtraPoint)
              graphics.FillRectangle(bluePen.Brush, (float) markPoint.X, (float) markPoint.Y, (float) this.rectWidth, (float) this.rectHeight);
            else
              graphics.FillRectangle(redPen.Brush, (float) markPoint.X, (float) markPoint.Y, (float) this.rectWidth, (float) this.rectHeight);
          }
          else
            graphics.DrawRectangle(redPen, (float) markPoint.X, (float) markPoint.Y, (float) this.rectWidth, (float) this.rectHeight);
        }
        else if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.MendByRegion)
          graphics.DrawRectangle(redPen, (float) markPoint.X, (float) markPoint.Y, (float) this.mRegionWidthList[index], (float) this.mRegionHeightList[index]);
        textPosition.X = markPoint.X;
        // Places the index label above the mark, 50 + 20 = 70 px higher.
        textPosition.Y = markPoint.Y - fontSize - 20f;
        // The index is drawn for both modes and matches the number at the start of each list row.
        graphics.DrawString(string.Format("{0:G}", index), font, Brushes.Red, textPosition);
      }
      // The viewer gets a freshly drawn bitmap on every redraw.
      this.displayer2D.Bitmap = bitmap;
    }

    private void UpdateRectBitmapDisplay()
    {
      // Same marshaling as UpdateChannelCbxAndBitmap; most mark edits end with this call.
      if (this.InvokeRequired)
      {
        this.BeginInvoke((Action) (() => this.UpdateRectBitmapDisplayHandle()));
      }
      else
      {
        this.UpdateRectBitmapDisplayHandle();
      }
    }

    /// <summary>
    /// Clears the marks and all region lists together so they stay parallel.
    /// </summary>
    private void ResetBtn_Click(object sender, EventArgs e)
    {
      this.mPoints.Clear();
      this.mRegionWidthList.Clear();
      this.mRegionHeightList.Clear();
      this.mLowThresholdList.Clear();
      this.mHighThresholdList.Clear();
      this.PointsChanged();
      this.UpdateRectBitmapDisplay();
      this.UpdatePointsListBoxDisplay();
      MessageBox.Show(string.Format("已清空点数据，请重新添加"));
    }

    private void ExportBtn_Click(object sender, EventArgs e)
    {
      try
      {
        // Read once; in region mode it also indexes the parallel lists.
        int count = this.mPoints.Count;
        if (count <= 0)
        {
          MessageBox.Show(string.Format("导出失败，点数量为0"));
        }
        else
        {
          SaveFileDialog saveFileDialog = new SaveFileDialog();
          if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.PlaneCorrect)
          {
            saveFileDialog.Filter = "ROI Points File|*.mpbp";
            saveFileDialog.FileName = "basePoint.mpbp";
          }
          else if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.MendByRegion)
          {
            saveFileDialog.Filter = "ROI Region File|*.mpmr";
            saveFileDialog.FileName = "mendRegion.mpmr";
          }
          // The save dialog starts in the default folder, not in the point-file folder shown in
          // the list.
          saveFileDialog.InitialDirectory = this.mDefaultDir;
          if (saveFileDialog.ShowDialog() != DialogResult.OK)
            return;
          // FileMode.Create replaces an existing file of the same name.
          FileStream fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);
          StreamWriter streamWriter = new StreamWriter(fileStream);
          if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.PlaneCorrect)
          {
            // The .mpbp layout has a first line "width,height", then the count, then one "x,y"
            // line per mark, all without the offset.
            streamWriter.WriteLine(this.mcRegionWidthTb.Text + "," + this.mcRegionHeightTb.Text);
            streamWriter.WriteLine(count);
            for (int index = 0; index < count; ++index)
              streamWriter.WriteLine(this.mPoints[index].X.ToString() + "," + this.mPoints[index].Y.ToString());
          }
          else if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.MendByRegion)
          {
            // The .mpmr layout has the count, then one "x,y,w,h,low,high" line per region.
            streamWriter.WriteLine(count);
            for (int index = 0; index < count; ++index)
              streamWriter.WriteLine(string.Concat(this.mPoints[index].X, ",", this.mPoints[index].Y, ",", this.mRegionWidthList[index], ",", this.mRegionHeightList[index], ",", this.mLowThresholdList[index], ",", this.mHighThresholdList[index]));
          }
          // Closing the writer flushes its buffer to the file.
          streamWriter.Close();
          fileStream.Close();
          MessageBox.Show(string.Format("导出成功，共保存了{0}个点", count));
        }
      }
      catch
      {
        // Any failure, whether opening the file or writing, ends in this one message.
        MessageBox.Show("导出失败");
      }
    }

    /// <summary>
    /// Reads a mark or region file for the current mode and can also post-process and save the
    /// frame. It returns false after reporting any error.
    /// </summary>
    unsafe private bool LoadPoints(string fileName)
    {
      // Plane branch: the whole file is parsed into arrays first, and mPoints is replaced only
      // after parsing succeeds.
      if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.PlaneCorrect)
      {
        ushort[] srcMarkX = null;
        ushort[] srcMarkY = null;
        int regionWidth = 0;
        int regionHeight = 0;
        int pointCount = 0;
        try
        {
          using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
          {
            using (StreamReader streamReader = new StreamReader(fileStream))
            {
              // The newer format puts two comma-separated values on a line. The old .txt format
              // puts every value on its own line, x and y alternating.
              if (!this.LoadOldParamEnableCkb.Checked)
              {
                // For example, the lines "20,20", "2", "100,200" and "300,400" give a 20 by 20
                // region and two marks.
                string[] sizeParts = streamReader.ReadLine().Split(',');
                regionWidth = int.Parse(sizeParts[0]);
                regionHeight = int.Parse(sizeParts[1]);
                pointCount = int.Parse(streamReader.ReadLine());
                srcMarkX = new ushort[pointCount];
                srcMarkY = new ushort[pointCount];
                for (int index = 0; index < pointCount; ++index)
                {
                  string[] pointParts = streamReader.ReadLine().Split(',');
                  srcMarkX[index] = ushort.Parse(pointParts[0]);
                  srcMarkY[index] = ushort.Parse(pointParts[1]);
                }
              }
              else
              {
                // Old layout example: the lines "20", "20", "2", "100", "200", "300" and "400"
                // give the same result as the new one.
                regionWidth = int.Parse(streamReader.ReadLine());
                regionHeight = int.Parse(streamReader.ReadLine());
                pointCount = int.Parse(streamReader.ReadLine());
                srcMarkX = new ushort[pointCount];
                srcMarkY = new ushort[pointCount];
                for (int index = 0; index < pointCount; ++index)
                {
                  srcMarkX[index] = ushort.Parse(streamReader.ReadLine());
                  srcMarkY[index] = ushort.Parse(streamReader.ReadLine());
                }
              }
              streamReader.Close();
            }
            fileStream.Close();
          }
          // An empty file, or one with a count of 0, leaves the current marks untouched.
          if (srcMarkX != null && pointCount > 0)
          {
            // Setting the text raises the TextChanged handlers, which update rectWidth or
            // rectHeight and redraw.
            this.mcRegionWidthTb.Text = regionWidth.ToString();
            this.mcRegionHeightTb.Text = regionHeight.ToString();
            this.mPoints.Clear();
            for (int index = 0; index < srcMarkX.Length; ++index)
              this.mPoints.Add(new Point(srcMarkX[index], srcMarkY[index]));
            this.PointsChanged();
            if (this.PostProcessEnableCkb.Checked)
            {
              // This corrects mLastDataFixZMapSimple in place. The depth bitmap is then rebuilt
              // from the corrected data, and the old partitions become invalid.
              Process.PostProcessPlaneCorrection(this.mLastDataFixZMapSimple, srcMarkX, srcMarkY, pointCount, regionWidth, regionHeight, this.mMarkOffsetX, this.mMarkOffsetY, (uint) this.gridSize, this.minPlaneMarkDistanceRatio, this.minGridPointsDistanceRatio, -5f, 5f, 0U, 1f, 0.0f);
              this.mColorDepthBitmap = this.mLastDataFixZMapSimple.GetColorDepthBitmap(this.ColorMax, this.ColorMin);
              this.mPartionsResultReady = false;
              string selectedFileName = this.GetCurSelectedFileName();
              string exportFilePathTb = this.ExportFilePathTb.Text;
              if (!Directory.Exists(exportFilePathTb))
                Directory.CreateDirectory(exportFilePathTb);
              // The output keeps the name of the selected .mpdat file. With nothing selected,
              // nothing is saved.
              if (selectedFileName != "")
                this.mLastDataFixZMapSimple.SaveDataFrame(exportFilePathTb + selectedFileName, 0.0f, 0.0f);
            }
            // Runs whether or not post-processing ran, so loading a point file is what turns on
            // the grid overlay and the cell readout.
            this.DrawPartions();
            this.UpdatePointsListBoxDisplay();
            this.UpdateRectBitmapDisplay();
          }
        }
        catch (Exception ex)
        {
          MessageBox.Show("PostProcessPlaneCorrection Open : " + fileName + " Error: " + ex.Message);
          return false;
        }
        return true;
      }
      // Region branch. In any other mode nothing is read and false is returned.
      if (this.mSetRegionMode != SPIBaseTool.SetRegionModeEnum.MendByRegion)
        return false;
      ushort[] regionMarkX = null;
      ushort[] regionMarkY = null;
      ushort[] srcWidthList = null;
      ushort[] srcHeightList = null;
      float[] lowThresholds = null;
      float[] highThresholds = null;
      int regionCount = 0;
      try
      {
        using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
          using (StreamReader streamReader = new StreamReader(fileStream))
          {
            // The lists are cleared before parsing. If a line fails partway, the regions already
            // read stay in place.
            this.mPoints.Clear();
            this.mRegionWidthList.Clear();
            this.mRegionHeightList.Clear();
            this.mLowThresholdList.Clear();
            this.mHighThresholdList.Clear();
            // For example, "1" followed by "10,20,30,40,-0.005,1" gives one region at (10, 20), 30
            // by 40, with limits -0.005 and 1.
            regionCount = int.Parse(streamReader.ReadLine());
            regionMarkX = new ushort[regionCount];
            regionMarkY = new ushort[regionCount];
            srcWidthList = new ushort[regionCount];
            srcHeightList = new ushort[regionCount];
            lowThresholds = new float[regionCount];
            highThresholds = new float[regionCount];
            for (int index = 0; index < regionCount; ++index)
            {
              string[] regionParts = streamReader.ReadLine().Split(',');
              regionMarkX[index] = ushort.Parse(regionParts[0]);
              regionMarkY[index] = ushort.Parse(regionParts[1]);
              srcWidthList[index] = ushort.Parse(regionParts[2]);
              srcHeightList[index] = ushort.Parse(regionParts[3]);
              // float.Parse uses the current culture, as does the string.Concat that writes these
              // values in ExportBtn_Click.
              lowThresholds[index] = float.Parse(regionParts[4]);
              highThresholds[index] = float.Parse(regionParts[5]);
              this.mPoints.Add(new Point(regionMarkX[index], regionMarkY[index]));
              this.mRegionWidthList.Add(srcWidthList[index]);
              this.mRegionHeightList.Add(srcHeightList[index]);
              this.mLowThresholdList.Add(lowThresholds[index]);
              this.mHighThresholdList.Add(highThresholds[index]);
            }
            streamReader.Close();
          }
          fileStream.Close();
        }
        if (this.PostProcessEnableCkb.Checked)
        {
          UnmanagedDataFrameFixZMapSimpleStruct simpleStruct = this.DataFrame.ToUnmanagedFixZMapSimple();
          // ValidPointNumTb is parsed as uint; negative or non-numeric text throws and is reported
          // by the catch below.
          Process.PostProcessRegionMend(simpleStruct, regionMarkX, regionMarkY, srcWidthList, srcHeightList, lowThresholds, highThresholds, uint.Parse(this.ValidPointNumTb.Text), this.mMarkOffsetX, this.mMarkOffsetY);
          // The color-depth bitmap is rebuilt from the struct passed to PostProcessRegionMend.
          this.mColorDepthBitmap = simpleStruct.GetColorDepthBitmap(this.ColorMax, this.ColorMin);
          string selectedFileName = this.GetCurSelectedFileName();
          string exportFilePathTb = this.ExportFilePathTb.Text;
          if (!Directory.Exists(exportFilePathTb))
            Directory.CreateDirectory(exportFilePathTb);
          if (selectedFileName != "")
            this.mLastDataFixZMapSimple.SaveDataFrame(exportFilePathTb + selectedFileName, 0.0f, 0.0f);
        }
        // Region mode draws no grid; only the list and the region outlines are refreshed.
        this.UpdatePointsListBoxDisplay();
        this.UpdateRectBitmapDisplay();
      }
      catch (Exception ex)
      {
        MessageBox.Show("PostProcessPlaneCorrection Open : " + fileName + " Error: " + ex.Message);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns the file name of the selected image, or "" when nothing is selected.
    /// </summary>
    private string GetCurSelectedFileName()
    {
      string selectedFileName = "";
      int selectedIndex = this.mcMPDatFileLst.SelectedIndex;
      if (selectedIndex >= 0 && selectedIndex < this.mcMPDatFileLst.Items.Count)
        selectedFileName = Path.GetFileName(this.mcMPDatFileLst.Items[selectedIndex].ToString());
      return selectedFileName;
    }

    /// <summary>
    /// Text that does not parse keeps the previous rectangle width. The same applies to the other
    /// TextChanged handlers below.
    /// </summary>
    private void textBox3_TextChanged(object sender, EventArgs e)
    {
      try
      {
        // rectWidth only sets the drawn square; export and the mouse readout read the text box
        // itself.
        this.rectWidth = int.Parse(this.mcRegionWidthTb.Text);
        this.UpdateRectBitmapDisplay();
      }
      catch
      {
      }
    }

    private void textBox4_TextChanged(object sender, EventArgs e)
    {
      try
      {
        this.rectHeight = int.Parse(this.mcRegionHeightTb.Text);
        this.UpdateRectBitmapDisplay();
      }
      catch
      {
      }
    }

    private void DeleteBtn_Click(object sender, EventArgs e)
    {
      int selectedIndex = this.PointsListBox.SelectedIndex;
      // In region mode the same index is also removed from the parallel lists.
      if (selectedIndex < 0 || selectedIndex >= this.mPoints.Count)
        return;
      // Removing a mark shifts later indices down by one, so later rows and labels renumber.
      this.mPoints.RemoveAt(selectedIndex);
      // Both checks keep the region lists from being indexed past their end.
      if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.MendByRegion && selectedIndex < this.mRegionWidthList.Count)
      {
        this.mRegionWidthList.RemoveAt(selectedIndex);
        this.mRegionHeightList.RemoveAt(selectedIndex);
        this.mLowThresholdList.RemoveAt(selectedIndex);
        this.mHighThresholdList.RemoveAt(selectedIndex);
      }
      this.UpdatePointsListBoxDisplay();
      this.UpdateRectBitmapDisplay();
    }

    private void UpdateMPDatFileDir()
    {
      // A new list each time, so setting DataSource rebinds the box to fresh contents.
      this.mMPDatFileList = new List<string>();
      try
      {
        // Only the top folder is searched; an invalid path leaves the list empty.
        string[] files = Directory.GetFiles(this.mcMPDatFileDirTb.Text, "*.mpdat");
        this.mMPDatFileList.AddRange(files);
      }
      catch
      {
      }
      // The box shows full paths; LoadDataFrame and GetCurSelectedFileName read these strings.
      this.mcMPDatFileLst.DataSource = this.mMPDatFileList;
    }

    private void UpdatePointDir()
    {
      this.mPointFileList = new List<string>();
      try
      {
        // The extension follows mode and format: .mpbp, old .txt or .mpmr, matching the parsers in
        // LoadPoints.
        if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.PlaneCorrect)
        {
          if (!this.LoadOldParamEnableCkb.Checked)
          {
            string[] files = Directory.GetFiles(this.mcPointFileDirTb.Text, "*.mpbp");
            this.mPointFileList.AddRange(files);
          }
          else
          {
            string[] files = Directory.GetFiles(this.mcPointFileDirTb.Text, "*.txt");
            this.mPointFileList.AddRange(files);
          }
        }
        else if (this.mSetRegionMode == SPIBaseTool.SetRegionModeEnum.MendByRegion)
        {
          string[] files = Directory.GetFiles(this.mcPointFileDirTb.Text, "*.mpmr");
          this.mPointFileList.AddRange(files);
        }
      }
      catch
      {
      }
      this.mcPointFileLst.DataSource = this.mPointFileList;
    }

    unsafe private void mcMPDatFileLst_DoubleClick(object sender, EventArgs e)
    {
      // The previous and next buttons also call this handler, with null arguments, after moving
      // the selection.
      if (this.mcMPDatFileLst.SelectedItem == null)
        return;
      string str = this.mcMPDatFileLst.SelectedItem.ToString();
      if (str == null || str == "")
        return;
      UnmanagedDataFrameUndefinedStruct dataFrame;
      float zMin;
      float zMax;
      if (UnmanagedDataFrameUndefinedStruct.LoadDataFrame(out dataFrame, str, out zMin, out zMax))
      {
        this.DataFrame = dataFrame;
        // The shown frame points into the previous frame's buffer, so that buffer is freed only
        // once the setter has taken the new frame, whose data pointer is kept so it can be freed
        // in turn. A frame the setter rejects is freed at once, and the shown frame stays.
        if (this.mDataFrame.Data != dataFrame.Data)
        {
          Marshal.FreeHGlobal((IntPtr) dataFrame.Data);
        }
        else
        {
          if (this.mLoadDataPtr != IntPtr.Zero)
            Marshal.FreeHGlobal(this.mLoadDataPtr);
          this.mLoadDataPtr = (IntPtr) dataFrame.Data;
        }
      }
      else
      {
        MessageBox.Show("载入失败！");
      }
      // Auto-loading marks takes priority. Auto-clear applies only when no point file is loaded,
      // and the checkbox is disabled while auto-load is on.
      if (this.mcAutoLoadPointsCb.Checked && this.mcPointFileLst.SelectedItem != null)
        this.LoadPoints(this.mcPointFileLst.SelectedItem.ToString());
      else if (this.AutoClearCkb.Checked)
      {
        this.mPoints.Clear();
        this.UpdateRectBitmapDisplay();
        this.UpdatePointsListBoxDisplay();
      }
      // The 3D view follows loads only while its checkbox is on; turning it on later shows the
      // next loaded frame.
      if (!this.Show3DEnableCkb.Checked)
        return;
      if (this.displayer3D == null)
      {
        // Created on first use and reused for later frames.
        this.displayer3D = new MPDisplayer3D();
        this.displayer3D.Parent = this.panel2;
        this.displayer3D.Dock = DockStyle.Fill;
      }
      // Shows the fixed-Z copy, including any plane correction done during this load.
      this.displayer3D.Display(this.mLastDataFixZMapSimple);
    }

    private void mcChsMPDatDirBtn_Click(object sender, EventArgs e)
    {
      FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
      folderBrowserDialog.Description = "请选择文件路径";
      if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
        this.mcMPDatFileDirTb.Text = folderBrowserDialog.SelectedPath;
      // Rescans even when the dialog is cancelled, so the list reflects the current folder text.
      this.UpdateMPDatFileDir();
    }

    private void mcMoveUpMPdatBtn_Click(object sender, EventArgs e)
    {
      int selectedIndex = this.mcMPDatFileLst.SelectedIndex;
      if (selectedIndex > 0 && selectedIndex < this.mMPDatFileList.Count)
        this.mMPDatFileList.Reverse(selectedIndex - 1, 2);
      // Setting DataSource to null first makes the ListBox rebind to the reordered list.
      this.mcMPDatFileLst.DataSource = null;
      this.mcMPDatFileLst.DataSource = this.mMPDatFileList;
      this.mcMPDatFileLst.SelectedIndex = selectedIndex - 1;
    }

    private void mcMoveDownMPdatBtn_Click(object sender, EventArgs e)
    {
      int selectedIndex = this.mcMPDatFileLst.SelectedIndex;
      if (selectedIndex >= 0 && selectedIndex < this.mMPDatFileList.Count - 1)
        this.mMPDatFileList.Reverse(selectedIndex, 2);
      this.mcMPDatFileLst.DataSource = null;
      // Binds a copy of the list; mMPDatFileList remains the list that later swaps change.
      this.mcMPDatFileLst.DataSource = this.mMPDatFileList.ToList<string>();
      this.mcMPDatFileLst.SelectedIndex = selectedIndex + 1;
    }

    private void mcUpdateMPdatDirBtn_Click(object sender, EventArgs e)
    {
      this.UpdateMPDatFileDir();
    }

    private void mcLoadPreFileBtn_Click(object sender, EventArgs e)
    {
      int selectedIndex = this.mcMPDatFileLst.SelectedIndex;
      if (selectedIndex > 0 && selectedIndex < this.mMPDatFileList.Count)
        this.mcMPDatFileLst.SelectedIndex = selectedIndex - 1;
      // At either end of the list the selection does not move, so the current file is reloaded.
      this.mcMPDatFileLst_DoubleClick(null, null);
    }

    private void mcLoadNxtFileBtn_Click(object sender, EventArgs e)
    {
      int selectedIndex = this.mcMPDatFileLst.SelectedIndex;
      if (selectedIndex >= 0 && selectedIndex < this.mMPDatFileList.Count - 1)
        this.mcMPDatFileLst.SelectedIndex = selectedIndex + 1;
      this.mcMPDatFileLst_DoubleClick(null, null);
    }

    private void mcChsPointDirBtn_Click(object sender, EventArgs e)
    {
      FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
      folderBrowserDialog.Description = "请选择文件路径";
      if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
        this.mcPointFileDirTb.Text = folderBrowserDialog.SelectedPath;
      this.UpdatePointDir();
    }

    private void mcMoveUpPointBtn_Click(object sender, EventArgs e)
    {
      int selectedIndex = this.mcPointFileLst.SelectedIndex;
      if (selectedIndex > 0 && selectedIndex < this.mPointFileList.Count)
        this.mPointFileList.Reverse(selectedIndex - 1, 2);
      this.mcPointFileLst.DataSource = null;
      this.mcPointFileLst.DataSource = this.mPointFileList;
      this.mcPointFileLst.SelectedIndex = selectedIndex - 1;
    }

    private void mcMoveDownPointBtn_Click(object sender, EventArgs e)
    {
      int selectedIndex = this.mcPointFileLst.SelectedIndex;
      if (selectedIndex >= 0 && selectedIndex < this.mPointFileList.Count - 1)
        this.mPointFileList.Reverse(selectedIndex, 2);
      this.mcPointFileLst.DataSource = null;
      this.mcPointFileLst.DataSource = this.mPointFileList;
      this.mcPointFileLst.SelectedIndex = selectedIndex + 1;
    }

    private void mcUpdatePointDirBtn_Click(object sender, EventArgs e)
    {
      this.UpdatePointDir();
    }

    private void mcMPDatFileLst_SelectedIndexChanged(object sender, EventArgs e)
    {
      int selectedIndex = this.mcMPDatFileLst.SelectedIndex;
      // Keeps the point file at the same index selected, pairing image i with point file i.
      if (selectedIndex < 0 || selectedIndex >= this.mPointFileList.Count)
        return;
      // Setting the index here lets auto-load pick the matching point file when image i is
      // double-clicked.
      this.mcPointFileLst.SelectedIndex = selectedIndex;
    }

    /// <summary>
    /// h runs from 0 to 1 and is scaled to degrees. At h = 1 the sector is 6, no case matches, and
    /// R, G and B keep their incoming values.
    /// </summary>
    private void HSVToRGB(float h, float s, float v, ref float R, ref float G, ref float B)
    {
      float hue = h * 360f;
      if ((double) s == 0.0)
      {
        // Zero saturation gives a gray whose three channels all equal v.
        R = G = B = v;
      }
      else
      {
        // Worked example: h = 0.25 gives hue 90, sector 1 and fraction 0.5; with s = v = 1, p = 0
        // and q = 0.5, so R = 0.5, G = 1 and B = 0.
        float sectorValue = hue / 60f;
        int sector = (int) sectorValue;
        float fraction = sectorValue - sector;
        float p = v * (1f - s);
        float q = v * (1f - s * fraction);
        float t = v * (1f - s * (1f - fraction));
        switch (sector)
        {
          case 0:
            R = v;
            G = t;
            B = p;
            break;
          case 1:
            R = q;
            G = v;
            B = p;
            break;
          case 2:
            R = p;
            G = v;
            B = t;
            break;
          case 3:
            R = p;
            G = q;
            B = v;
            break;
          case 4:
            R = t;
            G = p;
            B = v;
            break;
          case 5:
            R = v;
            G = p;
            B = q;
            break;
        }
      }
    }

    private void mcDisplayGridCb_CheckedChanged(object sender, EventArgs e)
    {
      // Only redraws; the grid overlays exist only after DrawPartions has run.
      this.UpdateRectBitmapDisplay();
    }

    private void mMix2DAndResultCb_CheckedChanged(object sender, EventArgs e)
    {
      this.UpdateRectBitmapDisplay();
    }

    private void LoadPointsFileBtn_Click(object sender, EventArgs e)
    {
      if (this.mcPointFileLst.SelectedIndex < 0)
        return;
      // Success is announced only when LoadPoints returns true; failures have already shown their
      // own message.
      if (this.LoadPoints(this.mcPointFileLst.SelectedItem.ToString()))
      {
        MessageBox.Show("导入成功!");
      }
    }

    private void mcAutoLoadPointsCb_CheckedChanged(object sender, EventArgs e)
    {
      this.AutoClearCkb.Enabled = !this.mcAutoLoadPointsCb.Checked;
    }

    private void GridSizeTb_TextChanged(object sender, EventArgs e)
    {
      try
      {
        // The new size is used by the next DrawPartions, mouse lookup and correction; existing
        // overlays keep the old grid until then.
        this.gridSize = int.Parse(this.GridSizeTb.Text);
      }
      catch
      {
      }
    }

    private void MinPlaneMarkDistanceRatioTb_TextChanged(object sender, EventArgs e)
    {
      try
      {
        this.minPlaneMarkDistanceRatio = float.Parse(this.MinPlaneMarkDistanceRatioTb.Text);
      }
      catch
      {
      }
    }

    private void ChannelCbx_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.UpdateRectBitmapDisplay();
    }

    private void ExportFileBtn_Click(object sender, EventArgs e)
    {
      FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
      if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
        return;
      // Only sets the folder text; nothing is saved until a point file is loaded with
      // post-processing on.
      this.ExportFilePathTb.Text = folderBrowserDialog.SelectedPath;
    }

    /// <summary>
    /// When the 3D panel is hidden, the 2D panel spans both rows and takes its space.
    /// </summary>
    private void UpdateShow3DEnableDisplay(bool visible)
    {
      if (visible)
      {
        this.tableLayoutPanel1.SetRowSpan(this.panel1, 1);
        this.panel2.Visible = true;
      }
      else
      {
        this.panel2.Visible = false;
        this.tableLayoutPanel1.SetRowSpan(this.panel1, 2);
      }
    }

    private void Show3DEnableCkb_CheckedChanged(object sender, EventArgs e)
    {
      this.UpdateShow3DEnableDisplay(this.Show3DEnableCkb.Checked);
    }

    private void MarkOffsetXIsi_ValueChanged(object sender, EventArgs e)
    {
      // The value fits in a short because the setting item limits it to -200 to 200.
      this.mMarkOffsetX = (short) this.MarkOffsetXIsi.Value;
      // A changed offset moves every mark, so the partition result no longer matches.
      this.PointsChanged();
      this.UpdateRectBitmapDisplay();
    }

    private void MarkOffsetYIsi_ValueChanged(object sender, EventArgs e)
    {
      this.mMarkOffsetY = (short) this.MarkOffsetYIsi.Value;
      this.PointsChanged();
      this.UpdateRectBitmapDisplay();
    }

    private void ColorDepthRangeMinFVTbx_ValueChanged(object sender, EventArgs e)
    {
      // Stored only; the color-depth bitmap keeps the old range until a frame load or plane
      // post-processing rebuilds it.
      this.ColorMin = this.ColorDepthRangeMinFVTbx.Value;
    }

    private void ColorDepthRangeMaxFVTbx_ValueChanged(object sender, EventArgs e)
    {
      this.ColorMax = this.ColorDepthRangeMaxFVTbx.Value;
    }

    private void SetRegionModeRtb_CheckedChanged(object sender, EventArgs e)
    {
      // Both radio buttons are wired here, so one switch raises this twice, once for the button
      // turning off and once for the one turning on.
      if (this.PlaneCorrectRbt.Checked)
        this.mSetRegionMode = SPIBaseTool.SetRegionModeEnum.PlaneCorrect;
      else if (this.MendByRegionRtb.Checked)
        this.mSetRegionMode = SPIBaseTool.SetRegionModeEnum.MendByRegion;
      // Marks of one mode are read differently in the other, so all five lists are cleared
      // together.
      this.mPoints.Clear();
      this.mRegionWidthList.Clear();
      this.mRegionHeightList.Clear();
      this.mLowThresholdList.Clear();
      this.mHighThresholdList.Clear();
      this.UpdatePointsListBoxDisplay();
      this.UpdateRectBitmapDisplay();
      // Rescans so the point-file list shows the extension of the new mode.
      this.UpdatePointDir();
    }

    private void SPIBaseTool_Load(object sender, EventArgs e)
    {
      // Runs after the designer's -5 and 5, so new regions start with limits -0.005 and 1.
      this.LowThresholdFsi.Value = -0.005f;
      this.HighThresholdFsi.Value = 1f;
    }

    private void PointsListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.PointsListBox.SelectedIndices.Count > 0)
      {
        this.toolTip.Active = true;
        // The full text of the selected row appears as a tooltip, which shows region entries wider
        // than the box.
        this.toolTip.SetToolTip(this.PointsListBox, this.PointsListBox.Items[this.PointsListBox.SelectedIndex].ToString());
      }
      else
        this.toolTip.Active = false;
    }

    private void LoadOldParamEnableCkb_CheckedChanged(object sender, EventArgs e)
    {
      // The format switch changes which extension UpdatePointDir lists.
      this.UpdatePointDir();
    }

    private void MinDistanceTb_TextChanged(object sender, EventArgs e)
    {
      try
      {
        this.minGridPointsDistanceRatio = float.Parse(this.MinDistanceTb.Text);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Any threshold change is applied to every existing region, not just new ones.
    /// </summary>
    private void ZRangeThresholdFsi_ValueChanged(object sender, EventArgs e)
    {
      for (int index = 0; index < this.mLowThresholdList.Count; ++index)
      {
        // Every region gets both current values, so editing one limit also resets the other limit
        // on all regions.
        this.mLowThresholdList[index] = this.LowThresholdFsi.Value;
        this.mHighThresholdList[index] = this.HighThresholdFsi.Value;
      }
      this.UpdatePointsListBoxDisplay();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: settings on the left spanning both rows, the 2D panel1 at the top of the
    /// middle column with the 3D panel2 below it, and the load group on the right spanning both
    /// rows.
    /// </summary>
    private void InitializeComponent()
    {
      this.ResetBtn = new Button();
      this.ExportBtn = new Button();
      this.label3 = new Label();
      this.mcRegionWidthTb = new TextBox();
      this.label4 = new Label();
      this.mcRegionHeightTb = new TextBox();
      this.panel1 = new Panel();
      this.SetRectROIGb = new GroupBox();
      this.panel3 = new Panel();
      this.PointsListBox = new ListBox();
      this.MendByRegionSetting = new GroupBox();
      this.HighThresholdFsi = new MPFloatSettingItem();
      this.LowThresholdFsi = new MPFloatSettingItem();
      this.MendByRegionRtb = new RadioButton();
      this.PlaneCorrectRbt = new RadioButton();
      this.SetRegionModeLbl = new Label();
      this.CurPixelInfoGb = new GroupBox();
      this.label5 = new Label();
      this.PartIndexLbl = new Label();
      this.ZValueLbl = new Label();
      this.ZLbl = new Label();
      this.PixelPositionValueLbl = new Label();
      this.PixelPositionLbl = new Label();
      this.CalPartionsGb = new GroupBox();
      this.MinDistanceTb = new TextBox();
      this.label6 = new Label();
      this.MarkOffsetYIsi = new MPIntSettingItem();
      this.MarkOffsetXIsi = new MPIntSettingItem();
      this.MinPlaneMarkDistanceRatioTb = new TextBox();
      this.GridSizeTb = new TextBox();
      this.MinDistanceLbl = new Label();
      this.GridSizeLbl = new Label();
      this.mcDisplaySettingGb = new GroupBox();
      this.ColorDepthRangeMaxFVTbx = new MPFloatValidationTextBox();
      this.ColorDepthRangeMinFVTbx = new MPFloatValidationTextBox();
      this.label1 = new Label();
      this.MaxLbl = new Label();
      this.label2 = new Label();
      this.MinLbl = new Label();
      this.ColorDepthRangeLbl = new Label();
      this.ChannelChooseLbl = new Label();
      this.ChannelCbx = new ComboBox();
      this.mMix2DAndResultCb = new CheckBox();
      this.mcDisplayGridCb = new CheckBox();
      this.InstructionsTextLbl = new Label();
      this.DeleteBtn = new Button();
      this.tableLayoutPanel1 = new TableLayoutPanel();
      this.panel2 = new Panel();
      this.mcLoadGb = new GroupBox();
      this.PostProcessGb = new GroupBox();
      this.ValidPointNumTb = new TextBox();
      this.ValidPointNumLbl = new Label();
      this.ExportFilePathTb = new TextBox();
      this.ExportFileBtn = new Button();
      this.PostProcessEnableCkb = new CheckBox();
      this.mcPointFileGb = new GroupBox();
      this.LoadOldParamEnableCkb = new CheckBox();
      this.LoadPointsFileBtn = new Button();
      this.mcUpdatePointDirBtn = new Button();
      this.mcMoveDownPointBtn = new Button();
      this.mcMoveUpPointBtn = new Button();
      this.mcPointFileLst = new ListBox();
      this.mcPointFileDirTb = new TextBox();
      this.mcChsPointDirBtn = new Button();
      this.mcMPDatFileGb = new GroupBox();
      this.Show3DEnableCkb = new CheckBox();
      this.AutoClearCkb = new CheckBox();
      this.mcLoadNxtFileBtn = new Button();
      this.mcLoadPreFileBtn = new Button();
      this.mcUpdateMPdatDirBtn = new Button();
      this.mcMoveDownMPdatBtn = new Button();
      this.mcMoveUpMPdatBtn = new Button();
      this.mcAutoLoadPointsCb = new CheckBox();
      this.mcMPDatFileLst = new ListBox();
      this.mcMPDatFileDirTb = new TextBox();
      this.mcChsMPDatDirBtn = new Button();
      this.SetRectROIGb.SuspendLayout();
      this.panel3.SuspendLayout();
      this.MendByRegionSetting.SuspendLayout();
      this.CurPixelInfoGb.SuspendLayout();
      this.CalPartionsGb.SuspendLayout();
      this.mcDisplaySettingGb.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.mcLoadGb.SuspendLayout();
      this.PostProcessGb.SuspendLayout();
      this.mcPointFileGb.SuspendLayout();
      this.mcMPDatFileGb.SuspendLayout();
      this.SuspendLayout();
      this.ResetBtn.Location = new Point(109, 454);
      this.ResetBtn.Margin = new Padding(2);
      this.ResetBtn.Name = "ResetBtn";
      this.ResetBtn.Size = new Size(95, 28);
      this.ResetBtn.TabIndex = 49;
      this.ResetBtn.Text = "清空";
      this.ResetBtn.UseVisualStyleBackColor = true;
      this.ResetBtn.Click += new EventHandler(this.ResetBtn_Click);
      this.ExportBtn.Anchor = AnchorStyles.Right | AnchorStyles.Top;
      this.ExportBtn.Location = new Point(206, 454);
      this.ExportBtn.Margin = new Padding(2);
      this.ExportBtn.Name = "ExportBtn";
      this.ExportBtn.Size = new Size(104, 28);
      this.ExportBtn.TabIndex = 50;
      this.ExportBtn.Text = "导出点坐标";
      this.ExportBtn.UseVisualStyleBackColor = true;
      this.ExportBtn.Click += new EventHandler(this.ExportBtn_Click);
      this.label3.AutoSize = true;
      this.label3.Location = new Point(187, 264);
      this.label3.Margin = new Padding(2, 0, 2, 0);
      this.label3.Name = "label3";
      this.label3.Size = new Size(29, 12);
      this.label3.TabIndex = 46;
      this.label3.Text = "高：";
      this.mcRegionWidthTb.Location = new Point(90, 262);
      this.mcRegionWidthTb.Margin = new Padding(2);
      this.mcRegionWidthTb.Name = "mcRegionWidthTb";
      this.mcRegionWidthTb.Size = new Size(37, 21);
      this.mcRegionWidthTb.TabIndex = 45;
      this.mcRegionWidthTb.Text = "20";
      this.mcRegionWidthTb.TextChanged += new EventHandler(this.textBox3_TextChanged);
      this.label4.AutoSize = true;
      this.label4.Location = new Point(7, 264);
      this.label4.Margin = new Padding(2, 0, 2, 0);
      this.label4.Name = "label4";
      this.label4.Size = new Size(83, 12);
      this.label4.TabIndex = 44;
      this.label4.Text = "计算点区域宽:";
      this.mcRegionHeightTb.Location = new Point(219, 262);
      this.mcRegionHeightTb.Margin = new Padding(2);
      this.mcRegionHeightTb.Name = "mcRegionHeightTb";
      this.mcRegionHeightTb.Size = new Size(36, 21);
      this.mcRegionHeightTb.TabIndex = 43;
      this.mcRegionHeightTb.Text = "20";
      this.mcRegionHeightTb.TextChanged += new EventHandler(this.textBox4_TextChanged);
      this.panel1.Dock = DockStyle.Fill;
      this.panel1.Location = new Point(324, 2);
      this.panel1.Margin = new Padding(2);
      this.panel1.Name = "panel1";
      this.panel1.Size = new Size(496, 449);
      this.panel1.TabIndex = 41;
      this.SetRectROIGb.Controls.Add(this.panel3);
      this.SetRectROIGb.Controls.Add(this.MendByRegionSetting);
      this.SetRectROIGb.Controls.Add(this.MendByRegionRtb);
      this.SetRectROIGb.Controls.Add(this.PlaneCorrectRbt);
      this.SetRectROIGb.Controls.Add(this.SetRegionModeLbl);
      this.SetRectROIGb.Controls.Add(this.CurPixelInfoGb);
      this.SetRectROIGb.Controls.Add(this.CalPartionsGb);
      this.SetRectROIGb.Controls.Add(this.mcDisplaySettingGb);
      this.SetRectROIGb.Controls.Add(this.InstructionsTextLbl);
      this.SetRectROIGb.Controls.Add(this.DeleteBtn);
      this.SetRectROIGb.Controls.Add(this.ResetBtn);
      this.SetRectROIGb.Controls.Add(this.mcRegionHeightTb);
      this.SetRectROIGb.Controls.Add(this.ExportBtn);
      this.SetRectROIGb.Controls.Add(this.label4);
      this.SetRectROIGb.Controls.Add(this.mcRegionWidthTb);
      this.SetRectROIGb.Controls.Add(this.label3);
      this.SetRectROIGb.Location = new Point(3, 3);
      this.SetRectROIGb.Name = "SetRectROIGb";
      this.tableLayoutPanel1.SetRowSpan(this.SetRectROIGb, 2);
      this.SetRectROIGb.Size = new Size(316, 899);
      this.SetRectROIGb.TabIndex = 51;
      this.SetRectROIGb.TabStop = false;
      this.SetRectROIGb.Text = "Set Rect ROI";
      this.panel3.AutoScroll = true;
      this.panel3.Controls.Add(this.PointsListBox);
      this.panel3.Location = new Point(6, 288);
      this.panel3.Name = "panel3";
      this.panel3.Size = new Size(304, 159);
      this.panel3.TabIndex = 62;
      this.PointsListBox.Dock = DockStyle.Fill;
      this.PointsListBox.FormattingEnabled = true;
      this.PointsListBox.ItemHeight = 12;
      this.PointsListBox.Location = new Point(0, 0);
      this.PointsListBox.Name = "PointsListBox";
      this.PointsListBox.Size = new Size(304, 159);
      this.PointsListBox.TabIndex = 51;
      this.PointsListBox.SelectedIndexChanged += new EventHandler(this.PointsListBox_SelectedIndexChanged);
      this.MendByRegionSetting.Controls.Add(this.HighThresholdFsi);
      this.MendByRegionSetting.Controls.Add(this.LowThresholdFsi);
      this.MendByRegionSetting.Location = new Point(0, 150);
      this.MendByRegionSetting.Name = "MendByRegionSetting";
      this.MendByRegionSetting.Size = new Size(316, 103);
      this.MendByRegionSetting.TabIndex = 61;
      this.MendByRegionSetting.TabStop = false;
      this.MendByRegionSetting.Text = "修补(基于区域)设置";
      this.HighThresholdFsi.AutoSize = true;
      this.HighThresholdFsi.BackColor = Color.White;
      this.HighThresholdFsi.Digits = 3;
      this.HighThresholdFsi.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
      this.HighThresholdFsi.IsReadOnly = false;
      this.HighThresholdFsi.LabelLocation = 40;
      this.HighThresholdFsi.LabelText = "Z上限";
      this.HighThresholdFsi.Location = new Point(5, 57);
      this.HighThresholdFsi.Margin = new Padding(2, 3, 2, 3);
      this.HighThresholdFsi.MinValue = -5f;
      this.HighThresholdFsi.Name = "HighThresholdFsi";
      this.HighThresholdFsi.Size = new Size(304, 36);
      this.HighThresholdFsi.TabIndex = 1;
      this.HighThresholdFsi.TbxLocation = 94;
      this.HighThresholdFsi.TotalIndex = 10001;
      this.HighThresholdFsi.Value = 5f;
      this.HighThresholdFsi.ValueIncrement = 1f / 1000f;
      this.HighThresholdFsi.ValueChanged += new EventHandler(this.ZRangeThresholdFsi_ValueChanged);
      this.LowThresholdFsi.AutoSize = true;
      this.LowThresholdFsi.BackColor = Color.White;
      this.LowThresholdFsi.Digits = 3;
      this.LowThresholdFsi.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
      this.LowThresholdFsi.IsReadOnly = false;
      this.LowThresholdFsi.LabelLocation = 40;
      this.LowThresholdFsi.LabelText = "Z下限";
      this.LowThresholdFsi.Location = new Point(5, 17);
      this.LowThresholdFsi.Margin = new Padding(2, 3, 2, 3);
      this.LowThresholdFsi.MinValue = -5f;
      this.LowThresholdFsi.Name = "LowThresholdFsi";
      this.LowThresholdFsi.Size = new Size(304, 36);
      this.LowThresholdFsi.TabIndex = 0;
      this.LowThresholdFsi.TbxLocation = 94;
      this.LowThresholdFsi.TotalIndex = 10001;
      this.LowThresholdFsi.Value = -5f;
      this.LowThresholdFsi.ValueIncrement = 1f / 1000f;
      this.LowThresholdFsi.ValueChanged += new EventHandler(this.ZRangeThresholdFsi_ValueChanged);
      this.MendByRegionRtb.AutoSize = true;
      this.MendByRegionRtb.Location = new Point(183, 127);
      this.MendByRegionRtb.Name = "MendByRegionRtb";
      this.MendByRegionRtb.Size = new Size(107, 16);
      this.MendByRegionRtb.TabIndex = 60;
      this.MendByRegionRtb.TabStop = true;
      this.MendByRegionRtb.Text = "修补(基于区域)";
      this.MendByRegionRtb.UseVisualStyleBackColor = true;
      this.MendByRegionRtb.CheckedChanged += new EventHandler(this.SetRegionModeRtb_CheckedChanged);
      this.PlaneCorrectRbt.AutoSize = true;
      this.PlaneCorrectRbt.Checked = true;
      this.PlaneCorrectRbt.Location = new Point(90, 127);
      this.PlaneCorrectRbt.Name = "PlaneCorrectRbt";
      this.PlaneCorrectRbt.Size = new Size(83, 16);
      this.PlaneCorrectRbt.TabIndex = 59;
      this.PlaneCorrectRbt.TabStop = true;
      this.PlaneCorrectRbt.Text = "基准面矫正";
      this.PlaneCorrectRbt.UseVisualStyleBackColor = true;
      this.PlaneCorrectRbt.CheckedChanged += new EventHandler(this.SetRegionModeRtb_CheckedChanged);
      this.SetRegionModeLbl.AutoSize = true;
      this.SetRegionModeLbl.Location = new Point(7, 129);
      this.SetRegionModeLbl.Name = "SetRegionModeLbl";
      this.SetRegionModeLbl.Size = new Size(83, 12);
      this.SetRegionModeLbl.TabIndex = 58;
      this.SetRegionModeLbl.Text = "区域设置模式:";
      this.CurPixelInfoGb.Controls.Add(this.label5);
      this.CurPixelInfoGb.Controls.Add(this.PartIndexLbl);
      this.CurPixelInfoGb.Controls.Add(this.ZValueLbl);
      this.CurPixelInfoGb.Controls.Add(this.ZLbl);
      this.CurPixelInfoGb.Controls.Add(this.PixelPositionValueLbl);
      this.CurPixelInfoGb.Controls.Add(this.PixelPositionLbl);
      this.CurPixelInfoGb.Location = new Point(1, 787);
      this.CurPixelInfoGb.Name = "CurPixelInfoGb";
      this.CurPixelInfoGb.Size = new Size(315, 106);
      this.CurPixelInfoGb.TabIndex = 57;
      this.CurPixelInfoGb.TabStop = false;
      this.CurPixelInfoGb.Text = "当前像素信息";
      this.label5.AutoSize = true;
      this.label5.Font = new Font("微软雅黑", 9.75f, FontStyle.Bold);
      this.label5.Location = new Point(2, 36);
      this.label5.Name = "label5";
      this.label5.Size = new Size(317, 19);
      this.label5.TabIndex = 5;
      this.label5.Text = "拟合平面点序号(基础点红色标记 | 额外点蓝色标记)：";
      this.PartIndexLbl.Location = new Point(7, 59);
      this.PartIndexLbl.Name = "PartIndexLbl";
      this.PartIndexLbl.Size = new Size(302, 38);
      this.PartIndexLbl.TabIndex = 4;
      this.PartIndexLbl.Text = "NAN";
      this.ZValueLbl.AutoSize = true;
      this.ZValueLbl.Location = new Point(180, 18);
      this.ZValueLbl.Name = "ZValueLbl";
      this.ZValueLbl.Size = new Size(23, 12);
      this.ZValueLbl.TabIndex = 3;
      this.ZValueLbl.Text = "NAN";
      this.ZLbl.AutoSize = true;
      this.ZLbl.Font = new Font("微软雅黑", 9.75f, FontStyle.Bold);
      this.ZLbl.Location = new Point(154, 14);
      this.ZLbl.Name = "ZLbl";
      this.ZLbl.Size = new Size(21, 19);
      this.ZLbl.TabIndex = 2;
      this.ZLbl.Text = "Z:";
      this.PixelPositionValueLbl.AutoSize = true;
      this.PixelPositionValueLbl.Location = new Point(70, 18);
      this.PixelPositionValueLbl.Name = "PixelPositionValueLbl";
      this.PixelPositionValueLbl.Size = new Size(65, 12);
      this.PixelPositionValueLbl.TabIndex = 1;
      this.PixelPositionValueLbl.Text = "(NAN, NAN)";
      this.PixelPositionLbl.AutoSize = true;
      this.PixelPositionLbl.Font = new Font("微软雅黑", 9.75f, FontStyle.Bold);
      this.PixelPositionLbl.Location = new Point(2, 14);
      this.PixelPositionLbl.Name = "PixelPositionLbl";
      this.PixelPositionLbl.Size = new Size(65, 19);
      this.PixelPositionLbl.TabIndex = 0;
      this.PixelPositionLbl.Text = "像素位置:";
      this.CalPartionsGb.Controls.Add(this.MinDistanceTb);
      this.CalPartionsGb.Controls.Add(this.label6);
      this.CalPartionsGb.Controls.Add(this.MarkOffsetYIsi);
      this.CalPartionsGb.Controls.Add(this.MarkOffsetXIsi);
      this.CalPartionsGb.Controls.Add(this.MinPlaneMarkDistanceRatioTb);
      this.CalPartionsGb.Controls.Add(this.GridSizeTb);
      this.CalPartionsGb.Controls.Add(this.MinDistanceLbl);
      this.CalPartionsGb.Controls.Add(this.GridSizeLbl);
      this.CalPartionsGb.Location = new Point(0, 488);
      this.CalPartionsGb.Name = "CalPartionsGb";
      this.CalPartionsGb.Size = new Size(315, 181);
      this.CalPartionsGb.TabIndex = 56;
      this.CalPartionsGb.TabStop = false;
      this.CalPartionsGb.Text = "计算分区设置";
      this.MinDistanceTb.Location = new Point(237, 158);
      this.MinDistanceTb.Name = "MinDistanceTb";
      this.MinDistanceTb.Size = new Size(50, 21);
      this.MinDistanceTb.TabIndex = 61;
      this.MinDistanceTb.Text = "1.0";
      this.MinDistanceTb.TextChanged += new EventHandler(this.MinDistanceTb_TextChanged);
      this.label6.AutoSize = true;
      this.label6.Location = new Point(8, 161);
      this.label6.Name = "label6";
      this.label6.Size = new Size(221, 12);
      this.label6.TabIndex = 60;
      this.label6.Text = "网格与点集最小距离倍率(网格大小倍数)";
      this.label6.TextAlign = ContentAlignment.MiddleLeft;
      this.MarkOffsetYIsi.AutoSize = true;
      this.MarkOffsetYIsi.BackColor = Color.White;
      this.MarkOffsetYIsi.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
      this.MarkOffsetYIsi.IsReadOnly = false;
      this.MarkOffsetYIsi.LabelLocation = 40;
      this.MarkOffsetYIsi.LabelText = "OffsetY";
      this.MarkOffsetYIsi.Location = new Point(5, 66);
      this.MarkOffsetYIsi.Margin = new Padding(2, 3, 2, 3);
      this.MarkOffsetYIsi.MaxValue = 200;
      this.MarkOffsetYIsi.MinValue = -200;
      this.MarkOffsetYIsi.Name = "MarkOffsetYIsi";
      this.MarkOffsetYIsi.Size = new Size(304, 36);
      this.MarkOffsetYIsi.TabIndex = 59;
      this.MarkOffsetYIsi.TbxLocation = 94;
      this.MarkOffsetYIsi.Value = 0;
      this.MarkOffsetYIsi.ValueChanged += new EventHandler(this.MarkOffsetYIsi_ValueChanged);
      this.MarkOffsetXIsi.AutoSize = true;
      this.MarkOffsetXIsi.BackColor = Color.White;
      this.MarkOffsetXIsi.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
      this.MarkOffsetXIsi.IsReadOnly = false;
      this.MarkOffsetXIsi.LabelLocation = 40;
      this.MarkOffsetXIsi.LabelText = "OffsetX";
      this.MarkOffsetXIsi.Location = new Point(5, 28);
      this.MarkOffsetXIsi.Margin = new Padding(2, 3, 2, 3);
      this.MarkOffsetXIsi.MaxValue = 200;
      this.MarkOffsetXIsi.MinValue = -200;
      this.MarkOffsetXIsi.Name = "MarkOffsetXIsi";
      this.MarkOffsetXIsi.Size = new Size(305, 36);
      this.MarkOffsetXIsi.TabIndex = 58;
      this.MarkOffsetXIsi.TbxLocation = 94;
      this.MarkOffsetXIsi.Value = 0;
      this.MarkOffsetXIsi.ValueChanged += new EventHandler(this.MarkOffsetXIsi_ValueChanged);
      this.MinPlaneMarkDistanceRatioTb.Location = new Point(237, 133);
      this.MinPlaneMarkDistanceRatioTb.Margin = new Padding(2);
      this.MinPlaneMarkDistanceRatioTb.Name = "MinPlaneMarkDistanceRatioTb";
      this.MinPlaneMarkDistanceRatioTb.Size = new Size(50, 21);
      this.MinPlaneMarkDistanceRatioTb.TabIndex = 62;
      this.MinPlaneMarkDistanceRatioTb.Text = "1.1";
      this.GridSizeTb.Location = new Point(64, 115);
      this.GridSizeTb.Name = "GridSizeTb";
      this.GridSizeTb.Size = new Size(50, 21);
      this.GridSizeTb.TabIndex = 57;
      this.GridSizeTb.Text = "240";
      this.GridSizeTb.TextChanged += new EventHandler(this.GridSizeTb_TextChanged);
      this.MinDistanceLbl.AutoSize = true;
      this.MinDistanceLbl.Location = new Point(7, 140);
      this.MinDistanceLbl.Name = "MinDistanceLbl";
      this.MinDistanceLbl.Size = new Size(233, 12);
      this.MinDistanceLbl.TabIndex = 56;
      this.MinDistanceLbl.Text = "点集外接矩形最小尺寸倍率(网格大小倍数)";
      this.MinDistanceLbl.TextAlign = ContentAlignment.MiddleLeft;
      this.GridSizeLbl.AutoSize = true;
      this.GridSizeLbl.Location = new Point(8, 118);
      this.GridSizeLbl.Name = "GridSizeLbl";
      this.GridSizeLbl.Size = new Size(53, 12);
      this.GridSizeLbl.TabIndex = 55;
      this.GridSizeLbl.Text = "网格大小";
      this.GridSizeLbl.TextAlign = ContentAlignment.MiddleLeft;
      this.mcDisplaySettingGb.Controls.Add(this.ColorDepthRangeMaxFVTbx);
      this.mcDisplaySettingGb.Controls.Add(this.ColorDepthRangeMinFVTbx);
      this.mcDisplaySettingGb.Controls.Add(this.label1);
      this.mcDisplaySettingGb.Controls.Add(this.MaxLbl);
      this.mcDisplaySettingGb.Controls.Add(this.label2);
      this.mcDisplaySettingGb.Controls.Add(this.MinLbl);
      this.mcDisplaySettingGb.Controls.Add(this.ColorDepthRangeLbl);
      this.mcDisplaySettingGb.Controls.Add(this.ChannelChooseLbl);
      this.mcDisplaySettingGb.Controls.Add(this.ChannelCbx);
      this.mcDisplaySettingGb.Controls.Add(this.mMix2DAndResultCb);
      this.mcDisplaySettingGb.Controls.Add(this.mcDisplayGridCb);
      this.mcDisplaySettingGb.Location = new Point(0, 674);
      this.mcDisplaySettingGb.Margin = new Padding(2);
      this.mcDisplaySettingGb.Name = "mcDisplaySettingGb";
      this.mcDisplaySettingGb.Padding = new Padding(2);
      this.mcDisplaySettingGb.Size = new Size(315, 109);
      this.mcDisplaySettingGb.TabIndex = 55;
      this.mcDisplaySettingGb.TabStop = false;
      this.mcDisplaySettingGb.Text = "显示设置";
      this.ColorDepthRangeMaxFVTbx.AutoSize = true;
      this.ColorDepthRangeMaxFVTbx.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
      this.ColorDepthRangeMaxFVTbx.IsReadOnly = false;
      this.ColorDepthRangeMaxFVTbx.Location = new Point(215, 61);
      this.ColorDepthRangeMaxFVTbx.Margin = new Padding(2, 3, 2, 3);
      this.ColorDepthRangeMaxFVTbx.MaxCheck = false;
      this.ColorDepthRangeMaxFVTbx.MaxEqualValid = false;
      this.ColorDepthRangeMaxFVTbx.MaxValue = 0.0f;
      this.ColorDepthRangeMaxFVTbx.MinCheck = true;
      this.ColorDepthRangeMaxFVTbx.MinEqualValid = false;
      this.ColorDepthRangeMaxFVTbx.MinValue = -10f;
      this.ColorDepthRangeMaxFVTbx.Name = "ColorDepthRangeMaxFVTbx";
      this.ColorDepthRangeMaxFVTbx.Size = new Size(40, 23);
      this.ColorDepthRangeMaxFVTbx.TabIndex = 39;
      this.ColorDepthRangeMaxFVTbx.Value = 10f;
      this.ColorDepthRangeMaxFVTbx.ValueChanged += new EventHandler(this.ColorDepthRangeMaxFVTbx_ValueChanged);
      this.ColorDepthRangeMinFVTbx.AutoSize = true;
      this.ColorDepthRangeMinFVTbx.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
      this.ColorDepthRangeMinFVTbx.IsReadOnly = false;
      this.ColorDepthRangeMinFVTbx.Location = new Point(45, 61);
      this.ColorDepthRangeMinFVTbx.Margin = new Padding(2, 3, 2, 3);
      this.ColorDepthRangeMinFVTbx.MaxCheck = true;
      this.ColorDepthRangeMinFVTbx.MaxEqualValid = false;
      this.ColorDepthRangeMinFVTbx.MaxValue = 10f;
      this.ColorDepthRangeMinFVTbx.MinCheck = false;
      this.ColorDepthRangeMinFVTbx.MinEqualValid = false;
      this.ColorDepthRangeMinFVTbx.MinValue = 0.0f;
      this.ColorDepthRangeMinFVTbx.Name = "ColorDepthRangeMinFVTbx";
      this.ColorDepthRangeMinFVTbx.Size = new Size(40, 23);
      this.ColorDepthRangeMinFVTbx.TabIndex = 38;
      this.ColorDepthRangeMinFVTbx.Value = -10f;
      this.ColorDepthRangeMinFVTbx.ValueChanged += new EventHandler(this.ColorDepthRangeMinFVTbx_ValueChanged);
      this.label1.AutoSize = true;
      this.label1.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
      this.label1.Location = new Point(272, 63);
      this.label1.Name = "label1";
      this.label1.Size = new Size(30, 17);
      this.label1.TabIndex = 37;
      this.label1.Text = "mm";
      this.MaxLbl.AutoSize = true;
      this.MaxLbl.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
      this.MaxLbl.Location = new Point(180, 63);
      this.MaxLbl.Name = "MaxLbl";
      this.MaxLbl.Size = new Size(33, 17);
      this.MaxLbl.TabIndex = 36;
      this.MaxLbl.Text = "Max";
      this.label2.AutoSize = true;
      this.label2.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
      this.label2.Location = new Point(105, 64);
      this.label2.Name = "label2";
      this.label2.Size = new Size(30, 17);
      this.label2.TabIndex = 35;
      this.label2.Text = "mm";
      this.MinLbl.AutoSize = true;
      this.MinLbl.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
      this.MinLbl.Location = new Point(13, 64);
      this.MinLbl.Name = "MinLbl";
      this.MinLbl.Size = new Size(30, 17);
      this.MinLbl.TabIndex = 34;
      this.MinLbl.Text = "Min";
      this.ColorDepthRangeLbl.AutoSize = true;
      this.ColorDepthRangeLbl.Font = new Font("微软雅黑", 9f, FontStyle.Bold, GraphicsUnit.Point, 134);
      this.ColorDepthRangeLbl.Location = new Point(13, 41);
      this.ColorDepthRangeLbl.Name = "ColorDepthRangeLbl";
      this.ColorDepthRangeLbl.Size = new Size(80, 17);
      this.ColorDepthRangeLbl.TabIndex = 6;
      this.ColorDepthRangeLbl.Text = "色谱深度范围";
      this.ChannelChooseLbl.AutoSize = true;
      this.ChannelChooseLbl.Location = new Point(15, 21);
      this.ChannelChooseLbl.Name = "ChannelChooseLbl";
      this.ChannelChooseLbl.Size = new Size(59, 12);
      this.ChannelChooseLbl.TabIndex = 3;
      this.ChannelChooseLbl.Text = "通道选择:";
      this.ChannelCbx.DropDownStyle = ComboBoxStyle.DropDownList;
      this.ChannelCbx.FormattingEnabled = true;
      this.ChannelCbx.Location = new Point(80, 18);
      this.ChannelCbx.Name = "ChannelCbx";
      this.ChannelCbx.Size = new Size(88, 20);
      this.ChannelCbx.TabIndex = 2;
      this.ChannelCbx.SelectedIndexChanged += new EventHandler(this.ChannelCbx_SelectedIndexChanged);
      this.mMix2DAndResultCb.AutoSize = true;
      this.mMix2DAndResultCb.Checked = true;
      this.mMix2DAndResultCb.CheckState = CheckState.Checked;
      this.mMix2DAndResultCb.Location = new Point(183, 87);
      this.mMix2DAndResultCb.Margin = new Padding(2);
      this.mMix2DAndResultCb.Name = "mMix2DAndResultCb";
      this.mMix2DAndResultCb.Size = new Size(72, 16);
      this.mMix2DAndResultCb.TabIndex = 1;
      this.mMix2DAndResultCb.Text = "混合显示";
      this.mMix2DAndResultCb.UseVisualStyleBackColor = true;
      this.mMix2DAndResultCb.CheckedChanged += new EventHandler(this.mMix2DAndResultCb_CheckedChanged);
      this.mcDisplayGridCb.AutoSize = true;
      this.mcDisplayGridCb.Checked = true;
      this.mcDisplayGridCb.CheckState = CheckState.Checked;
      this.mcDisplayGridCb.Location = new Point(17, 87);
      this.mcDisplayGridCb.Margin = new Padding(2);
      this.mcDisplayGridCb.Name = "mcDisplayGridCb";
      this.mcDisplayGridCb.Size = new Size(84, 16);
      this.mcDisplayGridCb.TabIndex = 0;
      this.mcDisplayGridCb.Text = "显示网格线";
      this.mcDisplayGridCb.UseVisualStyleBackColor = true;
      this.mcDisplayGridCb.CheckedChanged += new EventHandler(this.mcDisplayGridCb_CheckedChanged);
      this.InstructionsTextLbl.Font = new Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
      this.InstructionsTextLbl.Location = new Point(6, 17);
      this.InstructionsTextLbl.Name = "InstructionsTextLbl";
      this.InstructionsTextLbl.Size = new Size(309, 108);
      this.InstructionsTextLbl.TabIndex = 53;
      this.InstructionsTextLbl.Text = "text";
      this.DeleteBtn.Location = new Point(9, 454);
      this.DeleteBtn.Margin = new Padding(2);
      this.DeleteBtn.Name = "DeleteBtn";
      this.DeleteBtn.Size = new Size(95, 28);
      this.DeleteBtn.TabIndex = 52;
      this.DeleteBtn.Text = "删除选中项";
      this.DeleteBtn.UseVisualStyleBackColor = true;
      this.DeleteBtn.Click += new EventHandler(this.DeleteBtn_Click);
      this.tableLayoutPanel1.ColumnCount = 3;
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 322f));
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 225f));
      this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.SetRectROIGb, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.mcLoadGb, 2, 0);
      this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 0);
      this.tableLayoutPanel1.Dock = DockStyle.Fill;
      this.tableLayoutPanel1.Location = new Point(0, 0);
      this.tableLayoutPanel1.Margin = new Padding(2);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
      this.tableLayoutPanel1.Size = new Size(1047, 906);
      this.tableLayoutPanel1.TabIndex = 52;
      this.panel2.Dock = DockStyle.Fill;
      this.panel2.Location = new Point(324, 455);
      this.panel2.Margin = new Padding(2);
      this.panel2.Name = "panel2";
      this.panel2.Size = new Size(496, 449);
      this.panel2.TabIndex = 53;
      this.mcLoadGb.Controls.Add(this.PostProcessGb);
      this.mcLoadGb.Controls.Add(this.mcPointFileGb);
      this.mcLoadGb.Controls.Add(this.mcMPDatFileGb);
      this.mcLoadGb.Location = new Point(824, 2);
      this.mcLoadGb.Margin = new Padding(2);
      this.mcLoadGb.Name = "mcLoadGb";
      this.mcLoadGb.Padding = new Padding(2);
      this.tableLayoutPanel1.SetRowSpan(this.mcLoadGb, 2);
      this.mcLoadGb.Size = new Size(220, 901);
      this.mcLoadGb.TabIndex = 52;
      this.mcLoadGb.TabStop = false;
      this.mcLoadGb.Text = "导入（双击图像文件列表导入）";
      this.PostProcessGb.Controls.Add(this.ValidPointNumTb);
      this.PostProcessGb.Controls.Add(this.ValidPointNumLbl);
      this.PostProcessGb.Controls.Add(this.ExportFilePathTb);
      this.PostProcessGb.Controls.Add(this.ExportFileBtn);
      this.PostProcessGb.Controls.Add(this.PostProcessEnableCkb);
      this.PostProcessGb.Location = new Point(4, 600);
      this.PostProcessGb.Name = "PostProcessGb";
      this.PostProcessGb.Size = new Size(212, 139);
      this.PostProcessGb.TabIndex = 2;
      this.PostProcessGb.TabStop = false;
      this.PostProcessGb.Text = "后处理";
      this.ValidPointNumTb.Location = new Point(81, 64);
      this.ValidPointNumTb.Name = "ValidPointNumTb";
      this.ValidPointNumTb.Size = new Size(64, 21);
      this.ValidPointNumTb.TabIndex = 63;
      this.ValidPointNumTb.Text = "10";
      this.ValidPointNumLbl.AutoSize = true;
      this.ValidPointNumLbl.Location = new Point(6, 67);
      this.ValidPointNumLbl.Name = "ValidPointNumLbl";
      this.ValidPointNumLbl.Size = new Size(59, 12);
      this.ValidPointNumLbl.TabIndex = 62;
      this.ValidPointNumLbl.Text = "有效点数:";
      this.ValidPointNumLbl.TextAlign = ContentAlignment.MiddleLeft;
      this.ExportFilePathTb.Location = new Point(81, 109);
      this.ExportFilePathTb.Margin = new Padding(2);
      this.ExportFilePathTb.Name = "ExportFilePathTb";
      this.ExportFilePathTb.Size = new Size(126, 21);
      this.ExportFilePathTb.TabIndex = 61;
      this.ExportFileBtn.Location = new Point(3, 104);
      this.ExportFileBtn.Margin = new Padding(2);
      this.ExportFileBtn.Name = "ExportFileBtn";
      this.ExportFileBtn.Size = new Size(75, 28);
      this.ExportFileBtn.TabIndex = 55;
      this.ExportFileBtn.Text = "导出到目录";
      this.ExportFileBtn.UseVisualStyleBackColor = true;
      this.ExportFileBtn.Click += new EventHandler(this.ExportFileBtn_Click);
      this.PostProcessEnableCkb.AutoSize = true;
      this.PostProcessEnableCkb.Font = new Font("宋体", 9f, FontStyle.Bold, GraphicsUnit.Point, 134);
      this.PostProcessEnableCkb.Location = new Point(8, 28);
      this.PostProcessEnableCkb.Margin = new Padding(2);
      this.PostProcessEnableCkb.Name = "PostProcessEnableCkb";
      this.PostProcessEnableCkb.Size = new Size(115, 16);
      this.PostProcessEnableCkb.TabIndex = 54;
      this.PostProcessEnableCkb.Text = "同时进行后处理";
      this.PostProcessEnableCkb.UseVisualStyleBackColor = true;
      this.mcPointFileGb.Controls.Add(this.LoadOldParamEnableCkb);
      this.mcPointFileGb.Controls.Add(this.LoadPointsFileBtn);
      this.mcPointFileGb.Controls.Add(this.mcUpdatePointDirBtn);
      this.mcPointFileGb.Controls.Add(this.mcMoveDownPointBtn);
      this.mcPointFileGb.Controls.Add(this.mcMoveUpPointBtn);
      this.mcPointFileGb.Controls.Add(this.mcPointFileLst);
      this.mcPointFileGb.Controls.Add(this.mcPointFileDirTb);
      this.mcPointFileGb.Controls.Add(this.mcChsPointDirBtn);
      this.mcPointFileGb.Location = new Point(4, 336);
      this.mcPointFileGb.Margin = new Padding(2);
      this.mcPointFileGb.Name = "mcPointFileGb";
      this.mcPointFileGb.Padding = new Padding(2);
      this.mcPointFileGb.Size = new Size(212, 259);
      this.mcPointFileGb.TabIndex = 1;
      this.mcPointFileGb.TabStop = false;
      this.mcPointFileGb.Text = "点坐标文件列表";
      this.LoadOldParamEnableCkb.AutoSize = true;
      this.LoadOldParamEnableCkb.Font = new Font("宋体", 9f, FontStyle.Bold, GraphicsUnit.Point, 134);
      this.LoadOldParamEnableCkb.Location = new Point(8, 231);
      this.LoadOldParamEnableCkb.Margin = new Padding(2);
      this.LoadOldParamEnableCkb.Name = "LoadOldParamEnableCkb";
      this.LoadOldParamEnableCkb.Size = new Size(115, 16);
      this.LoadOldParamEnableCkb.TabIndex = 61;
      this.LoadOldParamEnableCkb.Text = "导入旧格式文件";
      this.LoadOldParamEnableCkb.UseVisualStyleBackColor = true;
      this.LoadOldParamEnableCkb.CheckedChanged += new EventHandler(this.LoadOldParamEnableCkb_CheckedChanged);
      this.LoadPointsFileBtn.Location = new Point(134, 223);
      this.LoadPointsFileBtn.Margin = new Padding(2);
      this.LoadPointsFileBtn.Name = "LoadPointsFileBtn";
      this.LoadPointsFileBtn.Size = new Size(75, 28);
      this.LoadPointsFileBtn.TabIndex = 60;
      this.LoadPointsFileBtn.Text = "导入文件";
      this.LoadPointsFileBtn.UseVisualStyleBackColor = true;
      this.LoadPointsFileBtn.Click += new EventHandler(this.LoadPointsFileBtn_Click);
      this.mcUpdatePointDirBtn.Location = new Point(134, 190);
      this.mcUpdatePointDirBtn.Margin = new Padding(2);
      this.mcUpdatePointDirBtn.Name = "mcUpdatePointDirBtn";
      this.mcUpdatePointDirBtn.Size = new Size(75, 28);
      this.mcUpdatePointDirBtn.TabIndex = 59;
      this.mcUpdatePointDirBtn.Text = "更新目录";
      this.mcUpdatePointDirBtn.UseVisualStyleBackColor = true;
      this.mcUpdatePointDirBtn.Click += new EventHandler(this.mcUpdatePointDirBtn_Click);
      this.mcMoveDownPointBtn.Location = new Point(70, 190);
      this.mcMoveDownPointBtn.Margin = new Padding(2);
      this.mcMoveDownPointBtn.Name = "mcMoveDownPointBtn";
      this.mcMoveDownPointBtn.Size = new Size(60, 28);
      this.mcMoveDownPointBtn.TabIndex = 58;
      this.mcMoveDownPointBtn.Text = "下移";
      this.mcMoveDownPointBtn.UseVisualStyleBackColor = true;
      this.mcMoveDownPointBtn.Click += new EventHandler(this.mcMoveDownPointBtn_Click);
      this.mcMoveUpPointBtn.Location = new Point(5, 190);
      this.mcMoveUpPointBtn.Margin = new Padding(2);
      this.mcMoveUpPointBtn.Name = "mcMoveUpPointBtn";
      this.mcMoveUpPointBtn.Size = new Size(60, 28);
      this.mcMoveUpPointBtn.TabIndex = 57;
      this.mcMoveUpPointBtn.Text = "上移";
      this.mcMoveUpPointBtn.UseVisualStyleBackColor = true;
      this.mcMoveUpPointBtn.Click += new EventHandler(this.mcMoveUpPointBtn_Click);
      this.mcPointFileLst.FormattingEnabled = true;
      this.mcPointFileLst.HorizontalScrollbar = true;
      this.mcPointFileLst.ItemHeight = 12;
      this.mcPointFileLst.Location = new Point(5, 54);
      this.mcPointFileLst.Name = "mcPointFileLst";
      this.mcPointFileLst.Size = new Size(202, 124);
      this.mcPointFileLst.TabIndex = 52;
      this.mcPointFileDirTb.Location = new Point(82, 25);
      this.mcPointFileDirTb.Margin = new Padding(2);
      this.mcPointFileDirTb.Name = "mcPointFileDirTb";
      this.mcPointFileDirTb.Size = new Size(126, 21);
      this.mcPointFileDirTb.TabIndex = 1;
      this.mcChsPointDirBtn.Location = new Point(4, 19);
      this.mcChsPointDirBtn.Margin = new Padding(2);
      this.mcChsPointDirBtn.Name = "mcChsPointDirBtn";
      this.mcChsPointDirBtn.Size = new Size(75, 28);
      this.mcChsPointDirBtn.TabIndex = 0;
      this.mcChsPointDirBtn.Text = "选择目录";
      this.mcChsPointDirBtn.UseVisualStyleBackColor = true;
      this.mcChsPointDirBtn.Click += new EventHandler(this.mcChsPointDirBtn_Click);
      this.mcMPDatFileGb.Controls.Add(this.Show3DEnableCkb);
      this.mcMPDatFileGb.Controls.Add(this.AutoClearCkb);
      this.mcMPDatFileGb.Controls.Add(this.mcLoadNxtFileBtn);
      this.mcMPDatFileGb.Controls.Add(this.mcLoadPreFileBtn);
      this.mcMPDatFileGb.Controls.Add(this.mcUpdateMPdatDirBtn);
      this.mcMPDatFileGb.Controls.Add(this.mcMoveDownMPdatBtn);
      this.mcMPDatFileGb.Controls.Add(this.mcMoveUpMPdatBtn);
      this.mcMPDatFileGb.Controls.Add(this.mcAutoLoadPointsCb);
      this.mcMPDatFileGb.Controls.Add(this.mcMPDatFileLst);
      this.mcMPDatFileGb.Controls.Add(this.mcMPDatFileDirTb);
      this.mcMPDatFileGb.Controls.Add(this.mcChsMPDatDirBtn);
      this.mcMPDatFileGb.Location = new Point(4, 22);
      this.mcMPDatFileGb.Margin = new Padding(2);
      this.mcMPDatFileGb.Name = "mcMPDatFileGb";
      this.mcMPDatFileGb.Padding = new Padding(2);
      this.mcMPDatFileGb.Size = new Size(212, 306);
      this.mcMPDatFileGb.TabIndex = 0;
      this.mcMPDatFileGb.TabStop = false;
      this.mcMPDatFileGb.Text = "图像文件列表";
      this.Show3DEnableCkb.AutoSize = true;
      this.Show3DEnableCkb.Font = new Font("宋体", 9f, FontStyle.Bold, GraphicsUnit.Point, 134);
      this.Show3DEnableCkb.Location = new Point(8, 283);
      this.Show3DEnableCkb.Margin = new Padding(2);
      this.Show3DEnableCkb.Name = "Show3DEnableCkb";
      this.Show3DEnableCkb.Size = new Size(90, 16);
      this.Show3DEnableCkb.TabIndex = 60;
      this.Show3DEnableCkb.Text = "同时显示3D";
      this.Show3DEnableCkb.UseVisualStyleBackColor = true;
      this.Show3DEnableCkb.CheckedChanged += new EventHandler(this.Show3DEnableCkb_CheckedChanged);
      this.AutoClearCkb.AutoSize = true;
      this.AutoClearCkb.Font = new Font("宋体", 9f, FontStyle.Bold);
      this.AutoClearCkb.Location = new Point(115, 252);
      this.AutoClearCkb.Name = "AutoClearCkb";
      this.AutoClearCkb.Size = new Size(76, 16);
      this.AutoClearCkb.TabIndex = 59;
      this.AutoClearCkb.Text = "自动清空";
      this.AutoClearCkb.UseVisualStyleBackColor = true;
      this.mcLoadNxtFileBtn.Location = new Point(70, 212);
      this.mcLoadNxtFileBtn.Margin = new Padding(2);
      this.mcLoadNxtFileBtn.Name = "mcLoadNxtFileBtn";
      this.mcLoadNxtFileBtn.Size = new Size(60, 35);
      this.mcLoadNxtFileBtn.TabIndex = 58;
      this.mcLoadNxtFileBtn.Text = "下一个";
      this.mcLoadNxtFileBtn.UseVisualStyleBackColor = true;
      this.mcLoadNxtFileBtn.Click += new EventHandler(this.mcLoadNxtFileBtn_Click);
      this.mcLoadPreFileBtn.Location = new Point(5, 212);
      this.mcLoadPreFileBtn.Margin = new Padding(2);
      this.mcLoadPreFileBtn.Name = "mcLoadPreFileBtn";
      this.mcLoadPreFileBtn.Size = new Size(60, 35);
      this.mcLoadPreFileBtn.TabIndex = 57;
      this.mcLoadPreFileBtn.Text = "上一个";
      this.mcLoadPreFileBtn.UseVisualStyleBackColor = true;
      this.mcLoadPreFileBtn.Click += new EventHandler(this.mcLoadPreFileBtn_Click);
      this.mcUpdateMPdatDirBtn.Location = new Point(134, 179);
      this.mcUpdateMPdatDirBtn.Margin = new Padding(2);
      this.mcUpdateMPdatDirBtn.Name = "mcUpdateMPdatDirBtn";
      this.mcUpdateMPdatDirBtn.Size = new Size(72, 28);
      this.mcUpdateMPdatDirBtn.TabIndex = 56;
      this.mcUpdateMPdatDirBtn.Text = "更新目录";
      this.mcUpdateMPdatDirBtn.UseVisualStyleBackColor = true;
      this.mcUpdateMPdatDirBtn.Click += new EventHandler(this.mcUpdateMPdatDirBtn_Click);
      this.mcMoveDownMPdatBtn.Location = new Point(70, 179);
      this.mcMoveDownMPdatBtn.Margin = new Padding(2);
      this.mcMoveDownMPdatBtn.Name = "mcMoveDownMPdatBtn";
      this.mcMoveDownMPdatBtn.Size = new Size(60, 28);
      this.mcMoveDownMPdatBtn.TabIndex = 55;
      this.mcMoveDownMPdatBtn.Text = "下移";
      this.mcMoveDownMPdatBtn.UseVisualStyleBackColor = true;
      this.mcMoveDownMPdatBtn.Click += new EventHandler(this.mcMoveDownMPdatBtn_Click);
      this.mcMoveUpMPdatBtn.Location = new Point(5, 179);
      this.mcMoveUpMPdatBtn.Margin = new Padding(2);
      this.mcMoveUpMPdatBtn.Name = "mcMoveUpMPdatBtn";
      this.mcMoveUpMPdatBtn.Size = new Size(60, 28);
      this.mcMoveUpMPdatBtn.TabIndex = 54;
      this.mcMoveUpMPdatBtn.Text = "上移";
      this.mcMoveUpMPdatBtn.UseVisualStyleBackColor = true;
      this.mcMoveUpMPdatBtn.Click += new EventHandler(this.mcMoveUpMPdatBtn_Click);
      this.mcAutoLoadPointsCb.AutoSize = true;
      this.mcAutoLoadPointsCb.Font = new Font("宋体", 9f, FontStyle.Bold, GraphicsUnit.Point, 134);
      this.mcAutoLoadPointsCb.Location = new Point(8, 252);
      this.mcAutoLoadPointsCb.Margin = new Padding(2);
      this.mcAutoLoadPointsCb.Name = "mcAutoLoadPointsCb";
      this.mcAutoLoadPointsCb.Size = new Size(115, 16);
      this.mcAutoLoadPointsCb.TabIndex = 53;
      this.mcAutoLoadPointsCb.Text = "同时载入点坐标";
      this.mcAutoLoadPointsCb.UseVisualStyleBackColor = true;
      this.mcAutoLoadPointsCb.CheckedChanged += new EventHandler(this.mcAutoLoadPointsCb_CheckedChanged);
      this.mcMPDatFileLst.FormattingEnabled = true;
      this.mcMPDatFileLst.HorizontalScrollbar = true;
      this.mcMPDatFileLst.ItemHeight = 12;
      this.mcMPDatFileLst.Location = new Point(5, 50);
      this.mcMPDatFileLst.Name = "mcMPDatFileLst";
      this.mcMPDatFileLst.Size = new Size(202, 124);
      this.mcMPDatFileLst.TabIndex = 52;
      this.mcMPDatFileLst.SelectedIndexChanged += new EventHandler(this.mcMPDatFileLst_SelectedIndexChanged);
      this.mcMPDatFileLst.DoubleClick += new EventHandler(this.mcMPDatFileLst_DoubleClick);
      this.mcMPDatFileDirTb.Location = new Point(82, 25);
      this.mcMPDatFileDirTb.Margin = new Padding(2);
      this.mcMPDatFileDirTb.Name = "mcMPDatFileDirTb";
      this.mcMPDatFileDirTb.Size = new Size(126, 21);
      this.mcMPDatFileDirTb.TabIndex = 1;
      this.mcChsMPDatDirBtn.Location = new Point(4, 19);
      this.mcChsMPDatDirBtn.Margin = new Padding(2);
      this.mcChsMPDatDirBtn.Name = "mcChsMPDatDirBtn";
      this.mcChsMPDatDirBtn.Size = new Size(75, 28);
      this.mcChsMPDatDirBtn.TabIndex = 0;
      this.mcChsMPDatDirBtn.Text = "选择目录";
      this.mcChsMPDatDirBtn.UseVisualStyleBackColor = true;
      this.mcChsMPDatDirBtn.Click += new EventHandler(this.mcChsMPDatDirBtn_Click);
      this.AutoScaleDimensions = new SizeF(6f, 12f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = nameof (SPIBaseTool);
      this.Size = new Size(1047, 906);
      this.Load += new EventHandler(this.SPIBaseTool_Load);
      this.SetRectROIGb.ResumeLayout(false);
      this.SetRectROIGb.PerformLayout();
      this.panel3.ResumeLayout(false);
      this.MendByRegionSetting.ResumeLayout(false);
      this.MendByRegionSetting.PerformLayout();
      this.CurPixelInfoGb.ResumeLayout(false);
      this.CurPixelInfoGb.PerformLayout();
      this.CalPartionsGb.ResumeLayout(false);
      this.CalPartionsGb.PerformLayout();
      this.mcDisplaySettingGb.ResumeLayout(false);
      this.mcDisplaySettingGb.PerformLayout();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.mcLoadGb.ResumeLayout(false);
      this.PostProcessGb.ResumeLayout(false);
      this.PostProcessGb.PerformLayout();
      this.mcPointFileGb.ResumeLayout(false);
      this.mcPointFileGb.PerformLayout();
      this.mcMPDatFileGb.ResumeLayout(false);
      this.mcMPDatFileGb.PerformLayout();
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Channels the 2D view can show. ColorDepth is always offered, and the others only when the
    /// frame has them.
    /// </summary>
    private enum Display2DType
    {
      Gray,
      W,
      R,
      G,
      B,
      RGB,
      ColorDepth,
    }

    /// <summary>
    /// PlaneCorrect is the default value, matching the radio button the designer checks.
    /// </summary>
    private enum SetRegionModeEnum
    {
      PlaneCorrect,
      MendByRegion,
    }
  }
}

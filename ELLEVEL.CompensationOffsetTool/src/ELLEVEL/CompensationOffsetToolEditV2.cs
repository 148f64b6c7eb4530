/*
 * Provides a VisionPro tool edit control for hand-adjusting a compensation tool's output points
 * and storing their deviations in a CSV file. InitializeFromSubject copies the subject's output
 * points into the operator's interactive collection. It then works out from the input image's
 * transform how the direction buttons map to image axes, and draws everything through
 * GraphicsRefresh. Direction buttons shift a chosen range of points inside one station by the
 * offset value. Confirm writes each point's deviation from its original position, reset rebuilds
 * points from original positions plus the file's deviations, and clear writes zero deviations. The
 * direction fields and the Pointsgraphics collection are shared by these handlers, so both must be
 * set up before any button is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Cognex.VisionPro;
using System.IO;
using System.Diagnostics;
using Cognex.VisionPro.Display;
using System.Drawing;

namespace ELLEVEL
{
    /// <summary>
    /// Shown in the designer toolbox; the custom controls sit on the settings tab, except the clear
    /// button, which is placed on the control itself.
    /// </summary>
    [ToolboxItem(true)]
    public class CompensationOffsetToolEditV2 : CogToolEditControlBaseV2
    {
        /// <summary>
        /// Rows read from the offset file when a subject is loaded, header excluded, each row split
        /// on commas.
        /// </summary>
        List<string[]> OriginalOffsetList = new List<string[]>();
        /// <summary>
        /// Direction names chosen by CorDirection for each button. OffsetMove turns a button's name
        /// into one of these, so they stay null and no point moves until an image has been mapped.
        /// </summary>
        String left;
        String right;
        String up;
        String down;
        /// <summary>
        /// Per-button busy flags. Together with disabling the button, they keep a click from
        /// re-entering OffsetMove while a message box it shows is pumping messages.
        /// </summary>
        bool btnLeftIsProcessing = false;
        bool btnRighIsProcessing = false;
        bool btnUpIsProcessing = false;
        bool btnDownIsProcessing = false;


        /// <summary>
        /// Constructor.
        /// </summary>
        public CompensationOffsetToolEditV2()
          : base(false)
        {
            InitializeComponent();
            tbbElectric.Visible = false;
        }

        /// <summary>
        /// The Subject of the editing DDS node
        /// </summary>
        [
        DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public CompensationOffsetTool Subject
        {
            get
            {
                return GetSubject() as CompensationOffsetTool;
            }
            set
            {
                // Detaches from the previous subject first so it no longer switches this control's
                // tab after being replaced. The new value must not be null, since the subscription
                // below dereferences it.
                if (Subject != null) Subject.NotifyRead -= new CompensationOffsetTool.NotifyReadDelegate(Subject_NotifyRead);
                SetSubject(value);

                Subject.NotifyRead += new CompensationOffsetTool.NotifyReadDelegate(Subject_NotifyRead);
            }
        }

        /// <summary>
        /// Called when the control is using a new subject.
        /// </summary>
        protected override void InitializeFromSubject()
        {
            base.InitializeFromSubject();

            SetupSettingsTab();
            SetupResultTab();
            SetupbEnable();

            mCogRecordsDisplay.Display.Image = Subject.InputImage;


            // Xuhao is a comma-separated list of per-station point counts, and there is one combo
            // entry per element, numbered from 1; for example, "3,4,5" gives three stations.
            comboBox1.Items.Clear();
            for (int i = 0; i < Subject.Xuhao.Split(',').Length; i++)
            {
                comboBox1.Items.Add(string.Format("工位{0}", i + 1));
            }

            lblAreaName.Text = Subject.AreaName;
            txtOffsetPath.Text = Subject.OffsetFilePath;
            // A fresh collection is built from OutputPoints, so edits held only in an earlier
            // collection are dropped; each marker is made draggable in all degrees of freedom.
            Subject.Operator.Pointsgraphics = new CogGraphicInteractiveCollection();

            for (int i = 0; i < Subject.OutputPoints.Count; i++)
            {
                Subject.OutputPoints[i].Interactive = true;
                Subject.OutputPoints[i].GraphicDOFEnable = CogPointMarkerDOFConstants.All;
                Subject.Operator.Pointsgraphics.Add(Subject.OutputPoints[i]);
            }

            // Must run before any direction button is used, because it sets the up/down/left/right
            // fields that OffsetMove reads; with a null image they stay unset.
            CorDirection(Subject.InputImage);

            // Captures the file's current rows into OriginalOffsetList; if the file is missing,
            // the list is left as it was.
            bool result = ReadCsvOffset(Subject.OffsetFilePath, ref OriginalOffsetList);//先查询一下原始状态的补偿值
            GraphicsRefresh();
        }

        protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
        {
            base.SubjectValuesChanged(sender, e);

            // Any changed state flag refreshes the settings tab; only the SfResult bit also
            // refreshes the result tab.
            if (e.StateFlags != 0)
            {
                SetupSettingsTab();
            }

            if ((e.StateFlags & CompensationOffsetTool.SfResult) != 0)
            {
                SetupResultTab();
            }
        }

        private void Subject_NotifyRead(object this_)
        {
            // Brings the third tab to the front whenever the subject raises NotifyRead.
            this.tabControl.SelectedIndex = 2;
        }

        private void SetupbEnable()
        {
            AssertSafe();
            tabControl.SelectedIndex = 0;
        }
        protected override void SubjectInUseChanged()
        {
            base.SubjectInUseChanged();
        }

        private void SetupSettingsTab()
        {

            AssertSafe();
            try
            {
                if (Subject != null)
                {
                }
            }
            catch { }
        }

        private void SetupResultTab()
        {
            AssertSafe();
        }

        /// <summary>
        /// Moves a range of points in the selected station by the offset value. Start and end are
        /// 1-based within the station, and the station's first global position is the sum of the
        /// counts of the stations before it. Example: Xuhao "3,4,5", second station, start 2, end
        /// 10 gives index 3 and an end clamped to 4. The loop then visits i from 5 to 7, which is
        /// Pointsgraphics[4..6].
        /// </summary>
        private void OffsetMove(string direction)
        {
            try
            {
                int st = Convert.ToInt16(nUDStartPoint.Value);
                int ed = Convert.ToInt16(nUDEndPoint.Value);
                double delta = Convert.ToDouble(nUDOffset.Value);
                int index = 0;

                if (comboBox1.SelectedIndex < 0)
                {
                    MessageBox.Show("请选择工位!");
                    return;
                }
                for (int i = 0; i < comboBox1.SelectedIndex; i++)
                {
                    index = index + Convert.ToInt16(Subject.Xuhao.Split(',')[i]);
                }

                string str = null;
                // Translates the button's direction through the mapping from CorDirection. A null
                // field leaves str null, and the inner switch then moves nothing.
                switch (direction)
                {
                    case @"up":
                        str = up; break;
                    case @"down":
                        str = down; break;
                    case @"left":
                        str = left; break;
                    case @"right":
                        str = right; break;
                }
                // An end past the station's point count is cut back to it, so the range cannot
                // spill into the next station.
                if (ed > Convert.ToInt16(Subject.Xuhao.Split(',')[comboBox1.SelectedIndex]))
                {
                    ed = Convert.ToInt16(Subject.Xuhao.Split(',')[comboBox1.SelectedIndex]);
                }
                // Zero or negative bounds, an inverted range, or a start past the station end show
                // a message and move nothing; the display is still refreshed afterwards.
                if (st <= 0 || ed <= 0 || ed < st || st > Convert.ToInt16(Subject.Xuhao.Split(',')[comboBox1.SelectedIndex]))
                {
                    MessageBox.Show("请选择正确的起始点~");
                }
                else
                {
                    for (int i = st + index; i < ed + index + 1; i++)
                    {
                        CogPointMarker PointsgraphicsItem = (CogPointMarker)Subject.Operator.Pointsgraphics[i - 1];
                        // Each mapped direction changes a single axis: up and down act on X, left
                        // and right on Y, by plus or minus delta. Example: with up mapped to
                        // right, pressing up with delta 0.50 lowers each chosen point's Y by 0.50.
                        switch (str)
                        {
                            case @"up":
                                PointsgraphicsItem.X += delta;
                                break;
                            case @"down":
                                PointsgraphicsItem.X -= delta;
                                break;
                            case @"left":
                                PointsgraphicsItem.Y += delta;
                                break;
                            case @"right":
                                PointsgraphicsItem.Y -= delta;
                                break;
                        }
                        Subject.Operator.Pointsgraphics[i - 1] = PointsgraphicsItem;

                    }
                }
                GraphicsRefresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnLeft_Click(object sender, EventArgs e)
        {
            // Ignores the click if a move is already under way. The finally block clears the flag
            // and re-enables the button even if OffsetMove throws.
            if (btnLeftIsProcessing) return;

            btnLeftIsProcessing = true;
            btnLeft.Enabled = false;

            try
            {
                OffsetMove(@"left");
            }
            finally
            {
                btnLeftIsProcessing = false;
                btnLeft.Enabled = true;
            }
        }



        private void btnRight_Click(object sender, EventArgs e)
        {
            // Same guard as the left button, with its own flag.
            if (btnRighIsProcessing) return;

            btnRighIsProcessing = true;
            btnRight.Enabled = false;

            try
            {
                OffsetMove(@"right");
            }
            finally
            {
                btnRighIsProcessing = false;
                btnRight.Enabled = true;
            }
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            if (btnUpIsProcessing) return;

            btnUpIsProcessing = true;
            btnUp.Enabled = false;

            try
            {
                OffsetMove(@"up");
            }
            finally
            {
                btnUpIsProcessing = false;
                btnUp.Enabled = true;
            }
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            if (btnDownIsProcessing) return;

            btnDownIsProcessing = true;
            btnDown.Enabled = false;

            try
            {
                OffsetMove(@"down");
            }
            finally
            {
                btnDownIsProcessing = false;
                btnDown.Enabled = true;
            }
        }

        #region 清空补偿点
        /// <summary>
        /// After a Yes confirmation, writes a row of zero deviations for every point in
        /// Pointsgraphics and reports the save result. Only the file changes: markers keep their
        /// current positions, and a later reset places them on the original points.
        /// </summary>
        private void btnClearOffset_Click(object sender, EventArgs e)
        {
            try
            {
                string res = MessageBox.Show("确定要清空补测偏差吗？", "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation).ToString();
                if (res == "Yes")
                {
                    List<string[]> offsetlist = new List<string[]>();
                    // ModelPoints is indexed in step with Pointsgraphics, so it needs at least as
                    // many entries; a shorter list throws, and the catch reports it.
                    for (int i = 0; i < Subject.Operator.Pointsgraphics.Count; i++)
                    {
                        string[] tempoffset = new string[5];
                        tempoffset[0] = i.ToString();
                        tempoffset[1] = "0";
                        tempoffset[2] = "0";
                        if (ckBSaveModelPoints.Checked)
                        {
                            tempoffset[3] = Subject.ModelPoints[i].X.ToString("0.000");
                            tempoffset[4] = Subject.ModelPoints[i].Y.ToString("0.000");
                        }
                        else
                        {
                            tempoffset[3] = Subject.ModelPoints[i].X.ToString("0.000");
                            tempoffset[4] = Subject.ModelPoints[i].Y.ToString("0.000");
                        }

                        offsetlist.Add(tempoffset);
                    }
                    String message1 = null;
                    bool saved = SaveOffsetFile(Subject.OffsetFilePath, offsetlist, ref message1);
                    if (!saved)
                    {
                        MessageBox.Show("清零补偿偏差失败：" + message1);
                    }
                    else
                    {
                        MessageBox.Show("清零补偿偏差成功");
                    }
                    GraphicsRefresh();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// 刷新图形显示
        /// </summary>
        private void GraphicsRefresh()
        {
            // Rebuilds the label and segment collections from scratch and clears both display
            // layers, so repeated calls do not stack graphics.
            try
            {
                Subject.Operator.Labelgraphics = new CogGraphicCollection();
                Subject.Operator.Segmentgraphics = new CogGraphicCollection();
                mCogRecordsDisplay.Display.InteractiveGraphics.Clear();
                mCogRecordsDisplay.Display.StaticGraphics.Clear();
                // Draws one red label per point at the marker's position, rotated by −π/2 radians.
                // The text comes from OutputPoints at the same index, so OutputPoints needs at
                // least as many items as Pointsgraphics.
                for (int i = 0; i < Subject.Operator.Pointsgraphics.Count; i++)
                {
                    CogGraphicLabel item = new CogGraphicLabel();

                    item.Color = CogColorConstants.Red;
                    item.Font = new Font("", 15);
                    item.Rotation = -Math.PI / 2.0;
                    CogPointMarker imgpoint = (CogPointMarker)Subject.Operator.Pointsgraphics[i];
                    item.SetXYText(imgpoint.X, imgpoint.Y, Subject.OutputPoints[i].TipText);
                    Subject.Operator.Labelgraphics.Add(item);
                }

                // Green segments join consecutive points in list order: n points give n−1
                // segments, and zero or one point gives none.
                for (int i = 0; i < Subject.Operator.Pointsgraphics.Count - 1; i++)
                {
                    CogLineSegment ItemLs = new CogLineSegment();
                    ItemLs.SetStartEnd(((CogPointMarker)Subject.Operator.Pointsgraphics[i]).X, ((CogPointMarker)Subject.Operator.Pointsgraphics[i]).Y,
                       ((CogPointMarker)Subject.Operator.Pointsgraphics[i + 1]).X, ((CogPointMarker)Subject.Operator.Pointsgraphics[i + 1]).Y);
                    ItemLs.SelectedLineWidthInScreenPixels = 3;
                    ItemLs.Color = CogColorConstants.Green;
                    ItemLs.Interactive = false;
                    ItemLs.GraphicDOFEnable = CogLineSegmentDOFConstants.None;
                    Subject.Operator.Segmentgraphics.Add(ItemLs);

                }
                // Markers go on the interactive layer so they can be dragged; labels, segments and
                // the subject's area label and rectangle graphics go on the static layer.
                foreach (ICogGraphicInteractive g in Subject.Operator.Pointsgraphics)
                {
                    CogPointMarker pointmarker = (CogPointMarker)g;
                    pointmarker.Interactive = true;
                    pointmarker.GraphicDOFEnable = CogPointMarkerDOFConstants.All;
                    mCogRecordsDisplay.Display.InteractiveGraphics.Add(g, "", false);
                }
                foreach (ICogGraphic g in Subject.Operator.Labelgraphics)
                {
                    mCogRecordsDisplay.Display.StaticGraphics.Add(g, "");
                }
                foreach (ICogGraphic g in Subject.Operator.Segmentgraphics)
                {
                    mCogRecordsDisplay.Display.StaticGraphics.Add(g, "");
                }
                foreach (ICogGraphic g in Subject.AreaGraphic_Label)
                {
                    mCogRecordsDisplay.Display.StaticGraphics.Add(g, "");
                }
                foreach (ICogGraphic g in Subject.AreaGraphic_RectAngle)
                {
                    mCogRecordsDisplay.Display.StaticGraphics.Add(g, "");
                }
                mCogRecordsDisplay.Display.Fit(true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Overwrites the file with a header and one comma-joined line per row, using the first
        /// five entries of each array. If the file does not exist, it returns false with message
        /// untouched, so callers show their prefix with nothing after it. On a write error, it
        /// returns false with the exception text.
        /// </summary>
        public bool SaveOffsetFile(string filePath, List<string[]> OffsetList, ref string message)
        {
            try
            {
                // Terminates every running process whose upper-cased name equals either of the two
                // listed names before touching the file.
                foreach (var item in Process.GetProcesses())
                {
                    //关闭已开启的excel进程
                    if (item.ProcessName.ToUpper().Equals("EXCEL")) item.Kill();
                    //关闭已开启的wps进程
                    if (item.ProcessName.ToUpper().Equals("WPS")) item.Kill();
                }
                if (!File.Exists(filePath))
                {
                    return false;
                }
                // Passing false opens the file for overwrite, not append.
                using (StreamWriter sw = new StreamWriter(filePath, false))
                {
                    sw.WriteLine("Station,Calibration Deviation_X,Calibration Deviation_Y,Size X(mm),Size Y(mm)");
                    for (int i = 0; i < OffsetList.Count; i++)
                    {
                        string[] s = OffsetList[i];
                        sw.WriteLine(s[0] + "," + s[1] + "," + s[2] + "," + s[3] + "," + s[4]);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Skips the first line as a header and splits each remaining line on commas, with no
        /// handling of quoted fields. The ref list is replaced only once the file is known to
        /// exist, and any exception yields false.
        /// </summary>
        private bool ReadCsvOffset(string path, ref List<string[]> offsets)
        {
            try
            {
                foreach (var item in Process.GetProcesses())
                {
                    //关闭已开启的excel进程
                    if (item.ProcessName.ToUpper().Equals("EXCEL")) item.Kill();
                    //关闭已开启的wps进程
                    if (item.ProcessName.ToUpper().Equals("WPS")) item.Kill();
                }
                if (!File.Exists(path))
                {
                    return false;
                }
                offsets = new List<string[]>();
                using (StreamReader reader = File.OpenText(path))
                {
                    string pathnames = reader.ReadLine();
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] s = line.Split(',');
                        offsets.Add(s);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void lblControlState_Click(object sender, EventArgs e)
        {

        }



        /// <summary>
        /// After a Yes, rebuilds Pointsgraphics from OrginalPoints plus the file's X and Y
        /// deviations in columns 1 and 2, matching rows by position rather than by column 0.
        /// Example: original (100, 50) and row "0,1.500,-2.000,..." give output (101.5, 48).
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                string res = MessageBox.Show("确定要重置吗？", "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation).ToString();
                if (res == "Yes")
                {
                    List<string[]> OffsetList = new List<string[]>();
                    // When the file is missing, the list stays empty; OffsetList[i] then throws
                    // and the catch shows the message, with Pointsgraphics already cleared.
                    bool result = ReadCsvOffset(Subject.OffsetFilePath, ref OffsetList);
                    Subject.Operator.Pointsgraphics.Clear();

                    //这个循环会对CogGraphicInteractive指针对象进行刷新
                    for (int i = 0; i < Subject.OrginalPoints.Count; i++)
                    {
                        CogPointMarker item = new CogPointMarker();
                        item = Subject.OrginalPoints[i];
                        string[] str = OffsetList[i];
                        // OutputPoints are updated in place and the same objects are re-added, so
                        // the subject's output positions follow the reset.
                        Subject.OutputPoints[i].X = item.X + Convert.ToDouble(str[1]);
                        Subject.OutputPoints[i].Y = item.Y + Convert.ToDouble(str[2]);

                        Subject.Operator.Pointsgraphics.Add(Subject.OutputPoints[i]);
                    }

                    GraphicsRefresh();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// After a Yes, stores each point's deviation from OrginalPoints at the same index, to
        /// three decimals; btnCancel_Click later adds these back. Example: a marker at (101.5, 48)
        /// with original (100, 50) saves 1.500 and -2.000.
        /// </summary>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            try
            {

                string res = MessageBox.Show("修改可能存在超范围现象，请注意操作范围，还要重新运行程序才能生效，误修改后，请重置", "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation).ToString();
                if (res == "Yes")
                {
                    List<string[]> offsetlist = new List<string[]>();

                    double offsetx = 0;
                    double offsety = 0;
                    for (int i = 0; i < Subject.Operator.Pointsgraphics.Count; i++)
                    {
                        string[] offsets = new string[5];
                        CogPointMarker InteractivePoint = (CogPointMarker)Subject.Operator.Pointsgraphics[i];
                        offsetx = InteractivePoint.X - Subject.OrginalPoints[i].X;
                        offsety = InteractivePoint.Y - Subject.OrginalPoints[i].Y;
                        offsets[0] = i.ToString();
                        offsets[1] = offsetx.ToString("0.000");
                        offsets[2] = offsety.ToString("0.000");
                        // When checked, the marker's current coordinates go into the last two
                        // columns; when unchecked, the subject's ModelPoints values are kept
                        // there.
                        if (ckBSaveModelPoints.Checked)
                        {
                            offsets[3] = InteractivePoint.X.ToString("0.000");
                            offsets[4] = InteractivePoint.Y.ToString("0.000");
                        }
                        else
                        {
                            offsets[3] = Subject.ModelPoints[i].X.ToString("0.000");
                            offsets[4] = Subject.ModelPoints[i].Y.ToString("0.000");
                        }

                        offsetlist.Add(offsets);
                    }

                    String message = null;
                    bool saved = SaveOffsetFile(Subject.OffsetFilePath, offsetlist, ref message);
                    if (!saved)
                    {
                        MessageBox.Show("保存失败：" + message);
                    }
                    else
                    {
                        MessageBox.Show("保存成功");
                    }
                    GraphicsRefresh();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 获取方向移动方法
        /// </summary>
        private void CorDirection(ICogImage image)
        {
            // Maps image points (0,0) and (500,1000) from the "@0" space to "#". The signs of the
            // difference, and which component is larger, decide how each button's direction is
            // renamed. Example: a difference of (200, 900) has both components positive and |x| <
            // |y|, so up becomes right, down left, left down and right up.
            try
            {
                if (image != null)
                {
                    // A transform that is not linear gives null here; the MapPoint call then
                    // throws into the catch, leaving the direction fields as they were.
                    CogTransform2DLinear t2DLinear = image.GetTransform("@0", "#") as CogTransform2DLinear;
                    double x1, y1, x2, y2;
                    t2DLinear.MapPoint(0, 0, out x1, out y1);
                    t2DLinear.MapPoint(500, 1000, out x2, out y2);
                    double x = x2 - x1;
                    double y = y2 - y1;
                    if (x > 0 && y > 0 && Math.Abs(x) < Math.Abs(y))
                    {
                        up = @"right";
                        down = @"left";
                        left = @"down";
                        right = @"up";
                    }
                    else if (x < 0 && y > 0 && Math.Abs(x) < Math.Abs(y))
                    {
                        up = @"left";
                        down = @"right";
                        left = @"down";
                        right = @"up";
                    }
                    else if (x < 0 && y < 0 && Math.Abs(x) < Math.Abs(y))
                    {
                        up = @"left";
                        down = @"right";
                        left = @"up";
                        right = @"down";
                    }
                    else if (x > 0 && y < 0 && Math.Abs(x) < Math.Abs(y))
                    {
                        up = @"right";
                        down = @"left";
                        left = @"up";
                        right = @"down";
                    }
                    else if (x > 0 && y > 0 && Math.Abs(x) > Math.Abs(y))
                    {
                        up = @"down";
                        down = @"up";
                        left = @"right";
                        right = @"left";
                    }
                    else if (x < 0 && y > 0 && Math.Abs(x) > Math.Abs(y))
                    {
                        up = @"up";
                        down = @"down";
                        left = @"right";
                        right = @"left";
                    }
                    else if (x < 0 && y < 0 && Math.Abs(x) > Math.Abs(y))
                    {
                        up = @"up";
                        down = @"down";
                        left = @"left";
                        right = @"right";
                    }
                    else
                    {
                        // Reached for every remaining combination, including x positive with y
                        // negative and |x| larger, a zero component, or equal magnitudes.
                        up = @"down";
                        down = @"up";
                        left = @"left";
                        right = @"right";
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 界面控件
        private Button btnClearOffset;
        private Button btnConfirm;
        private Button btnCancel;
        private Label label5;
        private ComboBox comboBox1;
        private TextBox txtOffsetPath;
        private Label label4;
        private CheckBox ckBSaveModelPoints;
        private Label lblAreaName;
        private Button btnLeft;
        private NumericUpDown nUDEndPoint;
        private Label label3;
        private NumericUpDown nUDStartPoint;
        private Button btnRight;
        private Label label2;
        private NumericUpDown nUDOffset;
        private Button btnUp;
        private Label label1;
        private Button btnDown;
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout that adds the settings controls to tpgSettings and wires the button
        /// clicks. The three NumericUpDown controls keep the library default range of 0 to 100, so
        /// delta is never negative and the sign of a move comes only from the direction mapping;
        /// nUDOffset allows two decimals.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CompensationOffsetToolEditV2));
            this.label5 = new Label();
            this.comboBox1 = new ComboBox();
            this.txtOffsetPath = new TextBox();
            this.label4 = new Label();
            this.ckBSaveModelPoints = new CheckBox();
            this.lblAreaName = new Label();
            this.btnLeft = new Button();
            this.nUDEndPoint = new NumericUpDown();
            this.label3 = new Label();
            this.nUDStartPoint = new NumericUpDown();
            this.btnRight = new Button();
            this.label2 = new Label();
            this.nUDOffset = new NumericUpDown();
            this.btnUp = new Button();
            this.label1 = new Label();
            this.btnDown = new Button();
            this.btnClearOffset = new Button();
            this.btnConfirm = new Button();
            this.btnCancel = new Button();
            ((ISupportInitialize)(this.sbpIcon)).BeginInit();
            ((ISupportInitialize)(this.sbpStatusCode)).BeginInit();
            ((ISupportInitialize)(this.sbpStatusMessage)).BeginInit();
            ((ISupportInitialize)(this.sbpProcessingTime)).BeginInit();
            ((ISupportInitialize)(this.sbpTotalTime)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tpgSettings.SuspendLayout();
            ((ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            ((ISupportInitialize)(this.nUDEndPoint)).BeginInit();
            ((ISupportInitialize)(this.nUDStartPoint)).BeginInit();
            ((ISupportInitialize)(this.nUDOffset)).BeginInit();
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // sbrStatus
            // 
            this.sbrStatus.Location = new Point(0, 460);
            this.sbrStatus.Size = new Size(830, 17);
            // 
            // tbrButtons
            // 
            this.tbrButtons.Size = new Size(830, 28);
            // 
            // sbpStatusMessage
            // 
            this.sbpStatusMessage.Width = 583;
            // 
            // imlButtons
            // 
            this.imlButtons.ImageStream = ((ImageListStreamer)(resources.GetObject("imlButtons.ImageStream")));
            this.imlButtons.Images.SetKeyName(0, "");
            this.imlButtons.Images.SetKeyName(1, "");
            this.imlButtons.Images.SetKeyName(2, "");
            this.imlButtons.Images.SetKeyName(3, "");
            this.imlButtons.Images.SetKeyName(4, "");
            this.imlButtons.Images.SetKeyName(5, "");
            this.imlButtons.Images.SetKeyName(6, "");
            this.imlButtons.Images.SetKeyName(7, "");
            this.imlButtons.Images.SetKeyName(8, "");
            this.imlButtons.Images.SetKeyName(9, "");
            this.imlButtons.Images.SetKeyName(10, "");
            // 
            // mCogRecordsDisplay
            // 
            this.mCogRecordsDisplay.Size = new Size(337, 432);
            // 
            // tabControl
            // 
            this.tabControl.Size = new Size(489, 432);
            // 
            // tpgSettings
            // 
            this.tpgSettings.Controls.Add(this.btnConfirm);
            this.tpgSettings.Controls.Add(this.btnCancel);
            this.tpgSettings.Controls.Add(this.label5);
            this.tpgSettings.Controls.Add(this.comboBox1);
            this.tpgSettings.Controls.Add(this.txtOffsetPath);
            this.tpgSettings.Controls.Add(this.label4);
            this.tpgSettings.Controls.Add(this.ckBSaveModelPoints);
            this.tpgSettings.Controls.Add(this.lblAreaName);
            this.tpgSettings.Controls.Add(this.btnLeft);
            this.tpgSettings.Controls.Add(this.nUDEndPoint);
            this.tpgSettings.Controls.Add(this.label3);
            this.tpgSettings.Controls.Add(this.nUDStartPoint);
            this.tpgSettings.Controls.Add(this.btnRight);
            this.tpgSettings.Controls.Add(this.label2);
            this.tpgSettings.Controls.Add(this.nUDOffset);
            this.tpgSettings.Controls.Add(this.btnUp);
            this.tpgSettings.Controls.Add(this.label1);
            this.tpgSettings.Controls.Add(this.btnDown);
            this.tpgSettings.Size = new Size(481, 406);
            // 
            // lblControlState
            // 
            this.lblControlState.Location = new Point(8, 356);
            this.lblControlState.Click += new EventHandler(this.lblControlState_Click);
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Size = new Size(830, 432);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label5.Location = new Point(22, 126);
            this.label5.Name = "label5";
            this.label5.Size = new Size(56, 16);
            this.label5.TabIndex = 27;
            this.label5.Text = "工位：";
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(101, 122);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(121, 20);
            this.comboBox1.TabIndex = 26;
            // 
            // txtOffsetPath
            // 
            this.txtOffsetPath.Enabled = false;
            this.txtOffsetPath.Location = new Point(101, 29);
            this.txtOffsetPath.Multiline = true;
            this.txtOffsetPath.Name = "txtOffsetPath";
            this.txtOffsetPath.Size = new Size(240, 47);
            this.txtOffsetPath.TabIndex = 25;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label4.Location = new Point(17, 39);
            this.label4.Name = "label4";
            this.label4.Size = new Size(88, 16);
            this.label4.TabIndex = 24;
            this.label4.Text = "补偿文件：";
            // 
            // ckBSaveModelPoints
            // 
            this.ckBSaveModelPoints.AutoSize = true;
            this.ckBSaveModelPoints.Font = new Font("", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.ckBSaveModelPoints.Location = new Point(25, 249);
            this.ckBSaveModelPoints.Name = "ckBSaveModelPoints";
            this.ckBSaveModelPoints.Size = new Size(123, 20);
            this.ckBSaveModelPoints.TabIndex = 23;
            this.ckBSaveModelPoints.Text = "保存模板点";
            this.ckBSaveModelPoints.UseVisualStyleBackColor = true;
            // 
            // lblAreaName
            // 
            this.lblAreaName.AutoSize = true;
            this.lblAreaName.Font = new Font("", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.lblAreaName.Location = new Point(17, 6);
            this.lblAreaName.Name = "lblAreaName";
            this.lblAreaName.Size = new Size(89, 20);
            this.lblAreaName.TabIndex = 22;
            this.lblAreaName.Text = "区域名称";
            // 
            // btnLeft
            // 
            this.btnLeft.Location = new Point(23, 82);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new Size(77, 34);
            this.btnLeft.TabIndex = 12;
            this.btnLeft.Text = "左";
            this.btnLeft.UseVisualStyleBackColor = true;
            this.btnLeft.Click += new EventHandler(this.btnLeft_Click);
            // 
            // nUDEndPoint
            // 
            this.nUDEndPoint.Font = new Font("", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.nUDEndPoint.Location = new Point(101, 217);
            this.nUDEndPoint.Name = "nUDEndPoint";
            this.nUDEndPoint.Size = new Size(120, 26);
            this.nUDEndPoint.TabIndex = 19;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new Point(22, 219);
            this.label3.Name = "label3";
            this.label3.Size = new Size(56, 16);
            this.label3.TabIndex = 16;
            this.label3.Text = "终点：";
            // 
            // nUDStartPoint
            // 
            this.nUDStartPoint.Font = new Font("", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.nUDStartPoint.Location = new Point(101, 185);
            this.nUDStartPoint.Name = "nUDStartPoint";
            this.nUDStartPoint.Size = new Size(120, 26);
            this.nUDStartPoint.TabIndex = 20;
            // 
            // btnRight
            // 
            this.btnRight.Location = new Point(101, 82);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new Size(77, 34);
            this.btnRight.TabIndex = 13;
            this.btnRight.Text = "右";
            this.btnRight.UseVisualStyleBackColor = true;
            this.btnRight.Click += new EventHandler(this.btnRight_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new Point(22, 187);
            this.label2.Name = "label2";
            this.label2.Size = new Size(56, 16);
            this.label2.TabIndex = 17;
            this.label2.Text = "起点：";
            // 
            // nUDOffset
            // 
            this.nUDOffset.DecimalPlaces = 2;
            this.nUDOffset.Font = new Font("", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.nUDOffset.Location = new Point(101, 153);
            this.nUDOffset.Name = "nUDOffset";
            this.nUDOffset.Size = new Size(120, 26);
            this.nUDOffset.TabIndex = 21;
            // 
            // btnUp
            // 
            this.btnUp.Location = new Point(184, 82);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new Size(77, 34);
            this.btnUp.TabIndex = 14;
            this.btnUp.Text = "上";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new EventHandler(this.btnUp_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new Point(22, 155);
            this.label1.Name = "label1";
            this.label1.Size = new Size(56, 16);
            this.label1.TabIndex = 18;
            this.label1.Text = "偏移量：";
            // 
            // btnDown
            // 
            this.btnDown.Location = new Point(264, 82);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new Size(77, 34);
            this.btnDown.TabIndex = 15;
            this.btnDown.Text = "下";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new EventHandler(this.btnDown_Click);
            // 
            // btnClearOffset
            // 
            this.btnClearOffset.Font = new Font("", 6.25F);
            this.btnClearOffset.Location = new Point(286, 2);
            this.btnClearOffset.Name = "btnClearOffset";
            this.btnClearOffset.Size = new Size(70, 24);
            this.btnClearOffset.TabIndex = 28;
            this.btnClearOffset.Text = "清空补偿";
            this.btnClearOffset.UseVisualStyleBackColor = true;
            this.btnClearOffset.Click += new EventHandler(this.btnClearOffset_Click);
            // 
            // btnConfirm
            // 
            this.btnConfirm.Font = new Font("", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.btnConfirm.Location = new Point(29, 346);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new Size(77, 34);
            this.btnConfirm.TabIndex = 29;
            this.btnConfirm.Text = "确定";
            this.btnConfirm.UseVisualStyleBackColor = true;
            this.btnConfirm.Click += new EventHandler(this.btnConfirm_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new Font("", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.btnCancel.Location = new Point(160, 346);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(77, 34);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "重置";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // CompensationOffsetToolEditV2
            // 
            this.Controls.Add(this.btnClearOffset);
            this.Name = "CompensationOffsetToolEditV2";
            this.Size = new Size(830, 477);
            this.Controls.SetChildIndex(this.sbrStatus, 0);
            this.Controls.SetChildIndex(this.tbrButtons, 0);
            this.Controls.SetChildIndex(this.mainSplitContainer, 0);
            this.Controls.SetChildIndex(this.lblControlState, 0);
            this.Controls.SetChildIndex(this.btnClearOffset, 0);
            ((ISupportInitialize)(this.sbpIcon)).EndInit();
            ((ISupportInitialize)(this.sbpStatusCode)).EndInit();
            ((ISupportInitialize)(this.sbpStatusMessage)).EndInit();
            ((ISupportInitialize)(this.sbpProcessingTime)).EndInit();
            ((ISupportInitialize)(this.sbpTotalTime)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tpgSettings.ResumeLayout(false);
            this.tpgSettings.PerformLayout();
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            ((ISupportInitialize)(this.nUDEndPoint)).EndInit();
            ((ISupportInitialize)(this.nUDStartPoint)).EndInit();
            ((ISupportInitialize)(this.nUDOffset)).EndInit();
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}

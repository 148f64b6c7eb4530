/*
 * Lets a user tune colour extraction on one frame and see the result. The host pushes a frame
 * through DataFrame and settings through the public properties and UpdateSettings, and every
 * control change runs SettingsChanged. SettingsChanged copies the controls back into Mode, the
 * range and kernel arrays and the window, runs Process, then reports the values through
 * SettingChangedCallBack. Process caches the RGB and HSV planes and the channel bitmaps once per
 * frame, then builds two window-sized mask overlays. UpdateDisplay draws the chosen channel with
 * one overlay. The mInUpdateSettings and mDataFrameChanged flags control the order of these steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BraveTro;

namespace EvveLin {
    /// <summary> 颜色提取工具类 </summary>
    public partial class ColorExtractionTool: UserControl {
        /** 颜色模式枚举类 */
        public enum ColorModeEnum {
            /// <summary>
            /// RGB is 0 and HSV is 1, the same as the low bit that the code tests elsewhere with
            /// Mode % 2.
            /// </summary>
            RGB = 0,    // RGB模式
            HSV = 1     // HSV模式
        };

        /** 设置改变委托 */
        public delegate void OnSettingsChanged(
            uint mode,                 // 模式
            byte[] colorUpperRange,    // 颜色范围上届
            byte[] colorLowerRange,    // 颜色范围下届
            float[] operateKernelSize  // 算子核大小
        );
        /// <summary>
        /// Invoked at the end of each SettingsChanged pass, after Process. While it is null the
        /// control still processes and draws but reports nothing.
        /// </summary>
        public OnSettingsChanged SettingChangedCallBack;

        /** 输入数据包 */
        private UnmanagedDataFrameUndefinedStruct mDataFrame;               // 数据区
        /// <summary>
        /// Set by the DataFrame setter so that processing can tell a new frame from a settings
        /// change on the same frame.
        /// </summary>
        private bool mDataFrameChanged = false;                             // 是否更换了数据包

        /** HSV转换的指针 */
        private unsafe byte* mHSVPtr = null;

        /** 显示用bitmap */
        private Bitmap mBitmapRGB;      // RGB图像
        /// <summary>
        /// The channel bitmaps are rebuilt only when a new frame arrives. They are kept for
        /// UpdateDisplay, which picks one by the display mode text.
        /// </summary>
        private Bitmap mBitmapR;        // R通道图像
        private Bitmap mBitmapG;        // G通道图像
        private Bitmap mBitmapB;        // B通道图像
        private Bitmap mBitmapHSV;      // HSV图像
        private Bitmap mBitmapH;        // H通道图像
        private Bitmap mBitmapS;        // S通道图像
        private Bitmap mBitmapV;        // V通道图像
        /// <summary>
        /// Overlay from the threshold step alone, the size of the clipped window. It is null when
        /// the window is empty and is rebuilt on every Process pass.
        /// </summary>
        private Bitmap mBitmapMask123;  // 掩膜Bitmap
        /// <summary>
        /// Overlay after the close, open and dilate steps on the threshold mask. It has the same
        /// size and lifetime as Mask123.
        /// </summary>
        private Bitmap mBitmapMask456;  // 掩膜Bitmap

        /** 选择窗口变量 */
        private int mSelectStep = 0;              // 选择步骤(0, 1, 2)
        /// <summary>
        /// Corners from the two mouse clicks, in image pixels. They are only meaningful once
        /// mSelectStep has gone through 1 and then 2.
        /// </summary>
        private Point mSelectPoint1 = new Point(); // 第一个点坐标
        private Point mSelectPoint2 = new Point(); // 第二个点坐标

        /** 设置中 */
        private bool mInUpdateSettings = false; // 是否在设置中



        #region 外部接口

        /** 数据包写入端口 */
        public UnmanagedDataFrameUndefinedStruct DataFrame {
            // Only the frame and the flag are stored here. The planes and channel bitmaps are
            // rebuilt on the next Process, which clears the flag.
            set {
                this.mDataFrame = value;
                this.mDataFrameChanged = true;
                // A new frame is processed and reported at once only while the keep-updating box
                // is checked; otherwise it waits for the next settings change.
                if (this.cKeepUpdateCb.Checked) {
                    this.SettingsChanged(null, null);
                }
            }
            get {
                return this.mDataFrame;
            }
        }

        /** 颜色触发模式 */
        public uint Mode { get; set; }

        /** 取色上限设置 */
        public byte[] ColorUpperRange { get; set; }

        /** 取色下限设置 */
        public byte[] ColorLowerRange { get; set; }

        /** 核运算设置 */
        public float[] OperateKernelSize { get; set; }

        /** 窗口设置显示 */
        public Point WinStart { get; set; }
        /// <summary>
        /// Together with WinStart this is clipped to the image in Process. A negative size, or a
        /// window wholly outside the image, clips to empty and leaves no overlay.
        /// </summary>
        public Size WinSize { get; set; }

        #endregion //外部接口



        #region 初始化

        /// <summary> 构造函数 </summary>
        public unsafe ColorExtractionTool() {
            // Lays out and wires the child controls. The keep-updating box gets no handler, so it
            // only gates the DataFrame setter.
            InitializeComponent();
            // Choosing the first entry raises SelectedIndexChanged, which runs UpdateDisplay; that
            // returns early while no bitmap exists yet.
            this.cDisplayModeCb.SelectedIndex = 0;
        }

        /// <summary> 将设置更新为当前值 </summary>
        public void UpdateSettings() { // Update 1/2
            // 进入设置状态
            this.mInUpdateSettings = true;

            try {
                // Only the low bit of Mode picks the colour space: odd means HSV and even means
                // RGB, so any higher bits the host stores are kept.
                this.cHSVRb.Checked = (this.Mode % 2 != 0);
                this.cRGBRb.Checked = !this.cHSVRb.Checked;

                // Arrays shorter than three entries, or null, leave the matching controls as they
                // are rather than being filled in partly.
                if (this.ColorUpperRange != null &&
                    this.ColorUpperRange.Length > 2) {
                    // Each byte falls inside the 0 to 255 range these setting items are built
                    // with.
                    this.cHRUpperRangeIst.Value = this.ColorUpperRange[0];
                    this.cSGUpperRangeIst.Value = this.ColorUpperRange[1];
                    this.cVBUpperRangeIst.Value = this.ColorUpperRange[2];
                }

                if (this.ColorLowerRange != null &&
                    this.ColorLowerRange.Length > 2) {
                    this.cHRLowerRangeIst.Value = this.ColorLowerRange[0];
                    this.cSGLowerRangeIst.Value = this.ColorLowerRange[1];
                    this.cVBLowerRangeIst.Value = this.ColorLowerRange[2];
                }

                if (this.OperateKernelSize != null &&
                    this.OperateKernelSize.Length > 2) {
                    // The radii map in order to close, open and dilate, which is the order Process
                    // applies them.
                    this.cCloseSizeFsi.Value = this.OperateKernelSize[0];
                    this.cOpenSizeFsi.Value = this.OperateKernelSize[1];
                    this.cDilteSizeFsi.Value = this.OperateKernelSize[2];
                }
            }
            catch (Exception e) {
                // An out-of-range value stops the copy at that control, and the controls before it
                // keep their new values; the flag is still cleared and a full update runs below.
                MessageBox.Show(e.Message);
            }

            // 退出设置状态
            this.mInUpdateSettings = false;

            // 合并到处理中
            this.SettingsChanged(null, null);
        }

        #endregion //初始化



        #region 事件响应

        // 设置更改
        private void SettingsChanged(object sender, EventArgs e) { // Update 2/2
            // Setting control values in UpdateSettings raises their change events; this guard
            // stops each one from reprocessing and calling the host back with half-copied values.
            if (this.mInUpdateSettings) return;

            // 颜色模式设定
            if ((this.Mode % 2 != 0) && this.cRGBRb.Checked) {
                // Stepping Mode by one flips only the low bit, so the higher bits survive the
                // switch between RGB and HSV.
                this.Mode--;
            }
            else if ((this.Mode % 2 == 0) && this.cHSVRb.Checked) {
                this.Mode++;
            }
            // Fresh arrays are built on every change, so an array the host got from an earlier
            // callback is never changed afterwards.
            this.ColorUpperRange =
                new byte[] {(byte)this.cHRUpperRangeIst.Value,
                            (byte)this.cSGUpperRangeIst.Value,
                            (byte)this.cVBUpperRangeIst.Value};
            this.ColorLowerRange =
                new byte[] {(byte)this.cHRLowerRangeIst.Value,
                            (byte)this.cSGLowerRangeIst.Value,
                            (byte)this.cVBLowerRangeIst.Value};
            // Float radii are kept as they are. Process truncates each one to an int to size its
            // kernel.
            this.OperateKernelSize =
                new float[] {this.cCloseSizeFsi.Value,
                             this.cOpenSizeFsi.Value,
                             this.cDilteSizeFsi.Value};
            // The window is read from the text boxes here, so typed values take effect only on a
            // settings change or through the set button.
            this.WinStart = new Point(this.cWinStartXVtb.Value,
                                      this.cWinStartYVtb.Value);
            this.WinSize = new Size(this.cWinWidthVtb.Value,
                                    this.cWinHeightVtb.Value);

            // 图像处理
            Process();

            // 返回值
            if (this.SettingChangedCallBack != null) {
                // The callback fires after Process, so the host always gets values matching what
                // is shown. The window itself is not passed; the host reads WinStart and WinSize.
                this.SettingChangedCallBack(
                    this.Mode,
                    this.ColorUpperRange,
                    this.ColorLowerRange,
                    this.OperateKernelSize
                );
            }
        }

        /// <summary> 设定窗口的事件响应 </summary>
        private void SetWinBtn_Click(object sender, EventArgs e) {
            // Reruns the whole settings pass, which rereads the four window boxes.
            this.SettingsChanged(null, null);
        }

        /// <summary> 显示设置改变的事件响应 </summary>
        private void cDisplaySettingsChanged(object sender, EventArgs e) {
            // A display change never reprocesses. It reuses the cached bitmaps and masks.
            UpdateDisplay();
        }
        
        /// <summary> 更新显示内容 </summary>
        private void UpdateDisplay() {
            // 选择显示图像
            Bitmap cmb = null;
            // The match is on item text. Renaming an entry in the combo box list sends it to the
            // default RGB image.
            switch (cDisplayModeCb.Text) {
            case "RGB": cmb = mBitmapRGB; break;
            case "R":   cmb = mBitmapR;   break;
            case "G":   cmb = mBitmapG;   break;
            case "B":   cmb = mBitmapB;   break;
            case "HSV": cmb = mBitmapHSV; break;
            case "H":   cmb = mBitmapH;   break;
            case "S":   cmb = mBitmapS;   break;
            case "V":   cmb = mBitmapV;   break;
            default:    cmb = mBitmapRGB; break;
            }
            // Before the first processed frame every cached bitmap is null, so nothing is drawn.
            if (cmb == null) {
                return;
            }
            // The overlay is drawn on a copy so the cached channel bitmap stays unmarked for later
            // mode switches.
            Bitmap combitmap = (Bitmap)cmb.Clone();

            // 添加结果显示
            if (this.cDisplayResultCb.Checked) {
                Bitmap mask = null;
                if (this.cSegmentStageRb.Checked) {
                    mask = this.mBitmapMask123;
                }
                else {
                    mask = this.mBitmapMask456;
                }

                if (mask == null) {
                    // With no mask for the chosen stage the display is left unchanged, not updated
                    // with the bare channel image.
                    return;
                }

                // The Graphics object is disposed before the copy is handed to the displayer.
                using (Graphics blt = Graphics.FromImage(combitmap)) { 
                    // The mask is drawn at the window origin at its own size, so it matches the
                    // window only while it was made from the same WinStart.
                    blt.DrawImage(mask, this.WinStart);
                }
            }

            // 显示图像
            this.cDisplayer2D.Bitmap = combitmap;
        }

        /// <summary> 选定窗口按钮的响应函数 </summary>
        private void cSelectWinBtn_Click(object sender, EventArgs e) {
            // Clicking again while a selection is in progress does nothing; the two-click sequence
            // has to finish first.
            if (this.mSelectStep == 0) {
                // The button text shows that a selection is pending. The second click restores it.
                this.cSelectWinBtn.Text = "选择顶点中...";
                this.mSelectStep = 1;
            }
        }

        /// <summary> 鼠标按下时的响应函数 </summary>
        private void cDisplayer2D_MouseDown(object sender, MouseEventArgs e) {
            if (this.mSelectStep == 1) {
                // CurPixelCord gives image pixel coordinates, not screen ones, so the window is
                // right whatever the zoom.
                this.mSelectPoint1 = this.cDisplayer2D.CurPixelCord;
                this.mSelectStep = 2;
            }
            else if (this.mSelectStep == 2) {
                this.mSelectPoint2 = this.cDisplayer2D.CurPixelCord;
                this.mSelectStep = 0;
                // The step is reset before processing, so later clicks on the displayer do not
                // start a new selection.
                this.cSelectWinBtn.Text = "选取";

                // The two corners may be clicked in any order; min and abs give a top-left start
                // and a non-negative size. For example (300,50) then (100,200) gives a start of
                // (100,50) and a size of 200x150.
                this.cWinStartXVtb.Value = Math.Min(this.mSelectPoint1.X,
                                              this.mSelectPoint2.X);
                this.cWinStartYVtb.Value = Math.Min(this.mSelectPoint1.Y,
                                              this.mSelectPoint2.Y);
                this.cWinWidthVtb.Value = Math.Abs(
                    this.mSelectPoint1.X - this.mSelectPoint2.X);
                this.cWinHeightVtb.Value = Math.Abs(
                    this.mSelectPoint1.Y - this.mSelectPoint2.Y);

                // Picking a window with the mouse applies it straight away, with no need to press
                // the set button.
                this.SettingsChanged(null, null);
            }
        }

        /// <summary> 鼠标移动时的响应函数: 显示光标处像素的RGB和HSV值 </summary>
        private unsafe void cDisplayer2D_MouseMove(object sender, MouseEventArgs e) {
            Point p = this.cDisplayer2D.CurPixelCord;
            int width = this.mDataFrame.FrameInfo.DataInfo.XPixResolution;
            // size is the length of one plane. The RGB and HSV buffers each hold three planes back
            // to back, so channel c of pixel i is at i + c * size.
            int size = width * this.mDataFrame.FrameInfo.DataInfo.YPixResolution;
            // The planes belong to the last processed frame; a newer frame not yet processed is
            // not read.
            if (this.mHSVPtr == null || this.mDataFrameChanged || p.X < 0 || p.Y < 0 || p.X >= width || p.Y * width + p.X >= size) return;
            // Worked index: with width 640 and pixel (10, 2), i = 2 * 640 + 10 = 1290, and the
            // second channel is at 1290 + size.
            int i = p.Y * width + p.X;
            this.cPixelInfoLbl.Text = string.Format("RGB : {0}, {1}, {2} / HSV : {3}, {4}, {5} @ ({6}, {7})",
                this.mRGBPtr[i], this.mRGBPtr[i + size], this.mRGBPtr[i + 2 * size],
                this.mHSVPtr[i], this.mHSVPtr[i + size], this.mHSVPtr[i + 2 * size], p.X, p.Y);
        }

        #endregion //事件响应



        #region 图像处理

        /// <summary>
        /// Points into the current frame's data as returned by GetDataPtr and is not allocated
        /// here. Only mHSVPtr is freed when a new frame arrives.
        /// </summary>
        unsafe byte* mRGBPtr = null;

        /// <summary>
        /// 图像处理: a new frame gets its RGB planes, their HSV conversion and the channel
        /// bitmaps; then the window is thresholded per channel in the chosen colour space
        /// (Mask123) and closed, opened and dilated with circular kernels (Mask456), the same
        /// steps the SPI channel-3 post-process takes. Frames without an RGB image are skipped.
        /// </summary>
        private unsafe void Process() {
            HeadPackStructType info = this.mDataFrame.FrameInfo;
            // Returns before touching any cached state, so a frame without an RGB image leaves the
            // previous bitmaps and masks on screen.
            if (this.mDataFrame.Data == null || !info.HasAuxiliaryRGBImage) return;
            int width = info.DataInfo.XPixResolution, height = info.DataInfo.YPixResolution;
            int size = width * height;

            // The per-frame work runs once per frame. Later settings changes on the same frame
            // reuse the planes and bitmaps.
            if (this.mDataFrameChanged) {
                ushort* z = null;
                byte* white = null, rgb = null;
                // GetDataPtr fills all three ref pointers, but only the RGB one is used below.
                BraveTro.Process.GetDataPtr(info, this.mDataFrame.Data, ref z, ref white, ref rgb);
                this.mRGBPtr = rgb;
                // The old HSV buffer is released before a new one is taken, sized for this frame
                // at three bytes per pixel.
                if (this.mHSVPtr != null) Marshal.FreeHGlobal((IntPtr)this.mHSVPtr);
                this.mHSVPtr = (byte*)Marshal.AllocHGlobal(3 * size);
                // Writes planar HSV in the same layout as the RGB input. The channel bitmaps and
                // the mouse readout both index it that way.
                BraveTro.Process.RgbToHsv_Cpu(rgb, width, height, this.mHSVPtr);
                this.mBitmapRGB = Utils.GetAuxiliaryBitmap(rgb, Auxiliary2DType.RGB, width, height);
                this.mBitmapR = Utils.GetAuxiliaryBitmap(rgb, Auxiliary2DType.R, width, height);
                this.mBitmapG = Utils.GetAuxiliaryBitmap(rgb, Auxiliary2DType.G, width, height);
                this.mBitmapB = Utils.GetAuxiliaryBitmap(rgb, Auxiliary2DType.B, width, height);
                // The HSV planes are passed as if they were R, G and B, so the HSV view shows H, S
                // and V in the red, green and blue slots.
                this.mBitmapHSV = Utils.GetAuxiliaryBitmap(this.mHSVPtr, Auxiliary2DType.RGB, width, height);
                this.mBitmapH = Utils.GetAuxiliaryBitmap(this.mHSVPtr, Auxiliary2DType.R, width, height);
                this.mBitmapS = Utils.GetAuxiliaryBitmap(this.mHSVPtr, Auxiliary2DType.G, width, height);
                this.mBitmapV = Utils.GetAuxiliaryBitmap(this.mHSVPtr, Auxiliary2DType.B, width, height);
                // Clearing the flag here lets the mouse readout use the new planes.
                this.mDataFrameChanged = false;
            }

            // The window is clipped to the image; an empty window leaves no result.
            Rectangle win = Rectangle.Intersect(new Rectangle(this.WinStart, this.WinSize), new Rectangle(0, 0, width, height));
            // Both masks are cleared first, so a window that falls outside the image also removes
            // any old overlay.
            this.mBitmapMask123 = this.mBitmapMask456 = null;
            if (win.Width > 0 && win.Height > 0) {
                // Example: a 400x400 window at (500, 300) on a 640x480 image clips to 140x180, so
                // wsize is 25200.
                int w = win.Width, h = win.Height, wsize = w * h;
                // The low bit of Mode picks the source planes, the same rule the radio buttons
                // follow.
                byte* src = (this.Mode % 2 != 0) ? this.mHSVPtr : this.mRGBPtr;
                // planes holds the window cut from all three planes, each w * h bytes with no row
                // padding.
                byte* planes = (byte*)Marshal.AllocHGlobal(3 * wsize);
                byte* mask = (byte*)Marshal.AllocHGlobal(wsize);
                // copy is scratch input, so each morphology step reads the previous mask while it
                // writes the new one into mask.
                byte* copy = (byte*)Marshal.AllocHGlobal(wsize);
                // Copies row by row. Row y of channel c starts at c * size + (win.Y + y) * width +
                // win.X in the source and at c * wsize + y * w in planes.
                for (int c = 0; c < 3; c++)
                    for (int y = 0; y < h; y++)
                        Utils.CopyMemory((IntPtr)(planes + c * wsize + y * w), (IntPtr)(src + c * size + (win.Y + y) * width + win.X), (uint)w);
                // fixed pins the managed range arrays so their addresses stay valid during the
                // native call. Each array holds one bound per channel, in channel order.
                fixed (byte* low = this.ColorLowerRange, high = this.ColorUpperRange) {
                    // Writes one byte per window pixel into mask. GetMaskBitmap treats only 255 as
                    // extracted.
                    BraveTro.Process.Threshold3Channel_Cpu(planes, planes + wsize, planes + 2 * wsize, w, h, mask, low, high);
                }
                // The threshold result is turned into a bitmap here, before the morphology loop
                // overwrites mask.
                this.mBitmapMask123 = GetMaskBitmap(mask, w, h);

                // op 0, 1 and 2 use entries 0, 1 and 2 of OperateKernelSize: close, then open,
                // then dilate, each taking the previous step's output.
                for (int op = 0; op < 3; op++) {
                    float radius = this.OperateKernelSize[op];
                    // The kernel side is twice the truncated radius plus one, so it is always odd.
                    // For example, radius 3.4 gives 3 * 2 + 1 = 7, and radius 0 gives a 1x1
                    // kernel.
                    int k = (int)radius * 2 + 1;
                    byte* kernel = (byte*)Marshal.AllocHGlobal(k * k);
                    // The untruncated radius is passed to shape the circle inside the k by k grid.
                    BraveTro.Process.GenCircleKernel_Cpu(kernel, k, k, radius);
                    Utils.CopyMemory((IntPtr)copy, (IntPtr)mask, (uint)wsize);
                    if (op == 0) BraveTro.Process.Closing_Cpu(copy, mask, w, h, kernel, k, k);
                    else if (op == 1) BraveTro.Process.Opening_Cpu(copy, mask, w, h, kernel, k, k);
                    else BraveTro.Process.Dilate_Cpu(copy, mask, w, h, kernel, k, k);
                    // Each kernel is freed as soon as its step ends. A new one is built for each
                    // step because the radii can differ.
                    Marshal.FreeHGlobal((IntPtr)kernel);
                }
                // mask now holds the dilate output.
                this.mBitmapMask456 = GetMaskBitmap(mask, w, h);
                Marshal.FreeHGlobal((IntPtr)planes);
                Marshal.FreeHGlobal((IntPtr)mask);
                Marshal.FreeHGlobal((IntPtr)copy);
            }

            // Redraws with the new masks on every pass, even when the frame has not changed.
            UpdateDisplay();
        }

        /// <summary> 掩膜Bitmap: extracted pixels half-transparent red, the rest transparent </summary>
        private static unsafe Bitmap GetMaskBitmap(byte* mask, int width, int height) {
            // The bitmap is the size of the window, not the image, so UpdateDisplay places it at
            // WinStart.
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++) {
                // Stride can exceed width * 4, so each row start comes from Scan0 and Stride. The
                // mask itself is indexed tightly as y * width + x.
                int* row = (int*)((byte*)data.Scan0 + y * data.Stride);
                // Any mask value other than 255 becomes fully transparent. In 0x7FFF0000 the top
                // byte is alpha and the next byte is red.
                for (int x = 0; x < width; x++)
                    row[x] = mask[y * width + x] == 255 ? 0x7FFF0000 : 0;
            }
            // The bits are unlocked before the bitmap is returned and later drawn.
            bitmap.UnlockBits(data);
            return bitmap;
        }

        #endregion //图像处理



        #region 组件设计

        private System.ComponentModel.IContainer components = null;

        /// <summary> 释放资源 </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a fixed 400-pixel settings column on the left, and the image displayer
        /// with the display options on the right. Starting values are set here: full 0 to 255
        /// ranges, a close radius of 3.4 and a 400x400 window at the origin.
        /// </summary>
        private void InitializeComponent() {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cSettingsGb = new System.Windows.Forms.GroupBox();
            this.cWindowGb = new System.Windows.Forms.GroupBox();
            this.cWinHeightVtb = new MPIntValidationTextBox();
            this.cWinWidthVtb = new MPIntValidationTextBox();
            this.cWinStartYVtb = new MPIntValidationTextBox();
            this.cWinStartXVtb = new MPIntValidationTextBox();
            this.SetWinBtn = new System.Windows.Forms.Button();
            this.cSelectWinBtn = new System.Windows.Forms.Button();
            this.cWinSizeLb = new System.Windows.Forms.Label();
            this.cWinStartLb = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cDilteSizeFsi = new MPFloatSettingItem();
            this.cOpenSizeFsi = new MPFloatSettingItem();
            this.cCloseSizeFsi = new MPFloatSettingItem();
            this.cColorRangeGb = new System.Windows.Forms.GroupBox();
            this.cVBLowerRangeIst = new MPIntSettingItem();
            this.cVBUpperRangeIst = new MPIntSettingItem();
            this.cSGLowerRangeIst = new MPIntSettingItem();
            this.cSGUpperRangeIst = new MPIntSettingItem();
            this.cHRLowerRangeIst = new MPIntSettingItem();
            this.cHRUpperRangeIst = new MPIntSettingItem();
            this.cColorModeGb = new System.Windows.Forms.GroupBox();
            this.cRGBRb = new System.Windows.Forms.RadioButton();
            this.cHSVRb = new System.Windows.Forms.RadioButton();
            this.cDisplayGb = new System.Windows.Forms.GroupBox();
            this.cPixelInfoGb = new System.Windows.Forms.GroupBox();
            this.cPixelInfoLbl = new System.Windows.Forms.Label();
            this.cResultStageGb = new System.Windows.Forms.GroupBox();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.cSegmentStageRb = new System.Windows.Forms.RadioButton();
            this.cDisplayResultCb = new System.Windows.Forms.CheckBox();
            this.cDisplayModeLb = new System.Windows.Forms.Label();
            this.cDisplayModeCb = new System.Windows.Forms.ComboBox();
            this.cDisplayer2D = new BraveTro.MPDisplayer2D();
            this.cKeepUpdateCb = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.cSettingsGb.SuspendLayout();
            this.cWindowGb.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.cColorRangeGb.SuspendLayout();
            this.cColorModeGb.SuspendLayout();
            this.cDisplayGb.SuspendLayout();
            this.cPixelInfoGb.SuspendLayout();
            this.cResultStageGb.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 400F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.cSettingsGb, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cDisplayGb, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.cDisplayer2D, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1300, 800);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // cSettingsGb
            // 
            this.cSettingsGb.Controls.Add(this.cWindowGb);
            this.cSettingsGb.Controls.Add(this.groupBox1);
            this.cSettingsGb.Controls.Add(this.cColorRangeGb);
            this.cSettingsGb.Controls.Add(this.cColorModeGb);
            this.cSettingsGb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cSettingsGb.Location = new System.Drawing.Point(3, 3);
            this.cSettingsGb.Name = "cSettingsGb";
            this.tableLayoutPanel1.SetRowSpan(this.cSettingsGb, 2);
            this.cSettingsGb.Size = new System.Drawing.Size(394, 794);
            this.cSettingsGb.TabIndex = 0;
            this.cSettingsGb.TabStop = false;
            this.cSettingsGb.Text = "设置";
            // 
            // cWindowGb
            // 
            this.cWindowGb.Controls.Add(this.cWinHeightVtb);
            this.cWindowGb.Controls.Add(this.cWinWidthVtb);
            this.cWindowGb.Controls.Add(this.cWinStartYVtb);
            this.cWindowGb.Controls.Add(this.cWinStartXVtb);
            this.cWindowGb.Controls.Add(this.SetWinBtn);
            this.cWindowGb.Controls.Add(this.cSelectWinBtn);
            this.cWindowGb.Controls.Add(this.cWinSizeLb);
            this.cWindowGb.Controls.Add(this.cWinStartLb);
            this.cWindowGb.Location = new System.Drawing.Point(6, 628);
            this.cWindowGb.Name = "cWindowGb";
            this.cWindowGb.Size = new System.Drawing.Size(382, 116);
            this.cWindowGb.TabIndex = 3;
            this.cWindowGb.TabStop = false;
            this.cWindowGb.Text = "窗口";
            // 
            // cWinHeightVtb
            // 
            this.cWinHeightVtb.AutoSize = true;
            this.cWinHeightVtb.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cWinHeightVtb.IsReadOnly = false;
            this.cWinHeightVtb.Location = new System.Drawing.Point(180, 55);
            this.cWinHeightVtb.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cWinHeightVtb.MaxCheck = false;
            this.cWinHeightVtb.MaxEqualValid = true;
            this.cWinHeightVtb.MaxValue = 0;
            this.cWinHeightVtb.MinCheck = false;
            this.cWinHeightVtb.MinEqualValid = true;
            this.cWinHeightVtb.MinValue = 0;
            this.cWinHeightVtb.Name = "cWinHeightVtb";
            this.cWinHeightVtb.Size = new System.Drawing.Size(60, 23);
            this.cWinHeightVtb.TabIndex = 11;
            this.cWinHeightVtb.Value = 400;
            // 
            // cWinWidthVtb
            // 
            this.cWinWidthVtb.AutoSize = true;
            this.cWinWidthVtb.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cWinWidthVtb.IsReadOnly = false;
            this.cWinWidthVtb.Location = new System.Drawing.Point(100, 55);
            this.cWinWidthVtb.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cWinWidthVtb.MaxCheck = false;
            this.cWinWidthVtb.MaxEqualValid = true;
            this.cWinWidthVtb.MaxValue = 0;
            this.cWinWidthVtb.MinCheck = false;
            this.cWinWidthVtb.MinEqualValid = true;
            this.cWinWidthVtb.MinValue = 0;
            this.cWinWidthVtb.Name = "cWinWidthVtb";
            this.cWinWidthVtb.Size = new System.Drawing.Size(60, 23);
            this.cWinWidthVtb.TabIndex = 10;
            this.cWinWidthVtb.Value = 400;
            // 
            // cWinStartYVtb
            // 
            this.cWinStartYVtb.AutoSize = true;
            this.cWinStartYVtb.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cWinStartYVtb.IsReadOnly = false;
            this.cWinStartYVtb.Location = new System.Drawing.Point(180, 21);
            this.cWinStartYVtb.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cWinStartYVtb.MaxCheck = false;
            this.cWinStartYVtb.MaxEqualValid = true;
            this.cWinStartYVtb.MaxValue = 0;
            this.cWinStartYVtb.MinCheck = false;
            this.cWinStartYVtb.MinEqualValid = true;
            this.cWinStartYVtb.MinValue = 0;
            this.cWinStartYVtb.Name = "cWinStartYVtb";
            this.cWinStartYVtb.Size = new System.Drawing.Size(60, 23);
            this.cWinStartYVtb.TabIndex = 9;
            this.cWinStartYVtb.Value = 0;
            // 
            // cWinStartXVtb
            // 
            this.cWinStartXVtb.AutoSize = true;
            this.cWinStartXVtb.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cWinStartXVtb.IsReadOnly = false;
            this.cWinStartXVtb.Location = new System.Drawing.Point(100, 21);
            this.cWinStartXVtb.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cWinStartXVtb.MaxCheck = false;
            this.cWinStartXVtb.MaxEqualValid = true;
            this.cWinStartXVtb.MaxValue = 0;
            this.cWinStartXVtb.MinCheck = false;
            this.cWinStartXVtb.MinEqualValid = true;
            this.cWinStartXVtb.MinValue = 0;
            this.cWinStartXVtb.Name = "cWinStartXVtb";
            this.cWinStartXVtb.Size = new System.Drawing.Size(60, 23);
            this.cWinStartXVtb.TabIndex = 8;
            this.cWinStartXVtb.Value = 0;
            // 
            // SetWinBtn
            // 
            this.SetWinBtn.Location = new System.Drawing.Point(315, 27);
            this.SetWinBtn.Name = "SetWinBtn";
            this.SetWinBtn.Size = new System.Drawing.Size(61, 51);
            this.SetWinBtn.TabIndex = 7;
            this.SetWinBtn.Text = "设置";
            this.SetWinBtn.UseVisualStyleBackColor = true;
            this.SetWinBtn.Click += new System.EventHandler(this.SetWinBtn_Click);
            // 
            // cSelectWinBtn
            // 
            this.cSelectWinBtn.Location = new System.Drawing.Point(248, 27);
            this.cSelectWinBtn.Name = "cSelectWinBtn";
            this.cSelectWinBtn.Size = new System.Drawing.Size(61, 51);
            this.cSelectWinBtn.TabIndex = 6;
            this.cSelectWinBtn.Text = "选取";
            this.cSelectWinBtn.UseVisualStyleBackColor = true;
            this.cSelectWinBtn.Click += new System.EventHandler(this.cSelectWinBtn_Click);
            // 
            // cWinSizeLb
            // 
            this.cWinSizeLb.AutoSize = true;
            this.cWinSizeLb.Location = new System.Drawing.Point(49, 63);
            this.cWinSizeLb.Name = "cWinSizeLb";
            this.cWinSizeLb.Size = new System.Drawing.Size(29, 12);
            this.cWinSizeLb.TabIndex = 3;
            this.cWinSizeLb.Text = "长宽";
            // 
            // cWinStartLb
            // 
            this.cWinStartLb.AutoSize = true;
            this.cWinStartLb.Location = new System.Drawing.Point(49, 30);
            this.cWinStartLb.Name = "cWinStartLb";
            this.cWinStartLb.Size = new System.Drawing.Size(29, 12);
            this.cWinStartLb.TabIndex = 0;
            this.cWinStartLb.Text = "起点";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cDilteSizeFsi);
            this.groupBox1.Controls.Add(this.cOpenSizeFsi);
            this.groupBox1.Controls.Add(this.cCloseSizeFsi);
            this.groupBox1.Location = new System.Drawing.Point(6, 436);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(382, 186);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "核运算";
            // 
            // cDilteSizeFsi
            // 
            this.cDilteSizeFsi.AutoSize = true;
            this.cDilteSizeFsi.BackColor = System.Drawing.Color.White;
            this.cDilteSizeFsi.Digits = 1;
            this.cDilteSizeFsi.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cDilteSizeFsi.IsReadOnly = false;
            this.cDilteSizeFsi.LabelText = "膨胀核";
            this.cDilteSizeFsi.Location = new System.Drawing.Point(6, 127);
            this.cDilteSizeFsi.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cDilteSizeFsi.MinValue = 0F;
            this.cDilteSizeFsi.Name = "cDilteSizeFsi";
            this.cDilteSizeFsi.Size = new System.Drawing.Size(370, 45);
            this.cDilteSizeFsi.TabIndex = 2;
            this.cDilteSizeFsi.TotalIndex = 1000;
            this.cDilteSizeFsi.Value = 0F;
            this.cDilteSizeFsi.ValueIncrement = 0.1F;
            this.cDilteSizeFsi.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // cOpenSizeFsi
            // 
            this.cOpenSizeFsi.AutoSize = true;
            this.cOpenSizeFsi.BackColor = System.Drawing.Color.White;
            this.cOpenSizeFsi.Digits = 1;
            this.cOpenSizeFsi.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cOpenSizeFsi.IsReadOnly = false;
            this.cOpenSizeFsi.LabelText = "开运算核";
            this.cOpenSizeFsi.Location = new System.Drawing.Point(6, 74);
            this.cOpenSizeFsi.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cOpenSizeFsi.MinValue = 0F;
            this.cOpenSizeFsi.Name = "cOpenSizeFsi";
            this.cOpenSizeFsi.Size = new System.Drawing.Size(370, 45);
            this.cOpenSizeFsi.TabIndex = 1;
            this.cOpenSizeFsi.TotalIndex = 1000;
            this.cOpenSizeFsi.Value = 0F;
            this.cOpenSizeFsi.ValueIncrement = 0.1F;
            this.cOpenSizeFsi.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // cCloseSizeFsi
            // 
            this.cCloseSizeFsi.AutoSize = true;
            this.cCloseSizeFsi.BackColor = System.Drawing.Color.White;
            this.cCloseSizeFsi.Digits = 1;
            this.cCloseSizeFsi.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cCloseSizeFsi.IsReadOnly = false;
            this.cCloseSizeFsi.LabelText = "闭运算核";
            this.cCloseSizeFsi.Location = new System.Drawing.Point(6, 21);
            this.cCloseSizeFsi.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cCloseSizeFsi.MinValue = 0F;
            this.cCloseSizeFsi.Name = "cCloseSizeFsi";
            this.cCloseSizeFsi.Size = new System.Drawing.Size(370, 45);
            this.cCloseSizeFsi.TabIndex = 0;
            this.cCloseSizeFsi.TotalIndex = 1000;
            this.cCloseSizeFsi.Value = 3.4F;
            this.cCloseSizeFsi.ValueIncrement = 0.1F;
            this.cCloseSizeFsi.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // cColorRangeGb
            // 
            this.cColorRangeGb.Controls.Add(this.cVBLowerRangeIst);
            this.cColorRangeGb.Controls.Add(this.cVBUpperRangeIst);
            this.cColorRangeGb.Controls.Add(this.cSGLowerRangeIst);
            this.cColorRangeGb.Controls.Add(this.cSGUpperRangeIst);
            this.cColorRangeGb.Controls.Add(this.cHRLowerRangeIst);
            this.cColorRangeGb.Controls.Add(this.cHRUpperRangeIst);
            this.cColorRangeGb.Location = new System.Drawing.Point(6, 87);
            this.cColorRangeGb.Name = "cColorRangeGb";
            this.cColorRangeGb.Size = new System.Drawing.Size(382, 342);
            this.cColorRangeGb.TabIndex = 1;
            this.cColorRangeGb.TabStop = false;
            this.cColorRangeGb.Text = "颜色范围";
            // 
            // cVBLowerRangeIst
            // 
            this.cVBLowerRangeIst.AutoSize = true;
            this.cVBLowerRangeIst.BackColor = System.Drawing.Color.White;
            this.cVBLowerRangeIst.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cVBLowerRangeIst.IsReadOnly = false;
            this.cVBLowerRangeIst.LabelText = "V/B 下限";
            this.cVBLowerRangeIst.Location = new System.Drawing.Point(6, 286);
            this.cVBLowerRangeIst.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cVBLowerRangeIst.MaxValue = 255;
            this.cVBLowerRangeIst.MinValue = 0;
            this.cVBLowerRangeIst.Name = "cVBLowerRangeIst";
            this.cVBLowerRangeIst.Size = new System.Drawing.Size(370, 45);
            this.cVBLowerRangeIst.TabIndex = 5;
            this.cVBLowerRangeIst.Value = 0;
            this.cVBLowerRangeIst.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // cVBUpperRangeIst
            // 
            this.cVBUpperRangeIst.AutoSize = true;
            this.cVBUpperRangeIst.BackColor = System.Drawing.Color.White;
            this.cVBUpperRangeIst.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cVBUpperRangeIst.IsReadOnly = false;
            this.cVBUpperRangeIst.LabelText = "V/B 上限";
            this.cVBUpperRangeIst.Location = new System.Drawing.Point(6, 233);
            this.cVBUpperRangeIst.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cVBUpperRangeIst.MaxValue = 255;
            this.cVBUpperRangeIst.MinValue = 0;
            this.cVBUpperRangeIst.Name = "cVBUpperRangeIst";
            this.cVBUpperRangeIst.Size = new System.Drawing.Size(370, 45);
            this.cVBUpperRangeIst.TabIndex = 4;
            this.cVBUpperRangeIst.Value = 255;
            this.cVBUpperRangeIst.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // cSGLowerRangeIst
            // 
            this.cSGLowerRangeIst.AutoSize = true;
            this.cSGLowerRangeIst.BackColor = System.Drawing.Color.White;
            this.cSGLowerRangeIst.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cSGLowerRangeIst.IsReadOnly = false;
            this.cSGLowerRangeIst.LabelText = "S/G 下限";
            this.cSGLowerRangeIst.Location = new System.Drawing.Point(6, 180);
            this.cSGLowerRangeIst.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cSGLowerRangeIst.MaxValue = 255;
            this.cSGLowerRangeIst.MinValue = 0;
            this.cSGLowerRangeIst.Name = "cSGLowerRangeIst";
            this.cSGLowerRangeIst.Size = new System.Drawing.Size(370, 45);
            this.cSGLowerRangeIst.TabIndex = 3;
            this.cSGLowerRangeIst.Value = 0;
            this.cSGLowerRangeIst.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // cSGUpperRangeIst
            // 
            this.cSGUpperRangeIst.AutoSize = true;
            this.cSGUpperRangeIst.BackColor = System.Drawing.Color.White;
            this.cSGUpperRangeIst.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cSGUpperRangeIst.IsReadOnly = false;
            this.cSGUpperRangeIst.LabelText = "S/G 上限";
            this.cSGUpperRangeIst.Location = new System.Drawing.Point(6, 127);
            this.cSGUpperRangeIst.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cSGUpperRangeIst.MaxValue = 255;
            this.cSGUpperRangeIst.MinValue = 0;
            this.cSGUpperRangeIst.Name = "cSGUpperRangeIst";
            this.cSGUpperRangeIst.Size = new System.Drawing.Size(370, 45);
            this.cSGUpperRangeIst.TabIndex = 2;
            this.cSGUpperRangeIst.Value = 255;
            this.cSGUpperRangeIst.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // cHRLowerRangeIst
            // 
            this.cHRLowerRangeIst.AutoSize = true;
            this.cHRLowerRangeIst.BackColor = System.Drawing.Color.White;
            this.cHRLowerRangeIst.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cHRLowerRangeIst.IsReadOnly = false;
            this.cHRLowerRangeIst.LabelText = "H/R 下限";
            this.cHRLowerRangeIst.Location = new System.Drawing.Point(6, 74);
            this.cHRLowerRangeIst.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cHRLowerRangeIst.MaxValue = 255;
            this.cHRLowerRangeIst.MinValue = 0;
            this.cHRLowerRangeIst.Name = "cHRLowerRangeIst";
            this.cHRLowerRangeIst.Size = new System.Drawing.Size(370, 45);
            this.cHRLowerRangeIst.TabIndex = 1;
            this.cHRLowerRangeIst.Value = 0;
            this.cHRLowerRangeIst.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // cHRUpperRangeIst
            // 
            this.cHRUpperRangeIst.AutoSize = true;
            this.cHRUpperRangeIst.BackColor = System.Drawing.Color.White;
            this.cHRUpperRangeIst.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cHRUpperRangeIst.IsReadOnly = false;
            this.cHRUpperRangeIst.LabelText = "H/R 上限";
            this.cHRUpperRangeIst.Location = new System.Drawing.Point(6, 21);
            this.cHRUpperRangeIst.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cHRUpperRangeIst.MaxValue = 255;
            this.cHRUpperRangeIst.MinValue = 0;
            this.cHRUpperRangeIst.Name = "cHRUpperRangeIst";
            this.cHRUpperRangeIst.Size = new System.Drawing.Size(370, 45);
            this.cHRUpperRangeIst.TabIndex = 0;
            this.cHRUpperRangeIst.Value = 255;
            this.cHRUpperRangeIst.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // cColorModeGb
            // 
            this.cColorModeGb.Controls.Add(this.cKeepUpdateCb);
            this.cColorModeGb.Controls.Add(this.cRGBRb);
            this.cColorModeGb.Controls.Add(this.cHSVRb);
            this.cColorModeGb.Location = new System.Drawing.Point(6, 20);
            this.cColorModeGb.Name = "cColorModeGb";
            this.cColorModeGb.Size = new System.Drawing.Size(382, 61);
            this.cColorModeGb.TabIndex = 0;
            this.cColorModeGb.TabStop = false;
            this.cColorModeGb.Text = "颜色模式";
            // 
            // cRGBRb
            // 
            this.cRGBRb.AutoSize = true;
            this.cRGBRb.Location = new System.Drawing.Point(51, 29);
            this.cRGBRb.Name = "cRGBRb";
            this.cRGBRb.Size = new System.Drawing.Size(41, 16);
            this.cRGBRb.TabIndex = 1;
            this.cRGBRb.Text = "RGB";
            this.cRGBRb.UseVisualStyleBackColor = true;
            this.cRGBRb.CheckedChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // cHSVRb
            // 
            this.cHSVRb.AutoSize = true;
            this.cHSVRb.Checked = true;
            this.cHSVRb.Location = new System.Drawing.Point(121, 29);
            this.cHSVRb.Name = "cHSVRb";
            this.cHSVRb.Size = new System.Drawing.Size(41, 16);
            this.cHSVRb.TabIndex = 0;
            this.cHSVRb.TabStop = true;
            this.cHSVRb.Text = "HSV";
            this.cHSVRb.UseVisualStyleBackColor = true;
            this.cHSVRb.CheckedChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // cDisplayGb
            // 
            this.cDisplayGb.Controls.Add(this.cPixelInfoGb);
            this.cDisplayGb.Controls.Add(this.cResultStageGb);
            this.cDisplayGb.Controls.Add(this.cDisplayResultCb);
            this.cDisplayGb.Controls.Add(this.cDisplayModeLb);
            this.cDisplayGb.Controls.Add(this.cDisplayModeCb);
            this.cDisplayGb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cDisplayGb.Location = new System.Drawing.Point(403, 723);
            this.cDisplayGb.Name = "cDisplayGb";
            this.cDisplayGb.Size = new System.Drawing.Size(894, 74);
            this.cDisplayGb.TabIndex = 1;
            this.cDisplayGb.TabStop = false;
            this.cDisplayGb.Text = "显示";
            // 
            // cPixelInfoGb
            // 
            this.cPixelInfoGb.Controls.Add(this.cPixelInfoLbl);
            this.cPixelInfoGb.Location = new System.Drawing.Point(461, 18);
            this.cPixelInfoGb.Name = "cPixelInfoGb";
            this.cPixelInfoGb.Size = new System.Drawing.Size(380, 48);
            this.cPixelInfoGb.TabIndex = 5;
            this.cPixelInfoGb.TabStop = false;
            this.cPixelInfoGb.Text = "像素信息";
            // 
            // cPixelInfoLbl
            // 
            this.cPixelInfoLbl.AutoSize = true;
            this.cPixelInfoLbl.Location = new System.Drawing.Point(15, 25);
            this.cPixelInfoLbl.Name = "cPixelInfoLbl";
            this.cPixelInfoLbl.Size = new System.Drawing.Size(341, 12);
            this.cPixelInfoLbl.TabIndex = 0;
            this.cPixelInfoLbl.Text = "RGB : 255, 255, 255 / HSV : 255, 255, 255 @ (2000, 2000)";
            // 
            // cResultStageGb
            // 
            this.cResultStageGb.Controls.Add(this.radioButton1);
            this.cResultStageGb.Controls.Add(this.cSegmentStageRb);
            this.cResultStageGb.Location = new System.Drawing.Point(289, 18);
            this.cResultStageGb.Name = "cResultStageGb";
            this.cResultStageGb.Size = new System.Drawing.Size(166, 48);
            this.cResultStageGb.TabIndex = 4;
            this.cResultStageGb.TabStop = false;
            this.cResultStageGb.Text = "结果阶段";
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(92, 20);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(59, 16);
            this.radioButton1.TabIndex = 1;
            this.radioButton1.Text = "核运算";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.cDisplaySettingsChanged);
            // 
            // cSegmentStageRb
            // 
            this.cSegmentStageRb.AutoSize = true;
            this.cSegmentStageRb.Checked = true;
            this.cSegmentStageRb.Location = new System.Drawing.Point(15, 20);
            this.cSegmentStageRb.Name = "cSegmentStageRb";
            this.cSegmentStageRb.Size = new System.Drawing.Size(71, 16);
            this.cSegmentStageRb.TabIndex = 0;
            this.cSegmentStageRb.TabStop = true;
            this.cSegmentStageRb.Text = "颜色分割";
            this.cSegmentStageRb.UseVisualStyleBackColor = true;
            this.cSegmentStageRb.CheckedChanged += new System.EventHandler(this.cDisplaySettingsChanged);
            // 
            // cDisplayResultCb
            // 
            this.cDisplayResultCb.AutoSize = true;
            this.cDisplayResultCb.Checked = true;
            this.cDisplayResultCb.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cDisplayResultCb.Location = new System.Drawing.Point(202, 39);
            this.cDisplayResultCb.Name = "cDisplayResultCb";
            this.cDisplayResultCb.Size = new System.Drawing.Size(72, 16);
            this.cDisplayResultCb.TabIndex = 3;
            this.cDisplayResultCb.Text = "显示结果";
            this.cDisplayResultCb.UseVisualStyleBackColor = true;
            this.cDisplayResultCb.CheckedChanged += new System.EventHandler(this.cDisplaySettingsChanged);
            // 
            // cDisplayModeLb
            // 
            this.cDisplayModeLb.AutoSize = true;
            this.cDisplayModeLb.Location = new System.Drawing.Point(6, 38);
            this.cDisplayModeLb.Name = "cDisplayModeLb";
            this.cDisplayModeLb.Size = new System.Drawing.Size(53, 12);
            this.cDisplayModeLb.TabIndex = 2;
            this.cDisplayModeLb.Text = "显示模式";
            // 
            // cDisplayModeCb
            // 
            this.cDisplayModeCb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cDisplayModeCb.FormattingEnabled = true;
            this.cDisplayModeCb.Items.AddRange(new object[] {
            "RGB",
            "R",
            "G",
            "B",
            "HSV",
            "H",
            "S",
            "V"});
            this.cDisplayModeCb.Location = new System.Drawing.Point(65, 35);
            this.cDisplayModeCb.Name = "cDisplayModeCb";
            this.cDisplayModeCb.Size = new System.Drawing.Size(121, 20);
            this.cDisplayModeCb.TabIndex = 1;
            this.cDisplayModeCb.SelectedIndexChanged += new System.EventHandler(this.cDisplaySettingsChanged);
            // 
            // cDisplayer2D
            // 
            this.cDisplayer2D.BackColor = System.Drawing.Color.Black;
            this.cDisplayer2D.Binning = false;
            this.cDisplayer2D.Bitmap = null;
            this.cDisplayer2D.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cDisplayer2D.ImageOrigin = new System.Drawing.Point(0, 0);
            this.cDisplayer2D.Location = new System.Drawing.Point(403, 3);
            this.cDisplayer2D.Name = "cDisplayer2D";
            this.cDisplayer2D.Size = new System.Drawing.Size(894, 714);
            this.cDisplayer2D.TabIndex = 2;
            this.cDisplayer2D.Zoom = 1F;
            this.cDisplayer2D.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cDisplayer2D_MouseDown);
            this.cDisplayer2D.MouseMove += new System.Windows.Forms.MouseEventHandler(this.cDisplayer2D_MouseMove);
            // 
            // cKeepUpdateCb
            // 
            this.cKeepUpdateCb.AutoSize = true;
            this.cKeepUpdateCb.Location = new System.Drawing.Point(237, 29);
            this.cKeepUpdateCb.Name = "cKeepUpdateCb";
            this.cKeepUpdateCb.Size = new System.Drawing.Size(72, 16);
            this.cKeepUpdateCb.TabIndex = 4;
            this.cKeepUpdateCb.Text = "保持更新";
            this.cKeepUpdateCb.UseVisualStyleBackColor = true;
            // 
            // ColorExtractionTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ColorExtractionTool";
            this.Size = new System.Drawing.Size(1300, 800);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.cSettingsGb.ResumeLayout(false);
            this.cWindowGb.ResumeLayout(false);
            this.cWindowGb.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.cColorRangeGb.ResumeLayout(false);
            this.cColorRangeGb.PerformLayout();
            this.cColorModeGb.ResumeLayout(false);
            this.cColorModeGb.PerformLayout();
            this.cDisplayGb.ResumeLayout(false);
            this.cDisplayGb.PerformLayout();
            this.cPixelInfoGb.ResumeLayout(false);
            this.cPixelInfoGb.PerformLayout();
            this.cResultStageGb.ResumeLayout(false);
            this.cResultStageGb.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox cSettingsGb;
        private System.Windows.Forms.GroupBox cColorRangeGb;
        private MPIntSettingItem cHRLowerRangeIst;
        private MPIntSettingItem cHRUpperRangeIst;
        private System.Windows.Forms.GroupBox cColorModeGb;
        private System.Windows.Forms.RadioButton cRGBRb;
        private System.Windows.Forms.RadioButton cHSVRb;
        private MPIntSettingItem cVBLowerRangeIst;
        private MPIntSettingItem cVBUpperRangeIst;
        private MPIntSettingItem cSGLowerRangeIst;
        private MPIntSettingItem cSGUpperRangeIst;
        private System.Windows.Forms.ComboBox cDisplayModeCb;
        private System.Windows.Forms.GroupBox cDisplayGb;
        private System.Windows.Forms.CheckBox cDisplayResultCb;
        private System.Windows.Forms.Label cDisplayModeLb;
        private BraveTro.MPDisplayer2D cDisplayer2D;
        private System.Windows.Forms.GroupBox cResultStageGb;
        /// <summary>
        /// This is the morphology-stage choice in the result stage group. When it is checked,
        /// UpdateDisplay overlays Mask456.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton cSegmentStageRb;
        private System.Windows.Forms.GroupBox groupBox1;
        private MPFloatSettingItem cCloseSizeFsi;
        private MPFloatSettingItem cDilteSizeFsi;
        private MPFloatSettingItem cOpenSizeFsi;
        private System.Windows.Forms.GroupBox cWindowGb;
        private System.Windows.Forms.Button cSelectWinBtn;
        private System.Windows.Forms.Label cWinSizeLb;
        private System.Windows.Forms.Label cWinStartLb;
        private System.Windows.Forms.Button SetWinBtn;
        /// <summary>
        /// The window boxes are read only in SettingsChanged and are written by the two-click
        /// selection.
        /// </summary>
        private MPIntValidationTextBox cWinStartXVtb;
        private MPIntValidationTextBox cWinHeightVtb;
        private MPIntValidationTextBox cWinWidthVtb;
        private MPIntValidationTextBox cWinStartYVtb;
        private System.Windows.Forms.GroupBox cPixelInfoGb;
        private System.Windows.Forms.Label cPixelInfoLbl;
        /// <summary>
        /// Has no event handler attached; only the DataFrame setter reads its state.
        /// </summary>
        private System.Windows.Forms.CheckBox cKeepUpdateCb;

        #endregion //组件设计
    }
}

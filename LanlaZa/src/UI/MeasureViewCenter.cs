/*
 * Renders the selected Model3D as a grey or colour-depth bitmap, overlays interactive visual
 * elements built from module properties, and lets the user pan, zoom and read the 3D coordinate
 * under the cursor. Model updates rebuild mCleanImage, and DrawVisualElements then copies it into
 * mImage, where every element paints through the shared VisualElement.Graph before the Paint
 * handler scales mImage onto the control. Zoom is the static VisualElement.Zoom, so it is shared
 * with the elements, while mImageOrigin holds the pan offset. Bitmap swaps and drawing take the
 * locker, and any change to VisualElement.Graph also holds VisualElement.GraphMutex. Mouse input
 * goes first to the element that captured the mouse, then to elements from topmost down, and
 * otherwise pans the view.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LanlaZa.Framework;
using BraveTro;

namespace LanlaZa.UI
{
    /// <summary>
    /// Each mouse-to-image conversion divides by VisualElement.Zoom after removing mImageOrigin, so
    /// both must be kept consistent whenever either changes.
    /// </summary>
    public class MeasureViewCenter : UserControl
    {
        public enum DisplayModeType
        {
            /// <summary>
            /// The field default of 0 matches neither member, so it selects the colour-depth path
            /// in HandleModel3DUpdate.
            /// </summary>
            DisplayDepthImage = 1,
            DisplayGray = 4
        }

        Model3D mSelectedModel3D;
        MSystem mSystem;

        /// <summary>
        /// Composite image: a clone of mCleanImage with element overlays drawn on it. It is
        /// replaced and disposed by every DrawVisualElements call.
        /// </summary>
        Bitmap mImage;
        /// <summary>
        /// Model rendering without overlays. It is used to restore pixels under moved elements, and
        /// its size drives ResetView and the pixel range check.
        /// </summary>
        Bitmap mCleanImage;
        /// <summary>
        /// Control-space position of the image's top-left pixel.
        /// </summary>
        Point mImageOrigin;

        /// <summary>
        /// Depth limits passed as max/min to GetColorDepthBitmap when not in grey mode.
        /// </summary>
        ColorDepthRangeStruct mColorDepthRange = new ColorDepthRangeStruct() { Max = 10, Min = -10 };
        bool moving = false;
        // 滑鼠顯示實際座標
        Point currentPos_pixel;
        /// <summary>
        /// Image pixel under the cursor, recomputed on each mouse move while a clean image exists.
        /// </summary>
        Point CurPixelCord = new Point(-1, -1);
        bool firstImage = true;

        bool firstSizeChanged = true;

        /// <summary>
        /// Last binning state seen. A change from one known state to another rescales the zoom so
        /// that the on-screen size stays similar.
        /// </summary>
        BinningStateEnum mBinningState;

        /// <summary>
        /// Later entries are painted later and so appear on top. Mouse dispatch walks a reversed
        /// copy, so the last element gets input first.
        /// </summary>
        List<VisualElement> VElementsList = new List<VisualElement>();

        VisualElement capturedMouseVElement = null;

        bool capturedMouse = false;

        bool inRepainting = false;

        private IContainer components = null;
        private BindingSourceComboBox Model3DCb;
        private GroupBox groupBox1;
        private Label PixelLbl;
        private Label PointInfo;

        static public Color ColorBrightMain = Color.FromArgb(255, 0, 102, 170);
        static public Color ColorMediumMain = Color.FromArgb(255, 0, 67, 114);
        static public Color ColorMediumGreen = Color.FromArgb(255, 77, 133, 72);
        static public Color ColorMediumRed = Color.FromArgb(255, 176, 28, 58);

        /// <summary>
        /// Serialises bitmap replacement and drawing between model updates, redraws and the Paint
        /// handler.
        /// </summary>
        object locker = new object();

        public static void ShowMessageBox(string message)
        {
            MessageBox.Show(message);
        }

        /// <summary>
        /// Returns the live composite, which the next redraw disposes. Callers must not keep it
        /// beyond that.
        /// </summary>
        public Bitmap GetBitmap()
        {
            return mImage;
        }

        public Model3D SelectedModel3D
        {
            get { return this.mSelectedModel3D; }
            // Moves the PropertyChanged subscription from the old model to the new one, then
            // forces a rebuild as if a "Timestamp" change arrived. Assigning the same instance
            // does nothing.
            set
            {
                if (object.ReferenceEquals(this.mSelectedModel3D, value)) return;

                if (this.mSelectedModel3D != null)
                {
                    this.mSelectedModel3D.PropertyChanged -= new PropertyChangedEventHandler(SelectedModel3D_PropertyChanged);
                }

                this.mSelectedModel3D = value;

                if (this.mSelectedModel3D != null)
                {
                    this.mSelectedModel3D.PropertyChanged += new PropertyChangedEventHandler(SelectedModel3D_PropertyChanged);
                }

                SelectedModel3D_PropertyChanged(this, new PropertyChangedEventArgs("Timestamp"));
            }
        }

        public ColorDepthRangeStruct ColorDepthRange
        {
            get { return this.mColorDepthRange; }
            // Setting the range re-renders immediately, even in grey mode, where the range is not
            // used.
            set
            {
                this.mColorDepthRange = value;
                HandleModel3DUpdate();
            }
        }

        public MeasureViewCenter()
        {
            // SelectedModel3D is assigned before the combo box is bound, so the first model's
            // image exists before any size-based reset.
            this.InitializeComponent();
            this.DoubleBuffered = true;
            this.mSystem = MSystem.GetInstance();
            SelectedModel3D = mSystem.Model3Ds.Count > 0 ? mSystem.Model3Ds[0] : null;

            this.Model3DCb.DisplayMember = "Name";
            this.Model3DCb.BindingDataSource(mSystem.Model3Ds);
            // Passes this control and the property name SelectedModel3D to the combo box's binding
            // method.
            this.Model3DCb.BindingSelectedValue(this, "SelectedModel3D");
            mSystem.PropertyChanged += new PropertyChangedEventHandler(System_PropertyChanged);

            this.Paint += new PaintEventHandler(MeasureViewCenter_Paint);
            this.MouseWheel += new MouseEventHandler(MeasureViewCenter_MouseWheel);
            this.MouseDown += new MouseEventHandler(MeasureViewCenter_MouseDown);
            this.MouseUp += new MouseEventHandler(MeasureViewCenter_MouseUp);
            this.MouseMove += new MouseEventHandler(MeasureViewCenter_MouseMove);
            this.SizeChanged += new EventHandler(MeasureViewCenter_SizeChanged);

            // Builds the overlay elements once at start-up. Later rebuilds come from system events
            // or collection changes.
            HandleVisualElements();
        }

        void MeasureViewCenter_SizeChanged(object sender, EventArgs e)
        {
            // Fits the image only on the first visible resize. The flag is cleared even if
            // ResetView returned early because no image existed yet.
            if (firstSizeChanged && this.Visible)
            {
                ResetView();
                firstSizeChanged = false;
            }
        }

        DisplayModeType mDisplayMode;
        public DisplayModeType DisplayMode
        {
            get { return this.mDisplayMode; }
            set
            {
                // Only stores the mode. The image changes on the next model update or
                // ColorDepthRange assignment.
                this.mDisplayMode = value;
            }
        }


        void System_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Any module list, configuration or visibility change discards and regenerates all
                // overlay elements.
                case "ModuleAddedEvent":
                case "ModuleRemovedEvent":
                case "ConfigurationLoadedEvent":
                case "ModuleHideVisualElementsEvent":
                    HandleVisualElements();
                    break;
            }
        }


        void MeasureViewCenter_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ResetView();
        }

        void MeasureViewCenter_MouseMove(object sender, MouseEventArgs e)
        {
            if (moving)
            {
                Point newPos = e.Location;
                // Pans by the cursor's delta since the last event. currentPos_pixel is then
                // advanced so each delta is counted once.
                mImageOrigin = new Point(mImageOrigin.X + newPos.X - currentPos_pixel.X, mImageOrigin.Y + newPos.Y - currentPos_pixel.Y);
                currentPos_pixel = newPos;
                this.Invalidate();
                return;
            }

            if (mCleanImage != null)
            {
                // Same mapping as GetImagePosition: for example, origin (50,20), zoom 2 and cursor
                // (150,60) give pixel (50,20).
                CurPixelCord.X = (int)((e.X - mImageOrigin.X) / VisualElement.Zoom);
                CurPixelCord.Y = (int)((e.Y - mImageOrigin.Y) / VisualElement.Zoom);

                UpdatePixelInfo(CurPixelCord);
            }

            if (capturedMouse)
            {
                // A capturing element receives every move until it releases, regardless of hit
                // testing.
                capturedMouseVElement.MouseMove(GetImagePosition(e.Location));
                return;
            }

            if (mSystem.UIEnabled)
            {
                // Iterates a reversed copy so that handlers may change VElementsList without
                // breaking the loop, and so the topmost element is tried first.
                List<VisualElement> list = VElementsList.ToList<VisualElement>();
                list.Reverse();
                foreach (VisualElement ve in list)
                {
                    if(ve.MouseMove(GetImagePosition(e.Location)))
                    {
                        return;
                    }
                }
            }

            // Reached only when no element claimed the move, which restores the pan cursor.
            this.Cursor = Cursors.SizeAll;
        }

        void MeasureViewCenter_MouseUp(object sender, MouseEventArgs e)
        {
            if (moving)
            {
                // A drag ends without informing any element.
                moving = false;
                return;
            }
            if (capturedMouse)
            {
                capturedMouseVElement.MouseUp(GetImagePosition(e.Location));
                return;
            }
            if (mSystem.UIEnabled)
            {
                List<VisualElement> list = VElementsList.ToList<VisualElement>();
                list.Reverse();
                foreach (VisualElement ve in list)
                {
                    if (ve.MouseUp(GetImagePosition(e.Location)))
                    {
                        return;
                    }
                }
            }

        }

        void MeasureViewCenter_MouseDown(object sender, MouseEventArgs e)
        {
            // A middle click always refits the view, even while an element holds the capture.
            if (e.Button == MouseButtons.Middle)
            {
                ResetView();
                return;
            }

            if (capturedMouse)
            {
                capturedMouseVElement.MouseDown(GetImagePosition(e.Location));
                return;
            }

            if (mSystem.UIEnabled)
            {
                List<VisualElement> list = VElementsList.ToList<VisualElement>();
                list.Reverse();
                foreach (VisualElement ve in list)
                {
                    if (ve.MouseDown(GetImagePosition(e.Location)))
                    {
                        // Moves the clicked element to the end of the list so that it is painted
                        // last and hit-tested first from then on.
                        VElementsList.Remove(ve);
                        VElementsList.Add(ve);
                        return;
                    }
                }
            }

            // No element took the click, so any other button starts a pan from this point.
            currentPos_pixel = e.Location;
            moving = true;
        }

        void MeasureViewCenter_MouseWheel(object sender, MouseEventArgs e)
        {
            Point imageOriPos = GetImagePosition(e.Location);

            // Only the sign of Delta is used, so each event changes zoom by exactly 10% regardless
            // of wheel speed.
            float factor = e.Delta > 0 ? 1f : -1f;
            VisualElement.Zoom *= 1 + factor * 0.1f;

            Point imageNewPos = GetImagePosition(e.Location);

            // Shifts the origin so that the image pixel under the cursor stays there. With origin
            // (0,0), zoom 1 and cursor (100,100): the old pixel is 100, the new zoom is 1.1, the
            // new pixel is (int)(100/1.1)=90, and the origin moves by (int)(-10*1.1)=-11. The
            // cursor then maps back to (100+11)/1.1≈100.
            mImageOrigin = new Point(mImageOrigin.X + (int)((imageNewPos.X - imageOriPos.X) * VisualElement.Zoom), mImageOrigin.Y + (int)((imageNewPos.Y - imageOriPos.Y) * VisualElement.Zoom));

            // A full redraw is needed because elements paint at the new zoom.
            DrawVisualElements();
            
        }

        private void MeasureViewCenter_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;

            DrawImage(graphics);
        }

        void SelectedModel3D_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only "Timestamp" changes trigger re-rendering, and the SelectedModel3D setter raises
            // that name itself.
            if (e.PropertyName == "Timestamp")
            {
                HandleModel3DUpdate();
            }
        }

        void HandleModel3DUpdate()
        {
            Tools.DebugPrint("MeasureViewCenter HandleModel3DUpdate FigureOut +++");
            // Without model data the previous image and overlays stay as they are.
            if (SelectedModel3D == null || SelectedModel3D.Data == null) return;
            lock (locker)
            {
                Bitmap oldClean = mCleanImage;
                // gray view
                if (this.DisplayMode == DisplayModeType.DisplayGray)
                {
                    mCleanImage = SelectedModel3D.GetGrayBitmap(); //spec 0~255
                }
                else
                {
                    mCleanImage = SelectedModel3D.GetColorDepthBitmap(ColorDepthRange.Max, ColorDepthRange.Min);
                }

                // Disposes the replaced bitmap only if the model returned a different instance,
                // because reusing the same object must not free it.
                if (oldClean != null && !object.ReferenceEquals(oldClean, mCleanImage))
                {
                    oldClean.Dispose();
                }
            }

            if (firstImage)
            {
                // The first image gets a fitted view. ResetView already redraws, so the
                // DrawVisualElements below runs a second time in that case.
                ResetView();
                firstImage = false;
            }

            // 當觀察顯示的影像放大後 可能螢幕放不下 遇到binning時影像會timeout
            // 當binning state改變時 將控制項的scale改變一次
            if (mBinningState == BinningStateEnum.Unknown)
                mBinningState = SelectedModel3D.BinningState;
            else if (mBinningState != SelectedModel3D.BinningState)
            {
                // A change to Binning2x2 doubles the zoom, and any other new state halves it.
                mBinningState = SelectedModel3D.BinningState;
                float fBinFator = 1;
                if (mBinningState == BinningStateEnum.Binning2x2)
                    fBinFator = 2;
                else
                    fBinFator = 0.5f;
                VisualElement.Zoom *= fBinFator;
            }

            DrawVisualElements();
            Tools.DebugPrint("MeasureViewCenter HandleModel3DUpdate FigureOut ---");
        }

        private Point GetImagePosition(Point p)
        {
            // Cast truncates toward zero, so pixel coordinates are whole image pixels and not
            // rounded.
            int x = (int)((p.X - mImageOrigin.X) / VisualElement.Zoom);
            int y = (int)((p.Y - mImageOrigin.Y) / VisualElement.Zoom);
            return new Point(x, y);
        }

        private void DrawImage(Graphics graphics)
        {
            if (mImage == null) return;

            lock (locker)
            {
                Model3D model = SelectedModel3D;
                // Draws at the model's resolution rather than the bitmap's own size, so both must
                // agree for overlays and pixel readout to line up.
                float width = model != null ? model.XResolution : mImage.Width;
                float height = model != null ? model.YResolution : mImage.Height;
                // Nearest-neighbour keeps individual pixels sharp when zoomed in, and avoids
                // blurring across depth colours.
                graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                graphics.SmoothingMode = SmoothingMode.HighSpeed;
                graphics.DrawImage(mImage, mImageOrigin.X, mImageOrigin.Y, width * VisualElement.Zoom, height * VisualElement.Zoom);
            }
        }

        private void UpdatePixelInfo(Point PixelCord)
        {
            try
            {
                float x = 0.0f, y = 0.0f, z = 0.0f;
                int index;
                // The bounds come from the bitmap, while the data index below uses XResolution.
                // Both rely on the bitmap having the model's dimensions.
                bool IsInRange = (PixelCord.X >= 0) && (PixelCord.Y >= 0) &&
                                 (PixelCord.X < mCleanImage.Width) && (PixelCord.Y < mCleanImage.Height);
                if (!IsInRange || mCleanImage == null)
                {
                    PointInfo.Text = "(NAN,NAN,NAN)";
                    PixelLbl.Text = "NAN,NAN : ";
                }
                else
                {
                    if (this.SelectedModel3D == null || this.SelectedModel3D.Data == null) return;


                    // Row-major lookup: at XResolution 1280, pixel (3,2) reads Data[2*1280+3] =
                    // Data[2563].
                    index = this.SelectedModel3D.XResolution * PixelCord.Y + PixelCord.X;
                    x = this.SelectedModel3D.Data[index].X;
                    y = this.SelectedModel3D.Data[index].Y;
                    z = this.SelectedModel3D.Data[index].Z;
                    PixelLbl.Text = PixelCord.X.ToString() + "," + PixelCord.Y.ToString() + " : ";
                    // Rounds to three decimals and prints with three fixed places, for example
                    // "(1.250, -0.400, 12.000)".
                    PointInfo.Text = string.Format("({0:F3}, {1:F3}, {2:F3})", Math.Round(x, 3), Math.Round(y, 3), Math.Round(z, 3));
                }
            }
            catch { }
        }


        void DrawVisualElements()
        {
            if (mCleanImage == null) return;
            lock (locker)
            {
                Bitmap oldImage = mImage;
                // The overlay copy is rebuilt from the clean image each time, so removed or moved
                // elements leave no trace.
                mImage = (Bitmap)mCleanImage.Clone();

                // The shared Graphics is replaced under the mutex, so no element can draw into a
                // disposed bitmap during the swap.
                VisualElement.GraphMutex.WaitOne();

                if (VisualElement.Graph != null)
                {
                    VisualElement.Graph.Dispose();
                }

                VisualElement.Graph = Graphics.FromImage(mImage);

                VisualElement.GraphMutex.ReleaseMutex();

                // The old bitmap is freed only after Graph has been moved to the new one.
                if (oldImage != null)
                {
                    oldImage.Dispose();
                }
            }


            List<VisualElement> list = VElementsList.ToList<VisualElement>();
            
            // Paints in list order outside the lock, each element drawing through
            // VisualElement.Graph. The Invalidate that follows makes the Paint handler show the
            // result.
            foreach (VisualElement ve in list)
            {
                ve.Paint();
            }
            this.Invalidate();
        }

        void HandleVisualElements()
        {
            List<ModuleBase> modules = mSystem.GetAllModules();

            // Every existing element is disposed and the list emptied, so a rebuild never
            // duplicates overlays.
            foreach (VisualElement item in VElementsList.ToList<VisualElement>())
            {
                item.Dispose();
            }
            VElementsList.Clear();

            foreach (ModuleBase module in modules)
            {
                if (!module.HideVisualElements)
                {
                    Type moduleType = module.GetType();

                    // Reflects over the module's public properties and turns each one marked with
                    // VisualElementAttribute into overlay elements.
                    PropertyInfo[] propertyInfos = moduleType.GetProperties();
                    foreach (PropertyInfo propertyInfo in propertyInfos)
                    {
                        VisualElementAttribute attr = (VisualElementAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(VisualElementAttribute));
                        if (attr != null)
                        {
                            object additionalObj = propertyInfo.GetValue(module, null);

                            // For collection properties, every DataBase item gets its own element.
                            // Items of other types are skipped.
                            if (attr.IsCollection && additionalObj is System.Collections.IList)
                            {
                                foreach (object obj in additionalObj as System.Collections.IList)
                                {
                                    if (obj is DataBase)
                                    {
                                        VisualElement element = GenerateElement(attr, obj as DataBase);
                                        AddElement(element);
                                    }
                                }

                                // Removing before adding keeps exactly one subscription per
                                // collection across repeated rebuilds.
                                if (additionalObj is INotifyCollectionChanged)
                                {
                                    (additionalObj as INotifyCollectionChanged).CollectionChanged -= Element_CollectionChanged;
                                    (additionalObj as INotifyCollectionChanged).CollectionChanged += Element_CollectionChanged;
                                }
                            }
                            else if (additionalObj is DataBase)
                            {
                                VisualElement element = GenerateElement(attr, additionalObj as DataBase);
                                AddElement(element);
                            }
                        }
                    }
                }
            }
            DrawVisualElements();
        }

        /// <summary>
        /// Any change in a subscribed collection triggers a full rebuild of all elements, not just
        /// the affected item.
        /// </summary>
        void Element_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            HandleVisualElements();
        }

        void AddElement(VisualElement element)
        {
            // GenerateElement yields null when the attribute type and entity type disagree, and
            // such entities simply get no overlay.
            if (element == null) return;

            // Connects the element to this control's capture, cursor and partial-repaint handling.
            element.CaptureMouseCallback = new VisualElement.CaptureMouse(CaptureMouse);
            element.ReleaseMouseCallback = new VisualElement.ReleaseMouse(ReleaseMouse);
            element.SetCursorCallback = new VisualElement.SetCursor(SetCursor);
            element.RepaintRegionCallback = new VisualElement.RepaintRegion(RepaintRegion);
            VElementsList.Add(element);
        }

        VisualElement GenerateElement(VisualElementAttribute attr, DataBase entity)
        {
            VisualElement retval = null;
            // The attribute's VisualType and the entity's runtime type must both match one of the
            // seven branches. Otherwise the result is null.
            if (attr.Type == VisualType.RectangleRegion && entity is RectangleRegion)
            {
                retval = new VRectangleRegion() { Entity = entity as RectangleRegion };
            }
            else if (attr.Type == VisualType.CircleRegion && entity is CircleRegion)
            {
                retval = new VCircleRegion() { Entity = entity as CircleRegion };
            }
            else if (attr.Type == VisualType.PointData && entity is PointData)
            {
                retval = new VPoint() { Entity = entity as PointData };
            }
            else if (attr.Type == VisualType.LineData && entity is LineData)
            {
                retval = new VLine() { Entity = entity as LineData };
            }
            else if (attr.Type == VisualType.CircleData && entity is CircleData)
            {
                retval = new VCircle() { Entity = entity as CircleData };
            }
            else if (attr.Type == VisualType.PlaneData && entity is PlaneData)
            {
                retval = new VPlane() { Entity = entity as PlaneData };
            }
            else if (attr.Type == VisualType.CrossSectionRegion && entity is CrossSectionRegion)
            {
                retval = new VCrossSectionRegion() { Entity = entity as CrossSectionRegion };
            }
            return retval;
        }

        void CaptureMouse(VisualElement who)
        {
            capturedMouse = true;
            // From now on every mouse-down, move and up goes to this element until ReleaseMouse.
            capturedMouseVElement = who;
        }

        void ReleaseMouse(VisualElement who)
        {
            // Only the flag is cleared. The stale element reference is ignored because every use
            // checks capturedMouse first.
            capturedMouse = false;
        }

        void SetCursor(Cursor cursor)
        {
            this.Cursor = cursor;
        }

        void RepaintRegion(Rectangle rect)
        {
            if (mCleanImage == null) return;
            // A nested call made while a repaint is running returns at once, which prevents
            // recursion through element painting.
            if (inRepainting) return;

            inRepainting = true;

            lock (locker)
            {
                VisualElement.GraphMutex.WaitOne();

                // Copies the same rectangle from the clean image onto the composite, erasing
                // overlays there before the elements that intersect it redraw.
                VisualElement.Graph.DrawImage(mCleanImage, rect, rect, GraphicsUnit.Pixel);

                VisualElement.GraphMutex.ReleaseMutex();
            }

            List<VisualElement> list = VElementsList.ToList<VisualElement>();
            foreach (VisualElement ve in list)
            {
                // Only elements overlapping the rectangle repaint, and they keep their list order,
                // so stacking is preserved.
                if (ve.IntersectsWith(rect))
                {
                    ve.Paint();
                }
            }
            this.Invalidate();

            inRepainting = false;
        }

        void ResetView()
        {
            if (mCleanImage == null) return;

            lock (locker)
            {
                // Picks the zoom at which the whole image fits. For a 681×603 control and a
                // 1280×1024 image, zoom = min(0.532, 0.589) = 0.532.
                float newzoom = Math.Min((float)this.Width / (float)mCleanImage.Width, (float)this.Height / (float)mCleanImage.Height);
                // Centres the image and clamps the origin at 0. In the example, x =
                // (int)(681-681)/2 = 0 and y = (int)(603-544.8)/2 = 58/2 = 29.
                Point neworigin = new Point(Math.Max((int)(this.Width - mCleanImage.Width * newzoom) / 2, 0), Math.Max((int)(this.Height - mCleanImage.Height * newzoom) / 2, 0));

                VisualElement.Zoom = newzoom;
                mImageOrigin = neworigin;
            }

            DrawVisualElements();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The bitmaps and elements are not
            // released by this method.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates a black "Display 3D" box holding the model combo at the top right, plus the
        /// pixel and coordinate labels at the bottom right. Each is anchored so that it follows the
        /// control when resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.PixelLbl = new Label();
            this.PointInfo = new Label();
            this.Model3DCb = new BindingSourceComboBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.groupBox1.BackColor = Color.Black;
            this.groupBox1.Controls.Add(this.Model3DCb);
            this.groupBox1.ForeColor = Color.White;
            this.groupBox1.Location = new Point(561, 4);
            this.groupBox1.Margin = new Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(3, 4, 3, 4);
            this.groupBox1.Size = new Size(117, 71);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Display 3D";
            // 
            // PixelLbl
            // 
            this.PixelLbl.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.PixelLbl.Font = new Font("微软雅黑", 10f);
            this.PixelLbl.ForeColor = Color.Snow;
            this.PixelLbl.Location = new Point(387, 583);
            this.PixelLbl.Name = "PixelLbl";
            this.PixelLbl.Size = new Size(92, 20);
            this.PixelLbl.TabIndex = 21;
            this.PixelLbl.Text = "xxxx, xxxx：";
            // 
            // PointInfo
            // 
            this.PointInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.PointInfo.Font = new Font("微软雅黑", 10f);
            this.PointInfo.ForeColor = Color.Snow;
            this.PointInfo.Location = new Point(475, 583);
            this.PointInfo.Name = "PointInfo";
            this.PointInfo.Size = new Size(203, 20);
            this.PointInfo.TabIndex = 22;
            this.PointInfo.Text = "(-xxx.xxx,-xxx.xxx,-xxx.xxx)";
            // 
            // Model3DCb
            // 
            this.Model3DCb.BackColor = SystemColors.Control;
            this.Model3DCb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Model3DCb.FormattingEnabled = true;
            this.Model3DCb.Location = new Point(6, 27);
            this.Model3DCb.Margin = new Padding(2, 3, 2, 3);
            this.Model3DCb.Name = "Model3DCb";
            this.Model3DCb.Size = new Size(107, 28);
            this.Model3DCb.TabIndex = 0;
            // 
            // MeasureViewCenter
            // 
            this.AutoScaleDimensions = new SizeF(9f, 20f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.Controls.Add(this.PointInfo);
            this.Controls.Add(this.PixelLbl);
            this.Controls.Add(this.groupBox1);
            this.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new Padding(2, 3, 2, 3);
            this.Name = "MeasureViewCenter";
            this.Size = new Size(681, 603);
            this.MouseMove += new MouseEventHandler(this.MeasureViewCenter_MouseMove);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

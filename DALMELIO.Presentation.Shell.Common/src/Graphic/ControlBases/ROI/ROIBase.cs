/*
 * Manages one ROI shape drawn on a separate host canvas, with its selection adorner, styling and
 * geometry held in dependency properties. A derived class supplies the Shape and the adorner. The
 * constructor builds the shape with MixedTransform as its RenderTransform: the ROI's own
 * translation (Transform) followed by a domain matrix built from TransformMatrix. Clicking the
 * shape selects it and attaches the adorner, whose thumbs drive the Resize and Move methods; those
 * change the size or translation and then write CenterPoint back. The private mIsAutoMoveROI flag
 * guards that round trip, so writing CenterPoint from code does not move the shape a second time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI
{
    public abstract class ROIBase : Control
    {
        #region Dependency Properties

        #region IsShowROI
        public static readonly DependencyProperty IsShowROIProperty =
            DependencyProperty.Register(
            nameof(IsShowROI),
            typeof(bool),
            typeof(ROIBase),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnShowShapePropertyChanged)));

        public bool IsShowROI
        {
            get { return (bool)GetValue(IsShowROIProperty); }
            set { SetValue(IsShowROIProperty, value); }
        }

        /// <summary>
        /// Adds or removes the shape only once the control is loaded and MainCanvas is set. An
        /// earlier change is picked up by the Loaded handler, which adds the shape when IsShowROI
        /// is true.
        /// </summary>
        private static void OnShowShapePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ROIBase ucRoi = (ROIBase)d;
            if (e.NewValue is bool)
            {
                bool isShowshp = (bool)e.NewValue;
                if (ucRoi.MainCanvas == null || !ucRoi.IsLoaded)
                {
                    return;
                }
                if (isShowshp)
                {
                    ucRoi.AddShape();
                }
                else
                {
                    ucRoi.RemoveShape();
                }
            }
        }
        #endregion IsShowROI

        #region ShapeStroke
        public static readonly DependencyProperty ShapeStrokeProperty = DependencyProperty.Register(
            nameof(ShapeStroke),
            typeof(Brush),
            typeof(ROIBase),
            new FrameworkPropertyMetadata(Brushes.LightGreen, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnShapeStrokePropertyChanged)));

        public Brush ShapeStroke
        {
            get { return (Brush)GetValue(ShapeStrokeProperty); }
            set { SetValue(ShapeStrokeProperty, value); }
        }

        /// <summary>
        /// Does nothing until the shape exists. While the ROI is selected, the new brush replaces
        /// the selected stroke until SetSelectedStyle runs again.
        /// </summary>
        private static void OnShapeStrokePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ROIBase ucRoi = d as ROIBase;
            if (e.NewValue is Brush stroke)
            {
                if (ucRoi.ROIElement != null)
                {
                    ucRoi.ROIElement.Stroke = stroke;
                }
            }
        }
        #endregion ShapeStroke

        #region MainCanvas
        public static readonly DependencyProperty MainCanvasProperty = DependencyProperty.Register(
            nameof(MainCanvas),
            typeof(Canvas),
            typeof(ROIBase),
            new PropertyMetadata(null));

        public Canvas MainCanvas
        {
            get { return (Canvas)GetValue(MainCanvasProperty); }
            set { SetValue(MainCanvasProperty, value); }
        }
        #endregion MainCanvas

        #region ShapeHeight
        public static readonly DependencyProperty ShapeHeightProperty = DependencyProperty.Register(
            nameof(ShapeHeight),
            typeof(Double),
            typeof(ROIBase),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnShapeHeightPropertyChanged)));

        public double ShapeHeight
        {
            get { return (double)GetValue(ShapeHeightProperty); }
            set { SetValue(ShapeHeightProperty, value); }
        }

        /// <summary>
        /// A size change keeps the shape centred on CenterPoint by translating it by the difference
        /// between the stored and the recomputed centre. Example: CenterPoint (50,50),
        /// RenderTransformOrigin (0.5,0.5), no translation, height 100→120. The computed centre
        /// becomes (50,60), so the shape moves by (0,-10).
        /// </summary>
        private static void OnShapeHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ROIBase ucRoi = (ROIBase)d;
            ucRoi.SetROIHeight((double)e.NewValue);
            // The Resize methods clear mIsAutoMoveROI before changing the size, so this recentring
            // is skipped and they position the shape themselves.
            if (!ucRoi.mIsAutoMoveROI)
            {
                return;
            }
            var cp = ucRoi.GetCenterPoint();
            ucRoi.MoveROI(ucRoi.CenterPoint.X - cp.X, ucRoi.CenterPoint.Y - cp.Y, false);
        }
        #endregion ShapeHeight

        #region ShapeWidth
        public static readonly DependencyProperty ShapeWidthProperty = DependencyProperty.Register(
            nameof(ShapeWidth),
            typeof(double),
            typeof(ROIBase),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnShapeWidthPropertyChanged)));

        public double ShapeWidth
        {
            get { return (double)GetValue(ShapeWidthProperty); }
            set { SetValue(ShapeWidthProperty, value); }
        }

        private static void OnShapeWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ROIBase ucRoi = (ROIBase)d;
            ucRoi.SetROIWidth((double)e.NewValue);

            if (!ucRoi.mIsAutoMoveROI)
            {
                return;
            }
            var cp = ucRoi.GetCenterPoint();
            ucRoi.MoveROI(ucRoi.CenterPoint.X - cp.X, ucRoi.CenterPoint.Y - cp.Y, false);
        }
        #endregion ShapeWidth

        #region CenterPoint
        public static readonly DependencyProperty CenterPointProperty =
            DependencyProperty.Register(
            nameof(CenterPoint),
            typeof(Point),
            typeof(ROIBase),
            new FrameworkPropertyMetadata(new Point(50, 50), FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnCenterPointPropertyChanged)));

        public Point CenterPoint
        {
            get { return (Point)GetValue(CenterPointProperty); }
            set { SetValue(CenterPointProperty, value); }
        }

        /// <summary>
        /// Only writes made while the flag is set move the shape; writes from UpdateCenterPoint
        /// arrive with the flag cleared and are ignored here.
        /// </summary>
        private static void OnCenterPointPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ROIBase ucRoi = (ROIBase)d;
            if (ucRoi.mIsAutoMoveROI)
            {
                Point p = (Point)e.NewValue;
                ucRoi.SetCenterPoint(p);
            }

        }

        /// <summary>
        /// Lets derived classes turn off the moving done by the size and CenterPoint callbacks.
        /// Every UpdateCenterPoint call sets the flag back to true.
        /// </summary>
        protected void EnableMoveROI(bool autoMove)
        {
            mIsAutoMoveROI = autoMove;
        }

        /// <summary>
        /// Recomputes CenterPoint from the current size and translation without letting the change
        /// callback move the shape. mIsAutoMoveROI is true afterwards, whatever it was before.
        /// </summary>
        protected internal virtual void UpdateCenterPoint()
        {
            mIsAutoMoveROI = false;
            CenterPoint = GetCenterPoint();
            mIsAutoMoveROI = true;
        }

        #endregion CenterPoint

        #region StrokeThickness
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register(
            nameof(StrokeThickness),
            typeof(double),
            typeof(ROIBase),
            new FrameworkPropertyMetadata(2.0, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnStrokeThicknessPropertyChanged)));

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        /// <summary>
        /// The same formula is used in the Zoom and TransformMatrix callbacks, so the three stay
        /// consistent. For example, thickness 2 at Zoom 2 and domain scale 0.5 gives 2/2/0.5 = 2.
        /// </summary>
        private static void OnStrokeThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ROIBase ucRoi = (ROIBase)d;
            ucRoi.ROIElement.StrokeThickness = (double)e.NewValue / ucRoi.Zoom / ucRoi.TransformZoomX;
        }
        #endregion StrokeThickness

        #region ROIFill
        public static readonly DependencyProperty ROIFillProperty =
            DependencyProperty.Register(
            nameof(ROIFill),
            typeof(Brush),
            typeof(ROIBase),
            new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnROIFillPropertyChanged)));

        public Brush ROIFill
        {
            get { return (Brush)GetValue(ROIFillProperty); }
            set { SetValue(ROIFillProperty, value); }
        }

        private static void OnROIFillPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ROIBase ucRoi = (ROIBase)d;
            ucRoi.ROIElement.Fill = (Brush)e.NewValue;
        }
        #endregion ROIFill

        #region ROIOpacity
        public static readonly DependencyProperty ROIOpacityProperty =
            DependencyProperty.Register(
            nameof(ROIOpacity),
            typeof(double),
            typeof(ROIBase),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnROIOpacityPropertyChanged)));

        public double ROIOpacity
        {
            get { return (double)GetValue(ROIOpacityProperty); }
            set { SetValue(ROIOpacityProperty, value); }
        }

        private static void OnROIOpacityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ROIBase ucRoi = (ROIBase)d;
            ucRoi.ROIElement.Opacity = (double)e.NewValue;
        }
        #endregion ROIOpacity

        #region Zoom
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register(
            nameof(Zoom),
            typeof(double),
            typeof(ROIBase),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnZoomPropertyChanged)));

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        /// <summary>
        /// Takes the new Zoom from the event args and divides by the current domain scale. For
        /// example, StrokeThickness 2, Zoom 4 and scale 1 give 0.5.
        /// </summary>
        private static void OnZoomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ROIBase ucRoi = (ROIBase)d;

            var zoom = ucRoi.TransformZoomX;
            ucRoi.ROIElement.StrokeThickness = (ucRoi.StrokeThickness / (double)e.NewValue) / zoom;
        }
        #endregion Zoom

        #region IsSelected

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            nameof(IsSelected),
            typeof(Boolean),
            typeof(ROIBase),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnIsSelectedChanged)));

        public Boolean IsSelected
        {
            get { return (Boolean)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// True attaches the adorner, subject to EnableEditROI and an available adorner layer.
        /// False detaches it and restores the normal stroke.
        /// </summary>
        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ROIBase ucRoi = (ROIBase)d;
            if (e.NewValue is bool)
            {
                bool isselected = (bool)e.NewValue;
                if (isselected)
                {
                    ucRoi.AddAdorner();
                }
                else
                {
                    ucRoi.RemoveAdorner();
                }
            }
        }
        #endregion


        /// <summary>
        /// Raised with true when the shape is clicked, and with false when a canvas click misses
        /// the ROI or the shape is removed. Setting IsSelected directly does not raise it.
        /// </summary>
        public event EventHandler<bool> OnSelectedChanged;

        #region TransformMatrix
        public static readonly DependencyProperty TransformMatrixProperty =
            DependencyProperty.Register(
            nameof(TransformMatrix),
            typeof(Matrix),
            typeof(ROIBase),
            new FrameworkPropertyMetadata(default(Matrix), FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnTransformMatrixPropertyChanged)));

        public Matrix TransformMatrix
        {
            get { return (Matrix)GetValue(TransformMatrixProperty); }
            set { SetValue(TransformMatrixProperty, value); }
        }

        /// <summary>
        /// The domain transform is rebuilt first, so the stroke thickness uses the new scale. Then
        /// derived classes refresh, and the adorner layer re-arranges the thumbs.
        /// </summary>
        private static void OnTransformMatrixPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ROIBase ucRoi = (ROIBase)d;
            if (e.NewValue is Matrix matrix)
            {
                ucRoi.UpdateDomainTransform(matrix);
                ucRoi.ROIElement.StrokeThickness = ucRoi.StrokeThickness / ucRoi.Zoom / ucRoi.TransformZoomX;
                ucRoi.RefreshROIOnMatrixChanged();
                ucRoi.Adorner?.Update();
            }
        }

        /// <summary>
        /// Extension point for derived classes; empty here.
        /// </summary>
        protected virtual void RefreshROIOnMatrixChanged()
        {

        }
        #endregion

        #region EnableEditROI
        public static readonly DependencyProperty EnableEditROIProperty =
            DependencyProperty.Register(
            nameof(EnableEditROI),
            typeof(bool),
            typeof(ROIBase),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnEnableEditROIPropertyChanged)));

        public bool EnableEditROI
        {
            get { return (bool)GetValue(EnableEditROIProperty); }
            set { SetValue(EnableEditROIProperty, value); }
        }

        /// <summary>
        /// Turning editing off hides a selected ROI's adorner but leaves IsSelected true.
        /// Re-enabling alone does not show it again; a click on the shape or a new IsSelected
        /// change does.
        /// </summary>
        private static void OnEnableEditROIPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ROIBase roi = (ROIBase)d;
            if (e.NewValue is bool enable)
            {
                if (!enable && roi?.IsSelected == true)
                {
                    roi.RemoveAdorner();
                }
            }
        }
        #endregion

        #region EnableLimitRectInPixel

        /// <summary>
        /// Has no change callback, so setting it does not by itself change the shape.
        /// </summary>
        public static readonly DependencyProperty EnableLimitRectInPixelProperty = DependencyProperty.Register(
            nameof(EnableLimitRectInPixel),
            typeof(Boolean),
            typeof(ROIBase),
            new PropertyMetadata(false));

        public Boolean EnableLimitRectInPixel
        {
            get { return (Boolean)GetValue(EnableLimitRectInPixelProperty); }
            set { SetValue(EnableLimitRectInPixelProperty, value); }
        }


        #endregion EnableLimitRect

        #region LimitRectInPixel

        public static readonly DependencyProperty LimitRectInPixelProperty = DependencyProperty.Register(
            nameof(LimitRectInPixel),
            typeof(Rect),
            typeof(ROIBase),
            new PropertyMetadata(default(Rect)));

        public Rect LimitRectInPixel
        {
            get { return (Rect)GetValue(LimitRectInPixelProperty); }
            set { SetValue(LimitRectInPixelProperty, value); }
        }


        #endregion LimitRectInPixel

        #endregion 

        /// <summary>
        /// Created by the derived class's CreateROI during construction, and added to MainCanvas
        /// rather than to this control's own visual tree.
        /// </summary>
        public Shape ROIElement { get; protected set; }


        public AdornerBase Adorner { get; protected set; }

        /// <summary>
        /// Holds only the ROI's own placement, edited by Translate. As the first child of
        /// MixedTransform, it is applied before the domain matrix.
        /// </summary>
        public MatrixTransform Transform { get; protected set; } = new MatrixTransform();

        public MatrixTransform DomainTransform { get; protected set; }

        /// <summary>
        /// This one group instance is assigned to the shape once, so UpdateDomainTransform refills
        /// its children instead of replacing it.
        /// </summary>
        public TransformGroup MixedTransform { get; protected set; } = new TransformGroup();

        /// <summary>
        /// True while the adorner is in the adorner layer. It prevents adding the adorner twice and
        /// skips removal when it was never added.
        /// </summary>
        protected bool mIsAddAdorner = false;

        protected Brush SelectedBrush = Brushes.Green;

        private bool mIsAutoMoveROI = true;

        #region Constructor Desctructor

        /// <summary>
        /// CreateROI and SetROIStyles run from here, before a derived constructor body, so
        /// overrides must not rely on the derived class's own fields. Properties still hold their
        /// defaults at this point.
        /// </summary>
        public ROIBase()
        {
            InitROI();
            UpdateDomainTransform(TransformMatrix);

            Loaded += ROIBase_Loaded;
            Unloaded += ROIBase_Unloaded;
            PreviewKeyDown += ROIBase_PreviewKeyDown;
        }

        /// <summary>
        /// Marks every key press handled in the tunnelling phase, so ordinary KeyDown handlers on
        /// this control and its ancestors do not receive it.
        /// </summary>
        private void ROIBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        ~ROIBase()
        {
            ROIElement.MouseLeftButtonDown -= ROIElement_MouseLeftButtonDown;
            ROIElement = null;
            Adorner = null;
        }

        #endregion

        #region UI

        /// <summary>
        /// Rebuilds the group from the current TransformMatrix property in the order Transform,
        /// then the new DomainTransform. Transform is re-added as the same instance, so existing
        /// translations are kept.
        /// </summary>
        protected virtual void UpdateDomainTransform(Matrix domainMatrix)
        {
            #region init transform

            MixedTransform.Children.Clear();
            DomainTransform = new MatrixTransform(TransformMatrix);

            MixedTransform.Children.Add(Transform);
            MixedTransform.Children.Add(DomainTransform);

            #endregion
        }

        /// <summary>
        /// Adding the shape calls RefreshROI, which applies the stored size and moves the shape so
        /// its centre matches CenterPoint. A repeated call while the shape is on the canvas does
        /// nothing.
        /// </summary>
        public virtual void AddShape()
        {
            if (MainCanvas is null)
            {
                return;
            }
            if (!MainCanvas.Children.Contains(ROIElement))
            {
                MainCanvas.Children.Add(ROIElement);
                RefreshROI();
            }
        }

        /// <summary>
        /// Removal also deselects the ROI, which detaches the adorner, and raises
        /// OnSelectedChanged(false).
        /// </summary>
        public virtual void RemoveShape()
        {
            if (MainCanvas is null)
            {
                return;
            }
            if (MainCanvas.Children.Contains(ROIElement))
            {
                MainCanvas.Children.Remove(ROIElement);
                IsSelected = false;
                RaiseSelectedChanged(false);
            }
        }
        /// <summary>
        /// The adorner is created once and reused. The canvas click handler is attached here so
        /// that a click elsewhere deselects. With no adorner layer nothing is attached and
        /// mIsAddAdorner stays false, so a later call can retry.
        /// </summary>
        public virtual void AddAdorner()
        {
            if (!EnableEditROI)
            {
                return;
            }

            if (mIsAddAdorner == true)
            {
                return;
            }

            if (Adorner == null)
            {
                Adorner = CreateAdorner();
            }

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (layer == null)
            {
                return;
            }

            layer.Add(Adorner);

            if (this.MainCanvas is not null)
            {
                this.MainCanvas.MouseLeftButtonDown += MainCanvas_MouseLeftButtonDown;
            }
            SetSelectedStyle(true);
            mIsAddAdorner = true;
        }

        /// <summary>
        /// Reverses AddAdorner: leaves the layer, detaches the canvas click handler and restores
        /// the normal stroke.
        /// </summary>
        public virtual void RemoveAdorner()
        {
            if (mIsAddAdorner == true)
            {
                var layer = AdornerLayer.GetAdornerLayer(this);
                layer?.Remove(Adorner);

                if (this.MainCanvas is not null)
                {
                    this.MainCanvas.MouseLeftButtonDown -= MainCanvas_MouseLeftButtonDown;
                }
                SetSelectedStyle(false);
                mIsAddAdorner = false;
            }
        }

        /// <summary>
        /// The shape renders through the shared MixedTransform, so later changes to Transform or to
        /// the group's children move it without reassigning anything.
        /// </summary>
        protected virtual void InitROI()
        {
            ROIElement = CreateROI();
            SetROIStyles();
            ROIElement.RenderTransform = MixedTransform;

            ROIElement.MouseLeftButtonDown += ROIElement_MouseLeftButtonDown;
        }

        protected virtual void SetROIStyles()
        {
            ROIElement.Stroke = this.ShapeStroke;
            // Starts from 2, the StrokeThickness default, divided by the domain scale. Zoom is
            // applied only once a StrokeThickness, Zoom or TransformMatrix change recomputes the
            // value.
            ROIElement.StrokeThickness = 2 / TransformZoomX;
            ROIElement.Cursor = Cursors.Hand;
        }

        protected abstract Shape CreateROI();
        protected abstract AdornerBase CreateAdorner();
        #endregion


        #region User Input
        /// <summary>
        /// A click selects the ROI and calls AddAdorner, which ignores repeats, even if IsSelected
        /// was already true. It then notifies listeners and takes keyboard focus.
        /// </summary>
        private void ROIElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsSelected = true;
            AddAdorner();
            RaiseSelectedChanged(true);

            this.Focus();
        }

        #endregion

        #region Resize
        /// <summary>
        /// The left edge moves by deltH: width shrinks by deltH and the shape shifts by deltH along
        /// its own axes, so the right edge stays put. For example, width 100 and deltH 10 give
        /// width 90, moved 10 right. The change is rejected unless the new width stays above
        /// ROIMinimalSize (0).
        /// </summary>
        public virtual void ResizeROILeft(double deltH)
        {
            if (ShapeWidth - deltH > ROIMinimalSize)
            {
                mIsAutoMoveROI = false;
                ShapeWidth -= deltH;
                mIsAutoMoveROI = true;

                MoveROI(deltH, 0);
                this.UpdateCenterPoint();
            }
        }
        /// <summary>
        /// Only the width changes, so the left edge stays fixed. A negative deltH shrinks the
        /// shape, down to the ROIMinimalSize limit.
        /// </summary>
        public virtual void ResizeROIRight(double deltH)
        {
            if (ShapeWidth + deltH > ROIMinimalSize)
            {
                mIsAutoMoveROI = false;
                ShapeWidth += deltH;
                mIsAutoMoveROI = true;

                this.UpdateCenterPoint();
            }
        }
        /// <summary>
        /// Vertical counterpart of ResizeROILeft: the top edge moves by deltV while the bottom
        /// stays fixed.
        /// </summary>
        public virtual void ResizeROITop(double deltV)
        {
            if (ShapeHeight - deltV > ROIMinimalSize)
            {
                mIsAutoMoveROI = false;
                ShapeHeight -= deltV;
                mIsAutoMoveROI = true;

                MoveROI(0, deltV);
                this.UpdateCenterPoint();
            }
        }
        /// <summary>
        /// Vertical counterpart of ResizeROIRight: only the height changes and the top edge stays
        /// fixed.
        /// </summary>
        public virtual void ResizeROIBottom(double deltV)
        {
            if (ShapeHeight + deltV > ROIMinimalSize)
            {
                mIsAutoMoveROI = false;
                ShapeHeight += deltV;
                mIsAutoMoveROI = true;

                this.UpdateCenterPoint();
            }
        }
        #endregion

        #region Move
        /// <summary>
        /// With isPrepend true (the default, used by the resizes), the offset is applied before the
        /// current matrix, in the shape's own axes. With false, it is applied after the matrix, in
        /// Transform's output space. The size callbacks and SetCenterPoint pass false because their
        /// offsets are differences between transformed points.
        /// </summary>
        public virtual void MoveROI(double deltH, double deltV, bool isPrepend = true)
        {
            Translate(deltH, deltV, isPrepend);
        }
        protected virtual void Translate(double offsetX, double offsetY, bool isPrepend = true)
        {
            // Matrix is a value type, so the copy is edited and then assigned back; that
            // assignment is what moves the rendered shape.
            Matrix tempMatrix = Transform.Matrix;
            if (isPrepend)
            {
                tempMatrix.TranslatePrepend(offsetX, offsetY);
            }
            else
            {
                tempMatrix.Translate(offsetX, offsetY);
            }
            Transform.Matrix = tempMatrix;

            Adorner?.Update();
        }
        #endregion

        #region Invalidate
        /// <summary>
        /// Applies the stored size directly, without the ROIMinimalSize check. If the computed
        /// centre differs from CenterPoint, it translates by the difference.
        /// </summary>
        protected internal virtual void RefreshROI()
        {
            this.ROIElement.Width = ShapeWidth;
            this.ROIElement.Height = ShapeHeight;

            Point p = GetCenterPoint();

            if (this.CenterPoint != p)
            {
                Translate(CenterPoint.X - p.X, CenterPoint.Y - p.Y);
            }
        }

        public virtual void SetInLimitRect()
        {

        }

        #region Private
        /// <summary>
        /// Scales this control's RenderTransformOrigin by the shape size and maps the result
        /// through Transform only, not the domain matrix. For example, size 200×100, origin
        /// (0.5,0.5) and translation (10,20) give (110,70).
        /// </summary>
        protected virtual Point GetCenterPoint()
        {
            return Transform.Transform(new Point(ShapeWidth * this.RenderTransformOrigin.X, ShapeHeight * this.RenderTransformOrigin.Y));
        }

        /// <summary>
        /// Requires MainCanvas. It appends the offset from the current to the wanted centre, then
        /// writes the resulting centre back without re-entering this method.
        /// </summary>
        protected virtual void SetCenterPoint(Point p)
        {
            if (this.MainCanvas is null)
            {
                return;
            }
            Point center = GetCenterPoint();
            MoveROI(p.X - center.X, p.Y - center.Y, false);

            this.UpdateCenterPoint();
        }

        /// <summary>
        /// A width at or below ROIMinimalSize (0) leaves the shape unchanged, although the
        /// ShapeWidth property keeps that value.
        /// </summary>
        protected virtual void SetROIWidth(double width)
        {
            if (width <= ROIMinimalSize)
            {
                return;
            }
            this.ROIElement.Width = width;
            this.Adorner?.Update();
        }

        protected virtual void SetROIHeight(double height)
        {
            if (height <= ROIMinimalSize)
            {
                return;
            }
            this.ROIElement.Height = height;
            this.Adorner?.Update();
        }

        #endregion


        #region Method

        protected double ROIMinimalSize => 0;

        /// <summary>
        /// Takes whichever of M11 and M12 has the larger magnitude. A 90° rotated matrix (M11 0,
        /// M12 s) still yields |s|, and M11 -3 with M12 1 gives 3.
        /// </summary>
        protected internal double TransformZoomX => Math.Abs(Math.Abs(TransformMatrix.M11) > Math.Abs(TransformMatrix.M12) ? TransformMatrix.M11 : TransformMatrix.M12);
        protected internal double TransformZoomY => Math.Abs(Math.Abs(TransformMatrix.M11) > Math.Abs(TransformMatrix.M12) ? TransformMatrix.M11 : TransformMatrix.M12);
        #endregion
        #endregion

        #region Events

        private void ROIBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsShowROI)
            {
                AddShape();
            }
        }

        /// <summary>
        /// Removing the shape on unload also deselects the ROI and detaches its adorner.
        /// </summary>
        private void ROIBase_Unloaded(object sender, RoutedEventArgs e)
        {
            this.RemoveShape();
        }

        /// <summary>
        /// Attached only while the adorner is shown. Every left click on the canvas is marked
        /// handled, and the ROI is deselected when the click is not on the ROI.
        /// </summary>
        private void MainCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            Point p = e.GetPosition(sender as IInputElement);
            if (!IsHit(p))
            {
                IsSelected = false;
                RaiseSelectedChanged(false);
            }
        }

        /// <summary>
        /// Only the topmost visual at the point counts, so anything drawn above the shape there
        /// makes the test a miss.
        /// </summary>
        protected virtual bool IsHit(Point pt)
        {
            HitTestResult res = VisualTreeHelper.HitTest(MainCanvas, pt);
            if (res == null)
            {
                return false;
            }
            var hitVisual = res.VisualHit;

            return hitVisual.Equals(ROIElement) || hitVisual.Equals(Adorner);
        }

        private void RaiseSelectedChanged(bool isSelected)
        {
            OnSelectedChanged?.Invoke(this, isSelected);
        }

        /// <summary>
        /// Swaps the stroke brush between SelectedBrush and the current ShapeStroke; the thickness
        /// is left unchanged.
        /// </summary>
        protected virtual void SetSelectedStyle(bool isSelected)
        {
            if (isSelected)
            {
                ROIElement.Stroke = SelectedBrush;
            }
            else
            {
                ROIElement.Stroke = ShapeStroke;
            }
        }
        #endregion
    }
}

/*
 * Region of interest made of a line from StartPoint to EndPoint carrying CaliperCount rectangles
 * of RectangleWidth by RectangleHeight, drawn by one CaliperLine shape. Each change callback
 * forwards the new value to that shape when it exists, and RefreshROI pushes the current values
 * together once the shape is there. Changing either end also recomputes the center and sets the
 * ROI width to the line length; changing CaliperCount rebuilds the CaliperLineAdorner. The shape
 * reports its arrow line through an event, from which the ROI decides whether the adorner's corner
 * thumbs use top or bottom corners.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;
using DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    /// <summary>
    /// 卡尺矩形ROI
    /// </summary>
    public class CaliperLineROI : ROIBase
    {
        #region 属性

        #region StartPointProperty
        /// <summary>
        /// Registered with value inheritance; its callback syncs the shape and center and resets
        /// the ROI width.
        /// </summary>
        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register("StartPoint", typeof(Point), typeof(CaliperLineROI),
            new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.Inherits, OnStartPointPropertyChanged));
        public Point StartPoint
        {
            get { return (Point)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }
        /// <summary>
        /// Syncs the shape, recomputes the center, then sets the ROI width to the distance between
        /// the ends: a start of (0,0) and an end of (30,40) give width 50.
        /// </summary>
        private static void OnStartPointPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Point Data)
            {
                var roi = d as CaliperLineROI;
                roi.SetStartPoint(Data);
                roi.UpdateCenterPoint();
                //startPoint 更改，需更改roi宽度
                roi.SetROIWidth(GeometryHelper.GetDistance(Data, roi.EndPoint));
            }
        }
        #endregion

        #region EndPointProperty
        public static readonly DependencyProperty EndPointProperty = DependencyProperty.Register("EndPoint", typeof(Point), typeof(CaliperLineROI),
            new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.Inherits, OnEndPointPropertyChanged));
        public Point EndPoint
        {
            get { return (Point)GetValue(EndPointProperty); }
            set { SetValue(EndPointProperty, value); }
        }
        /// <summary>
        /// Mirror of the start point callback, applied to the end point.
        /// </summary>
        private static void OnEndPointPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Point Data)
            {
                var roi = d as CaliperLineROI;
                roi.SetEndPoint(Data);
                roi.UpdateCenterPoint();
                //endPoint 更改，需更改roi宽度
                roi.SetROIWidth(GeometryHelper.GetDistance(Data, roi.StartPoint));
            }
        }
        #endregion

        #region CaliperCountProperty
        /// <summary>
        /// Number of caliper rectangles along the line, default 4; it also sets how many
        /// corner-thumb pairs the adorner keeps.
        /// </summary>
        public static readonly DependencyProperty CaliperCountProperty = DependencyProperty.Register("CaliperCount", typeof(int), typeof(CaliperLineROI), new
            FrameworkPropertyMetadata(4, FrameworkPropertyMetadataOptions.Inherits, OnCaliperCountPropertyChanged));
        public int CaliperCount
        {
            get { return (int)GetValue(CaliperCountProperty); }
            set { SetValue(CaliperCountProperty, value); }
        }
        /// <summary>
        /// Created once by CreateROI with this ROI as its data context. Callbacks check it for null
        /// because properties can change before it exists.
        /// </summary>
        internal CaliperLine mShape;//此处为了实现ShapeHeight的绑定，如果需要移动代码到shadow，则需处理这里的绑定问题
        /// <summary>
        /// Forwards the count to the shape if it exists, then rebuilds the adorner so its thumb
        /// lists match.
        /// </summary>
        private static void OnCaliperCountPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is int Data)
            {
                var roi = d as CaliperLineROI;
                if (roi.mShape != null)
                {
                    roi.mShape.CaliperCount = Data;
                }
                roi.UpdateAfterCaliperCountChanged();
            }
        }
        #endregion

        #region 矩形宽度
        /// <summary>
        /// Width of each caliper rectangle, default 10; the corner-thumb drag and
        /// ResizeRectangleLeft/Right keep it above MinRectangleWidth.
        /// </summary>
        public double RectangleWidth
        {
            get { return (double)GetValue(RectangleWidthProperty); }
            set { SetValue(RectangleWidthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RectangleWidth.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty RectangleWidthProperty =
            DependencyProperty.Register("RectangleWidth", typeof(double), typeof(CaliperLineROI),
            new FrameworkPropertyMetadata(10d, FrameworkPropertyMetadataOptions.Inherits, OnRectangleWidthPropertyChanged));

        /// <summary>
        /// Forwards the width to the shape when it exists and calls Update on the adorner, if any.
        /// </summary>
        private static void OnRectangleWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is double Data)
            {
                var roi = d as CaliperLineROI;
                if (roi.mShape != null)
                {
                    roi.mShape.RectangleWidth = Data;
                }
                roi.Adorner?.Update();
            }
        }
        #endregion

        #region 矩形高度
        /// <summary>
        /// Height of each caliper rectangle, default 10, kept above MinRectangleHeight by the
        /// resize paths.
        /// </summary>
        public double RectangleHeight
        {
            get { return (double)GetValue(RectangleHeightProperty); }
            set { SetValue(RectangleHeightProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RectangleHeight.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty RectangleHeightProperty =
            DependencyProperty.Register("RectangleHeight", typeof(double), typeof(CaliperLineROI),
            new FrameworkPropertyMetadata(10d, FrameworkPropertyMetadataOptions.Inherits, OnRectangleHeightPropertyChanged));

        private static void OnRectangleHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is double Data)
            {
                var roi = d as CaliperLineROI;
                if (roi.mShape != null)
                {
                    roi.mShape.RectangleHeight = Data;
                }
                roi.Adorner?.Update();
            }
        }
        #endregion

        #region 隐藏矩形列表
        /// <summary>
        /// Indices of caliper rectangles to hide, passed on to the shape.
        /// </summary>
        public IEnumerable<int> HideRectangles
        {
            get { return (IEnumerable<int>)GetValue(HideRectanglesProperty); }
            set { SetValue(HideRectanglesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for HideRectangles.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HideRectanglesProperty =
            DependencyProperty.Register("HideRectangles", typeof(IEnumerable<int>), typeof(CaliperLineROI),
            new FrameworkPropertyMetadata(new List<int>(), FrameworkPropertyMetadataOptions.Inherits, OnHideRectanglesPropertyPropertyChanged));

        private static void OnHideRectanglesPropertyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a value that is a List<int> is forwarded; an IEnumerable<int> of another type,
            // or null, leaves the shape and adorner untouched.
            if (e.NewValue as List<int> is List<int> Data)
            {
                var roi = d as CaliperLineROI;
                if (roi.mShape != null)
                {
                    roi.mShape.HideRectangles = Data;
                }
                roi.Adorner?.Update();
            }
        }
        #endregion

        #region 箭头两点
        /// <summary>
        /// End points of the shape's arrow line, filled from its OnArrowLineChanged event;
        /// ArrowPoint0 decides the arrow side.
        /// </summary>
        public static readonly DependencyProperty ArrowPoint0Property = DependencyProperty.Register("ArrowPoint0", typeof(Point), typeof(CaliperLineROI), new PropertyMetadata(new Point()));
        public static readonly DependencyProperty ArrowPoint1Property = DependencyProperty.Register("ArrowPoint1", typeof(Point), typeof(CaliperLineROI), new PropertyMetadata(new Point()));

        public Point ArrowPoint0
        {
            get { return (Point)GetValue(ArrowPoint0Property); }
            set { SetValue(ArrowPoint0Property, value); }
        }

        public Point ArrowPoint1
        {
            get { return (Point)GetValue(ArrowPoint1Property); }
            set { SetValue(ArrowPoint1Property, value); }
        }
        #endregion
        #endregion
        /// <summary>
        /// Smallest rectangle height and width: 2 divided by the zoom along that axis, so the limit
        /// shrinks as zoom grows. At TransformZoomY 4 the minimum height is 0.5.
        /// </summary>
        internal double MinRectangleHeight => 2.0 / TransformZoomY;
        internal double MinRectangleWidth => 2.0 / TransformZoomX;

        #region 构造
        public CaliperLineROI()
        {

        }
        #endregion

        #region 创建实体
        /// <summary>
        /// Creates the CaliperLine once and returns that instance on later calls. Its Height and
        /// Width bind to ShapeHeight and ShapeWidth of this ROI through the data context, and its
        /// arrow event is hooked here.
        /// </summary>
        protected override Shape CreateROI()
        {
            if (this.mShape == null)
            {
                this.mShape = new CaliperLine();
                Binding heightBinding = new Binding() { Path = new PropertyPath("ShapeHeight") };
                this.mShape.SetBinding(HeightProperty, heightBinding);
                Binding widthBinding = new Binding() { Path = new PropertyPath("ShapeWidth") };
                this.mShape.SetBinding(WidthProperty, widthBinding);

                this.mShape.DataContext = this;
                this.mShape.OnArrowLineChanged += this.MShape_OnArrowLineChanged;
            }
            return this.mShape;
        }
        /// <summary>
        /// Unhooks the arrow event after the base removal; mShape itself is kept.
        /// </summary>
        public override void RemoveShape()
        {
            base.RemoveShape();
            if (this.mShape == null)
            {
                return;
            }

            this.mShape.OnArrowLineChanged -= this.MShape_OnArrowLineChanged;
        }

        /// <summary>
        /// Always a CaliperLineAdorner, which UpdateAfterCaliperCountChanged relies on when it
        /// casts.
        /// </summary>
        protected override AdornerBase CreateAdorner()
        {
            return new CaliperLineAdorner(this);
        }

        /// <summary>
        /// Calls Update on the new adorner straight away, so its thumbs reflect the current
        /// geometry.
        /// </summary>
        public override void AddAdorner()
        {
            base.AddAdorner();
            this.Adorner?.Update();
        }
        #endregion
        #region support layer
        /// <summary>
        /// Pushes every geometry value onto the shape after the base refresh. It has no null check,
        /// so CreateROI must have run. HideRectangles is not pushed here; it reaches the shape only
        /// through its change callback.
        /// </summary>
        protected internal override void RefreshROI()
        {
            base.RefreshROI();
            this.mShape.StartPoint = this.StartPoint;
            this.mShape.EndPoint = this.EndPoint;
            this.mShape.CaliperCount = this.CaliperCount;
            this.mShape.RectangleHeight = this.RectangleHeight;
            this.mShape.RectangleWidth = this.RectangleWidth;
        }
        /// <summary>
        /// Midpoint of the line: (0,0) and (10,4) give (5,2).
        /// </summary>
        protected override Point GetCenterPoint()
        {
            return new Point((this.StartPoint.X + this.EndPoint.X) / 2, (this.StartPoint.Y + this.EndPoint.Y) / 2);
        }
        /// <summary>
        /// Moves the start horizontally by deltH and keeps it only if the line stays longer than
        /// ROIMinimalSize; ResizeROIRight does the same for the end.
        /// </summary>
        public override void ResizeROILeft(double deltH)
        {
            var newPoint = new System.Windows.Point(this.StartPoint.X + deltH, this.StartPoint.Y);
            if(GeometryHelper.GetDistance(newPoint, this.EndPoint) > ROIMinimalSize)
            {
                this.StartPoint = newPoint;
            }
        }
        public override void ResizeROIRight(double deltH)
        {
            var newPoint = new System.Windows.Point(this.EndPoint.X + deltH, this.EndPoint.Y);
            if (GeometryHelper.GetDistance(this.StartPoint, newPoint) > ROIMinimalSize)
            {
                this.EndPoint = newPoint;
            }
        }
        /// <summary>
        /// Used by the adorner's end and move drags. The point is dropped, not clamped, when the
        /// line would be ROIMinimalSize long or shorter.
        /// </summary>
        public void MoveStartPoint(System.Windows.Point newLocation)
        {

            if (GeometryHelper.GetDistance(newLocation, this.EndPoint) > ROIMinimalSize)
            {
                this.StartPoint = newLocation;
            }
        }
        public void MoveEndPoint(System.Windows.Point newLocation)
        {
            if (GeometryHelper.GetDistance(this.StartPoint, newLocation) > ROIMinimalSize)
            {
                this.EndPoint = newLocation;
            }
        }
        #endregion
        #region 实现大小改变和位置移动
        /// <summary>
        /// Left-edge resize: a positive deltH narrows the rectangle (width 10 with deltH 3 gives
        /// 7), and a positive deltV lowers the height. Each change is skipped unless the result
        /// stays above its minimum.
        /// </summary>
        public void ResizeRectangleLeft(double deltH, double deltV)
        {
            if (this.RectangleWidth - deltH > this.MinRectangleWidth)
            {
                this.RectangleWidth -= deltH;
            }
            if (deltV != 0 && this.RectangleHeight - deltV > this.MinRectangleHeight)
            {
                this.RectangleHeight -= deltV;
            }
        }
        /// <summary>
        /// Right-edge resize: a positive deltH widens the rectangle, while deltV lowers the height
        /// just as on the left.
        /// </summary>
        public void ResizeRectangleRight(double deltH, double deltV)
        {
            if (this.RectangleWidth + deltH > this.MinRectangleWidth)
            {
                this.RectangleWidth += deltH;
            }
            if (deltV != 0 && this.RectangleHeight - deltV > this.MinRectangleHeight)
            {
                this.RectangleHeight -= deltV;
            }
        }
        #endregion
        #region 关联属性setter
        /// <summary>
        /// Before CreateROI there is no shape, and the point is only stored in the property;
        /// RefreshROI copies it later.
        /// </summary>
        private void SetStartPoint(Point pt)
        {
            if (this.mShape == null)
            {
                return;
            }
            this.mShape.StartPoint = pt;
        }
        private void SetEndPoint(Point pt)
        {
            if (this.mShape == null)
            {
                return;
            }
            this.mShape.EndPoint = pt;
        }
        private void UpdateAfterCaliperCountChanged()
        {
            // The adorner is removed and, if it was shown, added again; its thumbs are then
            // regenerated for the new count.
            var hadAdorner = mIsAddAdorner;
            RemoveAdorner();
            if (hadAdorner)
                AddAdorner();
            // The cast holds because CreateAdorner returns a CaliperLineAdorner.
            if (null == this.Adorner)
                return;
            ((CaliperLineAdorner)this.Adorner).UpdateResizeHeightThumbs();
        }
        #endregion

        /// <summary>
        /// Copies the arrow line's endpoints into ArrowPoint0 and ArrowPoint1, then re-decides the
        /// arrow side.
        /// </summary>
        private void MShape_OnArrowLineChanged(object arg1, Line arg2)
        {
            this.ArrowPoint0 = new Point(arg2.X1, arg2.Y1);
            this.ArrowPoint1 = new Point(arg2.X2, arg2.Y2);
            this.RefreshArrowToward();
        }

        /// <summary>
        /// Maps the arrow's first point and both ends through DomainTransform and passes them to
        /// JudgePointInRadial. A result of 1 sets IsArrowTowardOutside false, so the adorner uses
        /// bottom corners; any other result sets it true, so it uses top corners.
        /// </summary>
        private void RefreshArrowToward()
        {
            var arrowPoint = this.DomainTransform.Transform(this.ArrowPoint0);
            var startPoint = this.DomainTransform.Transform(this.StartPoint);
            var endPoint = this.DomainTransform.Transform(this.EndPoint);
            var r = GeometryHelper.JudgePointInRadial(startPoint, endPoint, arrowPoint);
            if (r == 1)
            {
                this.mShape.IsArrowTowardOutside = false;
            }
            else
            {
                this.mShape.IsArrowTowardOutside = true;
            }
        }

    }
}

/*
 * Models an arc-shaped caliper region of interest. Its circle (center, radius, start and end
 * angle) lives in dependency properties, alongside three derived points: the two arc ends and the
 * arc's middle point. Changing a circle property recomputes those points and pushes the center,
 * the angles and the large-arc flag into a CaliperCircle shape; the shape's other properties
 * follow this object through data bindings. The Move and Resize methods take a new handle location
 * or a drag delta. They move the points first and then solve the circle back from them, holding
 * isUpdating so the property callbacks do not rebuild the points from half-updated angles.
 */
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;
using DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Shapes;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs;

public class CaliperArcROI : ROIBase
{
    // The attributes which are the components of the polyline
    public Point StartPoint { get; set; }
    /// <summary>
    /// EndPoint and CenterPointOnArc, like StartPoint, are plain properties with no change
    /// callbacks. UpdatePointsByAngle, RefreshROI and the Move methods keep them in step with the
    /// circle.
    /// </summary>
    public Point EndPoint { get; set; }
    public Point CenterPointOnArc { get; set; }

    // The dependency property of Circle center
    public static readonly DependencyProperty CircleCenterProperty =
        DependencyProperty.Register("CircleCenter", typeof(Point), typeof(CaliperArcROI),
            new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.Inherits,
                OnCircleCenterPropertyChanged));
    /// <summary>
    /// Registered with Inherits, so a value set on an ancestor element flows down to this ROI
    /// unless set locally, as with the other properties here.
    /// </summary>
    public Point CircleCenter
    {
        get => (Point)GetValue(CircleCenterProperty);
        set => SetValue(CircleCenterProperty, value);
    }
    private static void OnCircleCenterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var newValue = e.NewValue;
        // The points are recomputed before Adorner.Update, so anything the refresh reads from
        // StartPoint, EndPoint or CenterPointOnArc is already current. While isUpdating is set,
        // only the adorner refresh takes effect.
        if (newValue is Point newCircleCenter)
        {
            var geometry = (CaliperArcROI)d;
            geometry.UpdatePointsByAngle();
            geometry.Adorner?.Update();
        }
    }
    // The dependency property of Circle radius
    public static readonly DependencyProperty RadiusProperty =
        DependencyProperty.Register("Radius", typeof(double), typeof(CaliperArcROI),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.Inherits,
                OnRadiusPropertyChanged));
    public double Radius
    {
        get => (double)GetValue(RadiusProperty);
        set => SetValue(RadiusProperty, value);
    }
    private static void OnRadiusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var geometry = (CaliperArcROI)d;
        geometry.UpdatePointsByAngle();
        geometry.Adorner?.Update();
    }
    // the dependency property of start angle
    public static readonly DependencyProperty StartAngleProperty =
        DependencyProperty.Register("StartAngle", typeof(double), typeof(CaliperArcROI),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.Inherits,
                OnStartAnglePropertyChanged));
    public double StartAngle
    {
        get => (double)GetValue(StartAngleProperty);
        set => SetValue(StartAngleProperty, value);
    }
    private static void OnStartAnglePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var geometry = (CaliperArcROI)d;
        geometry.UpdatePointsByAngle();
        geometry.Adorner?.Update();
    }
    // the dependency property of end angle
    public static readonly DependencyProperty EndAngleProperty =
        DependencyProperty.Register("EndAngle", typeof(double), typeof(CaliperArcROI),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.Inherits,
                OnEndAnglePropertyChanged));
    public double EndAngle
    {
        get => (double)GetValue(EndAngleProperty);
        set => SetValue(EndAngleProperty, value);
    }
    private static void OnEndAnglePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var geometry = (CaliperArcROI)d;
        geometry.UpdatePointsByAngle();
        geometry.Adorner?.Update();
    }
    // the dependency property of caliper count
    public static readonly DependencyProperty CaliperCountProperty =
        DependencyProperty.Register("CaliperCount", typeof(int), typeof(CaliperArcROI),
            new FrameworkPropertyMetadata(4, FrameworkPropertyMetadataOptions.Inherits,
                OnCaliperCountPropertyChanged));
    /// <summary>
    /// Defaults to 4. A change rebuilds the adorner rather than just refreshing it, because the box
    /// thumbs depend on the count.
    /// </summary>
    public int CaliperCount
    {
        get => (int)GetValue(CaliperCountProperty);
        set => SetValue(CaliperCountProperty, value);
    }
    private static void OnCaliperCountPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var newValue = e.NewValue;
        if (newValue is int newCaliperCount)
        {
            var geometry = (CaliperArcROI)d;
            geometry.UpdateAfterCaliperCountChanged();
        }
    }
    // the dependency property of RectangleWidth
    public static readonly DependencyProperty RectangleWidthProperty =
        DependencyProperty.Register("RectangleWidth", typeof(double), typeof(CaliperArcROI),
            new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.Inherits,
                OnRectangleWidthPropertyChanged));
    /// <summary>
    /// Defaults to 10. Only the adorner is refreshed here; the drawn shape picks up the new value
    /// through the binding set in CreateROI.
    /// </summary>
    public double RectangleWidth
    {
        get => (double)GetValue(RectangleWidthProperty);
        set => SetValue(RectangleWidthProperty, value);
    }
    private static void OnRectangleWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var newValue = e.NewValue;
        if (newValue is double)
        {
            var geometry = (CaliperArcROI)d;
            geometry.Adorner?.Update();
        }
    }
    // the dependency property of RectangleHeight
    public static readonly DependencyProperty RectangleHeightProperty =
        DependencyProperty.Register("RectangleHeight", typeof(double), typeof(CaliperArcROI),
            new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.Inherits,
                OnRectangleHeightPropertyChanged));
    public double RectangleHeight
    {
        get => (double)GetValue(RectangleHeightProperty);
        set => SetValue(RectangleHeightProperty, value);
    }
    private static void OnRectangleHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var newValue = e.NewValue;
        if (newValue is double)
        {
            var geometry = (CaliperArcROI)d;
            geometry.Adorner?.Update();
        }
    }
    // The dependency property of the arrow direction
    public static readonly DependencyProperty IsArrowTowardOutsideProperty =
        DependencyProperty.Register("IsArrowTowardOutside", typeof(bool), typeof(CaliperArcROI), new FrameworkPropertyMetadata(true,
            FrameworkPropertyMetadataOptions.Inherits, OnIsArrowTopToBottomChanged));
    /// <summary>
    /// Defaults to true. It decides in the Resize methods whether a downward drag grows or shrinks
    /// RectangleHeight.
    /// </summary>
    public bool IsArrowTowardOutside
    {
        get => (bool)GetValue(IsArrowTowardOutsideProperty);
        set => SetValue(IsArrowTowardOutsideProperty, value);
    }
    private static void OnIsArrowTopToBottomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var newValue = e.NewValue;
        if (newValue is bool isArrowTopToBottom)
        {
            var geometry = (CaliperArcROI)d;
            geometry.Adorner?.Update();
        }

    }

    /// <summary>
    /// Created once by CreateROI. UpdateShape and MoveCircleCenter write to it directly, so they
    /// require CreateROI to have run.
    /// </summary>
    internal CaliperCircle mShape;

    /// <summary>
    /// Absolute distance of CenterPointOnArc from the chord StartPoint–EndPoint.
    /// ResizeStartOrEndPoint keeps it fixed while an end is dragged, and for a full circle it is
    /// set to the diameter.
    /// </summary>
    double arcHeight;
    /// <summary>
    /// Which side of the chord the middle point lies on, as JudgePointInLine reports it.
    /// MoveCenterPoint compares the new side against it to detect a crossing.
    /// </summary>
    double side;
    /// <summary>
    /// While true, UpdatePointsByAngle returns at once. This lets the Move methods set
    /// CircleCenter, Radius and the angles one by one without each callback recomputing the points
    /// from a mix of old and new values.
    /// </summary>
    bool isUpdating = false;
    protected override Shape CreateROI()
    {
        if (mShape == null)
        {
            // Radius, box size, count, arrow direction and element size are bound. CenterPoint,
            // the angles and IsLargeArc are instead pushed by UpdateShape.
            mShape = new CaliperCircle();
            mShape.SetBinding(CaliperCircle.RadiusProperty, new Binding("Radius"));
            mShape.SetBinding(CaliperCircle.RectangleWidthProperty, new Binding("RectangleWidth"));
            mShape.SetBinding(CaliperCircle.RectangleHeightProperty, new Binding("RectangleHeight"));
            mShape.SetBinding(CaliperCircle.CaliperCountProperty, new Binding("CaliperCount"));
            mShape.SetBinding(CaliperCircle.IsArrowTowardOutsideProperty, new Binding("IsArrowTowardOutside"));
            mShape.SetBinding(Shape.HeightProperty, new Binding("ShapeHeight"));
            mShape.SetBinding(Shape.WidthProperty, new Binding("ShapeWidth"));
            // The bindings carry only a path, so they resolve against this ROI through the
            // DataContext.
            mShape.DataContext = this;
        }
        return mShape;
    }

    protected override AdornerBase CreateAdorner()
    {
        return new CaliperArcAdorner(this);
    }

    public override void AddAdorner()
    {
        base.AddAdorner();
        // The adorner is refreshed once it exists, so its handles are placed from the current
        // geometry.
        this.Adorner?.Update();
    }

    protected internal override void RefreshROI()
    {
        ROIElement.Width = ShapeWidth;
        ROIElement.Height = ShapeHeight;

        StartPoint = GeometryHelper.GetPointOnCircle(CircleCenter, Radius, StartAngle);
        EndPoint = GeometryHelper.GetPointOnCircle(CircleCenter, Radius, EndAngle);
        // The middle point sits at the start angle plus half the normalized span; for example,
        // start 30 with a span of 120 gives 90.
        CenterPointOnArc = GeometryHelper.GetPointOnCircle(CircleCenter, Radius, StartAngle + GeometryHelper.GetNormaizeAngle(EndAngle - StartAngle) / 2);
        double orientedArcHeight = GeometryHelper.GetSignedDistance(StartPoint, EndPoint, CenterPointOnArc);
        // The signed distance is reduced to a length here; the side is kept separately, in side.
        arcHeight = Math.Abs(orientedArcHeight);
        side = GeometryHelper.JudgePointInLine(StartPoint, EndPoint, CenterPointOnArc);

        UpdateCenterPoint();
        UpdateShape();
    }
    /// <summary>
    /// Delegates to UpdateCenterPoint, so the center comes from the current geometry.
    /// </summary>
    protected override void SetCenterPoint(Point p)
    {
        UpdateCenterPoint();
    }

    protected override void SetROIHeight(double height)
    {
        Adorner?.Update();
    }

    protected override void SetROIWidth(double width)
    {
        Adorner?.Update();
    }

    /// <summary>
    /// The limits are fixed in screen units, then divided by the zoom into ROI units. At
    /// TransformZoomY 4 the height must stay between 0.5 and 2500.
    /// </summary>
    internal double MinRectangleHeight => 2 / this.TransformZoomY;
    internal double MinRectangleWidth => 2 / this.TransformZoomX;
    internal double MaxRectangleHeight => 10000 / this.TransformZoomY;
    internal double MaxRectangleWidth => 10000 / this.TransformZoomX;
    /// <summary>
    /// Ignored when the new start would come within ROIMinimalSize of EndPoint. Otherwise the
    /// circle is re-solved with the same arc height.
    /// </summary>
    public void MoveStartPoint(Point newLocation)
    {
        if (GeometryHelper.GetDistance(newLocation, EndPoint) > this.ROIMinimalSize)
        {
            StartPoint = newLocation;
            ResizeStartOrEndPoint(isStartPoint: true);
            UpdateShape();
        }
    }
    public void MoveEndPoint(Point newLocation)
    {
        if (GeometryHelper.GetDistance(StartPoint, newLocation) > this.ROIMinimalSize)
        {
            EndPoint = newLocation;
            ResizeStartOrEndPoint(isStartPoint: false);
            UpdateShape();
        }
    }
    /// <summary>
    /// A full circle only changes its radius. An arc moves its middle point along the line through
    /// CircleCenter perpendicular to the chord, then re-solves the circle through the fixed ends.
    /// </summary>
    public void MoveCenterPoint(Point newLocation)
    {
        isUpdating = true;

        // A span that normalizes to exactly 360 degrees is treated as a full circle.
        var isCircle = (GeometryHelper.GetNormaizeAngle(EndAngle - StartAngle) == 360);
        Point realNewLocation = newLocation;

        if (isCircle)
        {
            CenterPointOnArc = realNewLocation;
            Radius = GeometryHelper.GetDistance(CircleCenter, CenterPointOnArc);
            StartPoint = GeometryHelper.GetPointOnCircle(CircleCenter, Radius, StartAngle);
            EndPoint = GeometryHelper.GetPointOnCircle(CircleCenter, Radius, EndAngle);
            // For a full circle the height from the chord is taken as the diameter.
            arcHeight = Radius * 2;
            UpdateShape();
            isUpdating = false;
            return;
        }

        var Angle = GeometryHelper.GetAngleOfLine(StartPoint, EndPoint);

        // p lies on the line through the dragged location parallel to the chord, and q on the line
        // through CircleCenter perpendicular to it. Their intersection projects the drag onto that
        // perpendicular.
        var p = GeometryHelper.GetPoint2InLine(realNewLocation, Angle, 1);
        var q = GeometryHelper.GetPoint2InLine(CircleCenter, Angle + 90, 1);

        // Parallel lines give no intersection, and the drag is then ignored.
        if (!GeometryHelper.TryGetIntersection(CircleCenter, q, realNewLocation, p, out realNewLocation))
        {
            return;
        }
        CenterPointOnArc = realNewLocation;
        // The circle is rebuilt through the two unchanged ends and the projected middle point, and
        // the radius and angles are read back from it.
        CircleCenter = GeometryHelper.GetCircleCenter(StartPoint, EndPoint, CenterPointOnArc);
        Radius = GeometryHelper.GetDistance(CircleCenter, StartPoint);
        StartAngle = GeometryHelper.GetAngleOfLine(CircleCenter, StartPoint);
        EndAngle = GeometryHelper.GetAngleOfLine(CircleCenter, EndPoint);

        double orientedArcHeight = GeometryHelper.GetSignedDistance(StartPoint, EndPoint, realNewLocation);
        arcHeight = Math.Abs(orientedArcHeight);

        int thisSide = GeometryHelper.JudgePointInLine(StartPoint, EndPoint, CenterPointOnArc);
        // A product below zero means the middle point has crossed the chord. The ends and angles
        // are then swapped, and side takes the new sign so the next crossing is measured against
        // it.
        if (this.side * thisSide < 0)
        {
            this.side = thisSide;

            Point swapPoint = StartPoint;
            StartPoint = EndPoint;
            EndPoint = swapPoint;

            StartAngle = GeometryHelper.GetAngleOfLine(CircleCenter, StartPoint);
            EndAngle = GeometryHelper.GetAngleOfLine(CircleCenter, EndPoint);
        }

        UpdateShape();
        isUpdating = false;

    }

    /// <summary>
    /// A pure translation: Radius and both angles stay as they are, and the three points are
    /// recomputed around the moved center.
    /// </summary>
    public void MoveCircleCenter(double deltH, double deltV)
    {
        isUpdating = true;
        CircleCenter = new Point(CircleCenter.X + deltH, CircleCenter.Y + deltV);
        StartPoint = GeometryHelper.GetPointOnCircle(CircleCenter, Radius, StartAngle);
        EndPoint = GeometryHelper.GetPointOnCircle(CircleCenter, Radius, EndAngle);
        CenterPointOnArc = GeometryHelper.GetPointOnCircle(CircleCenter, Radius, StartAngle + GeometryHelper.GetNormaizeAngle(EndAngle - StartAngle) / 2);

        mShape.CenterPoint = CircleCenter;

        UpdateShape();
        isUpdating = false;
    }

    /// <summary>
    /// Dragging the left edge right by deltH narrows the box by deltH. The new width is applied
    /// only if it stays inside the zoom-scaled minimum and maximum.
    /// </summary>
    public void ResizeRectangleLeft(double deltH, double deltV)
    {
        if ((RectangleWidth - deltH > MinRectangleWidth) && (RectangleWidth - deltH < MaxRectangleWidth))
            RectangleWidth -= deltH;

        // A purely horizontal drag leaves the height alone.
        if (deltV == 0) return;
        // With arrows pointing inward, a downward drag (positive deltV) shrinks the height; with
        // arrows pointing outward, it grows it.
        if (!IsArrowTowardOutside)
        {
            if ((RectangleHeight - deltV > MinRectangleHeight) && (RectangleHeight - deltV < MaxRectangleHeight))
                RectangleHeight -= deltV;
        }
        else
        {
            if ((RectangleHeight + deltV > MinRectangleHeight) && (RectangleHeight + deltV < MaxRectangleHeight))
                RectangleHeight += deltV;
        }
    }

    /// <summary>
    /// Dragging the right edge right by deltH widens the box by deltH, applied if the result stays
    /// above the minimum width. Height follows the same arrow-direction rule as
    /// ResizeRectangleLeft.
    /// </summary>
    public void ResizeRectangleRight(double deltH, double deltV)
    {
        if (RectangleWidth + deltH > MinRectangleWidth)
            RectangleWidth += deltH;

        if (deltV == 0) return;
        if (!IsArrowTowardOutside)
        {
            if (RectangleHeight - deltV > MinRectangleHeight)
                RectangleHeight -= deltV;
        }
        else
        {
            if (RectangleHeight + deltV > MinRectangleHeight)
                RectangleHeight += deltV;
        }
    }

    /// <summary>
    /// Rebuilds the three points, arcHeight and side from CircleCenter, Radius and the angles, then
    /// updates the shape. It is the common path for every circle property callback.
    /// </summary>
    public void UpdatePointsByAngle()
    {
        if (isUpdating)
        {
            return;
        }

        this.StartPoint = GeometryHelper.GetPointOnCircle(CircleCenter, Radius, StartAngle);
        this.CenterPointOnArc = GeometryHelper.GetPointOnCircle(CircleCenter, Radius, StartAngle + GeometryHelper.GetNormaizeAngle(EndAngle - StartAngle) / 2);
        this.EndPoint = GeometryHelper.GetPointOnCircle(CircleCenter, Radius, EndAngle);
        double orientedArcHeight = GeometryHelper.GetSignedDistance(this.StartPoint, this.EndPoint, this.CenterPointOnArc);
        this.arcHeight = Math.Abs(orientedArcHeight);
        this.side = GeometryHelper.JudgePointInLine(this.StartPoint, this.EndPoint, this.CenterPointOnArc);

        UpdateShape();
    }

    /// <summary>
    /// The dragged end is already stored; pointToMove holds the other, fixed end. With half chord
    /// l1 = 4 and arcHeight = 3, rotateAngle is about 36.87 and newLength is 5, which reaches the
    /// point 3 off the chord above its midpoint. Moving the start uses 180 minus that angle,
    /// because the direction is taken from EndPoint back along the chord. The circle is then solved
    /// through both ends and that point.
    /// </summary>
    void ResizeStartOrEndPoint(bool isStartPoint)
    {
        isUpdating = true;
        var pointToMove = isStartPoint ? EndPoint : StartPoint;

        var baseAngle = GeometryHelper.GetAngleOfLine(StartPoint, EndPoint);
        var l1 = GeometryHelper.GetDistance(StartPoint, EndPoint) / 2;
        var rotateAngle = GeometryHelper.RadianToAngle(Math.Atan(arcHeight / l1));
        if (isStartPoint)
        {
            rotateAngle = 180 - rotateAngle;
        }
        var newAngle = baseAngle - rotateAngle;
        var newLength = Math.Sqrt(Math.Pow(l1, 2) + Math.Pow(arcHeight, 2));

        var newLocation = new Point(pointToMove.X + newLength * Math.Cos(GeometryHelper.AngleToRadian(newAngle)), pointToMove.Y + newLength * Math.Sin(GeometryHelper.AngleToRadian(newAngle)));

        CircleCenter = GeometryHelper.GetCircleCenter(StartPoint, EndPoint, newLocation);
        Radius = GeometryHelper.GetDistance(CircleCenter, StartPoint);
        StartAngle = GeometryHelper.GetAngleOfLine(CircleCenter, StartPoint);
        EndAngle = GeometryHelper.GetAngleOfLine(CircleCenter, EndPoint);

        CenterPointOnArc = GeometryHelper.GetPointOnCircle(CircleCenter, Radius, StartAngle + GeometryHelper.GetNormaizeAngle(EndAngle - StartAngle) / 2);
        this.side = GeometryHelper.JudgePointInLine(this.StartPoint, this.EndPoint, this.CenterPointOnArc);
        isUpdating = false;
    }

    /// <summary>
    /// IsLargeArc is set when the normalized span is 180 or more. For example, a span that
    /// normalizes to 220 degrees is drawn the long way round the circle.
    /// </summary>
    private void UpdateShape()
    {
        var angle = EndAngle - StartAngle;
        mShape.IsLargeArc = (GeometryHelper.GetNormaizeAngle(angle) >= 180);
        mShape.CenterPoint = this.CircleCenter;
        mShape.StartAngle = this.StartAngle;
        mShape.EndAngle = this.EndAngle;
    }

    /// <summary>
    /// The adorner is removed first and, if it was shown, added again. The box thumbs are then
    /// rebuilt for the new count.
    /// </summary>
    private void UpdateAfterCaliperCountChanged()
    {
        // Read before RemoveAdorner, so the shown state from before the count change decides
        // whether to add it back.
        var hadAdorner = mIsAddAdorner;
        this.RemoveAdorner();
        if (hadAdorner)
        {
            this.AddAdorner();
        }

        // With no adorner there are no thumbs to rebuild.
        if (Adorner == null)
        {
            return;
        }

        ((CaliperArcAdorner)Adorner).UpdateResizeHeightThumbs();
    }
}

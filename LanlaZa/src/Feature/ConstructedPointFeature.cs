/*
 * Computes one point from other features' geometry, with PointType choosing the method: a circle's
 * centre, a weighted point on a line or between two points, a point projected onto a line, the
 * intersection of two lines, or a plane's highest or lowest fit point. Changing PointType or any
 * input rebuilds the source monitors for just the inputs that type reads, then recomputes through
 * FigureOut. A change of PointType also resets the hidden *Visible flags that the settings bind
 * to. Position is watched on its own. OutputPoint is created once and then written field by field
 * rather than replaced, and its Valid flag follows the validity of the inputs used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using LanlaZa;
using LanlaZa.Framework;
using LanlaZa.Algorithm;

namespace LanlaZa.Feature
{
    public class ConstructedPointFeature : FeatureBase
    {
        #region Properties
        /// <summary>
        /// The constructor never sets this field, so a new feature starts with the default value of
        /// ConstructedPointType, and SetPropertyVisibility in the constructor works from that
        /// default.
        /// </summary>
        private ConstructedPointType mPointType;
        [Setting(DisplayTitle = "LanlaZa.PointType")]
        public ConstructedPointType PointType
        { 
            get { return mPointType; }
            set
            {
                // Both follow-up calls run only when Set reports a change. Monitors have to be
                // rebuilt because each type watches a different set of inputs, and
                // SetSourceMonitor ends by recomputing; the visibility flags then hide inputs the
                // new type ignores.
                if (Set(ref mPointType, value, () => PointType))
                {
                    SetSourceMonitor();
                    SetPropertyVisibility();
                }
            }
        }
        private PointData mInputPoint;
        /// <summary>
        /// Both point inputs name InputPointFilter, which yields this feature's own OutputPoint, as
        /// their selection filter.
        /// </summary>
        [Setting(Type = SettingType.PointData, DisplayTitle = "LanlaZa.Feature.Point",BindingVisible =true,
            VisibleProperty = "InputPointVisible", SetFilter = true, FilterProperty = "InputPointFilter")]
        public PointData InputPoint
        {
            get { return mInputPoint; }
            set 
            { 
                // SetSourceMonitor rebuilds monitors and recomputes even when the current
                // PointType does not read this input.
                if (Set(ref mInputPoint, value, () => InputPoint))
                {
                    SetSourceMonitor();
                }
            }
        }
        private PointData mInputPoint2;
        [Setting(Type = SettingType.PointData, DisplayTitle = "LanlaZa.Point2", BindingVisible = true,
            VisibleProperty = "InputPoint2Visible", SetFilter = true, FilterProperty = "InputPointFilter")]
        public PointData InputPoint2
        {
            get { return mInputPoint2; }
            set
            {
                if (Set(ref mInputPoint2, value, () => InputPoint2))
                {
                    SetSourceMonitor();
                }
            }
        }
        private LineData mLine;
        [Setting(Type = SettingType.LineData, DisplayTitle = "LanlaZa.Feature.Line", BindingVisible = true,
            VisibleProperty = "LineVisible")]
        public LineData Line
        {
            get { return mLine; }
            set 
            { 
                if(Set(ref mLine, value, () => Line))
                {                    
                    SetSourceMonitor();
                }
            }
        }
        private LineData mLine2;
        [Setting(Type = SettingType.LineData, DisplayTitle = "LanlaZa.Line2", BindingVisible = true,
            VisibleProperty = "Line2Visible")]
        public LineData Line2
        {
            get { return mLine2; }
            set
            {
                if (Set(ref mLine2, value, () => Line2))
                {
                    SetSourceMonitor();
                }
            }
        }
        private CircleData mCircle;
        [Setting(Type = SettingType.CircleData, DisplayTitle = "LanlaZa.Feature.Circle", BindingVisible = true,
            VisibleProperty = "CircleVisible")]
        public CircleData Circle
        {
            get { return mCircle; }
            set 
            { 
                if(Set(ref mCircle, value, () => Circle))
                {                    
                    SetSourceMonitor();
                }
            }
        }
        private PlaneData mPlane;
        [Setting(Type = SettingType.PlaneData, DisplayTitle = "LanlaZa.Feature.Plane", BindingVisible = true,
            VisibleProperty = "PlaneVisible")]
        public PlaneData Plane
        {
            get { return mPlane; }
            set
            {
                if (Set(ref mPlane, value, () => Plane))
                {
                    SetSourceMonitor();
                }
            }
        }
        /// <summary>
        /// This is the weight given to the end or second point: 0 gives the start or first point, 1
        /// gives the end or second, and the default 0.5 gives the midpoint. The setting bounds it
        /// to 0..1, and FigureOut uses the value as given.
        /// </summary>
        private double mPosition;
        [Setting(DisplayTitle = "LanlaZa.Position", BindingVisible = true, VisibleProperty = "PositionVisible",
            MinCheck = true, MinValue = 0, MaxCheck = true,MaxValue = 1)]
        public double Position
        {
            get { return mPosition; }
            // This setter does not call SetSourceMonitor; the constructor's
            // MonitorSinglePropertyUpdate registration is what ties Position changes to
            // recomputation.
            set { Set(ref mPosition, value, () => Position); }
        }
        /// <summary>
        /// These hidden flags are referenced by name through VisibleProperty on the input settings.
        /// Their initial values are overwritten when the constructor calls SetPropertyVisibility.
        /// </summary>
        private bool mInputPointVisible=false;
        [Setting(Hidden = true)]
        public bool InputPointVisible
        { 
            get { return mInputPointVisible; }
            set { Set(ref mInputPointVisible, value, () => InputPointVisible); }
        }
        private bool mInputPoint2Visible;
        [Setting(Hidden = true)]
        public bool InputPoint2Visible
        { 
            get { return mInputPoint2Visible; }
            set { Set(ref mInputPoint2Visible, value, () => InputPoint2Visible); }
        }
        private bool mLineVisible = false;
        [Setting(Hidden = true)]
        public bool LineVisible
        {
            get { return mLineVisible; }
            set { Set(ref mLineVisible, value, () => LineVisible); }
        }
        private bool mLine2Visible = false;
        [Setting(Hidden = true)]
        public bool Line2Visible
        {
            get { return mLine2Visible; }
            set { Set(ref mLine2Visible, value, () => Line2Visible); }
        }
        private bool mCircleVisible=true;
        [Setting(Hidden = true)]
        public bool CircleVisible
        {
            get { return mCircleVisible; }
            set { Set(ref mCircleVisible, value, () => CircleVisible); }
        }
        private bool mPlaneVisible = true;
        [Setting(Hidden = true)]
        public bool PlaneVisible
        {
            get { return mPlaneVisible; }
            set { Set(ref mPlaneVisible, value, () => PlaneVisible); }
        }
        private bool mPositionVisible=false;
        [Setting(Hidden = true)]
        public bool PositionVisible
        {
            get { return mPositionVisible; }
            set { Set(ref mPositionVisible, value, () => PositionVisible); }
        }
        public Object[] InputPointFilter 
        { 
            get 
            {
                // A new array is built on each access, so it always holds the current OutputPoint
                // instance.
                return new Object[] { this.OutputPoint }; 
            } 
        }
        private PointData mOutputPoint;
        [Setting(Hidden = true)]
        [VisualElement(Type =VisualType.PointData)]
        public PointData OutputPoint 
        {
            get { return mOutputPoint; }
            set 
            { 
                if(Set(ref mOutputPoint, value, () => OutputPoint))
                {
                    // RelateNameWith ties the point's name to this feature; it is skipped when the
                    // point is set to null.
                    if (value != null)
                    {
                        mOutputPoint.RelateNameWith(this, "");
                    }                    
                }
            }
        }
        public override DataBase Data
        {
            // OutputPoint is exposed as this feature's result.
            get { return OutputPoint; }
        }
        #endregion

        #region Algorithm
        /// <summary>
        /// The type test and the null test share each condition, so a type whose required inputs
        /// are missing falls through to the final else. For example, CenterOfCircle with a null
        /// Circle returns false and leaves OutputPoint's previous coordinates, validity and
        /// timestamp untouched. Every matched branch writes OutputPoint, sets Valid, stamps the
        /// time and returns true.
        /// </summary>
        public override bool FigureOut()
        {
            // 圆心
            if (PointType == ConstructedPointType.CenterOfCircle && Circle != null)
            {
                // CopyTo writes the centre into the existing OutputPoint instance, and validity
                // follows the circle.
                this.Circle.Center.CopyTo(OutputPoint);
                this.OutputPoint.Valid = this.Circle.Valid;
            }
            // 线段中点
            else if (PointType == ConstructedPointType.MidOfLine && Line != null)
            {
                // This is linear interpolation from start to end. With start X 0, end X 10 and
                // Position 0.25, X = 0*0.75 + 10*0.25 = 2.5. The pixel coordinates below use the
                // same weights.
                OutputPoint.X = Line.StartPoint.X * (1-Position) + Line.EndPoint.X * Position;
                OutputPoint.Y = Line.StartPoint.Y * (1 - Position) + Line.EndPoint.Y * Position;
                OutputPoint.Z = Line.StartPoint.Z * (1 - Position) + Line.EndPoint.Z * Position;
                OutputPoint.XPixel = Line.StartPoint.XPixel * (1 - Position) + Line.EndPoint.XPixel * Position;
                OutputPoint.YPixel = Line.StartPoint.YPixel * (1 - Position) + Line.EndPoint.YPixel * Position;
                // Validity follows the line alone, whatever the value of Position.
                this.OutputPoint.Valid = this.Line.Valid;
            }
            // 两点中点
            else if (PointType == ConstructedPointType.MidOfTwoPoints && InputPoint != null && InputPoint2 != null)
            {
                // The formula is the same as for a line, with InputPoint as the start and
                // InputPoint2 as the end. The result is valid only if both points are.
                OutputPoint.X = InputPoint.X * (1-Position) + InputPoint2.X * Position;
                OutputPoint.Y = InputPoint.Y * (1 - Position) + InputPoint2.Y * Position;
                OutputPoint.Z = InputPoint.Z * (1 - Position) + InputPoint2.Z * Position;
                OutputPoint.XPixel = InputPoint.XPixel * (1 - Position) + InputPoint2.XPixel * Position;
                OutputPoint.YPixel = InputPoint.YPixel * (1 - Position) + InputPoint2.YPixel * Position;
                this.OutputPoint.Valid = InputPoint.Valid && InputPoint2.Valid;
            }
            // 点投影到线
            else if (PointType == ConstructedPointType.ProjectedToLine && InputPoint != null && Line != null)
            {
                // The Operator call writes into OutputPoint, and validity comes only from the two
                // inputs, not from the outcome of the projection.
                Operator.CalPointLinePerpendicularIntersectPoint(InputPoint, Line, OutputPoint);
                this.OutputPoint.Valid = InputPoint.Valid && Line.Valid;
            }
            // 线段交点
            else if (PointType == ConstructedPointType.IntersectOfLines && Line != null && Line2 != null)
            {
                // Validity comes only from the two lines; the intersection call's outcome is not
                // checked here.
                Operator.CalLinesIntersectPoint_XYPlane(Line, Line2, OutputPoint);
                this.OutputPoint.Valid = Line.Valid && Line2.Valid;
            }
            // 高点
            else if (PointType == ConstructedPointType.HighestOfPlaneFitPoints && Plane != null)
            {
                // The plane, its HighestOfFitPoints entry and that entry's validity must all hold.
                // Point3 supplies the world X, Y and Z, and Point2 supplies the pixel coordinates.
                if (Plane.HighestOfFitPoints != null && Plane.Valid && Plane.HighestOfFitPoints.Valid)
                {
                    OutputPoint.X = Plane.HighestOfFitPoints.Point3.X;
                    OutputPoint.Y = Plane.HighestOfFitPoints.Point3.Y;
                    OutputPoint.Z = Plane.HighestOfFitPoints.Point3.Z;
                    OutputPoint.XPixel = Plane.HighestOfFitPoints.Point2.X;
                    OutputPoint.YPixel = Plane.HighestOfFitPoints.Point2.Y;
                    OutputPoint.Valid = true;
                }
                else
                {
                    // Only Valid is cleared and the old coordinates remain; the method still
                    // stamps the time and returns true.
                    OutputPoint.Valid = false;
                }
            }
            // 低点
            else if (PointType == ConstructedPointType.LowestOfPlaneFitPoints && Plane != null)
            {
                // This mirrors the highest-point branch, reading LowestOfFitPoints instead.
                if (Plane.LowestOfFitPoints != null && Plane.Valid && Plane.LowestOfFitPoints.Valid)
                {
                    OutputPoint.X = Plane.LowestOfFitPoints.Point3.X;
                    OutputPoint.Y = Plane.LowestOfFitPoints.Point3.Y;
                    OutputPoint.Z = Plane.LowestOfFitPoints.Point3.Z;
                    OutputPoint.XPixel = Plane.LowestOfFitPoints.Point2.X;
                    OutputPoint.YPixel = Plane.LowestOfFitPoints.Point2.Y;
                    OutputPoint.Valid = true;
                }
                else
                {
                    OutputPoint.Valid = false;
                }
            }
            else
            {
                // No timestamp is set on this path, so consumers see no update.
                return false;
            }
            // This runs for every matched branch, including the plane branches that mark the point
            // invalid.
            OutputPoint.SetTimestamp();
            return true;
        }
        #endregion

        /// <summary>
        /// Position and the two visibility fields are assigned directly, with no change
        /// notification. OutputPoint must exist before anything can recompute into it.
        /// SetPropertyVisibility then replaces the visibility defaults according to the default
        /// PointType.
        /// </summary>
        public ConstructedPointFeature()
        {
            mPosition = 0.5;
            mCircleVisible = true;
            mPlaneVisible = true;
            Name = Language.Translate("LanlaZa.Feature.ConstructedPointFeature") + " " + this.Id;
            OutputPoint = PointData.CreateInstance(true);
            SetPropertyVisibility();
            
            // Only Position is registered here, because its setter triggers no recomputation of
            // its own.
            MonitorSinglePropertyUpdate(() => Position);
        }

        #region Clone
        public override ModuleBase Clone()
        {
            // Cloning builds a fresh instance, with its own OutputPoint, and copies settings into
            // it.
            ConstructedPointFeature mCloned = new ConstructedPointFeature();
            mCloned.CopyFrom(this);
            return mCloned;
        }
        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            // Besides the base data, only PointType and Position are copied; the point, line,
            // circle and plane inputs are not. Assigning PointType triggers SetSourceMonitor and
            // FigureOut, which return early while the inputs are null.
            if (from is ConstructedPointFeature)
            {
                ConstructedPointFeature mFrom = from as ConstructedPointFeature;
                PointType = mFrom.PointType;
                Position = mFrom.Position;
            }
        }
        #endregion

        /// <summary>
        /// Each flag is true only for the types whose FigureOut branch reads that input; for
        /// example, ProjectedToLine shows Line and InputPoint. The conditions match those in
        /// SetSourceMonitor.
        /// </summary>
        private void SetPropertyVisibility()
        {
            CircleVisible = (this.PointType == ConstructedPointType.CenterOfCircle);
            LineVisible = (this.PointType == ConstructedPointType.MidOfLine || 
                this.PointType == ConstructedPointType.IntersectOfLines || 
                this.PointType == ConstructedPointType.ProjectedToLine);
            Line2Visible = (this.PointType == ConstructedPointType.IntersectOfLines);
            InputPointVisible = (this.PointType == ConstructedPointType.MidOfTwoPoints || this.PointType == ConstructedPointType.ProjectedToLine);
            InputPoint2Visible = (this.PointType == ConstructedPointType.MidOfTwoPoints);
            PositionVisible = (this.PointType == ConstructedPointType.MidOfLine || this.PointType == ConstructedPointType.MidOfTwoPoints);
            PlaneVisible = (this.PointType == ConstructedPointType.HighestOfPlaneFitPoints || this.PointType == ConstructedPointType.LowestOfPlaneFitPoints);
        }

        private void SetSourceMonitor()
        {
            // All existing monitors are cleared first, so inputs used only by a previous type stop
            // triggering recomputation.
            RemoveAllSourceUpdateMonitor();

            if (PointType == ConstructedPointType.CenterOfCircle)
            {
                MonitorSourceUpdate(Circle, () => Circle, true);
            }
            if (PointType == ConstructedPointType.MidOfLine || PointType == ConstructedPointType.IntersectOfLines || PointType == ConstructedPointType.ProjectedToLine)
            {
                MonitorSourceUpdate(this.Line, () => Line, true);
            }
            if (PointType == ConstructedPointType.IntersectOfLines)
            {
                MonitorSourceUpdate(this.Line2, () => Line2, true);
            }
            if (PointType == ConstructedPointType.MidOfTwoPoints || PointType == ConstructedPointType.ProjectedToLine)
            {
                MonitorSourceUpdate(this.InputPoint, () => InputPoint, true);
            }
            if (PointType == ConstructedPointType.MidOfTwoPoints)
            {
                MonitorSourceUpdate(this.InputPoint2, () => InputPoint2, true);
            }
            if (PointType == ConstructedPointType.HighestOfPlaneFitPoints || PointType == ConstructedPointType.LowestOfPlaneFitPoints)
            {
                MonitorSourceUpdate(this.Plane, () => Plane, true);
            }
            // The method recomputes at once so the output reflects the new configuration; its
            // return value is ignored.
            FigureOut();
        }
    }
}

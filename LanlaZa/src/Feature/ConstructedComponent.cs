/*
 * Builds derived geometry from other features' outputs. One feature builds a line from two points,
 * from a point dropped perpendicular onto a line, or as the bisector of two lines; another fits a
 * plane to a list of points. Each has a factory that titles and creates it. Each feature's
 * SetSourceMonitor clears the registered sources, registers only the inputs its current mode uses,
 * and then recomputes through FigureOut, so changing an input, the line type or the point list
 * refreshes the output at once. Results go into an output data object created once in the
 * constructor, exposed as Data and timestamped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanlaZa.Framework;
using System.Linq.Expressions;
using LanlaZa.Algorithm;
using System.Collections.ObjectModel;

namespace LanlaZa.Feature
{
    public class ConstructedLineFeatureFactory : IModuleFactory
    {
        /// <summary>
        /// Title is the translation of a fixed language key.
        /// </summary>
        public string Title
        {
            get { return Language.Translate("LanlaZa.Feature.Feature - ConstructedLineFeature"); }
        }

        public ModuleBase Create()
        {
            return new ConstructedLineFeature();
        }
    }

    public class ConstructedLineFeature : FeatureBase
    {
        /// <summary>
        /// Defaults to AngularBisector. A real change re-registers sources for the new type, which
        /// recomputes, and updates which inputs are shown.
        /// </summary>
        ConstructedLineType mLineType = ConstructedLineType.AngularBisector;
        [Setting(DisplayTitle = "LanlaZa.LineType")]
        public ConstructedLineType LineType
        {
            get { return mLineType; }
            set
            {
                if (Set(ref mLineType, value, () => this.LineType))
                {
                    SetSourceMonitor();
                    SetPropertyVisibility();
                }
            }
        }

        PointData mInputPoint;
        [Setting(Type = SettingType.PointData, DisplayTitle = "LanlaZa.Feature.Point",
                BindingVisible = true, VisibleProperty = "InputPointVisible")]
        public PointData InputPoint
        {
            get { return mInputPoint; }
            set
            {
                // Only a changed value re-registers sources. Registration depends on LineType, so
                // a point set while the type doesn't use it is stored but not watched.
                if (Set(ref mInputPoint, value, () => this.InputPoint))
                {
                    SetSourceMonitor();
                }
            }
        }

        PointData mInputPoint2;
        [Setting(Type = SettingType.PointData, DisplayTitle = "LanlaZa.Point2",
                BindingVisible = true, VisibleProperty = "InputPoint2Visible")]
        public PointData InputPoint2
        {
            get { return mInputPoint2; }
            set
            {
                if (Set(ref mInputPoint2, value, () => this.InputPoint2))
                {
                    SetSourceMonitor();
                }
            }
        }

        LineData mLine;
        [Setting(Type = SettingType.LineData, DisplayTitle = "LanlaZa.Feature.Line",
                BindingVisible = true, VisibleProperty = "LineVisible", SetFilter = true, FilterProperty = "InputLineFilter")]
        public LineData Line
        {
            get { return mLine; }
            set
            {
                if (Set(ref mLine, value, () => this.Line))
                {
                    SetSourceMonitor();
                }
            }
        }

        LineData mLine2;
        [Setting(Type = SettingType.LineData, DisplayTitle = "LanlaZa.Line2",
                BindingVisible = true, VisibleProperty = "Line2Visible", SetFilter = true, FilterProperty = "InputLineFilter")]
        public LineData Line2
        {
            get { return mLine2; }
            set
            {
                if (Set(ref mLine2, value, () => this.Line2))
                {
                    SetSourceMonitor();
                }
            }
        }

        LineData mOutputLine;
        [Setting(Hidden = true)]
        [VisualElement(Type = VisualType.LineData)]
        public LineData OutputLine
        {
            get { return mOutputLine; }
            set
            {
                if (Set(ref mOutputLine, value, () => this.OutputLine)
                    && value != null)
                {
                    mOutputLine.RelateNameWith(this, "", "");
                }
            }
        }

        #region Visibility properties

        bool mInputPointVisible;
        [Setting(Hidden = true)]
        public bool InputPointVisible
        {
            get { return mInputPointVisible; }
            set { Set(ref mInputPointVisible, value, () => this.InputPointVisible); }
        }

        bool mInputPoint2Visible;
        [Setting(Hidden = true)]
        public bool InputPoint2Visible
        {
            get { return mInputPoint2Visible; }
            set { Set(ref mInputPoint2Visible, value, () => this.InputPoint2Visible); }
        }

        bool mLineVisible;
        [Setting(Hidden = true)]
        public bool LineVisible
        {
            get { return mLineVisible; }
            set { Set(ref mLineVisible, value, () => this.LineVisible); }
        }

        bool mLine2Visible;
        [Setting(Hidden = true)]
        public bool Line2Visible
        {
            get { return mLine2Visible; }
            set { Set(ref mLine2Visible, value, () => this.Line2Visible); }
        }

        #endregion

        public override DataBase Data
        {
            get { return OutputLine; }
        }

        /// <summary>
        /// Returns a fresh array holding this feature's own OutputLine; the Line and Line2 settings
        /// name it as their FilterProperty.
        /// </summary>
        public object[] InputLineFilter
        {
            get { return new object[] { this.OutputLine }; }
        }

        public override bool FigureOut()
        {
            // Each branch needs its type's inputs to be non-null. If they are missing, false is
            // returned and OutputLine keeps its old values and timestamp.
            if (LineType == ConstructedLineType.PointToPoint &&
                mInputPoint != null && mInputPoint2 != null)
            {
                InputPoint.CopyTo(OutputLine.StartPoint);
                InputPoint2.CopyTo(OutputLine.EndPoint);
                // Validity follows the inputs, but the points are copied even from invalid inputs.
                OutputLine.Valid = InputPoint.Valid && InputPoint2.Valid;
            }
            else if (LineType == ConstructedLineType.VerticalPointToLine && 
                mInputPoint != null && Line != null)
            {
                InputPoint.CopyTo(OutputLine.StartPoint);
                // The end point becomes the foot of the perpendicular from InputPoint onto Line,
                // so the output runs from the point to that foot.
                Operator.CalPointLinePerpendicularIntersectPoint(InputPoint, Line, OutputLine.EndPoint);
                OutputLine.Valid = InputPoint.Valid && Line.Valid;
            }
            else if (LineType == ConstructedLineType.AngularBisector &&
                Line != null && Line2 != null)
            {
                if (Line.Valid && Line2.Valid)
                {
                    // Both angles run from end to start in pixel space, so each falls in (-pi,
                    // pi].
                    double angle1 = Math.Atan2(
                        Line.StartPoint.YPixel - Line.EndPoint.YPixel,
                        Line.StartPoint.XPixel - Line.EndPoint.XPixel);
                    double angle2 = Math.Atan2(
                        Line2.StartPoint.YPixel - Line2.EndPoint.YPixel,
                        Line2.StartPoint.XPixel - Line2.EndPoint.XPixel);
                    // The second line's angle read from start to end, i.e. its angle plus pi.
                    double angle2Reversed = Math.Atan2(
                        Line2.EndPoint.YPixel - Line2.StartPoint.YPixel,
                        Line2.EndPoint.XPixel - Line2.StartPoint.XPixel);
                    // Angles exactly equal modulo pi are treated as parallel: no intersection exists,
                    // so the output is the midline between the two lines instead.
                    if (angle1 != angle2 && angle1 != angle2Reversed)
                    {
                        // Only the start point comes from the XY-plane intersection; the end point
                        // is then set in pixel coordinates alone.
                        Operator.CalLinesIntersectPoint_XYPlane(Line, Line2, OutputLine.StartPoint);
                        // Worked example: a line from (10,0) to (0,0) gives 0 and one from (0,10)
                        // to (0,0) gives pi/2. The average is pi/4 and tan is 1, so the end point
                        // adds 120 to both XPixel and YPixel.
                        double angle = (angle1 + angle2) / 2.0;
                        double length = 120.0, ylength = 120.0;
                        // The slope branch uses tan(angle) over a fixed X offset of 120. The else
                        // branch draws a vertical segment instead, where the tangent is infinite.
                        if (Math.Abs(angle) != Math.PI / 2.0)
                        {
                            OutputLine.EndPoint.XPixel = OutputLine.StartPoint.XPixel + length;
                            OutputLine.EndPoint.YPixel = Math.Tan(angle) * length + OutputLine.StartPoint.YPixel;
                        }
                        else
                        {
                            OutputLine.EndPoint.XPixel = OutputLine.StartPoint.XPixel;
                            OutputLine.EndPoint.YPixel = OutputLine.StartPoint.YPixel + ylength;
                        }
                    }
                    else
                    {
                        // A second line drawn the opposite way is paired end to start.
                        PointData start2 = angle1 == angle2 ? Line2.StartPoint : Line2.EndPoint;
                        PointData end2 = angle1 == angle2 ? Line2.EndPoint : Line2.StartPoint;
                        // The midline joins the midpoints of paired ends, e.g. starts (0,0) and
                        // (0,10) average to (0,5).
                        OutputLine.StartPoint.XPixel = (Line.StartPoint.XPixel + start2.XPixel) / 2.0;
                        OutputLine.StartPoint.YPixel = (Line.StartPoint.YPixel + start2.YPixel) / 2.0;
                        OutputLine.EndPoint.XPixel = (Line.EndPoint.XPixel + end2.XPixel) / 2.0;
                        OutputLine.EndPoint.YPixel = (Line.EndPoint.YPixel + end2.YPixel) / 2.0;
                    }
                    OutputLine.Valid = true;
                }
                else
                {
                    // An invalid input marks the output invalid, yet it still falls through to the
                    // timestamp and true is returned.
                    OutputLine.Valid = false;
                }
            }
            else return false;

            OutputLine.SetTimestamp();

            return true;
        }

        public override ModuleBase Clone()
        {
            ConstructedLineFeature newFC = new ConstructedLineFeature();
            newFC.CopyFrom(this);
            return newFC;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is ConstructedLineFeature)
            {
                ConstructedLineFeature from_FC = from as ConstructedLineFeature;
                // Only the line type is copied at this level. Its setter re-registers sources and
                // recomputes when the type differs.
                this.LineType = from_FC.LineType;
            }
        }

        public ConstructedLineFeature() : base()
        {
            Name = Language.Translate("LanlaZa.Feature.ConstructedLineFeature") + " " + Id.ToString();
            // This constructor registers no sources itself; they are first registered when an
            // input or the type is set.
            this.OutputLine = LineData.CreateInstance(true);

            SetPropertyVisibility();
        }

        void SetPropertyVisibility()
        {
            // Line is shown for AngularBisector and VerticalPointToLine, Line2 only for
            // AngularBisector, InputPoint for PointToPoint and VerticalPointToLine, InputPoint2
            // only for PointToPoint.
            LineVisible = LineType == ConstructedLineType.AngularBisector || LineType == ConstructedLineType.VerticalPointToLine;
            Line2Visible = LineType == ConstructedLineType.AngularBisector;
            InputPointVisible = LineType == ConstructedLineType.PointToPoint || LineType == ConstructedLineType.VerticalPointToLine;
            InputPoint2Visible = LineType == ConstructedLineType.PointToPoint;
        }

        void SetSourceMonitor()
        {
            RemoveAllSourceUpdateMonitor();
            if (LineType == ConstructedLineType.AngularBisector ||
                LineType == ConstructedLineType.VerticalPointToLine)
                MonitorSourceUpdate(this.Line, () => this.Line, true);
            if (LineType == ConstructedLineType.AngularBisector)
                MonitorSourceUpdate(this.Line2, () => this.Line2, true);
            if (LineType == ConstructedLineType.PointToPoint ||
                LineType == ConstructedLineType.VerticalPointToLine)
                MonitorSourceUpdate(this.InputPoint, () => this.InputPoint, true);
            if (LineType == ConstructedLineType.PointToPoint)
                MonitorSourceUpdate(this.InputPoint2, () => this.InputPoint2, true);

            // Recomputes right after rewiring, so a mode switch yields a new output, or false when
            // the new mode's inputs are missing.
            FigureOut();
        }
    }


    public class ConstructedPlaneFeatureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Feature.Feature - ConstructedPlaneFeature"); }
        }

        public ModuleBase Create()
        {
            return new ConstructedPlaneFeature();
        }
    }

    public class ConstructedPlaneFeature : FeatureBase
    {
        /// <summary>
        /// Source points for the plane. Every add, remove or replace re-registers all of them and
        /// refits through the handler hooked in the constructor.
        /// </summary>
        ObservableCollection<PointData> mMultiPointData;
        [Setting(Type = SettingType.PointData, IsCollection = true, DisplayTitle = "LanlaZa.MultiPointData")]
        public ObservableCollection<PointData> MultiPointData
        {
            get { return mMultiPointData; }
            set { Set(ref mMultiPointData, value, () => this.MultiPointData); }
        }

        [Setting(Hidden = true)]
        [VisualElement(Type = VisualType.PlaneData)]
        public PlaneData OutputPlane
        {
            get { return mOutputPlane; }
            set
            {
                if (Set(ref mOutputPlane, value, () => this.OutputPlane)
                    && value != null)
                {
                    mOutputPlane.RelateNameWith(this, "", "");
                }
            }
        }
        public override DataBase Data
        {
            get { return OutputPlane; }
        }

        public override bool FigureOut()
        {
            // A plane needs at least three points. With fewer, false is returned and the previous
            // plane is kept.
            if (MultiPointData.Count < 3)
                return false;

            List<Point3p2> filterPoints = new List<Point3p2>();

            foreach (PointData pd in MultiPointData)
            {
                Point3p2 p = new Point3p2(pd);
                filterPoints.Add(p);
            }

            // FitPoints gets its own array, while a second copy is used for the fit and the
            // distance ranking.
            OutputPlane.FitPoints = filterPoints.ToArray();
            Point3p2[] filterPointsArray = filterPoints.ToArray();

            // The result holds the normal in elements 0 to 2 and the mean point in 3 to 5. A null
            // result leaves the plane's values and validity unchanged, though it is still
            // timestamped and true returned.
            double[] ret = Operator.FitPlane(filterPointsArray);

            if (ret != null)
            {
                OutputPlane.XNormal = ret[0];
                OutputPlane.YNormal = ret[1];
                OutputPlane.ZNormal = ret[2];
                OutputPlane.XMean = ret[3];
                OutputPlane.YMean = ret[4];
                OutputPlane.ZMean = ret[5];
                // Flips the normal to point toward +Z, or +Y when Z is zero, or +X when both are
                // zero, so fits of the same points agree in sign. For example, (0,0,-1) becomes
                // (0,0,1) and (0,-1,0) becomes (0,1,0).
                if (ret[2] < 0 || (ret[2] == 0 && ret[1] < 0) || (ret[2] == 0 && ret[1] == 0 && ret[0] < 0))
                {
                    OutputPlane.XNormal = -1 * ret[0];
                    OutputPlane.YNormal = -1 * ret[1];
                    OutputPlane.ZNormal = -1 * ret[2];
                }

                int n = filterPointsArray.Length;
                double[] distances = new double[n];
                int[] pointIndexes = new int[n];
                // Each iteration writes only its own slot, so no locking is needed. Distances use
                // the already flipped normal.
                System.Threading.Tasks.Parallel.For(0, n, (int i) =>
                    {
                        distances[i] = Operator.PointToPlaneDistance(filterPointsArray[i].Point3, OutputPlane);
                        pointIndexes[i] = i;
                    });
                // Sorting the distances carries the indexes along, so the last index names the fit
                // point with the largest distance and the first names the smallest.
                Array.Sort(distances, pointIndexes);

                OutputPlane.HighestOfFitPoints = filterPointsArray[pointIndexes[n - 1]];
                OutputPlane.LowestOfFitPoints = filterPointsArray[pointIndexes[0]];


                // Valid only when every input point is valid.
                OutputPlane.Valid = MultiPointData.All(pd => pd.Valid);
            }

            OutputPlane.SetTimestamp();
            return true;
        }

        public ConstructedPlaneFeature() : base()
        {
            Name = Language.Translate("LanlaZa.Feature.ConstructedPlaneFeature") + " " + Id.ToString();

            // The plane exists before the list, and the handler is attached after the list is
            // assigned, so nothing is fitted until points are added.
            OutputPlane = PlaneData.CreateInstance(true);
            MultiPointData = new ObservableCollection<PointData>();
            MultiPointData.CollectionChanged += MultiPointData_CollectionChanged;
        }

        public override ModuleBase Clone()
        {
            ConstructedPlaneFeature newFC = new ConstructedPlaneFeature();
            newFC.CopyFrom(this);
            return newFC;
        }

        public override void CopyFrom(ModuleBase from)
        {
            // Copies only the base state; the clone starts with the empty point list its
            // constructor made.
            base.CopyFrom(from);
        }

        void MultiPointData_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SetSourceMonitor();
        }

        void SetSourceMonitor()
        {
            RemoveAllSourceUpdateMonitor();

            foreach (PointData pointData in MultiPointData)
            {
                // Each point is watched on its own; the lambda captures that iteration's point.
                MonitorSourceUpdate(pointData, () => pointData, true);
            }

            FigureOut();
        }

        private PlaneData mOutputPlane;
    }


    public class ConstructedPointFeatureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Feature.Feature - ConstructedPointFeature"); }
        }

        public ModuleBase Create()
        {
            // Returns a new instance on each call.
            return new ConstructedPointFeature();
        }
    }
}

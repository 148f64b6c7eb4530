/*
 * Computes the volume between a 3D height model and a reference plane inside either a circular or
 * a rectangular region. Changing the model, plane, either region or the region-type flag
 * re-registers source monitors through SetSourceUpdateMonitor, which ends by calling FigureOut to
 * recompute. FigureOut gathers the region's points, estimates each point's footprint from the X
 * and Y spacing of its grid neighbours, and sums height times footprint for points above the
 * plane. Setting UseRectangleRegion also sets UseCircleRegion to the opposite value and sets the
 * Valid flags of the two regions to match.
 */
using System;
using System.Drawing;
using System.Linq;

using LanlaZa.Framework;
using LanlaZa.Algorithm;

namespace LanlaZa.Measure
{
    public class VolumeMeasure : MeasureBase
    {
        /// <summary>
        /// Used only in the fallback footprint edge, limitV = XMax / (PlaneArea * XResolution); for
        /// example XMax 30 and XResolution 400 give 30 / 300 = 0.1.
        /// </summary>
        const double PlaneArea = 0.75;

        Model3D mModel3D;
        PlaneData mPlane;

        bool mUseCircleRegion = true;
        bool mUseRectangleRegion = false;
        CircleRegion mCircRegion;
        RectangleRegion mRectRegion;

        /// <summary>
        /// 模型
        /// </summary>
        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D")]
        public Model3D Model3D
        {
            get
            {
                return mModel3D;
            }
            set
            {
                // The monitor refresh and recompute run only when Set reports a change, so
                // assigning the same model again does not recompute.
                if (Set(ref mModel3D, value, () => Model3D))
                {
                    SetSourceUpdateMonitor();
                }
            }
        }

        /// <summary>
        /// 基准面
        /// </summary>
        [Setting(Type = SettingType.PlaneData, DisplayTitle = "LanlaZa.Feature.Plane")]
        public PlaneData Plane
        {
            get
            {
                return mPlane;
            }
            set
            {
                if (Set(ref mPlane, value, () => Plane))
                {
                    SetSourceUpdateMonitor();
                }
            }
        }

        /// <summary>
        /// 是否选择为矩形区域？
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.UseRectangleRegion")]
        public bool UseRectangleRegion
        {
            get
            {
                return mUseRectangleRegion;
            }
            set
            {
                if (Set(ref mUseRectangleRegion, value, () => UseRectangleRegion))
                {
                    // UseCircleRegion's own setter does no monitor refresh, so the refresh happens
                    // here, after both flags agree.
                    UseCircleRegion = !value;
                    SetSourceUpdateMonitor();
                }
            }
        }

        /// <summary>
        /// 是否选择为圆形区域？
        /// </summary>
        [Setting(Hidden = true)]
        public bool UseCircleRegion
        {
            get
            {
                return mUseCircleRegion;
            }
            set
            {
                Set(ref mUseCircleRegion, value, () => UseCircleRegion);
            }
        }

        /// <summary>
        /// 圆形区域
        /// </summary>
        [VisualElement(Type = VisualType.CircleRegion)]
        [Setting(Type = SettingType.CircleRegion, DisplayTitle = "LanlaZa.Region", BindingVisible = true, VisibleProperty = "UseCircleRegion")]
        public CircleRegion CircRegion
        {
            get
            {
                return mCircRegion;
            }
            set
            {
                if (Set(ref mCircRegion, value, () => CircRegion))
                {
                    SetSourceUpdateMonitor();

                    // The setter accepts null, so naming the region after this measure is skipped
                    // in that case.
                    if (mCircRegion != null)
                    {
                        mCircRegion.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.Region"));
                    }
                }
            }
        }

        /// <summary>
        /// 矩形区域
        /// </summary>
        [Setting(Type = SettingType.RectangleRegion, DisplayTitle = "LanlaZa.Region", BindingVisible = true, VisibleProperty = "UseRectangleRegion")]
        [VisualElement(Type = VisualType.RectangleRegion)]
        public RectangleRegion RectRegion
        {
            get
            {
                return mRectRegion;
            }
            set
            {
                if (Set(ref mRectRegion, value, () => RectRegion))
                {
                    SetSourceUpdateMonitor();

                    if (mRectRegion != null)
                    {
                        mRectRegion.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.Region"));
                    }
                }
            }
        }

        public VolumeMeasure()
        {
            Name = Language.Translate("LanlaZa.Measure.VolumeMeasure") + " " + Id;
            // Both regions exist from the start, so switching region type finds one ready; these
            // assignments already run FigureOut, which returns false early while Model3D is still
            // null.
            RectRegion = RectangleRegion.CreateInstance(true);
            CircRegion = CircleRegion.CreateInstance(true);
        }

        void SetSourceUpdateMonitor()
        {
            // Clearing first means only the current sources are watched, so the inactive region's
            // edits no longer trigger recomputes.
            RemoveAllSourceUpdateMonitor();

            if (UseRectangleRegion)
            {
                MonitorSourceUpdate(RectRegion, () => RectRegion);
            }
            else
            {
                MonitorSourceUpdate(CircRegion, () => CircRegion);
            }
            // Only the region in use is marked valid, matching the one monitored above.
            if (CircRegion != null) CircRegion.Valid = !UseRectangleRegion;
            if (RectRegion != null) RectRegion.Valid = UseRectangleRegion;

            if (Model3D != null)
                MonitorSourceUpdate(Model3D, () => Model3D);
            if (Plane != null)
                MonitorSourceUpdate(Plane, () => Plane);

            FigureOut();
        }

        public override bool FigureOut()
        {
            Tools.InfoPrint("VolumeMeasure " + Name + " FigureOut +++");
            // Missing inputs leave Result untouched and return false, whereas an invalid plane
            // below still returns true with a NaN, failing result.
            if (Model3D == null || Model3D.Data == null || Plane == null) return false;

            Point3p2[] points;
            double distance = 0;
            int totalCount = 0;
            int totalReadCount = 0;
            double limitV = (Model3D.XMax / (PlaneArea * Model3D.XResolution));
            if (!Plane.Valid)
            {
                Result.Value = double.NaN;
                Result.Valid = false;
                Result.Pass = false;
            }
            else
            {
                if (UseRectangleRegion)
                {
                    // The region's points come back in one array; entries whose Valid flag is
                    // false are skipped in the loop below.
                    points = Operator.ArrangeRegionPoints(Model3D, RectRegion, DirectionEnum.Rightward, 0, ref totalCount, ref totalReadCount, 1, 1);
                }
                else
                {
                    points = Operator.ArrangeRegionPoints(Model3D, CircRegion, DirectionEnum.Rightward, 0, ref totalCount, ref totalReadCount, 1, 1);
                }
                Result.Value = 0;
                double totalVolume = 0;
                for (int i = 0; i < points.Length; i++)
                {
                    double a1 = 0, a2 = 0;
                    var p = points[i];
                    if (p.Valid)
                    {
                        // Grid indices are row-major: index = x + y * XResolution. For xp 5, yp 2
                        // and XResolution 100, p0 is 205, the rows above and below give p1 105 and
                        // p2 305, and the left and right columns give p3 204 and p4 206.
                        Int32 xp = (Int32)p.Point2.X;
                        Int32 yp = (Int32)p.Point2.Y;
                        Int32 p0 = xp + yp * Model3D.XResolution;
                        Int32 p1 = xp + (yp - 1) * Model3D.XResolution;
                        Int32 p2 = xp + (yp + 1) * Model3D.XResolution;
                        Int32 p3 = (xp - 1) + (yp) * Model3D.XResolution;
                        Int32 p4 = (xp + 1) + (yp) * Model3D.XResolution;
                        // The width along X is half the span between the left and right neighbours
                        // when both exist, otherwise the one-sided gap to whichever neighbour
                        // exists, otherwise limitV. Testing xp against the edges before reading
                        // Data keeps the left and right lookups from wrapping into another row.
                        if ((xp != 0) && (Model3D.Data[p3].IsValid) && (xp != (Model3D.XResolution - 1)) && Model3D.Data[p4].IsValid)
                        {
                            a1 = Math.Abs((Model3D.Data[p4].X - Model3D.Data[p3].X) / 2f);
                        }
                        else if ((xp != 0) && (Model3D.Data[p3].IsValid))
                        {
                            a1 = Math.Abs(Model3D.Data[p0].X - Model3D.Data[p3].X);
                        }
                        else if ((xp != (Model3D.XResolution - 1)) && Model3D.Data[p4].IsValid)
                        {
                            a1 = Math.Abs(Model3D.Data[p4].X - Model3D.Data[p0].X);
                        }
                        else a1 = limitV;

                        // The depth along Y follows the same three cases using the rows above and
                        // below, with yp checked against 0 and YResolution - 1 first.
                        if ((yp != 0) && (Model3D.Data[p1].IsValid) && (yp != (Model3D.YResolution - 1)) && Model3D.Data[p2].IsValid)
                        {
                            a2 = Math.Abs((Model3D.Data[p1].Y - Model3D.Data[p2].Y) / 2f);
                        }
                        else if ((yp != 0) && (Model3D.Data[p1].IsValid))
                        {
                            a2 = Math.Abs(Model3D.Data[p1].Y - Model3D.Data[p0].Y);
                        }
                        else if ((yp != (Model3D.YResolution - 1)) && Model3D.Data[p2].IsValid)
                        {
                            a2 = Math.Abs(Model3D.Data[p0].Y - Model3D.Data[p2].Y);
                        }
                        else a2 = limitV;
                        double height = Operator.PointToPlaneDistance(p.Point3, Plane);
                        // Only points above the plane add volume; points on or below it contribute
                        // nothing rather than subtracting.
                        if (height > 0)
                        {
                            distance += height;
                            // Each point adds a prism: height 2 with a1 0.1 and a2 0.1 adds 0.02.
                            totalVolume += (height * a1 * a2);
                        }
                    }
                }

                Result.Value = totalVolume;
                Result.Valid = true;
                // Pass or fail is judged only on a computed volume; the invalid-plane branch sets
                // Pass false directly.
                Result.JudgePass();
            }
            // Both branches are timestamped, so a NaN result also records when it was produced.
            Result.SetTimestamp();

            Tools.InfoPrint("VolumeMeasure " + Name + " FigureOut ---");
            return true;
        }

        public override ModuleBase Clone()
        {
            var p = new VolumeMeasure();

            // The new instance's default regions are replaced by clones of the source's regions
            // during CopyFrom.
            p.CopyFrom(this);

            return p;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is VolumeMeasure)
            {
                VolumeMeasure temp = from as VolumeMeasure;
                // Model3D and Plane are assigned by reference, so the copy watches the same model
                // and plane objects as the source.
                this.Model3D = temp.Model3D;
                this.Plane = temp.Plane;
                // The regions are cloned, so editing a region on the copy does not move the
                // source's region.
                this.RectRegion = temp.RectRegion.Clone() as RectangleRegion;
                this.CircRegion = temp.CircRegion.Clone() as CircleRegion;
                // The region-type flag is copied after the regions, so the monitor refresh it can
                // trigger works on the copied regions.
                this.UseRectangleRegion = temp.UseRectangleRegion;
                // The source's last result overwrites whatever the setter calls above computed, so
                // the copy starts out showing the same result.
                Result.CopyFrom(temp.Result);
            }
        }
    }
}

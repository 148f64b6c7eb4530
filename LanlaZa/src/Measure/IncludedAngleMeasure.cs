/*
 * Computes the angle in degrees between two features, each a line or a plane, and provides a
 * factory that creates this measure. FigureOut turns each feature into a direction vector, the
 * start-minus-end difference for a line or the normal for a plane, and finds the acute angle
 * between the two vectors. Line-line and plane-plane pairs report that angle. A line paired with a
 * plane reports its complement, because a plane's normal is perpendicular to the plane itself.
 * Setting either feature rebuilds the source monitors and recomputes at once.
 */
using LanlaZa.Algorithm;
using LanlaZa.Framework;
using System;
using System.Linq;


namespace LanlaZa.Measure
{
    public class IncludedAngleMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - IncludedAngleMeasure"); }
        }

        public ModuleBase Create()
        {
            return new IncludedAngleMeasure();
        }
    }

    public class IncludedAngleMeasure : MeasureBase
    {
        private DataBase mIncludedAngleObject1;
        private DataBase mIncludedAngleObject2;


        [Setting(Type = SettingType.CombinedFeatureData, DisplayTitle = "LanlaZa.Feature.IncludedAngleObject1", CombinedFeatureDataTypes = new SettingType[] { SettingType.LineData, SettingType.PlaneData })]
        public DataBase IncludedAngleObject1
        {
            get { return mIncludedAngleObject1; }
            set
            {
                if (Set(ref mIncludedAngleObject1, value))
                {
                    SetSourceUpdateMonitor();
                }
            }
        }

        [Setting(Type = SettingType.CombinedFeatureData, DisplayTitle = "LanlaZa.Feature.IncludedAngleObject2", CombinedFeatureDataTypes = new SettingType[] { SettingType.LineData, SettingType.PlaneData })]
        public DataBase IncludedAngleObject2
        {
            get { return mIncludedAngleObject2; }
            set
            {
                if (Set(ref mIncludedAngleObject2, value))
                {
                    SetSourceUpdateMonitor();
                }
            }
        }

        public override bool FigureOut()
        {
            // With a feature missing, nothing is written and false is returned.
            if (IncludedAngleObject1 == null || IncludedAngleObject2 == null)
            {
                return false;
            }

            // An invalid input still counts as handled: the result becomes NaN, invalid and
            // failed, and true is returned.
            if ((!IncludedAngleObject1.Valid) || (!IncludedAngleObject2.Valid))
            {
                Result.Value = double.NaN;
                Result.Valid = false;
                Result.Pass = false;
                Result.SetTimestamp();
                return true;
            }

            Point3 normalVector1, normalVector2;

            // Anything that is not a PlaneData is read as a LineData, the other type the settings
            // offer.
            if (IncludedAngleObject1 is PlaneData)
            {
                var plane1 = IncludedAngleObject1 as PlaneData;
                normalVector1 = new Point3(plane1.XNormal, plane1.YNormal, plane1.ZNormal);
            }
            else
            {
                var line1 = IncludedAngleObject1 as LineData;
                normalVector1 = new Point3(line1.StartPoint.X - line1.EndPoint.X, line1.StartPoint.Y - line1.EndPoint.Y, line1.StartPoint.Z - line1.EndPoint.Z);
            }

            if (IncludedAngleObject2 is PlaneData)
            {
                var plane2 = IncludedAngleObject2 as PlaneData;
                normalVector2 = new Point3(plane2.XNormal, plane2.YNormal, plane2.ZNormal);
            }
            else
            {
                var line2 = IncludedAngleObject2 as LineData;
                normalVector2 = new Point3(line2.StartPoint.X - line2.EndPoint.X, line2.StartPoint.Y - line2.EndPoint.Y, line2.StartPoint.Z - line2.EndPoint.Z);
            }

            // Ratios of the first vector's components to the second's; a zero component in the
            // second vector yields MaxValue instead of dividing by zero.
            double ret1;
            if (normalVector2.X != 0)
            {
                ret1 = normalVector1.X / normalVector2.X;
            }
            else
            {
                ret1 = Double.MaxValue;
            }

            double ret2;
            if (normalVector2.Y != 0)
            {
                ret2 = normalVector1.Y / normalVector2.Y;
            }
            else
            {
                ret2 = Double.MaxValue;
            }

            double ret3;
            if (normalVector2.Z != 0)
            {
                ret3 = normalVector1.Z / normalVector2.Z;
            }
            else
            {
                ret3 = Double.MaxValue;
            }

            // Equal ratios mean one vector is a multiple of the other, as (2,4,6) and (1,2,3) give
            // 2 three times, so the angle is 0. Only Value is written on this path.
            if (ret1 == ret2 && ret1 == ret3)//平行
            {
                Result.Value = 0;
                return true;
            }

            double length1, length2, length3, cosVal, angle;
            length1 = Math.Sqrt(normalVector1.X * normalVector1.X + normalVector1.Y * normalVector1.Y + normalVector1.Z * normalVector1.Z);
            length2 = Math.Sqrt(normalVector2.X * normalVector2.X + normalVector2.Y * normalVector2.Y + normalVector2.Z * normalVector2.Z);
            // length3 is the distance between the vector tips, so the law of cosines gives the
            // cosine of the angle between the vectors. For (1,0,0) and (1,1,0) it is (1 + 2 − 1) /
            // (2·√2) ≈ 0.707, which is 45 degrees.
            length3 = Math.Sqrt((normalVector1.X - normalVector2.X) * (normalVector1.X - normalVector2.X) + (normalVector1.Y - normalVector2.Y) * (normalVector1.Y - normalVector2.Y) + (normalVector1.Z - normalVector2.Z) * (normalVector1.Z - normalVector2.Z));
            cosVal = (length1 * length1 + length2 * length2 - length3 * length3) / (2 * length1 * length2);


            // Rounding can push the cosine just past ±1, where Math.Acos would return NaN.
            if (cosVal > 1)
            {
                cosVal = 1;
            }
            if (cosVal < -1)
            {
                cosVal = -1;
            }

            // The absolute cosine folds obtuse angles onto their acute partners, so the angle lies
            // between 0 and 90 degrees whichever way the vectors point.
            angle = Math.Acos(Math.Abs(cosVal)) / Math.PI * 180;


            if (angle > 90)
            {
                angle = angle - 90;
            }

            // Mixed pairs use the complement. A line along (1,0,0) against a plane with normal
            // (0,0,1) gives 90 degrees between the vectors and a result of 0, because the line is
            // parallel to the plane.
            if ((IncludedAngleObject1 is PlaneData && IncludedAngleObject2 is PlaneData) || (IncludedAngleObject1 is LineData && IncludedAngleObject2 is LineData))
            {
                Result.Value = angle;
            }
            else
            {
                Result.Value = 90 - angle;
            }
            Result.Valid = true;
            Result.SetTimestamp();
            return true;
        }

        public override ModuleBase Clone()
        {
            var ret = new IncludedAngleMeasure();
            ret.CopyFrom(this);
            return ret;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is IncludedAngleMeasure)
            {
                var m = from as IncludedAngleMeasure;
                // Features are shared by reference and each setter recomputes; copying Result last
                // makes the copied result the final one.
                this.IncludedAngleObject1 = m.IncludedAngleObject1;
                this.IncludedAngleObject2 = m.IncludedAngleObject2;
                this.Result.CopyFrom(m.Result);
            }
        }
        public IncludedAngleMeasure()
        {
            Name = Language.Translate("LanlaZa.Measure.IncludedAngleMeasure") + " " + Id;
        }

        private void SetSourceUpdateMonitor()
        {
            // Clears the old monitors so a replaced feature is no longer watched, then watches
            // both current features and recomputes.
            RemoveAllSourceUpdateMonitor();
            MonitorSourceUpdate(IncludedAngleObject1, () => IncludedAngleObject1);
            MonitorSourceUpdate(IncludedAngleObject2, () => IncludedAngleObject2);

            /* 手动计算一次 */
            FigureOut();
        }
    }
}

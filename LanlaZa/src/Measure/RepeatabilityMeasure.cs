/*
 * Estimates the repeatability of 3D model data. Each recompute records one X/Y/Z error sample, and
 * the result is the population standard deviation over the most recent mRecordNumber samples. In
 * Point mode, a sample is the model point at Region's centre minus the mean of Region's valid
 * points. In Region mode, a sample is the mean of Region minus the mean of RegionRef, which
 * FigureOut repositions from Region on every call. The NextRegion button steps Region through ten
 * fixed positions on the model, and the Save button writes the recorded samples to three text
 * files. Replacing Model3D triggers a recompute, and changing MeasureType clears all samples.
 */
using System;
using System.Collections.Generic;
using LanlaZa.Framework;
using LanlaZa.Algorithm;
using LanlaZa.UI;
using System.IO;

namespace LanlaZa.Measure
{
    public class RepeatabilityMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - RepeatabilityMeasure"); }
        }

        public ModuleBase Create()
        {
            return new RepeatabilityMeasure();
        }
    }

    public class RepeatabilityMeasure : MeasureBase
    {
        Model3D mModel3D;
        RepeatabilityMeasureType mMeasureType;
        DistanceType mDistanceType = DistanceType.Z;

        int mNextRegion; // Just a trigger, no state.
        int mSave; // Just a trigger, no state.
        RectangleRegion mRegion;
        RectangleRegion mRegionRef;

        List<double> mRecordedErrorX = new List<double>();
        List<double> mRecordedErrorY = new List<double>();
        List<double> mRecordedErrorZ = new List<double>();
        /// <summary>
        /// Both the window size and the threshold for a valid result: no value is reported until
        /// 100 samples exist, and at most 100 are kept.
        /// </summary>
        int mRecordNumber = 100;
        /// <summary>
        /// A fraction of the model resolution used for the region's side in SetNextRegion. For
        /// example, with xResolution 1000 the region is 100 pixels wide.
        /// </summary>
        double mInternalRegionSize = 100.0 / 1000;
        int mInternalRegionIndex = 0;
        /// <summary>
        /// The X and Y arrays pair up by index as fractions of the resolution: index 0 is the
        /// centre, and indices 1 to 9 form a 3x3 grid at quarter steps, row by row. Both arrays
        /// must keep the same length.
        /// </summary>
        double[] mInternalRegionPosistionX = new double[] { 1.0 / 2, 1.0 / 4, 1.0 / 2, 3.0 / 4, 1.0 / 4, 1.0 / 2, 3.0 / 4, 1.0 / 4, 1.0 / 2, 3.0 / 4 };
        double[] mInternalRegionPosistionY = new double[] { 1.0 / 2, 1.0 / 4, 1.0 / 4, 1.0 / 4, 1.0 / 2, 1.0 / 2, 1.0 / 2, 3.0 / 4, 3.0 / 4, 3.0 / 4 };

        [Setting(
            Type = SettingType.Model3D,
            DisplayTitle = "LanlaZa.Model3D")]
        public Model3D Model3D
        {
            set
            {
                // Reassigning the same model returns early, so monitoring and the recompute are
                // skipped.
                if (mModel3D == value) { return; }
                RemoveSourceUpdateMonitor(mModel3D);
                Set(ref mModel3D, value, () => Model3D, true);
                MonitorSourceUpdate(mModel3D, () => Model3D, true);
                FigureOut();
            }

            get
            {
                return mModel3D;
            }
        }

        [Setting(
            DisplayTitle = "LanlaZa.MeasureType")]
        public RepeatabilityMeasureType MeasureType
        {
            set
            {
                if (value == mMeasureType) { return; }
                // RegionRef is valid only in Region mode. The samples are cleared because errors
                // from the two modes are not comparable and must not share one window.
                RegionRef.Valid = value == RepeatabilityMeasureType.Region;
                mRecordedErrorX.Clear();
                mRecordedErrorY.Clear();
                mRecordedErrorZ.Clear();
                Set(ref mMeasureType, value, () => MeasureType, true);
            }

            get
            {
                return mMeasureType;
            }
        }

        [Setting(
            DisplayTitle = "LanlaZa.DistanceType")]
        public DistanceType DistanceType
        {
            set
            {
                Set(ref mDistanceType, value, () => DistanceType, true);
            }

            get
            {
                return mDistanceType;
            }
        }

        // Trigger
        [Setting(
            Type = SettingType.Button,
            DisplayTitle = "LanlaZa.NextRegion",
            Save = SaveType.No,
            Order = SettingOrderEnum.Lowest)]
        public int NextRegion
        {
            set
            {
                // The button writes a new int; Region moves only when Set returns true.
                if (Set(ref mNextRegion, value, () => NextRegion, true))
                {
                    SetNextRegion();
                }
            }

            get
            {
                return mNextRegion;
            }
        }

        // Trigger
        [Setting(
            Type = SettingType.Button,
            DisplayTitle = "LanlaZa.Save",
            Save = SaveType.No,
            Order = SettingOrderEnum.Lowest)]
        public int Save
        {
            set
            {
                if (Set(ref mSave, value, () => Save, true))
                {
                    // The value itself holds no state; it only triggers the file write.
                    SaveData();
                }
            }

            get
            {
                return mSave;
            }
        }

        [Setting(
            Type = SettingType.RectangleRegion,
            DisplayTitle = "LanlaZa.Region")]
        [VisualElement(Type = VisualType.RectangleRegion)]
        public RectangleRegion Region
        {
            set
            {
                // There is no equality check here: monitoring is removed and re-added on every
                // assignment, and no FigureOut call follows.
                RemoveSourceUpdateMonitor(mRegion);
                Set(ref mRegion, value, () => Region, true);
                MonitorSourceUpdate(mRegion, () => Region, true);

                if (mRegion != null)
                {
                    // The region's display name is tied to this measure, with the translated word
                    // for "Region" as a suffix.
                    mRegion.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.Region"));
                }
            }

            get
            {
                return mRegion;
            }
        }

        [VisualElement(Type = VisualType.RectangleRegion)]
        public RectangleRegion RegionRef
        {
            set
            {
                Set(ref mRegionRef, value, () => RegionRef, true);

                if (mRegionRef != null)
                {
                    mRegionRef.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.Reference") + " " + Language.Translate("LanlaZa.Region"));
                }
            }

            get
            {
                return mRegionRef;
            }
        }

        public override bool FigureOut()
        {

            if (Model3D == null || Model3D.Data == null) { return false; }

            int xResolution = Model3D.XResolution;
            int yResolution = Model3D.YResolution;
            // The edits to RegionRef are bracketed by MuteTimestamp and UnmuteTimestamp.
            RegionRef.MuteTimestamp();
            Point2[] regionPoints = Operator.GetRectanglePoints2D(Region);
            // RegionRef is placed by offsetting regionPoints[0] by the vector from regionPoints[1]
            // to regionPoints[0]. For example, with regionPoints[0] at (110,50) and
            // regionPoints[1] at (100,50), dx=10, dy=0 and the shifted corner is (120,50). The
            // centre of regionPoints[0] and regionPoints[2] is shifted by the same vector.
            double dx = regionPoints[0].X - regionPoints[1].X;
            double dy = regionPoints[0].Y - regionPoints[1].Y;
            double regionBR_X = regionPoints[0].X + dx;
            double regionBR_Y = regionPoints[0].Y + dy;
            Point2 regionCenter2D2 = new Point2((regionPoints[0].X + regionPoints[2].X) / 2, (regionPoints[0].Y + regionPoints[2].Y) / 2);
            double regionCenter2D2_X = regionCenter2D2.X + dx;
            double regionCenter2D2_Y = regionCenter2D2.Y + dy;
            // RegionRef takes Region's rotation settings before the shifted corner is rotated with
            // its angle.
            RegionRef.UseRotateReference = Region.UseRotateReference;
            RegionRef.RotateReference = Region.RotateReference;
            RegionRef.RotateAngleRelative = Region.RotateAngleRelative;
            // The shifted corner is truncated to int and rotated about the shifted centre using
            // the negated RotateAngle. The result is then rounded to give RegionRef's start.
            var BR2 = Operator.CalculaRotatePos2D((int)regionBR_X, (int)regionBR_Y, regionCenter2D2_X, regionCenter2D2_Y, -RegionRef.RotateAngle);
            // The X and Y cord references are turned off, so the computed start is used as given.
            RegionRef.UseXCordReference = false;
            RegionRef.UseYCordReference = false;
            RegionRef.YStartRelative = (int)Math.Round(BR2.Y);
            RegionRef.XStartRelative = (int)Math.Round(BR2.X);
            RegionRef.Width = Region.Width;
            RegionRef.Height = Region.Height;
            RegionRef.ZStart = Region.ZStart;
            RegionRef.ZEnd = Region.ZEnd;
            RegionRef.UnmuteTimestamp();

            if (MeasureType == RepeatabilityMeasureType.Point)
            {
                int totalPoint = 0;
                int invalidPoint = 0;
                Point2 center2D = Operator.GetRectangleCentre2D(Region);
                // The centre pixel is truncated to int, and the 3D point there is fetched within
                // Region's ZStart to ZEnd.
                Point3p2 center3D = Operator.GetPoint3p2(Model3D, (int)center2D.X, (int)center2D.Y, Region.ZStart, Region.ZEnd);
                Point3p2[] points = Operator.ArrangeRegionPoints(Model3D, Region, DirectionEnum.Rightward, 0, ref totalPoint, ref invalidPoint);
                Point3 meanPoint = new Point3();
                int meanPointNumber = 0;
                for (int i = 0; i < points.Length; i++)
                {
                    if (points[i].Valid)
                    {
                        meanPoint += points[i].Point3;
                        meanPointNumber++;
                    }
                }
                // No sample is recorded without at least one valid region point and a valid centre
                // point. The statistics below still run on the samples already held.
                if (meanPointNumber > 0 && center3D.Valid)
                {
                    meanPoint = meanPoint / meanPointNumber;
                    var distance = center3D.Point3 - meanPoint;
                    mRecordedErrorX.Add(distance.X);
                    mRecordedErrorY.Add(distance.Y);
                    mRecordedErrorZ.Add(distance.Z);
                    // The window slides: adding the 101st sample drops the oldest one, and all
                    // three lists stay aligned by index.
                    if (mRecordedErrorX.Count > mRecordNumber)
                    {
                        mRecordedErrorX.RemoveAt(0);
                        mRecordedErrorY.RemoveAt(0);
                        mRecordedErrorZ.RemoveAt(0);
                    }
                }
            }
            else
            {
                int totalPoint = 0;
                int invalidPoint = 0;
                var points = Operator.ArrangeRegionPoints(Model3D, Region, DirectionEnum.Rightward, 0, ref totalPoint, ref invalidPoint);
                // totalPoint and invalidPoint accumulate across both calls and are not used
                // afterward.
                var points_ = Operator.ArrangeRegionPoints(Model3D, RegionRef, DirectionEnum.Rightward, 0, ref totalPoint, ref invalidPoint);
                int meanPointNumber = 0;
                Point3 meanPoint = new Point3();
                for (int i = 0; i < points.Length; i++)
                {
                    if (points[i].Valid)
                    {
                        meanPoint += points[i].Point3;
                        meanPointNumber++;
                    }
                }

                int meanPoint_NNumber = 0;
                Point3 meanPoint_ = new Point3();
                for (int i = 0; i < points_.Length; i++)
                {
                    if (points_[i].Valid)
                    {
                        meanPoint_ += points_[i].Point3;
                        meanPoint_NNumber++;
                    }
                }

                // Both regions need valid points, or this call adds no sample.
                if (meanPointNumber > 0 && meanPoint_NNumber > 0)
                {
                    meanPoint = meanPoint / meanPointNumber;
                    meanPoint_ = meanPoint_ / meanPoint_NNumber;
                    var distance = meanPoint - meanPoint_;
                    mRecordedErrorX.Add(distance.X);
                    mRecordedErrorY.Add(distance.Y);
                    mRecordedErrorZ.Add(distance.Z);

                    if (mRecordedErrorX.Count > mRecordNumber)
                    {
                        mRecordedErrorX.RemoveAt(0);
                        mRecordedErrorY.RemoveAt(0);
                        mRecordedErrorZ.RemoveAt(0);
                    }
                }
            }
            // Population standard deviation, dividing by N, per axis. For example, 100 samples
            // alternating 0.01 and 0.03 give a mean of 0.02 and deviations of 0.01, so
            // sqrt(100*0.0001/100) = 0.01.
            if (mRecordedErrorX.Count >= mRecordNumber)
            {
                double meanErrorX = 0;
                double meanErrorY = 0;
                double meanErrorZ = 0;
                for (int i = 0; i < mRecordNumber; i++)
                {
                    meanErrorX += mRecordedErrorX[i];
                    meanErrorY += mRecordedErrorY[i];
                    meanErrorZ += mRecordedErrorZ[i];
                }
                meanErrorX /= mRecordNumber;
                meanErrorY /= mRecordNumber;
                meanErrorZ /= mRecordNumber;
                double repeatabilityX = 0;
                double repeatabilityY = 0;
                double repeatabilityZ = 0;
                for (int i = 0; i < mRecordNumber; i++)
                {
                    repeatabilityX += (mRecordedErrorX[i] - meanErrorX) * (mRecordedErrorX[i] - meanErrorX);
                    repeatabilityY += (mRecordedErrorY[i] - meanErrorY) * (mRecordedErrorY[i] - meanErrorY);
                    repeatabilityZ += (mRecordedErrorZ[i] - meanErrorZ) * (mRecordedErrorZ[i] - meanErrorZ);
                }
                repeatabilityX = Math.Sqrt(repeatabilityX / mRecordNumber);
                repeatabilityY = Math.Sqrt(repeatabilityY / mRecordNumber);
                repeatabilityZ = Math.Sqrt(repeatabilityZ / mRecordNumber);
                Result.Valid = true;
                // X, Y and Z pick one axis. XY combines two axes as sqrt(rx²+ry²). XYZ and any
                // other value fall through to the three-axis combination. The default is Z.
                if (DistanceType == DistanceType.X) { Result.Value = repeatabilityX; }
                else if (DistanceType == DistanceType.Y) { Result.Value = repeatabilityY; }
                else if (DistanceType == DistanceType.Z) { Result.Value = repeatabilityZ; }
                else if (DistanceType == DistanceType.XY) { Result.Value = Math.Sqrt(repeatabilityX * repeatabilityX + repeatabilityY * repeatabilityY); }
                else { Result.Value = Math.Sqrt(repeatabilityX * repeatabilityX + repeatabilityY * repeatabilityY + repeatabilityZ * repeatabilityZ); }
                Result.JudgePass();
            }
            else
            {
                // Until the window is full, the result is NaN, invalid and failing; this also
                // holds right after a MeasureType change clears the samples.
                Result.Value = double.NaN;
                Result.Valid = false;
                Result.Pass = false;
            }

            Result.SetTimestamp();
            return true;
        }

        public override ModuleBase Clone()
        {
            var measure = new RepeatabilityMeasure();
            measure.CopyFrom(this);
            return measure;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is RepeatabilityMeasure)
            {
                var item = from as RepeatabilityMeasure;

                Model3D = item.Model3D;
                // The regions are cloned rather than shared, while Model3D is the same reference.
                // Recorded samples and the region position index are not copied, so a clone starts
                // with an empty window.
                Region = (RectangleRegion)item.Region.Clone();
                RegionRef = (RectangleRegion)item.RegionRef.Clone();
                Result.CopyFrom(item.Result);
                DistanceType = item.DistanceType;
                // Setting MeasureType here also sets RegionRef.Valid on the cloned RegionRef, but
                // only if the type differs from this instance's current one.
                MeasureType = item.MeasureType;
                // Written to the field, not through the setter, so copying does not move Region.
                this.mNextRegion = item.NextRegion;
            }
        }

        public RepeatabilityMeasure()
        {
            Name = Language.Translate("LanlaZa.Measure.RepeatabilityMeasure") + " " + Id;

            Region = RectangleRegion.CreateInstance(true);
            RegionRef = RectangleRegion.CreateInstance(false);
            // RegionRef starts invalid, and the MeasureType setter makes it valid only when Region
            // mode is chosen.
            RegionRef.Valid = false;

            MonitorSinglePropertyUpdate(() => MeasureType);
        }

        void SetNextRegion()
        {
            if (Model3D == null || Model3D.Data == null) { return; }
            
            int xResolution = Model3D.XResolution;
            int yResolution = Model3D.YResolution;

            // Half-sizes in pixels. With xResolution 1000, wPixel = (int)(1000*0.1/2) = 50.
            int wPixel = (int)(xResolution * mInternalRegionSize / 2.0);
            int hPixel = (int)(yResolution * mInternalRegionSize / 2.0);

            // The index advances before use and wraps modulo 10. From its start at 0, the first
            // press moves to index 1, the grid position (1/4, 1/4).
            mInternalRegionIndex = (mInternalRegionIndex + 1) % mInternalRegionPosistionX.Length;

            Region.MuteTimestamp();

            {
                Region.UseXCordReference = false;
                Region.UseYCordReference = false;

                // The region is centred on the chosen fraction. With xResolution 1000 and index 1,
                // XStartRelative = 250-50 = 200 and Width = 100.
                Region.XStartRelative = (int)(mInternalRegionPosistionX[mInternalRegionIndex] * xResolution) - wPixel;
                Region.Width = wPixel * 2;

                Region.YStartRelative = (int)(mInternalRegionPosistionY[mInternalRegionIndex] * yResolution) - hPixel;
                Region.Height = hPixel * 2;
            }

            Region.UnmuteTimestamp();
        }

        void SaveData()
        {
            // The files are named after the module's Name and are relative to the current working
            // directory. Line i of each file holds sample i for that axis.
            var sw1 = new StreamWriter(Name + " X.txt");
            var sw2 = new StreamWriter(Name + " Y.txt");
            var sw3 = new StreamWriter(Name + " Z.txt");
            for (int i = 0; i < mRecordedErrorX.Count; i++)
            {
                sw1.WriteLine(mRecordedErrorX[i]);
                sw2.WriteLine(mRecordedErrorY[i]);
                sw3.WriteLine(mRecordedErrorZ[i]);
            }
            sw1.Close();
            sw2.Close();
            sw3.Close();
            // The message is shown after all three writers are closed.
            MeasureViewCenter.ShowMessageBox(Language.Translate("LanlaZa.Saved"));
        }
    }
}

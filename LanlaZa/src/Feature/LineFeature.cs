/*
 * Fits one straight line to edge points that a 3D model shows within one or more rectangular
 * regions, and includes a factory that creates such features. FigureOut searches each region for
 * contour points, filters them with a threshold scaled by the model's resolution, pools the points
 * from all regions and fits a single line into the existing Line instance. Changes to the model or
 * to the region collection rebuild the update monitors on the model and on every region, then
 * recompute; collection changes skip the recompute while a model is loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq.Expressions;

using LanlaZa.Framework;
using LanlaZa.Algorithm;

namespace LanlaZa.Feature
{
    public class LineFeatureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Feature.Feature - Line"); }
        }

        public ModuleBase Create()
        {
            return new LineFeature();
        }
    }

    public class LineFeature : FeatureBase
    {
        #region Property
        private Model3D mModel3D;
        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D")]
        public Model3D Model3D
        {
            get { return mModel3D; }
            set
            {
                // Assigning the same reference returns here, which avoids a monitor rebuild and a
                // recompute.
                if (mModel3D == value) return;

                Set(ref mModel3D, value, () => Model3D);
                this.SetSourceUpdateMonitor();
                FigureOut();
            }
        }
        /// <summary>
        /// The constructor attaches the CollectionChanged handler to the collection it creates
        /// there.
        /// </summary>
        private ObservableCollection<EdgeRectangleRegion> mMultipleRegion;
        [Setting(Type = SettingType.RectangleRegion, IsCollection = true, DisplayTitle = "LanlaZa.MultipleRegion")]
        [VisualElement(Type = VisualType.RectangleRegion, IsCollection = true)]
        public ObservableCollection<EdgeRectangleRegion> MultipleRegion
        {
            get { return mMultipleRegion; }
            set { Set(ref mMultipleRegion, value, () => MultipleRegion); }
        }
        private LineData mLine;
        [VisualElement(Type=VisualType.LineData)]
        [Setting(Hidden = true)]
        public LineData Line
        {
            get { return mLine; }
            set
            {
                if (Set(ref mLine, value, () => Line))
                {
                    // Region filters are refreshed because they hold Data, which returns this
                    // Line.
                    if (value != null)
                    {
                        mLine.RelateNameWith(this, "");
                        SetRegionReferenceFilter();
                    }                    
                }      
            }
        }
        public override DataBase Data
        {
            get { return Line; }
        }

        #endregion

        #region Method
        public override bool FigureOut()
        {
            Tools.InfoPrint("LineFeature " + Name + " FigureOut +++");
            // Without a model or its data the method returns false and leaves Line untouched.
            if (Model3D == null || Model3D.Data == null) 
            {
                return false;
            }

            // 计算筛选阈值
            double mResolution = Model3D.XMax * 2 / Model3D.XResolution;

            // 逐一区域计算边沿
            List<Point3p2> EdgePoints = new List<Point3p2>();
            foreach (EdgeRectangleRegion mRegion in this.MultipleRegion)
            {
                Point3p2[] mPoints = Operator.FindLineContours(Model3D, mRegion,
                     mRegion.EdgeType, mRegion.EdgeSearchDirection, mRegion.WindowSize, mRegion.EdgeOrder, mRegion.EdgeNumber);
                // Each region's points are filtered on their own before pooling, using that
                // region's own threshold.
                mPoints = Operator.FilterContinuousContours(mPoints, mRegion.OutlierThreshold * mResolution, false);
                EdgePoints.AddRange(mPoints);
            }

            // 把边沿拟合成一条直线
            Operator.FitLine(EdgePoints.ToArray(), this.Line);
            this.Line.SetTimestamp();
            Tools.InfoPrint("LineFeature " + Name + " FigureOut ---");
            return true;
        }

        #region Clone
        public override ModuleBase Clone()
        {
            LineFeature mCloned = new LineFeature();
            mCloned.CopyFrom(this);
            return mCloned;
        }
        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);

            if (from is LineFeature)
            {
                LineFeature mFrom = from as LineFeature;
                // The model is shared by reference, and its setter rebuilds monitors and
                // recomputes. Regions are cloned, so source and copy never share region objects.
                // Each Clear and Add raises CollectionChanged, which rebuilds monitors again.
                this.Model3D = mFrom.Model3D;
                MultipleRegion.Clear();
                foreach (EdgeRectangleRegion m in mFrom.MultipleRegion)
                {
                    MultipleRegion.Add(m.Clone() as EdgeRectangleRegion);
                }
            }
        }
        #endregion
        #endregion

        public LineFeature()
        {
            // The name is the translated title followed by the feature's Id.
            Name = Name = Language.Translate("LanlaZa.Feature.Line") + " " + this.Id;
            Line = LineData.CreateInstance(true);

            this.MultipleRegion = new ObservableCollection<EdgeRectangleRegion>();
            EdgeRectangleRegion mFirstRegion = EdgeRectangleRegion.CreateInstance(true);
            this.MultipleRegion.Add(mFirstRegion);

            this.SetSourceUpdateMonitor();
            // The handler is attached after the first region is added, so that initial Add
            // triggers no handler.
            this.MultipleRegion.CollectionChanged += MultipleRegion_CollectionChanged;
        }

        void MultipleRegion_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetSourceUpdateMonitor();
            // Monitors are always rebuilt; only the recomputation is skipped while a model is
            // loading.
            if (!ModelBase.IsLoading) FigureOut();
        }

        private void SetSourceUpdateMonitor()
        {
            // Clearing first keeps removed regions or a replaced model from still triggering
            // recomputation.
            this.RemoveAllSourceUpdateMonitor();

            if (MultipleRegion != null)
            {
                int i = 1;
                SetRegionReferenceFilter();
                foreach(EdgeRectangleRegion m in MultipleRegion)
                {
                    // A counter starting at 1 appends the translated region label and a number (1,
                    // 2, 3 and so on) to each region's related name.
                    m.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.PartRegion") + " " + (i++).ToString());
                    // Every region's monitor is registered under the MultipleRegion property.
                    MonitorSourceUpdate(m, () => MultipleRegion, true);
                }
            }
            if (Model3D != null)
            {
                MonitorSourceUpdate(Model3D, () => Model3D, true);
            }
        }

        private void SetRegionReferenceFilter()
        {
            if (MultipleRegion == null) return;
            foreach (EdgeRectangleRegion m in MultipleRegion)
            {
                // New arrays holding the current Data, which is the Line, are assigned for each of
                // the three reference filters on each region.
                m.XCordReferenceFilter = new Object[] { this.Data };
                m.YCordReferenceFilter = new Object[] { this.Data };
                m.RotateReferenceFilter = new Object[] { this.Data };
            }
        }
    }
}

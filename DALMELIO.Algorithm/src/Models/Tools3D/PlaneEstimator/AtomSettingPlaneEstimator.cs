/*
 * Holds the plane estimator settings: reference point references, input point regions, the data
 * source, input mode, point parameter and fit method choices, the fit radius, the RMS threshold
 * and the outlier ratio. All of them round-trip through XML. New input regions are placed at the
 * center of the referenced image, converted into the displayed image's space. Deleting a region
 * releases its X and Y references. Reference points are ref items that accept a single VPPoint or
 * a list of points. EstimatorResult carries the values of one estimated plane.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;
using VPPoint = DALMELIO.Core.Geometry.VPPoint;
using DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator;
using System.Xml.Linq;

namespace DALMELIO.Algorithm.Models.Tools3D.PlaneEstimator
{
    public class AtomSettingPlaneEstimator : AtomAlgoSettingSpecBase
    {
        /// <summary>
        /// Each item accepts VPPoint, IList&lt;VPPoint&gt; or List&lt;VPPoint&gt;, as set both when
        /// adding and when deserializing.
        /// </summary>
        public List<RefItemBase> ReferencePoints { get; set; } = new List<RefItemBase>();
        public List<RefPointRegion> InputPoints { get; set; } = new List<RefPointRegion>();
        public bool DispInputROIParam { get; set; } = true;

        /// <summary>
        /// 三点拟合时的拟合半径，单位像素
        /// </summary>
        public double PixelRadius { get; set; } = 5;
        /// <summary>
        /// RMS阈值，单位：像素
        /// </summary>
        public double RmsThreshold { get; set; } = 0.1;
        /// <summary>
        /// 异常点占比
        /// </summary>
        public double OutlierRatio { get; set; } = 1.0f;
        public AtomSettingPlaneEstimator(IAtom atom)
            : base(atom)
        {
            ROISetting = new AlgoROISetting(atom);
        }

        public AlgoROISetting ROISetting { get; private set; }
        /// <summary>
        /// "= 0" selects the enum member with value 0 for each of these four settings.
        /// </summary>
        public EstimatorDataSource DataSource { get; set; } = 0;
        public PointsInputMode InputMode { get; set; } = 0;
        public EstimatorFromPointParam FromPointParam { get; set; } = 0;
        public PellaZa.Ellevel3D_Enum_FitPlane_FitMethod AlgorithmMethoud { get; set; } = 0;
        protected override void DoDeserialize(XElement root)
        {
            base.DoDeserialize(root);
            // The ROI is restored from the ROISetting child element that DoSerialize appends
            // first.
            XElement roiSettingRoot = root.Element("ROISetting");
            ROISetting.Deserialize(roiSettingRoot);
            DispInputROIParam = XmlHelper.GetAttributeValue<bool>(root, nameof(DispInputROIParam), true);
            DataSource = XmlHelper.GetAttributeValue<EstimatorDataSource>(root, nameof(DataSource), 0);
            InputMode = XmlHelper.GetAttributeValue<PointsInputMode>(root, nameof(InputMode), PointsInputMode.InputXY);
            FromPointParam = XmlHelper.GetAttributeValue<EstimatorFromPointParam>(root, nameof(FromPointParam), EstimatorFromPointParam.Mean);
            AlgorithmMethoud = XmlHelper.GetAttributeValue<PellaZa.Ellevel3D_Enum_FitPlane_FitMethod>(root, nameof(AlgorithmMethoud), 0);

            // The fallbacks here match the property initializers, so a missing attribute gives the
            // same value as a new instance.
            PixelRadius = XmlHelper.GetAttributeValue<double>(root, nameof(PixelRadius), 5);
            RmsThreshold = XmlHelper.GetAttributeValue<double>(root, nameof(RmsThreshold), 0.1);
            OutlierRatio = XmlHelper.GetAttributeValue<double>(root, nameof(OutlierRatio), 1.0f);

            // Both lists are appended to, not cleared, so loading into an instance that already
            // holds points adds to them; each parent element must exist.
            var eles = root.Element("ReferencePoints").Elements();
            foreach (var ele in eles)
            {
                var item = CreateRefItem(ele, new List<Type>() { typeof(VPPoint), typeof(IList<VPPoint>), typeof(List<VPPoint>) });
                ReferencePoints.Add(item);
            }
            eles = root.Element("InputPoints").Elements();
            foreach (var ele in eles)
            {
                var item = new RefPointRegion(this);
                item.Deserialize(ele);
                // Depends on FromPointParam having been read above: LSF gives
                // PointRegionMode.None, and every other choice gives Normal.
                item.Mode = FromPointParam == EstimatorFromPointParam.LSF ? PointRegionMode.None : PointRegionMode.Normal;
                InputPoints.Add(item);
            }
        }
        protected override XElement DoSerialize()
        {
            var root = base.DoSerialize();
            // The ROI goes in as a child element, with the two point lists after it.
            root.Add(ROISetting.Serialize());
            var refPointEle = new XElement("ReferencePoints");
            ReferencePoints.ForEach(x => refPointEle.Add(x.Serialize()));
            var inputPointEle = new XElement("InputPoints");
            InputPoints.ForEach(x => inputPointEle.Add(x.Serialize()));

            root.Add(refPointEle);
            root.Add(inputPointEle);

            root.SetAttributeValue(nameof(DispInputROIParam), DispInputROIParam);
            // Enums are written through ToString as member names, and GetAttributeValue of the
            // enum type reads them back.
            root.SetAttributeValue(nameof(DataSource), DataSource);
            root.SetAttributeValue(nameof(InputMode), InputMode);
            root.SetAttributeValue(nameof(FromPointParam), FromPointParam);
            root.SetAttributeValue(nameof(AlgorithmMethoud), AlgorithmMethoud);
            root.SetAttributeValue(nameof(PixelRadius), PixelRadius);
            root.SetAttributeValue(nameof(RmsThreshold), RmsThreshold);
            root.SetAttributeValue(nameof(OutlierRatio), OutlierRatio);
            return root;
        }
        public RefPointRegion AddInputPoint(VPImage image)
        {
            // A new region is 5 by 5, drawn in magenta, in the space the image is currently
            // displayed in.
            var refpoints = new RefPointRegion(this)
            {
                SpaceName = image.CurrentSpaceName,
                Color = "magenta"
            };
            refpoints.Width.CustomValue = 5;
            refpoints.Height.CustomValue = 5;
            var img = GetReferencedData<IVPImage>(InputImage);
            // With no referenced image, X and Y keep their initial values and the region is still
            // added.
            if (img!=null)
            {
                // Center of the referenced image in pixel space; a 640 by 480 image gives (320,
                // 240) before the transform into the display space.
                var pt = new VPPoint(img.Width / 2, img.Height / 2);
                pt.SpaceName = "Pixel";
                var tf = img.GetTransform("Pixel", image.CurrentSpaceName);
                var pt2 = pt.Transform(tf);
                refpoints.X.CustomValue = pt2.X;
                refpoints.Y.CustomValue = pt2.Y;
            }
            InputPoints.Add(refpoints);
            return refpoints;
        }
        public void DeleteInputPoint(RefPointRegion refPoint)
        {
            // Releases the region's X and Y references from the setting before removing the region
            // from the list.
            RemoveReference(refPoint.X);
            RemoveReference(refPoint.Y);
            InputPoints.Remove(refPoint);
        }
        public RefItemBase AddReferencePoint()
        {
            // Created with object as the value type and the same accepted point types used when
            // deserializing.
            var item = CreateRefItem(typeof(object), new List<Type>() { typeof(VPPoint), typeof(IList<VPPoint>), typeof(List<VPPoint>) });
            ReferencePoints.Add(item);
            return item;
        }
        public void DeleteReferencePoint(RefItemBase refItem)
        {
            RemoveReference(refItem);
            ReferencePoints.Remove(refItem);
        }
        public void CreateROI()
        {
            //获取需求区域
            ROISetting.ChangeMatchRegion(MatchRegion.Rect, false);
        }
    }
    /// <summary>
    /// Values of one estimated plane; no code here fills them.
    /// </summary>
    public class EstimatorResult
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Offset { get; set; }
        // X轴倾斜值
        public double Angle { get; set; }
        // 平面绕Z轴旋转角度
        public double Rotation { get; set; }
        // 平面拟合基准点数量
        public int PixelCount { get; set; }
        public double RMS { get; set; }
    }
}

/*
 * Builds a circle and its center point from three referenced numbers, publishes their values as
 * named outputs, and draws them in a result record. The constructor creates the three references
 * that Create resolves through the owning setting, and RemoveReference releases them again. Active
 * registers the output items that Create later fills by the same names. Create has to run before
 * GetResultInfo or CreateResultRecord have any geometry to show. DoSerialize and DoDeserialize
 * keep the references and the two visibility flags in one XML element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public class GeometryCreationSetting_Circle : GeometryCreationSettingBase
    {
        /// <summary>
        /// Output item names. Active registers each of these and Create writes to it by the same
        /// name, so renaming one here changes both the registration and the lookup.
        /// </summary>
        public const string CONST_OUTPUT_NAME_CIRCLE_CENTERX = "CircleCenterX";
        public const string CONST_OUTPUT_NAME_CIRCLE_CENTERY = "CircleCenterY";
        public const string CONST_OUTPUT_NAME_CIRCLE_RADIUS = "CircleRadius";
        public const string CONST_OUTPUT_NAME_CIRCLE_PERIMETER = "CirclePerimeter";
        public const string CONST_OUTPUT_NAME_CIRCLE_AREA = "CircleArea";

        #region Serializer and create constant
        /// <summary>
        /// Names of the XML child elements under which each reference is saved. DoDeserialize looks
        /// them up by the same names, so saved files depend on these strings.
        /// </summary>
        private const string segCenterPointX = "CenterPointX";
        private const string segCenterPointY = "CenterPointY";
        private const string segRadius = "Radius";
        #endregion

        #region Geometry
        /// <summary>
        /// Circle from the last successful Create, after it has passed through
        /// GeometryHelper.TransGeometrySpaceName. It is null until Create succeeds.
        /// </summary>
        public VPCircle GenCircle { get; set; }
        #endregion

        #region Geometry-Center-Point
        /// <summary>
        /// Center point from the last Create. It is built from the same coordinates as GenCircle
        /// and is drawn as its own graphic when ShowCenter is set.
        /// </summary>
        public VPPoint GenCenter { get; set; }
        #endregion

        #region Reference
        /// <summary>
        /// Say where the center coordinates and the radius come from. Create resolves them through
        /// the owning setting every time it runs.
        /// </summary>
        public RefItem<double> RefCenterPointX { get; set; }
        public RefItem<double> RefCenterPointY { get; set; }
        public RefItem<double> RefRadius { get; set; }
        #endregion

        // -----------------------------------------------
        // Operator

        #region setting
        public bool ShowCenter { get; set; } = true;
        /// <summary>
        /// ShowCenter and ShowCircle only affect CreateResultRecord. Create builds both shapes
        /// whatever the flags say.
        /// </summary>
        public bool ShowCircle { get; set; } = true;
        #endregion

        #region Constructor
        public GeometryCreationSetting_Circle(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // Each reference is created through the owning setting so that RemoveReference can
            // later hand the same objects back to it.
            RefCenterPointX = _atomAlgoSetting.CreateRefItem<double>();
            RefCenterPointY = _atomAlgoSetting.CreateRefItem<double>();
            RefRadius = _atomAlgoSetting.CreateRefItem<double>();
        }
        #endregion

        #region Mehod
        /// <summary>
        /// Releases the three references created in the constructor from the owning setting.
        /// </summary>
        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefCenterPointX);
            _atomAlgoSetting.RemoveReference(RefCenterPointY);
            _atomAlgoSetting.RemoveReference(RefRadius);
        }

        #region GetResultInfo
        /// <summary>
        /// Writes the center and radius with three decimals into GeometryResult. Before any Create
        /// the null-conditional reads give null, so each line ends with an empty value, as in
        /// "Center X : ". othersResult is always empty here.
        /// </summary>
        public override void GetResultInfo(out string GeometryResult, out string othersResult)
        {
            GeometryResult = "";
            othersResult = "";

            GeometryResult += $"Center X : {GenCircle?.CenterX:N3}\n";
            GeometryResult += $"Center Y : {GenCircle?.CenterY:N3}\n";
            GeometryResult += $"Radius   : {GenCircle?.Radius:N3}\n";
        }
        #endregion

        #region Create
        public override void Create(VPImage image)
        {
            // Values are read again on every call, so a reference whose source changes between
            // runs gives a new circle.
            var CenterPointX = _atomAlgoSetting.GetReferencedData(RefCenterPointX);
            var CenterPointY = _atomAlgoSetting.GetReferencedData(RefCenterPointY);
            var Radius = _atomAlgoSetting.GetReferencedData(RefRadius);

            // A radius of zero is allowed and gives a circle the size of a point. A negative
            // radius throws before GenCenter or GenCircle is replaced, so the previous geometry
            // stays.
            if (Radius < 0)
            {
                throw new Exception("RadiusMustNonNegative");
            }

            GenCenter = new VPPoint(CenterPointX, CenterPointY)
            {
                SpaceName = GetSpaceName(image),
            };
            
            GenCircle = new VPCircle(CenterPointX, CenterPointY, Radius)
            {
                SpaceName = GetSpaceName(image),
            };

            // Both shapes go through the space-name translation after they are built. The outputs
            // below take their values from the translated objects, not from the raw referenced
            // numbers.
            GenCenter = GeometryHelper.TransGeometrySpaceName(GenCenter, image) as VPPoint;
            GenCircle = GeometryHelper.TransGeometrySpaceName(GenCircle, image) as VPCircle;

            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_CIRCLE_CENTERX, GenCenter.X);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_CIRCLE_CENTERY, GenCenter.Y);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_CIRCLE_RADIUS, GenCircle.Radius);
            // Perimeter and area use the translated radius. For radius 3, perimeter = 2π·3 ≈
            // 18.850 and area = π·3² ≈ 28.274.
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_CIRCLE_PERIMETER, 2 * Math.PI * GenCircle.Radius);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_CIRCLE_AREA, Math.PI * Math.Pow(GenCircle.Radius, 2));
            // The whole circle object goes to the shared geometry output that Active registers.
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_GEOMETRY, GenCircle);
        }
        #endregion

        #region CreateResultRecord
        public override VPRecord CreateResultRecord(VPImage image)
        {
            // Starts from the record built by the base class and only appends graphics. The circle
            // is added before the center.
            VPRecord res = base.CreateResultRecord(image);

            List<VPGeometry> resultCol = new List<VPGeometry>();

            if (GenCircle != null && ShowCircle)
            {
                resultCol.Add(GenCircle);
            }
            if (GenCenter != null && ShowCenter)
            {
                resultCol.Add(GenCenter);
            }

            // No graphic entry is added when both flags are off or when Create has not run.
            if (resultCol.Count > 0)
            {
                res.AddResultGraphic(resultCol);
            }

            return res;
        }
        #endregion
        #endregion

        #region Active
        public override void Active()
        {
            // Clears any outputs left by an earlier shape, then registers the six circle outputs
            // with fixed id strings.
            _atomAlgo.ClearOutputItems();
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_CIRCLE_CENTERX, false, typeof(double), "41");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_CIRCLE_CENTERY, false, typeof(double), "42");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_CIRCLE_RADIUS, false, typeof(double), "43");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_CIRCLE_PERIMETER, false, typeof(double), "44");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_CIRCLE_AREA, false, typeof(double), "45");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_GEOMETRY, false, typeof(VPCircle), "46");

            // The list names the five numeric outputs; the geometry output is left out of it.
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string>()
            {
                CONST_OUTPUT_NAME_CIRCLE_CENTERX,
                CONST_OUTPUT_NAME_CIRCLE_CENTERY,
                CONST_OUTPUT_NAME_CIRCLE_RADIUS,
                CONST_OUTPUT_NAME_CIRCLE_PERIMETER,
                CONST_OUTPUT_NAME_CIRCLE_AREA,
            });
        }
        #endregion

        #region Serializer
        public override void DoDeserialize(XElement ele)
        {
            // Each reference sits in a RefItem child inside its segment element. If a segment is
            // missing, Element returns null and the chained call throws NullReferenceException.
            var RefCenterPointXEle = ele.Element(segCenterPointX).Element("RefItem");
            var RefCenterPointYEle = ele.Element(segCenterPointY).Element("RefItem");
            var RefRadiusEle = ele.Element(segRadius).Element("RefItem");

            RefCenterPointX.Deserialize(RefCenterPointXEle);
            RefCenterPointY.Deserialize(RefCenterPointYEle);
            RefRadius.Deserialize(RefRadiusEle);

            // A missing attribute falls back to true, which matches the property defaults.
            ShowCenter = XmlHelper.GetAttributeValue(ele, "ShowCenter", true);
            ShowCircle = XmlHelper.GetAttributeValue(ele, "ShowCircle", true);
        }
        public override XElement DoSerialize()
        {
            // Extends the element from the base class with one segment per reference and the two
            // flags as attributes, which is the shape DoDeserialize reads back.
            var ele = base.DoSerialize();

            ele.Add(new XElement(segCenterPointX, RefCenterPointX.Serialize()));
            ele.Add(new XElement(segCenterPointY, RefCenterPointY.Serialize()));
            ele.Add(new XElement(segRadius, RefRadius.Serialize()));
            ele.SetAttributeValue("ShowCenter", ShowCenter);
            ele.SetAttributeValue("ShowCircle", ShowCircle);

            return ele;
        }
        #endregion
    }
}

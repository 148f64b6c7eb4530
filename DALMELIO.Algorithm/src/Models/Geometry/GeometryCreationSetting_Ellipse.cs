/*
 * Builds a rotated ellipse from five referenced numbers (center X and Y, two radii and an angle),
 * publishes its parameters as named outputs, and draws it in a result record. The constructor
 * creates the references that Create resolves through the owning setting, and RemoveReference
 * releases them again. Active registers the output items that Create later fills by name. Create
 * rejects negative radii and a first radius smaller than the second. The references and the
 * ShowEllipse flag are written and read back in one XML element.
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
    public class GeometryCreationSetting_Ellipse : GeometryCreationSettingBase
    {
        #region internal const
        /// <summary>
        /// Output names. The two radius outputs are labeled as major and minor axis and receive
        /// MajorAxis and MinorAxis from the created ellipse.
        /// </summary>
        public const string CONST_OUTPUT_NAME_ELLIPSE_CENTERX = "EllipseCenterX";
        public const string CONST_OUTPUT_NAME_ELLIPSE_CENTERY = "EllipseCenterY";
        public const string CONST_OUTPUT_NAME_ELLIPSE_RADIUSX = "Ellipse Major Axis";
        public const string CONST_OUTPUT_NAME_ELLIPSE_RADIUSY = "Ellipse Minor Axis";
        public const string CONST_OUTPUT_NAME_ELLIPSE_ANGLE = "EllipseAngle";
        #endregion

        #region Serializer and create constant
        /// <summary>
        /// XML segment names for each saved reference. DoDeserialize reads them back by the same
        /// names.
        /// </summary>
        private const string segCenterPointX = "CenterPointX";
        private const string segCenterPointY = "CenterPointY";
        private const string segRadiusX = "RadiusX";
        private const string segRadiusY = "RadiusY";
        private const string segAngle = "Angle";
        #endregion

        #region Geometry
        /// <summary>
        /// Ellipse from the last successful Create, after space-name translation. It is null before
        /// that.
        /// </summary>
        public VPEllipse GenEllipse { get; set; }
        #endregion

        #region Reference
        /// <summary>
        /// RefRadiusX must give the larger or equal radius and RefRadiusY the smaller one, because
        /// Create throws otherwise.
        /// </summary>
        public RefItem<double> RefCenterPointX { get; set; }
        public RefItem<double> RefCenterPointY { get; set; }
        public RefItem<double> RefRadiusX { get; set; }
        public RefItem<double> RefRadiusY { get; set; }
        public RefItem<double> RefAngle { get; set; }
        #endregion

        // -----------------------------------------------
        // Operator

        #region setting
        public bool ShowEllipse { get; set; } = true;
        #endregion

        #region Constructor
        public GeometryCreationSetting_Ellipse(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // Creating all five references through the owning setting lets RemoveReference hand
            // the same objects back.
            RefCenterPointX = _atomAlgoSetting.CreateRefItem<double>();
            RefCenterPointY = _atomAlgoSetting.CreateRefItem<double>();
            RefRadiusX = _atomAlgoSetting.CreateRefItem<double>();
            RefRadiusY = _atomAlgoSetting.CreateRefItem<double>();
            RefAngle = _atomAlgoSetting.CreateRefItem<double>();
        }
        #endregion

        #region Mehod
        #region GetResultInfo
        /// <summary>
        /// Writes the center and both axes with three decimals. The angle is not included. With no
        /// ellipse yet, each value prints empty, and othersResult is always empty.
        /// </summary>
        public override void GetResultInfo(out string GeometryResult, out string othersResult)
        {
            GeometryResult = "";
            othersResult = "";

            GeometryResult += $"Center X : {GenEllipse?.CenterX:N3}\n";
            GeometryResult += $"Center Y : {GenEllipse?.CenterY:N3}\n";
            GeometryResult += $"Radius-X : {GenEllipse?.MajorAxis:N3}\n";
            GeometryResult += $"Radius-Y : {GenEllipse?.MinorAxis:N3}\n";
        }
        #endregion

        /// <summary>
        /// Releases all five references created in the constructor.
        /// </summary>
        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefCenterPointX);
            _atomAlgoSetting.RemoveReference(RefCenterPointY);
            _atomAlgoSetting.RemoveReference(RefRadiusX);
            _atomAlgoSetting.RemoveReference(RefRadiusY);
            _atomAlgoSetting.RemoveReference(RefAngle);
        }

        #region Create
        public override void Create(VPImage image)
        {
            // All five values are resolved from their current sources on every call.
            var CenterPointX = _atomAlgoSetting.GetReferencedData(RefCenterPointX);
            var CenterPointY = _atomAlgoSetting.GetReferencedData(RefCenterPointY);
            var RadiusX = _atomAlgoSetting.GetReferencedData(RefRadiusX);
            var RadiusY = _atomAlgoSetting.GetReferencedData(RefRadiusY);
            var Angle = _atomAlgoSetting.GetReferencedData(RefAngle);

            // Negative radii are checked first, so radii of -1 and -2 report the non-negative
            // error rather than the axis-order error. In both cases GenEllipse keeps its previous
            // value.
            if (RadiusX < 0 || RadiusY < 0)
            {
                throw new Exception("RadiusMustNonNegative");
            }
            // The first radius must not be smaller than the second. Radii 5 and 3 pass, 3 and 5
            // throw, and equal radii pass and give a circle. The message is a key resolved through
            // Translate.
            if (RadiusX < RadiusY)
            {
                throw new Exception("Atom.Algorithm2D.AxisNumberError".Translate());
            }

            // The angle is passed to VPEllipse as given, with no check or normalization here.
            GenEllipse = new VPEllipse(CenterPointX, CenterPointY, RadiusX, RadiusY, Angle)
            {
                SpaceName = GetSpaceName(image),
            };

            // The outputs below read from the translated ellipse, not from the raw referenced
            // numbers.
            GenEllipse = GeometryHelper.TransGeometrySpaceName(GenEllipse, image) as VPEllipse;

            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_ELLIPSE_CENTERX, GenEllipse.CenterX);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_ELLIPSE_CENTERY, GenEllipse.CenterY);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_ELLIPSE_RADIUSX, GenEllipse.MajorAxis);
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_ELLIPSE_RADIUSY, GenEllipse.MinorAxis);
            // The angle output takes the ellipse's Rotation property rather than the raw Angle
            // value.
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_ELLIPSE_ANGLE, GenEllipse.Rotation);
            // The whole ellipse goes to the shared geometry output that Active registers.
            _atomAlgo.OutputItems.SetValueByName(CONST_OUTPUT_NAME_GEOMETRY, GenEllipse);
        }
        #endregion

        #region CreateResultRecord
        public override VPRecord CreateResultRecord(VPImage image)
        {
            // Adds the ellipse graphic only when the ellipse exists and ShowEllipse is set.
            // Otherwise the base record comes back without graphics from this class.
            VPRecord res = base.CreateResultRecord(image);

            List<VPGeometry> resultCol = new List<VPGeometry>();

            if (GenEllipse != null && ShowEllipse)
            {
                resultCol.Add(GenEllipse);
            }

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
            // Clears outputs left by another shape, then registers the six ellipse outputs with
            // fixed id strings.
            _atomAlgo.ClearOutputItems();
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_ELLIPSE_CENTERX, false, typeof(double), "51");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_ELLIPSE_CENTERY, false, typeof(double), "52");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_ELLIPSE_RADIUSX, false, typeof(double), "53");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_ELLIPSE_RADIUSY, false, typeof(double), "54");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_ELLIPSE_ANGLE, false, typeof(double), "55");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_GEOMETRY, false, typeof(VPEllipse), "56");

            // Lists the five numeric outputs; the geometry output is not included.
            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string>()
            {
                CONST_OUTPUT_NAME_ELLIPSE_CENTERX,
                CONST_OUTPUT_NAME_ELLIPSE_CENTERY,
                CONST_OUTPUT_NAME_ELLIPSE_RADIUSX,
                CONST_OUTPUT_NAME_ELLIPSE_RADIUSY,
                CONST_OUTPUT_NAME_ELLIPSE_ANGLE,
            });
        }
        #endregion

        #region Serializer
        public override void DoDeserialize(XElement ele)
        {
            // Each reference is read from a RefItem child of its segment element. A missing
            // segment makes Element return null, and the chained call then throws
            // NullReferenceException.
            var RefCenterPointXEle = ele.Element(segCenterPointX).Element("RefItem");
            var RefCenterPointYEle = ele.Element(segCenterPointY).Element("RefItem");
            var RefRadiusXEle = ele.Element(segRadiusX).Element("RefItem");
            var RefRadiusYEle = ele.Element(segRadiusY).Element("RefItem");
            var RefAngleEle = ele.Element(segAngle).Element("RefItem");

            RefCenterPointX.Deserialize(RefCenterPointXEle);
            RefCenterPointY.Deserialize(RefCenterPointYEle);
            RefRadiusX.Deserialize(RefRadiusXEle);
            RefRadiusY.Deserialize(RefRadiusYEle);
            RefAngle.Deserialize(RefAngleEle);

            // Falls back to true when the attribute is absent, which matches the property default.
            ShowEllipse = XmlHelper.GetAttributeValue(ele, "ShowEllipse", true);
        }
        public override XElement DoSerialize()
        {
            // Adds one segment per reference, under the names DoDeserialize reads, to the base
            // element, and stores the flag as an attribute.
            var ele = base.DoSerialize();

            ele.Add(new XElement(segCenterPointX, RefCenterPointX.Serialize()));
            ele.Add(new XElement(segCenterPointY, RefCenterPointY.Serialize()));
            ele.Add(new XElement(segRadiusX, RefRadiusX.Serialize()));
            ele.Add(new XElement(segRadiusY, RefRadiusY.Serialize()));
            ele.Add(new XElement(segAngle, RefAngle.Serialize()));
            ele.SetAttributeValue("ShowEllipse", ShowEllipse);

            return ele;
        }
        #endregion
    }
}

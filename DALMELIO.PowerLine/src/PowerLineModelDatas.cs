/*
 * Holds a trained line model, made of region, caliper and model-line scalars plus seven numeric
 * arrays, and converts it to and from XML. DoSerialize writes each scalar as an attribute of the
 * given element and each array as a child container with one item element per value. DoDeserialize
 * reads the same names back and rebuilds every list. PowerLineTool.Train fills a fresh instance
 * from the native tool, and PowerLineTool.InitializeModel hands an instance back to it. The field
 * values therefore pass unchanged between the native tool, the XML form and back.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core.Serialization;

namespace DALMELIO.PowerLine
{
    public class PowerLineModelDatas : VPToolParameterBase
    {
        #region 常量
        /// <summary>
        /// Attribute names under which the scalar fields are written and read back; DoDeserialize
        /// looks each one up by the same string, so renaming one leaves that field at its fallback
        /// for data saved earlier, and several differ from their field's name, such as
        /// CaliperNumber for _numberOfCaliper, so edit each constant together with its field.
        /// </summary>
        public const string SegRoiCenterX = "RoiCenterX";
        public const string SegRoiCenterY = "RoiCenterY";
        public const string SegRoiWidth = "RoiWidth";
        public const string SegRoiHeight = "RoiHeight";
        public const string SegRoiAngle = "RoiAngle";
        public const string SegCaliperHeight = "CaliperHeight";
        public const string SegCaliperNumber = "CaliperNumber";
        public const string SegSmoothSize = "SmoothSize";
        public const string SegEdgeTransation = "EdgeTransation";
        public const string SegInnerValueVecSize = "InnerValueVecSize";
        public const string SegMiddleValueVecSize = "MiddleValueVecSize";
        public const string SegOutterValueVecSize = "OutterValueVecSize";
        public const string SegProfileInnerVecSize = "ProfileInnerVecSize";
        public const string SegProfileOutterVecSize = "ProfileOutterVecSize";
        public const string SegModelLineA = "ModelLineA";
        public const string SegModelLineB = "ModelLineB";
        public const string SegModelLineC = "ModelLineC";
        public const string SegModelLineAngle = "ModelLineAngle";
        public const string SegModelLineStartPointX = "ModelLineStartPointX";
        public const string SegModelLineStartPointY = "ModelLineStartPointY";

        public const string SegModelLineEndPointX = "ModelLineEndPointX";
        public const string SegModelLineEndPointY = "ModelLineEndPointY";
        public const string SegModelLineCenterPointX = "ModelLineCenterPointX";
        public const string SegModelLineCenterPointY = "ModelLineCenterPointY";

        /// <summary>
        /// Names of the container elements, one per list field; the item element names inside them
        /// (Transform, Value, Profile, Derivate, Dist, PointsInModel, CalipFlag) are literals
        /// repeated in both DoSerialize and DoDeserialize and must stay identical in the two.
        /// </summary>
        public const string SegTransformData = "TransformData";
        public const string SegValueData = "ValueData";
        public const string SegProfileData = "ProfileData";
        public const string SegDerivateData = "DerivateData";
        public const string SegDistanceData = "DistanceData";
        public const string SegPointsInModelLineData = "PointsInModelLineData";
        public const string SegCalperFlagData = "CaliperFlagData";

        /// <summary>
        /// Scalar model values, zero until Train writes them through ref arguments or DoDeserialize
        /// reads them; PowerLineTool.InitializeModel passes them to the native SetModel call in
        /// this same set.
        /// </summary>
        public float _roiCenterX = 0.0f;
        public float _roiCenterY = 0.0f;
        public float _roiWidth = 0.0f;
        public float _roiHeight = 0.0f;
        public float _roiAngle = 0.0f;
        public float _caliperHeight = 0.0f;
        public int _numberOfCaliper = 0;
        public int _smoothSize = 0;
        public int _edgeTransation = 0;
        /// <summary>
        /// Dimensions of the value data: Train copies exactly inner × middle × outer floats into
        /// _valueData, so sizes of 2, 3 and 4 give 24 entries.
        /// </summary>
        public int _innerValueVecSize = 0;
        public int _middleValueVecSize = 0;
        public int _outerValueVecSize = 0;
        /// <summary>
        /// Dimensions of the profile data: Train copies inner × outer floats into _profileData, so
        /// sizes of 4 and 5 give 20 entries.
        /// </summary>
        public int _innerProfileVecSize = 0;
        public int _outerProfileVecSize = 0;
        public float _modelLineA = 0.0f;
        public float _modelLineB = 0.0f;
        public float _modelLineC = 0.0f;
        public float _modelLineAngle = 0.0f;
        public float _modelLineStartPointX = 0.0f;
        public float _modelLineStartPointY = 0.0f;
        public float _modelLineEndPointX = 0.0f;
        public float _modelLineEndPointY = 0.0f;
        public float _modelLineCenterPointX = 0.0f;
        public float _modelLineCenterPointY = 0.0f;

        /// <summary>
        /// The lists start as null and are created only by Train or DoDeserialize, so each must be
        /// assigned before DoSerialize or InitializeModel enumerates or counts it, or a
        /// NullReferenceException results.
        /// </summary>
        public List<double> _transformData;
        public List<float> _valueData;
        public List<float> _profileData;
        public List<float> _derivateData;
        public List<float> _distData;
        /// <summary>
        /// Train fills this with two floats for each entry the native call reports, so its Count is
        /// twice that reported number.
        /// </summary>
        public List<float> _pointsInModelLineData;
        public List<int> _caliperFlagData;

        #endregion

        /// <summary>
        /// Writes every scalar as an attribute, then appends one container per list with one item
        /// element per value in list order. LINQ to XML formats float and double values through
        /// XmlConvert in an invariant form, which matches the InvariantCulture parsing in
        /// DoDeserialize. An empty list still yields its empty container, so reading it back gives
        /// an empty list.
        /// </summary>
        protected override void DoSerialize(XElement element)
        {
            element.SetAttributeValue(SegRoiCenterX, _roiCenterX);
            element.SetAttributeValue(SegRoiCenterY, _roiCenterY);
            element.SetAttributeValue(SegRoiWidth, _roiWidth);
            element.SetAttributeValue(SegRoiHeight, _roiHeight);
            element.SetAttributeValue(SegRoiAngle, _roiAngle);
            element.SetAttributeValue(SegCaliperHeight, _caliperHeight);
            element.SetAttributeValue(SegCaliperNumber, _numberOfCaliper);
            element.SetAttributeValue(SegSmoothSize, _smoothSize);
            element.SetAttributeValue(SegEdgeTransation, _edgeTransation);
            element.SetAttributeValue(SegInnerValueVecSize, _innerValueVecSize);
            element.SetAttributeValue(SegMiddleValueVecSize, _middleValueVecSize);
            element.SetAttributeValue(SegOutterValueVecSize, _outerValueVecSize);
            element.SetAttributeValue(SegProfileInnerVecSize, _innerProfileVecSize);
            element.SetAttributeValue(SegProfileOutterVecSize, _outerProfileVecSize);
            element.SetAttributeValue(SegModelLineA, _modelLineA);
            element.SetAttributeValue(SegModelLineB, _modelLineB);
            element.SetAttributeValue(SegModelLineC, _modelLineC);
            element.SetAttributeValue(SegModelLineAngle, _modelLineAngle);
            element.SetAttributeValue(SegModelLineStartPointX, _modelLineStartPointX);
            element.SetAttributeValue(SegModelLineStartPointY, _modelLineStartPointY);

            element.SetAttributeValue(SegModelLineEndPointX, _modelLineEndPointX);
            element.SetAttributeValue(SegModelLineEndPointY, _modelLineEndPointY);
            element.SetAttributeValue(SegModelLineCenterPointX, _modelLineCenterPointX);
            element.SetAttributeValue(SegModelLineCenterPointY, _modelLineCenterPointY);

            XElement transformElem = new XElement(SegTransformData);
            foreach (double val in _transformData)
            {
                transformElem.Add(new XElement("Transform", val));
            }
            element.Add(transformElem);

            XElement valueElem = new XElement(SegValueData);
            foreach (float val in _valueData)
            {
                valueElem.Add(new XElement("Value", val));
            }
            element.Add(valueElem);

            XElement profileElem = new XElement(SegProfileData);
            foreach (float val in _profileData)
            {
                profileElem.Add(new XElement("Profile", val));
            }
            element.Add(profileElem);

            XElement derivateElem = new XElement(SegDerivateData);
            foreach (float val in _derivateData)
            {
                derivateElem.Add(new XElement("Derivate", val));
            }
            element.Add(derivateElem);

            XElement distElem = new XElement(SegDistanceData);
            foreach (float val in _distData)
            {
                distElem.Add(new XElement("Dist", val));
            }
            element.Add(distElem);

            XElement pointsElem = new XElement(SegPointsInModelLineData);
            foreach (float val in _pointsInModelLineData)
            {
                pointsElem.Add(new XElement("PointsInModel", val));
            }
            element.Add(pointsElem);

            // Flags are written as integers; DoDeserialize parses them as double and casts to int,
            // so integer text comes back unchanged.
            XElement flagElem = new XElement(SegCalperFlagData);
            foreach (int val in _caliperFlagData)
            {
                flagElem.Add(new XElement("CalipFlag", val));
            }
            element.Add(flagElem);

        }
        /// <summary>
        /// Restores what DoSerialize wrote. Scalars come from attributes under the same names with
        /// a zero fallback argument of the field's type. Each list is replaced by a new one, so
        /// values from an earlier load are discarded rather than appended to.
        /// </summary>
        protected override void DoDeserialize(XElement element)
        {
            _roiCenterX = XmlHelper.GetAttributeValue(element, SegRoiCenterX, 0.0f);
            _roiCenterY = XmlHelper.GetAttributeValue(element, SegRoiCenterY, 0.0f);
            _roiWidth = XmlHelper.GetAttributeValue(element, SegRoiWidth, 0.0f);
            _roiHeight = XmlHelper.GetAttributeValue(element, SegRoiHeight, 0.0f);
            _roiAngle = XmlHelper.GetAttributeValue(element, SegRoiAngle, 0.0f);
            _caliperHeight = XmlHelper.GetAttributeValue(element, SegCaliperHeight, 0.0f);
            _numberOfCaliper = XmlHelper.GetAttributeValue(element, SegCaliperNumber, 0);
            _smoothSize = XmlHelper.GetAttributeValue(element, SegSmoothSize, 0);
            _edgeTransation = XmlHelper.GetAttributeValue(element, SegEdgeTransation, 0);
            _innerValueVecSize = XmlHelper.GetAttributeValue(element, SegInnerValueVecSize, 0);
            _middleValueVecSize = XmlHelper.GetAttributeValue(element, SegMiddleValueVecSize, 0);
            _outerValueVecSize = XmlHelper.GetAttributeValue(element, SegOutterValueVecSize, 0);
            _innerProfileVecSize = XmlHelper.GetAttributeValue(element, SegProfileInnerVecSize, 0);
            _outerProfileVecSize = XmlHelper.GetAttributeValue(element, SegProfileOutterVecSize, 0);
            _modelLineA = XmlHelper.GetAttributeValue(element, SegModelLineA, 0.0f);
            _modelLineB = XmlHelper.GetAttributeValue(element, SegModelLineB, 0.0f);
            _modelLineC = XmlHelper.GetAttributeValue(element, SegModelLineC, 0.0f);
            _modelLineAngle = XmlHelper.GetAttributeValue(element, SegModelLineAngle, 0.0f);
            _modelLineStartPointX = XmlHelper.GetAttributeValue(element, SegModelLineStartPointX, 0.0f);
            _modelLineStartPointY = XmlHelper.GetAttributeValue(element, SegModelLineStartPointY, 0.0f);
            _modelLineEndPointX = XmlHelper.GetAttributeValue(element, SegModelLineEndPointX, 0.0f);
            _modelLineEndPointY = XmlHelper.GetAttributeValue(element, SegModelLineEndPointY, 0.0f);
            _modelLineCenterPointX = XmlHelper.GetAttributeValue(element, SegModelLineCenterPointX, 0.0f);
            _modelLineCenterPointY = XmlHelper.GetAttributeValue(element, SegModelLineCenterPointY, 0.0f);

            // Element returns null when a container is absent, and the chained Elements call then
            // throws, so all seven containers must be present even when empty; items are parsed
            // with the invariant culture, so "1.5" reads as 1.5 whatever the machine's locale.
            _transformData = new List<double>();
            foreach (XElement elementVal in element.Element(SegTransformData).Elements("Transform"))
            {
                _transformData.Add(System.Convert.ToDouble(elementVal.Value, CultureInfo.InvariantCulture));
            }

            _valueData = new List<float>();
            foreach (XElement elementVal in element.Element(SegValueData).Elements("Value"))
            {
                // Float lists are parsed as double and then narrowed to float by the cast.
                _valueData.Add((float)System.Convert.ToDouble(elementVal.Value, CultureInfo.InvariantCulture));
            }

            _profileData = new List<float>();
            foreach (XElement elementVal in element.Element(SegProfileData).Elements("Profile"))
            {
                _profileData.Add((float)System.Convert.ToDouble(elementVal.Value, CultureInfo.InvariantCulture));
            }

            _derivateData = new List<float>();
            foreach (XElement elementVal in element.Element(SegDerivateData).Elements("Derivate"))
            {
                _derivateData.Add((float)System.Convert.ToDouble(elementVal.Value, CultureInfo.InvariantCulture));
            }

            _distData = new List<float>();
            foreach (XElement elementVal in element.Element(SegDistanceData).Elements("Dist"))
            {
                _distData.Add((float)System.Convert.ToDouble(elementVal.Value, CultureInfo.InvariantCulture));
            }

            _pointsInModelLineData = new List<float>();
            foreach (XElement elementVal in element.Element(SegPointsInModelLineData).Elements("PointsInModel"))
            {
                _pointsInModelLineData.Add((float)System.Convert.ToDouble(elementVal.Value, CultureInfo.InvariantCulture));
            }

            _caliperFlagData = new List<int>();
            foreach (XElement elementVal in element.Element(SegCalperFlagData).Elements("CalipFlag"))
            {
                // The cast truncates toward zero, so "2" gives 2 and a text such as "2.7" would
                // also give 2.
                _caliperFlagData.Add((int)System.Convert.ToDouble(elementVal.Value, CultureInfo.InvariantCulture));
            }
        }
    }
}

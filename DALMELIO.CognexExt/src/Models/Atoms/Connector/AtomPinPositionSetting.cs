/*
 * Holds the input configuration for a pin position measurement. It keeps a reference to a base
 * transform, a reference to tolerance connector data, a growable list of references to merged
 * connector data, and numeric and flag options. References come from the base class CreateRefItem:
 * empty in the constructor and AddPinDataReference, or built from XML in DoDeserialize.
 * DoSerialize and DoDeserialize mirror each other for the two single references, the three
 * attributes and the PinCollection list. XYLengthScale and DisplayPins are neither written nor
 * read by them.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Cognex.VisionPro;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms.Connector
{
    /// <summary>
    /// 测量原子输入设置。
    /// </summary>
    public class AtomPinPositionSetting : AtomInputSettingBase
    {
        #region 私有字段

        private const string SegPin = "Pin";
        private const string SegPinCollection = "PinCollection";

        private RefItem<ICogTransform2D> _baseReference;

        private RefItem<IConnectorData> _toleranceReference;

        private bool _drawPinValid;

        private IList<RefItem<IMergedConnectorData>> _pinDataCollection;

        private List<IPinData> _displayPins;

        /// <summary>
        /// A new setting starts at 2.0, but DoDeserialize uses 0.0 when the attribute is absent.
        /// </summary>
        private double _positionParameter = 2.0;

        /// <summary>
        /// A new setting starts as true, but DoDeserialize uses false when the attribute is absent.
        /// </summary>
        private bool _positionABS = true;

        /// <summary>
        /// Kept only in memory, because neither DoSerialize nor DoDeserialize touches it, so a
        /// value set here is not saved with the XML.
        /// </summary>
        private int _xyLengthScale = 3;

        #endregion

        #region 公共属性

        public int XYLengthScale { get => _xyLengthScale; set { _xyLengthScale = value; } }
     
        /// <summary>
        /// 构造函数。
        /// </summary>
        public AtomPinPositionSetting()
        {
            // Both single references are created here so that DoDeserialize can call Deserialize
            // on them directly instead of creating them.
            _baseReference = CreateRefItem<ICogTransform2D>();
            _toleranceReference = CreateRefItem<IConnectorData>();

            _pinDataCollection = new List<RefItem<IMergedConnectorData>>();

            _displayPins = new List<IPinData>();
        }

        public List<IPinData> DisplayPins
        {
            get => _displayPins;
            set => _displayPins = value;
        }

        public IList<RefItem<IMergedConnectorData>> PinDataCollection
        {
            get => _pinDataCollection;
            set => _pinDataCollection = value;
        }

        /// <summary>
        /// 基准。
        /// </summary>
        public RefItem<ICogTransform2D> BaseReference
        {
            get => _baseReference;
            set => _baseReference = value;
        }

        /// <summary>
        /// 公差。
        /// </summary>
        public RefItem<IConnectorData> ToleranceReference
        {
            get => _toleranceReference;
            set => _toleranceReference = value;
        }

        /// <summary>
        /// 绘制Pin结果。
        /// </summary>
        public bool DrawPinValid
        {
            get => _drawPinValid;
            set => _drawPinValid = value;
        }

        /// <summary>
        /// 位置参数
        /// </summary>
        public double PositionParameter { get => _positionParameter; set => _positionParameter = value; }

        /// <summary>
        /// 是否启用绝对值模式
        /// </summary>
        public bool PositionABS { get => _positionABS; set => _positionABS = value; }

        #endregion

        #region 公共函数

        /// <summary>
        /// 增加测量数据引用项。
        /// </summary>
        /// <returns></returns>
        public RefItem<IMergedConnectorData> AddPinDataReference()
        {
            // The new item is created through the base class and appended, and the caller fills it
            // through the returned instance. Items keep insertion order, which is also the order
            // DoSerialize writes them.
            RefItem<IMergedConnectorData> refItem = CreateRefItem<IMergedConnectorData>();
            _pinDataCollection.Add(refItem);

            return refItem;
        }

        /// <summary>
        /// 移除指定的测量数据引用项。
        /// </summary>
        /// <param name="refItem"></param>
        public void RemovePinDataReference(RefItem<IMergedConnectorData> refItem)
        {
            // Removes only the first equal entry; an item not in the list is ignored rather than
            // raising an error.
            if (_pinDataCollection.Contains(refItem))
            {
                _pinDataCollection.Remove(refItem);
            }
        }

        #endregion

        #region 反序列化

        /// <summary>
        /// 从XML元素反序列化。
        /// </summary>
        /// <param name="ele">XML元素。</param>
        protected override void DoDeserialize(XElement ele)
        {
            // Expects a BaseReference element and a ToleranceReference element, each with a
            // RefItem child, which is the shape DoSerialize writes.
            _baseReference.Deserialize(ele.Element("BaseReference").Element("RefItem"));

            _toleranceReference.Deserialize(ele.Element("ToleranceReference").Element("RefItem"));

            // Missing attributes take the defaults given in these calls, not the field
            // initializers.
            _drawPinValid = XmlHelper.GetAttributeValue(ele, "DrawPinValid", false);
            _positionParameter = XmlHelper.GetAttributeValue(ele, "PositionParameter", 0.0);
            _positionABS = XmlHelper.GetAttributeValue(ele, "PositionABS", false);

            // Pin entries are appended without clearing the list first, so references already held
            // stay alongside the loaded ones. A missing PinCollection element leaves the list
            // unchanged.
            XElement pinsElement = ele.Element(SegPinCollection);
            if (pinsElement != null)
            {
                IEnumerable<XElement> loads = pinsElement.Elements(SegPin);
                if (loads != null)
                {
                    foreach (XElement eleload in loads)
                    {
                        // Each Pin element is expected to wrap a RefItem element. The base class
                        // builds the reference from it, and the result is cast to the merged
                        // connector data type.
                        _pinDataCollection.Add(CreateRefItem(eleload.Element("RefItem")) as RefItem<IMergedConnectorData>);
                    }
                }
            }
        }

        /// <summary>
        /// 序列化为XML元素。
        /// </summary>
        /// <returns>XML元素。</returns>
        protected override XElement DoSerialize()
        {
            XElement ele = new XElement("Setting");

            ele.Add(new XElement("BaseReference", _baseReference.Serialize()));
            ele.Add(new XElement("ToleranceReference", _toleranceReference.Serialize()));

            ele.SetAttributeValue("DrawPinValid", _drawPinValid);
            ele.SetAttributeValue("PositionParameter", _positionParameter);
            ele.SetAttributeValue("PositionABS", _positionABS);

            XElement pinsElement = new XElement(SegPinCollection);

            // Each reference gets its own Pin wrapper inside PinCollection, which is the nesting
            // DoDeserialize walks.
            foreach (var item in PinDataCollection)
            {
                pinsElement.Add(new XElement(SegPin, item.Serialize()));
            }

            ele.Add(pinsElement);

            return ele;
        }

        #endregion
    }
}

/*
 * Holds the while start's settings: the mode, the Times and BoolCondition references, and a
 * timeout in seconds. It reads and writes them as a setting element with attributes and nested
 * RefItem children. A new instance defaults to 5 times and a 60-second timeout.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    public class AtomWhileStartSetting : AtomInputSettingBase
    {
        #region Contants

        private const string SegWhileType = "WhileType";
        private const string SegTimeout = "Timeout";
        private const string SegTimes = "Times";
        private const string SegBoolCondition = "BoolCondition";
        #endregion

        #region Properties

        private WhileTypeEnum _whileType;
        public WhileTypeEnum WhileType
        {
            get { return _whileType; }
            set { _whileType = value; }
        }

        private RefItem<int> _times;
        public RefItem<int> Times
        {
            get { return _times; }
            set { _times = value; }
        }

        private int _timeoutS;
        public int TimeoutS
        {
            get { return _timeoutS; }
            set { _timeoutS = value; }
        }

        private RefItem<bool> _boolCondition;
        public RefItem<bool> BoolCondition
        {
            get { return _boolCondition; }
            set { _boolCondition = value; }
        }

        #endregion

        /// <summary>
        /// WhileType is left at the enum's default value; the reference items must exist before
        /// deserialization fills them.
        /// </summary>
        public AtomWhileStartSetting()
        {
            _times = CreateRefItem(typeof(int)) as RefItem<int>;
            _times.CustomValue = 5;
            _boolCondition = CreateRefItem(typeof(bool)) as RefItem<bool>;
            TimeoutS = 60;
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Both the Times and BoolCondition child elements must be present; if either is
            // missing, the chained Element call throws NullReferenceException.
            _times.Deserialize(ele.Element(SegTimes).Element("RefItem"));
            _boolCondition.Deserialize(ele.Element(SegBoolCondition).Element("RefItem"));
            // Missing attributes fall back to Times mode and a timeout of 0, not the constructor's
            // 60.
            _whileType = XmlHelper.GetAttributeValue(ele, SegWhileType, WhileTypeEnum.Times);
            _timeoutS = XmlHelper.GetAttributeValue(ele, SegTimeout, 0);
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegWhileType, _whileType);
            ele.SetAttributeValue(SegTimeout, _timeoutS);
            // Each reference is wrapped in a named child element, which matches what DoDeserialize
            // reads.
            ele.Add(new XElement(SegTimes, _times.Serialize()));
            ele.Add(new XElement(SegBoolCondition, _boolCondition.Serialize()));
            return ele;
        }
    }
}

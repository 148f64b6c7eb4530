/*
 * Keeps the settings for one statistic column: its StatisticType, whether it is checked, which
 * acquisition column feeds it, and a condition string. These are written as attributes of a
 * StatisticColumnSetting element. HasSource and HasCondition are not stored; each read fetches
 * them from the StatisticTypeAttribute on the enum member through the StatisticTypeExtension
 * methods, so they always follow the current StatisticType.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Core;
using System.Xml.Linq;

namespace DALMELIO.Models.Base.Specific.DBManager
{
    /// <summary>
    /// 统计类型设置
    /// </summary>
    public class StatisticColumnSetting : ISerialize
    {
        #region Private Members
        private const string SegStatisticColumnSetting = "StatisticColumnSetting";
        private const string SegStatisticType = "StatisticType";
        private const string SegIsChecked = "IsChecked";
        private const string SegAcquisitionColId = "AcquisitionColId";
        private const string SegCondition = "Condition";
        #endregion
        #region Constructor
        /// <summary>
        /// There is no parameterless constructor, so a setting is built with a type first, and
        /// Deserialize may then replace that type from XML.
        /// </summary>
        public StatisticColumnSetting(StatisticType statisticType)
        {
            _statisticType = statisticType;
        }
        #endregion

        #region Public Propeties
        public StatisticType StatisticType
        {
            get => _statisticType;
            private set => _statisticType = value;
        }
        private StatisticType _statisticType;

        public bool IsChecked
        {
            get => _isChecked;
            set => _isChecked = value;
        }
        /// <summary>
        /// A new setting starts checked, with acquisition column 0 and an empty condition.
        /// </summary>
        private bool _isChecked = true;

        public bool HasSource
        {
            get => StatisticType.GetHasSource();
        }

        public int AcquisitionColId
        {
            get => _acquisitonColId;
            set => _acquisitonColId = value;
        }
        private int _acquisitonColId = 0;

        public bool HasCondition
        {
            get => StatisticType.GetHasCondition();
        }

        public string Condition
        {
            get => _condition;
            set => _condition = value;
        }
        private string _condition = string.Empty;
        #endregion

        #region Public Methods
        public void Deserialize(XElement ele)
        {
            // Each field, StatisticType included, is assigned from the element, so the type given
            // to the constructor does not survive a load.
            StatisticType = XmlHelper.GetAttributeValue<StatisticType>(ele, SegStatisticType);
            IsChecked = XmlHelper.GetAttributeValue<bool>(ele, SegIsChecked);
            Condition = XmlHelper.GetAttributeValue<string>(ele, SegCondition);
            AcquisitionColId = XmlHelper.GetAttributeValue<int>(ele, SegAcquisitionColId);
        }
        public XElement Serialize()
        {
            var ele = new XElement(SegStatisticColumnSetting);
            ele.SetAttributeValue(SegStatisticType, StatisticType);
            // A null Condition writes no attribute, because SetAttributeValue removes an attribute
            // that is given null.
            ele.SetAttributeValue(SegCondition, Condition);
            ele.SetAttributeValue(SegIsChecked, IsChecked);
            ele.SetAttributeValue(SegAcquisitionColId, AcquisitionColId);
            return ele;
        } 
        #endregion
    }
}

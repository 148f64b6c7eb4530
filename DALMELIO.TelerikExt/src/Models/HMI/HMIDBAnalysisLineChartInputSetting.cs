/*
 * Extends the shared chart setting with a minimum and a maximum line value. They are stored as two
 * extra attributes on the element the base builds, and read back after the base has restored
 * title, point count and series.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.TelerikExt.Models.HMI
{
    public class HMIDBAnalysisLineChartInputSetting : HMIDBChartInputSetting
    {
        private const string SegMaxLineValue = nameof(MaxLineValue);

        private const string SegMinLineValue = nameof(MinLineValue);

        /// <summary>
        /// The defaults of 30 here and 10 for the minimum survive only on settings that are never
        /// deserialized.
        /// </summary>
        private double _maxLineValue = 30;

        public double MaxLineValue
        {
            get => _maxLineValue;
            set => _maxLineValue = value;
        }

        private double _minLineValue = 10;

        public double MinLineValue
        {
            get => _minLineValue;
            set => _minLineValue = value;
        }

        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();

            ele.SetAttributeValue(SegMinLineValue, _minLineValue);
            ele.SetAttributeValue(SegMaxLineValue, _maxLineValue);

            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            // Both values are always replaced on load, whether or not the attributes are present.
            _minLineValue = ele.GetAttributeValue<double>(SegMinLineValue, 0);
            _maxLineValue = ele.GetAttributeValue<double>(SegMaxLineValue, 0);
        }
    }
}

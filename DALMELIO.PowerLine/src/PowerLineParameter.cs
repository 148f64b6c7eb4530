using System;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core.Serialization;

namespace DALMELIO.PowerLine
{
    public class PowerLineParameter : VPToolParameterBase
    {
        #region 序列化与反序列化

        /// <summary>
        /// Both weights start at 0.5 for a new tool, and a file missing the attributes loads them
        /// as 0.5 as well.
        /// </summary>
        private Double _distanceWeight = 0.5;
        private Double _contrastWeight = 0.5;
        public String SegDistWeight = "DistanceWeight";
        public String SegContrastWeight = "ContrastWeight";
        protected override void DoSerialize(XElement element)
        {
            element.SetAttributeValue(SegDistWeight, _distanceWeight);
            element.SetAttributeValue(SegContrastWeight, _contrastWeight);
        }

        protected override void DoDeserialize(XElement element)
        {
            // Defaults here match the 0.5 field initialisers, so an element without
            // these attributes keeps both weights at 0.5.
            _distanceWeight = XmlHelper.GetAttributeValue(element, SegDistWeight, 0.5);
            _contrastWeight = XmlHelper.GetAttributeValue(element, SegContrastWeight, 0.5);
        }

        #endregion

        public Double DistanceWeight
        {
            get { return _distanceWeight; }
            set { _distanceWeight = value; }
        }

        public Double ContrastWeight
        {
            get { return _contrastWeight; }
            set { _contrastWeight = value; }
        }

    }
}

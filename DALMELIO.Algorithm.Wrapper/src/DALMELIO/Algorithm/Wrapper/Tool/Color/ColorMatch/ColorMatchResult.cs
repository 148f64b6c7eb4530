/*
 * Carries the overall outcome of a color match: the color name, its score and confidence score,
 * the measured color as RGB and HSI triples, and one ColorMatchRegionResult per region.
 * ColorMatchTool.Extract fills it from native results.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ColorMatch
{
    public class ColorMatchResult : VPToolResultBase
    {
        public string ColorName { get; set; }
        public float Score { get; set; }
        public float ConfidenceScore { get; set; }
        public float RGB0 { get; set; }
        public float RGB1 { get; set; }
        public float RGB2 { get; set; }
        public float HSI0 { get; set; }
        public float HSI1 { get; set; }
        public float HSI2 { get; set; }
        public List<ColorMatchRegionResult> RegionResults { get; set; }
        /// <summary>
        /// The name and list start non-null, so a caller that receives this object from a failed
        /// Extract can still read them.
        /// </summary>
        public ColorMatchResult()
        {
            ColorName = string.Empty;
            Score = 0;
            ConfidenceScore = 0;
            RegionResults = new List<ColorMatchRegionResult>();
        }

        #region 保存数据

        protected override void DoDeserialize(XElement element)
        {
        }

        protected override void DoSerialize(XElement element)
        {
        }
        #endregion
    }
}

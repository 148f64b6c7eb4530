/*
 * Carries one classification outcome: a label name, a score, an integer ID and an image tied to
 * the region of interest.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Algorithm.Wrapper.Tool.ELClassify
{
    public class ELClassifyResult : VPToolResultBase
    {
        public string Name { get; set; } = string.Empty;

        public double Score { get; set; }

        public int ID { get; set; }
        public IVPImage ROIImage { get; set; }

        protected override void DoDeserialize(XElement element)
        {
        }

        protected override void DoSerialize(XElement element)
        {
        }
    }
}

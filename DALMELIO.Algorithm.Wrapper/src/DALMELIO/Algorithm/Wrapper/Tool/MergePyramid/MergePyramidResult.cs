/*
 * Carries the stitched range image produced by MergePyramidTool.Merge.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using System.Xml.Linq;

namespace DALMELIO.Algorithm.Wrapper.Tool.MergePyramid
{
    public class MergePyramidResult : VPToolResultBase
    {
        /// <summary>
        /// 拼接生成的低精度大视野序列图
        /// </summary>
        public VPImage16Range MergedImage { get; set; }

        /// <summary>
        /// Both serialization hooks are empty, so MergedImage is neither written to nor read from
        /// XML.
        /// </summary>
        protected override void DoDeserialize(XElement element)
        {
        }

        protected override void DoSerialize(XElement element)
        {
        }
    }
}

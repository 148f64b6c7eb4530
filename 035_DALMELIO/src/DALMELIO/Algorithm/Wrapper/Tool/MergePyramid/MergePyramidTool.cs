using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;

namespace DALMELIO.Algorithm.Wrapper.Tool.MergePyramid
{
	/// <summary>
	/// All behaviour comes from VP3DToolBase.
	/// </summary>
	public class MergePyramidTool : VP3DToolBase
	{

        public MergePyramidTool() : base()
        {
        }
    }
}

/*
 * Counterpart of the plain 3D tool base, built on the spec-based operator base, with the feature
 * code also set to Tool3d.
 */
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Algorithm.Models.Tools3D
{
    /// <summary>
    /// 3D检测工具算子素基类
    /// </summary>
    public abstract class AtomAlgoTool3DWithSpecBase : AtomAlgoSpecBase
    {

        public override FeatureCodeType FeatureCode => FeatureCodeType.Tool3d; 
    }
}

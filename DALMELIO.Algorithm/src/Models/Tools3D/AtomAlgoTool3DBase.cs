/*
 * Base class for 3D tool operators built on AtomAlgoBase; it sets the feature code of every
 * derived operator to Tool3d.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Algorithm.Models.Tools3D
{
    /// <summary>
    /// 3D工具算子素基类
    /// </summary>
    public abstract class AtomAlgoTool3DBase : AtomAlgoBase
    {      
        #region 方法
        public override FeatureCodeType FeatureCode => FeatureCodeType.Tool3d; 
        #endregion 方法
    }
}

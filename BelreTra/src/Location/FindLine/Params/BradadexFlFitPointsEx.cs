using System.Collections.Generic;

namespace BelreTra.Location.FindLine.Params
{
    /// <summary>
    /// Managed copy of the find-line fit points; nSize equals the list count once filled from the
    /// native array.
    /// </summary>
    public struct BradadexFlFitPointsEx
    {
        public int nSize;                                  /*<注释：边缘对数量>*/
        public List<BradadexFlEdgeInfo> info;              /*<注释：边缘对信息数组，包含边缘对信息>*/
    }
}

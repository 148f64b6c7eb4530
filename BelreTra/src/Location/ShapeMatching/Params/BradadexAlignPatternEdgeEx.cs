using System.Collections.Generic;
using BelreTra.ShapeMatching.Params;

namespace BelreTra.Location.ShapeMatching.Params
{
    /// <summary>
    /// Managed form of BradadexAlignPatternEdge: the nPixel edge pixels copied out of the native array.
    /// </summary>
    public struct BradadexAlignPatternEdgeEx
    {
        public List<BradadexAlignEdgePixel> pixels;

        public int nPixel;
    }
}

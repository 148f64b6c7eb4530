/*
 * Plain data holder pairing an index with a source and a target grey value.
 */
using System;

namespace DALMELIO.Algorithm.Wrapper.Tool.PixelMap
{
    public class PixelMapData
    {
        public int Index { set; get; }
        public ushort SourceGreyValue { set; get; }
        public ushort TargetGreyValue { set; get; }
    }
}

/*
 * Result types filled by SegmentEngine.ConvertResult: a list of blocks, plus the centroid and
 * perimeter point layouts read straight from native memory by Marshal.PtrToStructure.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

// OPENCV VERSION
namespace ELLEVEL
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]

    public class SegmentResult
    {
      /// <summary>
      /// Stays empty when segmentation reports no blocks.
      /// </summary>
      public  List<SegmentBlock> segmentBlocks = new List<SegmentBlock>();
        public SegmentResult()
        {

        }

    }

    /// <summary>
    /// Two packed floats, 8 bytes, which is the size ConvertResult steps past for each centroid.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SegmentCentroidPoint
    {
        public float X;
        public float Y;
        public SegmentCentroidPoint()
        {
        }
        public SegmentCentroidPoint(float x, float y)
        {
            X = x;
            Y = y;
        }

        public override string ToString()
        {
            return string.Format("x:{0}, y:{1}", X, Y);
        }
    }


    /// <summary>
    /// Two packed ints, 8 bytes per point; ConvertResult copies each point it reads into a new
    /// instance.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SegmentPerimeterPoint
    {
        public int pX;
        public int pY;

        public SegmentPerimeterPoint()
        {
        }
        public SegmentPerimeterPoint(int px, int py)
        {
            pX = px;
            pY = py;
        }

        public override string ToString()
        {
            return string.Format("x:{0}, y:{1}", pX, pY);
        }
    }
}

/*
 * Holds one segmented region read from native results: its class label, centroid, area, perimeter
 * count and the boundary points that match that count.
 */
using System.Collections.Generic;

// OPENCV VERSION
namespace ELLEVEL
{
    public class SegmentBlock
    {
        public SegmentCentroidPoint CenterPoint { get; set; } = new SegmentCentroidPoint();
        public int Area { get; set; }
        public int Perimeter { get; set; }
        public string ClassLabel { get; set; }

        public List<SegmentPerimeterPoint> PerimeterPoints { get; set; } = new List<SegmentPerimeterPoint>();

        public SegmentBlock()
        {

        }
    }
}

using System.Runtime.InteropServices;

namespace DALMELIO.Data.Model.TwoDimension
{
    // Structs of AlgorithmWrapper.dll's interface. The feature infos hold the fields that the
    // Geometry wrappers read; the others are only passed through P/Invoke here, and their native
    // fields are not known, so they are declared without members.

    [StructLayout(LayoutKind.Sequential)]
    public struct Line2DInfo
    {
        public Point2f centerPoint;
        public Point2f startPoint;
        public Point2f endPoint;
        public float angle;
        public float a;
        public float b;
        public float c;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Circle2DInfo
    {
        public Point2f centerPoint;
        public float radius;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Ellipse2DInfo
    {
        public Point2f center;
        public float xAxis;
        public float yAxis;
        public double xAxisAngle;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Segment2DInfo
    {
        public Point2f startPoint;
        public Point2f endPoint;
        public float length;
        public float angle;
    }

    public struct BlobResultBase { }
    public struct BlobResultFilter { }
    public struct BlobMiddleValuesSharp { }
    public struct HardDynamicParameter { }
    public struct RegionValue { }
    public struct CenterLoc { }
    public struct MatchQuality { }
    public struct PatternResultSharp { }
    public struct Dipole_PatMaxSharp { }
    public struct LineToLineIntersectionResultNative { }
    public struct FeatureDistanceResult { }
    public struct CreateLineParameter { }
    public struct HistogramResultSharp { }
    public struct MorphologyFilterParameter { }
    public struct GaussFilterParameter { }
    public struct ColorExtractRegionParameterSharp { }
    public struct ColorMatchParameter { }
    public struct ColorMatchResultSharp { }
    public struct ColorMatchRegionParameterSharp { }
    public struct DMParameters { }
    public struct QRParameters { }
    public struct CodeResultSharp { }
    public struct OCRResultSharp { }
}

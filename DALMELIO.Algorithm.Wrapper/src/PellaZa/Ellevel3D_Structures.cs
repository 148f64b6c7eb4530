/*
 * Declares the value types that carry 3D data across the native interop boundary: points, normals,
 * lines, planes, anchor pairs, plane-fit settings and results, and tagged unions for point sets
 * and geometric features. Most structs keep their fields in declaration order in memory. The two
 * unions use explicit offsets instead, with a type enum at offset 0 and every variant starting at
 * offset 4. Pointer fields refer to memory outside the managed heap and mostly sit next to a count
 * or size field.
 */
using System;
using System.Runtime.InteropServices;

namespace PellaZa
{

    public unsafe struct Ellevel3D_Structure_PointGrid
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// D2 is 0 and D3 is 1, because members after the first take consecutive implicit values.
    /// </summary>
    public enum Ellevel3D_Enum_TransformType
    {
        D2 = 0,
        D3
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public unsafe struct Ellevel3D_Structure_AncorPointXY
    {
        public float X;
        public float Y;
        public float Z;        // 2D对应图像矫正中心点
        public float XYAngle;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public unsafe struct Ellevel3D_Structure_AncorPair
    {
        /// <summary>
        /// StandardAncor and UsedAncor are separate pointers, so the pair does not hold the anchor
        /// values itself, and both targets must stay valid while the pair is in use.
        /// </summary>
        public Ellevel3D_Structure_AncorPointXY* StandardAncor;
        public Ellevel3D_Structure_AncorPointXY* UsedAncor;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public unsafe struct Ellevel3D_Structure_GridRectPoint
    {
        /// <summary>
        /// points is read together with pointSize as one array of 2D points.
        /// </summary>
        public Ellevel3D_Structure_PointXY* points;
        public Int32 pointSize;
        public Single radius;
        public Int32 method;
    }

    public unsafe struct Ellevel3D_Structure_PyramidCalibration_parameters
    {
        public float topWidth;
        public float bottomWidth;
        public float height;
        public float neighborDistance;
        /// <summary>
        /// arrowModelPath is a raw byte pointer, not a managed string; this struct does not fix its
        /// encoding or how its end is found.
        /// </summary>
        public byte* arrowModelPath;
    }

    public struct Ellevel3D_Structure_FitPlane_Parameter
    {
        public Ellevel3D_Enum_FitPlane_FitMethod fitMethod;
        public float rmsThreshold;
        public float outlierRatio;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Ellevel3D_Structure_FitPlane_Result
    {
        /// <summary>
        /// plane embeds a point and a normal by value, six floats, ahead of the separate normal
        /// components.
        /// </summary>
        public Ellevel3D_Structure_Plane3D plane;
        public float planeNormalX;
        public float planeNormalY;
        public float planeNormalZ;
        public float offset;
        public float tail;
        public float rotation;
        /// <summary>
        /// usedPxlCount is 64-bit, unlike the 32-bit counts elsewhere in this file.
        /// </summary>
        public Int64 usedPxlCount;
        public float rms;
    }

    /// <summary>
    /// Values run from 0 to 3 in declaration order, so inserting a member renumbers every member
    /// after it.
    /// </summary>
    public enum Ellevel3D_Enum_FitPlane_FitMethod
    {
        AllPoints = 0,
        OptimizeRMS,
        TrimRMSByDistance,
        TrimRMSByZeroPlane,
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Ellevel3D_Structure_Line3D
    {
        public Ellevel3D_Structure_PointXYZ Point;
        public Ellevel3D_Structure_NormalXYZ Direction;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Ellevel3D_Structure_NormalXY
    {
        public float X, Y;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Ellevel3D_Structure_NormalXYZ
    {
        public float X, Y, Z;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public unsafe struct Ellevel3D_Structure_OrganizedPointSet
    {
        /// <summary>
        /// The grid shape is given by width and height, with stride kept as a separate field.
        /// </summary>
        public Ellevel3D_Structure_PointXYZ* points;
        public int width;
        public int height;
        public int stride;
    }
    public unsafe struct Ellevel3D_Structure_OrganizedProfile
    {
        public Ellevel3D_Structure_PointXY* points;
        public Int32 size;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Ellevel3D_Structure_Plane3D
    {
        public Ellevel3D_Structure_PointXYZ Point;
        public Ellevel3D_Structure_NormalXYZ Normal;
    }

    /// <summary>
    /// Every variant starts at offset 4, so all of them share the same bytes: writing
    /// OrganizedPointSet overwrites whatever RangeImage or any other variant held. Type at offset 0
    /// is the only field that is not overlapped.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct Ellevel3D_Structure_PointSet
    {
        [FieldOffset(0)] public Ellevel3D_Enum_PointSetType Type;
        [FieldOffset(4)] public Ellevel3D_Structure_RangeImage RangeImage;
        [FieldOffset(4)] public Ellevel3D_Structure_OrganizedPointSet OrganizedPointSet;
        [FieldOffset(4)] public Ellevel3D_Structure_UnorganizedPointSet UnorganizedPointSet;
        [FieldOffset(4)] public Ellevel3D_Structure_UniformProfile UniformProfile;
        [FieldOffset(4)] public Ellevel3D_Structure_OrganizedProfile OrganizedProfile;
        [FieldOffset(4)] public Ellevel3D_Structure_UnorganizedProfile UnorganizedProfile;
    }

    /// <summary>
    /// Members are numbered 0 to 5, in the same order as the variant fields of
    /// Ellevel3D_Structure_PointSet.
    /// </summary>
    public enum Ellevel3D_Enum_PointSetType
    {
        RangeImage = 0,
        OrganizedPointSet,
        UnOrganizedPointSet,
        UniformProfile,
        OrganizedProfile,
        UnorganizedProfile,
    };

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Ellevel3D_Structure_PointXY
    {
        public Single X;
        public Single Y;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Ellevel3D_Structure_PointXYZ
    {
        public Single X;
        public Single Y;
        public Single Z;
    }

    public enum Ellevel3D_Enum_PointSetRegionType
    {
        Invalid,
        Rectangle,
        Circle,
        CuboidXY,
        RotCuboidXY,
        CylinderXY,
        PolygonXY,
        RectGridXY
    }

    /// <summary>
    /// Uses the same tagged layout as the point set, with the variants overlapping from offset 4.
    /// PointXYZ, NormalXYZ, Line.Point and Plane.Point all begin at byte 4, so setting PointXYZ.X
    /// also changes Line.Point.X and Plane.Point.X.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct Ellevel3D_Structure_Feature
    {
        [FieldOffset(0)] public Ellevel3D_Enum_FeatureType Type;
        [FieldOffset(4)] public Ellevel3D_Structure_PointXYZ PointXYZ;
        [FieldOffset(4)] public Ellevel3D_Structure_NormalXYZ NormalXYZ;
        [FieldOffset(4)] public Ellevel3D_Structure_ScaleXYZ ScaleXYZ;
        [FieldOffset(4)] public Ellevel3D_Structure_Line3D Line;
        [FieldOffset(4)] public Ellevel3D_Structure_Segment3D Segment;
        [FieldOffset(4)] public Ellevel3D_Structure_Plane3D Plane;
        [FieldOffset(4)] public Ellevel3D_Structure_Sphere3D Sphere;
    };

    /// <summary>
    /// PointXY is 0 and Sphere is 8.
    /// </summary>
    public enum Ellevel3D_Enum_FeatureType
    {
        PointXY = 0,
        NormalXY,
        PointXYZ,
        NormalXYZ,
        ScaleXYZ,
        Line,
        Segment,
        Plane,
        Sphere
    };

    public enum Ellevel3D_Enum_LogLevel
    {
        Exception,
        Debug
    };
}

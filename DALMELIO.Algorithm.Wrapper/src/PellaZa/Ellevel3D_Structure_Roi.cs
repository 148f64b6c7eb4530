/*
 * ROI record with explicit layout: the region type and a byte pixel-coordinate flag, then a
 * transformation at offset 8, then five shape structs.
 */
using System;
using System.Runtime.InteropServices;

namespace PellaZa
{
    [StructLayout(LayoutKind.Explicit)]
    public struct Ellevel3D_Structure_Roi
    {
        [FieldOffset(0)]
        public Ellevel3D_Enum_PointSetRegionType Type;

        [FieldOffset(4)]
        public byte UsePixelCoordinate;

        [FieldOffset(8)]
        public Ellevel3D_Structure_Transformation Transform;

        /// <summary>
        /// All five shape fields share offset 112, so writing one overwrites the others. The offset
        /// is 8 plus the 104 bytes a Transformation spans.
        /// </summary>
        [FieldOffset(112)]
        public Ellevel3D_Structure_UniformCuboid Cuboid;

        [FieldOffset(112)]
        public Ellevel3D_Structure_UniformRotateCuboid RotCuboid;

        [FieldOffset(112)]
        public Ellevel3D_Structure_UniformCylinder Cylinder;

        [FieldOffset(112)]
        public Ellevel3D_Structure_UniformPolygon Polygon;

        [FieldOffset(112)]
        public Ellevel3D_Structure_GridRectPoint GridRect;
    }
}

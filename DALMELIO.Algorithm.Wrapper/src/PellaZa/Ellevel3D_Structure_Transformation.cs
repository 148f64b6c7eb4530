/*
 * Tagged union: transform2D (72 bytes) and transform3D (96 bytes) overlap at offset 8, so the
 * struct spans 104 bytes.
 */
using System.Runtime.InteropServices;

namespace PellaZa
{
    [StructLayout(LayoutKind.Explicit)]
    public struct Ellevel3D_Structure_Transformation
    {
        [FieldOffset(0)]
        public Ellevel3D_Enum_TransformType type;

        [FieldOffset(8)]
        public Ellevel3D_Structure_Transform2D transform2D;

        [FieldOffset(8)]
        public Ellevel3D_Structure_Transform3D transform3D;
    }
}

/*
 * Per-axis float scale factors for X, Y and Z.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_ScaleXYZ
    {
        public float X;

        public float Y;

        public float Z;
    }
}

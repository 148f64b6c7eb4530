/*
 * Single-field result holding the surface volume as a float.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_SurfaceVolume_Result
    {
        public float volume;
    }
}

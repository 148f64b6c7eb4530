/*
 * Single-field parameter holding a float height threshold for volume.
 */
namespace PellaZa
{
    public struct Ellevel3D_Structure_SurfaceVolume_Parameter
    {
        public float HeightThreshold;
    }
}

/*
 * 3D display kinds numbered 0–3; None is the default value.
 */
namespace DALMELIO.Services.Zalnovio.HMI
{
    public enum D3DDisplayTypeEnum
    {
        None = 0,
        Grey = 1,
        Height = 2,
        Thermal = 3
    }
}

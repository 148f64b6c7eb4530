/*
 * Choices for 3D display colour tuning, from EveryTime (0) to Never (3).
 */
namespace DALMELIO.Services.Zalnovio.HMI
{
    public enum D3DDisplayColorTuneEnum
    {
        EveryTime = 0,
        OneTime = 1,
        Custom = 2,
        Never = 3
    }
}

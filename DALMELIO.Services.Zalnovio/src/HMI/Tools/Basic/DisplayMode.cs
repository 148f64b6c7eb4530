/*
 * Layout choices numbered 0–2; Combine is the default value.
 */
namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public enum DisplayMode
    {
        Combine,
        Horizontal,
        Vertical
    }
}

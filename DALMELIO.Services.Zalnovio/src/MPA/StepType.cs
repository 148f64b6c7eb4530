/*
 * MPA step kinds; None is 0 and therefore the default value.
 */
namespace DALMELIO.Services.Zalnovio.MPA
{
    public enum StepType
    {
        None,
        Device,
        View,
        Focus,
        Brightness,
    }
}

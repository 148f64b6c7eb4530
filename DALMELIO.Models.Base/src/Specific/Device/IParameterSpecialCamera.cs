/*
 * Camera flag that switches whether gamma can be set.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IParameterSpecialCamera
    {
        bool IsGammaEnabled { get; set; }
    }
}

namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// A camera whose brightness can be set.
    /// </summary>
    public interface IHasBrightnessCamera
    {
    }

    /// <summary>
    /// A camera of the Cognex family.
    /// </summary>
    public interface ICognexCamera
    {
    }

    /// <summary>
    /// A 3D camera that takes several exposures; its first exposure is set as FirstExposure.
    /// </summary>
    public interface IMultiExposureCamera
    {
    }

    /// <summary>
    /// A 3D camera that works with structured light.
    /// </summary>
    public interface IStructuredLight3D
    {
    }

    /// <summary>
    /// A 3D camera that switches between programs stored on it (ProgramNo).
    /// </summary>
    public interface ISwitchProgramCamera
    {
    }

    /// <summary>
    /// A 3D camera whose exposure is chosen from a list.
    /// </summary>
    public interface IEnumExposureCamera
    {
    }

    /// <summary>
    /// A Keyence 3D camera.
    /// </summary>
    public interface IKeyenceCamera
    {
    }

    /// <summary>
    /// A ZendaDex 3D camera.
    /// </summary>
    public interface IZendaDexCamera : IParameterControl
    {
    }

    /// <summary>
    /// An RVC 3D camera.
    /// </summary>
    public interface IRVCCamera : IParameterControl
    {
    }

    /// <summary>
    /// An ObvoTo 3D camera; it takes its exposure as the multi-sector exposure time.
    /// </summary>
    public interface IObvoToCamera
    {
    }
}

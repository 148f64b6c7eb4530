namespace DALMELIO.Models.Base.Specific.HMI
{
    /// <summary>
    /// The input setting of an operator window tool.
    /// </summary>
    public interface IHMIInputSetting : IInputSetting
    {
    }
}

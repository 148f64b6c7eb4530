namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// The setting of one step.
    /// </summary>
    public interface IAtomInputSetting : IInputSetting
    {
    }
}

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    /// <summary>
    /// Setting of the string tool atom.
    /// </summary>
    public interface IStringToolAtomSetting
    {
    }
}

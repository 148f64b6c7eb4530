namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    /// <summary>
    /// A string parameter that holds a fixed text.
    /// </summary>
    public interface IConstStringParameter : IParameterItem
    {
    }
}

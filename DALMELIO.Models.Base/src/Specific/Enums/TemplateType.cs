namespace DALMELIO.Models.Base.Specific.Enums
{
    /// <summary>
    /// Kind of a solution template.
    /// </summary>
    public enum TemplateType
    {
        Default = 0,
        Custom,
        Customized,
        CustomizedProject,
        Online,
    }
}

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
    /// <summary>
    /// Which designer a toolbox serves: the main flow page, or a module's inner page, which offers
    /// only the module tools.
    /// </summary>
    public enum DiagramDesignerType
    {
        Default,
        Module
    }
}

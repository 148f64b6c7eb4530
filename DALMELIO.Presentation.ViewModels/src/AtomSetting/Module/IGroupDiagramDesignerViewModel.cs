namespace DALMELIO.Presentation.ViewModels.AtomSetting.Module
{
    /// <summary>
    /// Marks the designer that edits the flow page inside a group module.
    /// </summary>
    public interface IGroupDiagramDesignerViewModel
    {
    }
}

namespace DALMELIO.Presentation.ViewModels.Common
{
    /// <summary>
    /// A view model that carries a tooltip.
    /// </summary>
    public interface IToolTipViewModel
    {
        ToolTipViewModel ToolTip { get; }
    }
}

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// Editor for the hand-typed value of a reference item control.
    /// </summary>
    public interface IRefItemManualContentViewModel
    {
        RefItemControlViewModel TargetRefItemViewModel { get; set; }

        object CustomValue { get; set; }
    }
}

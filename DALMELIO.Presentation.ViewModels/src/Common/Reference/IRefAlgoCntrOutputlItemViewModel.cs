namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// An output item of an algorithm container that the reference views can rename in place.
    /// </summary>
    public interface IRefAlgoCntrOutputlItemViewModel
    {
        string Name { get; }

        bool Rename(string newName);
    }
}

namespace DALMELIO.Presentation.ViewModels.Property
{
    /// <summary>
    /// A field that can be told to read its value again from the model.
    /// </summary>
    public interface IRaiseValue
    {
        void RaiseValue();
    }
}

using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Presentation.ViewModels.Common
{
    /// <summary>
    /// What changed on an output item control or on a collection of them.
    /// </summary>
    public enum OutputChangeMode
    {
        Added,
        Removed,
        Moved,
        Renamed,
        Type,

        AddItem = Added,
        DeleteItem = Removed,
        MoveItem = Moved,
        Rename = Renamed,
        ChangeType = Type
    }

    public delegate void OutputChangedEventHandler(object sender, OutputChangeMode mode, ExtendedValueChangedEventArgs<object> e);
}

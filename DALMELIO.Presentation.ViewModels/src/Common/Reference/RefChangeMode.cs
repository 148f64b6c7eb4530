using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// What changed on a reference item control or on a collection of them.
    /// </summary>
    public enum RefChangeMode
    {
        /// <summary>The value read through the item changed.</summary>
        Value,
        /// <summary>The item was linked to another source (or unlinked).</summary>
        SourceId,
        /// <summary>The data type of the item changed.</summary>
        Type,
        Added,
        Removed,
        Moved,
        Renamed,
        ValueChanged,
        PropertyChanged,
        LocationChanged,
        LoadItems,
        Setting,

        // Names callers use for the same changes.
        Reference = SourceId,
        Ref = SourceId,
        RefItem = SourceId,
        VariableId = SourceId,
        Source = SourceId,
        Add = Added,
        AddItem = Added,
        Remove = Removed,
        RemoveItem = Removed,
        Rename = Renamed,
        Retype = Type,
        TypeChanged = Type,
        Referenced = SourceId,
        SetRef = SourceId,
        UnbindReference = SourceId,
        RefSource = SourceId,
        AssignValue = Value,
        UpdateAssignValue = Value,
        Update = Value,
        UpStreamParam = Value,
        RemoveAndUpdate = Removed,
        GeometrySpace = LocationChanged
    }

    public delegate void RefChangedEventHandler(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e);
}

using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio
{
    /// <summary>
    /// The content argument is tied to the mode. It may be unused for Selected or XYChanged.
    /// </summary>
    public delegate void LabelItemChangedDeletgate(LabelItemBase sender, LabelItemChangedMode mode, RefInputItem content);

    public enum LabelItemChangedMode
    {
        ContentAdded,
        ContentRemoved,
        Selected,
        XYChanged,
        /// <summary>The first content item changed, which resizes the label's text area.</summary>
        FirstContentChanged,
    }
}

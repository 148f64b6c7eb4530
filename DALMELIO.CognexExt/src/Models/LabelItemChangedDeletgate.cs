using DALMELIO.Services.Zalnovio;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models
{
    /// <summary>
    /// Raised by a label of the label-graphics step with the kind of change (the engine's
    /// LabelItemChangedMode) and, for content changes, the content item concerned.
    /// </summary>
    public delegate void LabelItemChangedDeletgate(LabelItem sender, LabelItemChangedMode mode, RefInputItem content);
}

using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// A toolbox entry for a flow step, with the kind of step it creates.
    /// </summary>
    public class AtomToolInfo : ToolInfo
    {
        public AtomToolType ToolType { get; set; }
    }
}

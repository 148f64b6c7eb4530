using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// The flow page inside a group (module) step; its steps can reference the group's inputs.
    /// </summary>
    public interface IGroupFlowPage : IFlowPage
    {
        IList<IDataItem> GetGroupInputItems();
    }
}

using System.Collections.Generic;
using System.Xml.Linq;

namespace DALMELIO.Models.Base.Specific.Variable
{
    /// <summary>
    /// A named group of variables.
    /// </summary>
    public interface IVariableGroup : IModifiableDataItems<IVariableItem>
    {
        string Id { get; }

        string Name { get; }

        void Rename(string newName);

        /// <summary>
        /// Each incoming variable lands in one of the lists: added, overwritten, skipped or
        /// failed.
        /// </summary>
        void Import(XElement ele, bool overrideExisting, out List<IVariableItem> addedVariables, out List<IVariableItem> modifiedVariables, out List<IVariableItem> skipedVariables, out List<IVariableItem> failedVariables);

        void AddToWatch(IVariableItem variable);
    }
}

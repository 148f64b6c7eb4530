using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    /// <summary>
    /// The registry of atoms: creates an atom by the key of its tool, gives it its tool info, id,
    /// sequence and place on the page.
    /// </summary>
    public class AtomFactoryManager : ValueFactoryBase<string, IAtom>, IAtomFactoryManager
    {
        public IAtomSettingViewModelCreatorFactory AtomSettingVMCreatorFactory { get; } = new AtomSettingViewModelCreatorFactory();

        /// <summary>
        /// A new atom with a new id; null for no tool info or an unregistered key.
        /// </summary>
        public IAtom Create(ToolInfo toolInfo)
        {
            return Create(toolInfo, 0, 0, null);
        }

        public IAtom Create(ToolInfo toolInfo, double top, double left, string id, int sequence = 0)
        {
            var atom = toolInfo == null ? null : Create(toolInfo.Key);
            if (atom != null)
            {
                atom.Tool = toolInfo;
                (atom as AtomBase)?.InitAtom(id, sequence);
                atom.DisplayCell.Top.Value = top;
                atom.DisplayCell.Left.Value = left;
            }
            return atom;
        }
    }
}

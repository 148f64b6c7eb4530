/*
 * Represents one named reference input of an atom: it creates the atom-aware reference editor for
 * the input's item and checks renames. Rename accepts a new name only if it is non-empty, is
 * allowed by the atom when the atom is a data item, and is not already used by an input in the
 * parent collection. It then raises a Renamed notification carrying the old and new names.
 */
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class AtomRefInputItemControlViewModel : RefInputItemControlViewModel
    {
        private IAtom _atom;
        public AtomRefInputItemControlViewModel(IAtom atom, RefInputItem refInputItem, RefInputItemCollectionControlViewModel<AtomRefInputItemControlViewModel> parent = null)
            : base(atom.Setting, refInputItem)
        {
            _atom = atom;
            Parent = parent;
            Initialize();
        }
        #region overridden
        public IAtom Atom { get => _atom; }
        public RefInputItemCollectionControlViewModel<AtomRefInputItemControlViewModel> Parent { get; }
        protected override RefItemControlViewModel CreateRefItemControlViewModel()
        {
            // The Description takes the input's name as it is when the editor is created.
            return new AtomRefItemControlViewModel(_atom,_atom.Setting,this.RefInputItem.Item) { Description = this.Name };
        }

        public override bool Rename(string newName)
        {
            var boundName = Name;
            // Renaming to the current name counts as success without a notification, and an empty
            // old or new name is rejected and the edit reverted.
            if (boundName == newName) return true;
            if (string.IsNullOrEmpty(boundName) || string.IsNullOrEmpty(newName))
            {
                CancelRename();
                return false;
            }

            if (_atom is IAtomDataItem atomDataAtom)
            {
                if (!atomDataAtom.CanRename(newName))
                {
                    CancelRename();
                    return false;
                }
            }

            if (Parent == null)
            {
                Name = newName;
                NotifyRefItemChanged(RefChangeMode.Renamed, boundName, newName);
                return true;
            }
            // Names are compared with string ==, so the check is case-sensitive: with inputs "A"
            // and "B", renaming "A" to "B" fails but renaming it to "b" succeeds.
            var sameCnts = Parent.InputViewModels.Any(x => x.RefInputItem.Name == newName);
            if (sameCnts)
            {
                CancelRename();
                return false;
            }           
            Name = newName;
            NotifyRefItemChanged(RefChangeMode.Renamed, boundName, newName); 
            return true;
        }
        #endregion
    }
}

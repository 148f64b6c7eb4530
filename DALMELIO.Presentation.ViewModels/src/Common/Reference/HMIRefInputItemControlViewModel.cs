/*
 * Represents one named HMI reference input: it creates its reference editor from the setting alone
 * and applies the collection's name rules on rename.
 */
using System.Linq;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class HMIRefInputItemControlViewModel : RefInputItemControlViewModel
    {
        public HMIRefInputItemControlViewModel(DALMELIO.Models.Base.Specific.IInputSetting setting, DALMELIO.Models.Base.Specific.Procedure.RefInputItem refInputItem, HMIRefInputItemCollectionControlViewModel parent = null)
            : base(setting, refInputItem)
        {
            Parent = parent;
            Initialize();
        }
        #region overridden
        public HMIRefInputItemCollectionControlViewModel Parent { get; }
        protected override RefItemControlViewModel CreateRefItemControlViewModel()
        {
            // The Description is copied from the name once, when the editor is created.
            return new HMIRefItemControlViewModel(Setting, this.RefInputItem.Item) { Description = this.Name };
        }

        /// <summary>
        /// Follows the same rules as the atom input but without the data-item check. An unchanged
        /// name succeeds silently, and empty names or names already used by an input in the parent
        /// are rejected and reverted. A standalone item with no parent accepts any non-empty name.
        /// </summary>
        public override bool Rename(string newName)
        {
            var boundName = Name;
            if (boundName == newName) return true;
            if (string.IsNullOrEmpty(boundName) || string.IsNullOrEmpty(newName))
            {
                CancelRename();
                return false;
            }
            if (Parent == null)
            {
                Name = newName;
                NotifyRefItemChanged(RefChangeMode.Renamed, boundName, newName);
                return true;
            }
            // The comparison is case-sensitive, so "Level" and "level" count as different names.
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

/*
 * Reference-item view model for an atom's enum input, whose reference button can be forced
 * visible.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using System;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// 算子的枚举参考项
    /// </summary>
    public class AtomEnumRefItemControlViewModel : AtomRefItemControlViewModel
    {
        public AtomEnumRefItemControlViewModel(IAtom atom, IInputSetting setting, RefItemBase refItem, IFlowPage flowPage = null)
            : base(atom, setting, refItem, flowPage)
        {

        }

        public override bool IsReferenceMode
        {
            get
            {
                // ReferenceOnly takes precedence over ManualOnly. Otherwise the item is in
                // reference mode if its own flag is set or if the setting already holds a
                // reference to it.
                if (ReferenceOnly)
                {
                    return true;
                }
                else if (ManualOnly)
                {
                    return false;
                }
                var setting = Setting as IReferencable;

                return RefItem.IsReferenceMode || setting.ContainsReference(RefItem);
            }
            set
            {
                // Only the item's flag is written, so the getter can still report true when the
                // setting holds a reference.
                RefItem.IsReferenceMode = value;
            }
        }

        public override bool IsRefButtonVisible
        {
            get
            {
                // The button needs both input kinds to be allowed, plus either a base type or
                // IsForceRef.
                return AllowReference && AllowManual && (IsBaseType(_refItem.Type) || IsForceRef);
            }
        }

        public bool IsForceRef { get; set; }
    }
}

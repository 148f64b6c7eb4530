/*
 * Operand editor that wraps a model reference parameter. Its constructor builds the reference
 * input control through a virtual factory that subclasses replace. Cleanup cleans that control
 * before the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    public class RefParameterItemViewModel : ParameterItemViewModelBase
    {
        protected static IList<Type> CompatibleTypes = new List<Type>() { typeof(object) };
        public RefParameterItemViewModel(LogicalOperationItemViewModel parent, IRefParameterItem parameterItem,IList<Type> compatibleTypes) : base(parent, parameterItem)
        {
            CompatibleTypes = compatibleTypes;
            RefInputItemControlViewModel = GenerateRefItemControlViewModel(compatibleTypes);
        }

        /// <summary>
        /// Virtual and called from the constructor, so an override runs before the subclass's
        /// constructor body and must not rely on that subclass's fields. The control binds the
        /// owning atom, its setting and the parameter's RefItem, and gets its own copy of the
        /// compatible types through ToList.
        /// </summary>
        protected virtual RefItemControlViewModel GenerateRefItemControlViewModel(IList<Type> compatibleTypes)
        {
            var atom = Parent.Parent.AtomLogicalOperation;
            var refParam = ParameterItem as IRefParameterItem;
            return new AtomRefItemControlViewModel(atom, atom.Setting, refParam.RefItem)
            {
                CompatibleTypes = CompatibleTypes.ToList()
            };
        }

        public RefItemControlViewModel RefInputItemControlViewModel { get; }

        protected override void OnClean()
        {
            RefInputItemControlViewModel.Clean();
            base.OnClean();
        }
    }
}

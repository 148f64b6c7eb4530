/*
 * Operand editor restricted to bool values whose control is a
 * RefParameterFilterRefItemControlViewModel, so the operand can also name an earlier operation
 * item. UpdateRef and ClearCustomReference reach into that control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{

    public class RefParameterItemFilterViewModel : RefParameterItemViewModel
    {
        public RefParameterItemFilterViewModel(LogicalOperationItemViewModel parent, IRefParameterItem parameterItem)
            : base(parent, parameterItem, new List<Type>() { typeof(bool) })
        {
        }

        /// <summary>
        /// Called from the base constructor before this class's constructor body runs; at that
        /// moment CompatibleTypes holds the bool list just passed up. EditValid starts false here.
        /// </summary>
        protected override RefItemControlViewModel GenerateRefItemControlViewModel(IList<Type> compatibleTypes)
        {
            var atom = Parent.Parent.AtomLogicalOperation;
            var refParam = ParameterItem as IRefParameterItem;
            return new RefParameterFilterRefItemControlViewModel(Parent, atom, atom.Setting, refParam)
            {
                EditValid = false,
                CompatibleTypes = CompatibleTypes.ToList()
            };
        }

        /// <summary>
        /// The control checks its named item first, then the base hook runs.
        /// </summary>
        public override void UpdateRef()
        {
            (RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel)?.UpdateRef();
            base.UpdateRef();
        }

        /// <summary>
        /// Clears only the selected item; the typed text and the custom value stay.
        /// </summary>
        public void ClearCustomReference()
        {
            var vm = RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel;
            if(vm != null)
            {
                vm.SelectedOperationItem = null;
            }
        }
    }
}

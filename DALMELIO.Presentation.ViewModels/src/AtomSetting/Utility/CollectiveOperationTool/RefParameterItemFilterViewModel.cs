/*
 * Supplies the reference parameter used as an operation's input. It replaces the base class's
 * plain reference control with a RefParameterFilterRefItemControlViewModel, so the user can pick
 * an earlier operation or type a name. The base constructor calls the
 * GenerateRefItemControlViewModel override, so the override runs before this constructor's empty
 * body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
	public class RefParameterItemFilterViewModel : RefParameterItemViewModel

	{

		public RefParameterItemFilterViewModel(CollectiveOperationItemViewModel parent, DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.IRefParameterItem parameterItem, IList<Type> compatibleTypes)
			: base(parent, parameterItem, compatibleTypes)
		{
		}

		protected override RefItemControlViewModel GenerateRefItemControlViewModel(IList<Type> compatibleTypes)
		{
			var atom = Parent.Parent.AtomCollectiveOperation;
			var paramItem = this.ParameterItem as DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.IRefParameterItem;
			// Ignores the compatibleTypes argument and copies the shared static CompatibleTypes
			// instead, which the base constructor has just set to that same list.
			return new RefParameterFilterRefItemControlViewModel(Parent, atom, atom.Setting, paramItem)
			{
				CompatibleTypes = RefParameterItemViewModel.CompatibleTypes.ToList()
			};
		}
		public override void UpdateRef()
		{
			(RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel)?.UpdateRef();
			base.UpdateRef();
		}
	}
}

/*
 * Builds a parameter view model whose value can reference another item. It creates a reference
 * control over the model parameter's RefItem, limited to a list of compatible types, and cleans
 * that control when it is itself cleaned. Subclasses change the control by overriding
 * GenerateRefItemControlViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
	public class RefParameterItemViewModel : ParameterItemViewModelBase
	{
		public RefItemControlViewModel RefInputItemControlViewModel { get; }
		/// <summary>
		/// Static, so every instance and subclass shares it. Each constructor replaces it with its
		/// own argument.
		/// </summary>
		protected static IList<Type> CompatibleTypes = new List<Type>() { typeof(object) };
		public RefParameterItemViewModel(CollectiveOperationItemViewModel parent, DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.IRefParameterItem parameterItem, IList<Type> compatibleTypes)
			: base(parent, parameterItem)
		{
			CompatibleTypes = compatibleTypes;
			// Called from the constructor, so an override runs before any derived constructor body
			// and cannot rely on fields that body sets.
			RefInputItemControlViewModel = GenerateRefItemControlViewModel(compatibleTypes);
		}
		protected virtual RefItemControlViewModel GenerateRefItemControlViewModel(IList<Type> compatibleTypes)
		{
			var atom = Parent.Parent.AtomCollectiveOperation;
			// ParameterItem must be an IRefParameterItem, because the cast result is dereferenced.
			// The control gets a copy of the current shared type list.
			var  paramItem =this.ParameterItem as DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.IRefParameterItem;
			return new DALMELIO.Presentation.ViewModels.Common.Reference.AtomRefItemControlViewModel(atom, 
				atom.Setting, paramItem.RefItem)
			{
				CompatibleTypes = CompatibleTypes.ToList()
			};
		}
		
		protected override void OnClean()
		{
			RefInputItemControlViewModel.Clean();
			base.OnClean();
		}
	}


}

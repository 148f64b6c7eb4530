/*
 * Presents a get-property collection operation by offering, as choices, the readable public
 * instance property names of the element type that the operation's input refers to. The list
 * follows the input as it changes. The constructor subscribes to the input control's
 * reference-change event, builds the property choice parameter from the model, and fills the
 * choices once from the current input. OnClean removes the subscription before the base cleanup
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
	public class CollectiveOperationGetPropertyViewModel : CollectiveOperationItemViewModel

	{
		public ChoiceParameterItemViewModel GetProperty { get; }
		public CollectiveOperationGetPropertyViewModel(AtomSettingCollectionToolViewModel parent, CollectiveOperationGetPropertyItem operationItem)
			: base(parent, operationItem)
		{
			InputVm.RefInputItemControlViewModel.RefItemChanged += RefInputItemControlViewModel_RefItemChanged;
			var t = operationItem.OperationParameter;
			GetProperty = new ChoiceParameterItemViewModel(this, t.GetProperty)
			{
				Description = "CollectionTool.GetProperty.Property"
			};
			Parameters.Add(GetProperty);
			UpdatePropertyItems(operationItem.OperationParameter.Input.RefItem);
		}
		protected override void OnClean()
		{
			InputVm.RefInputItemControlViewModel.RefItemChanged -= RefInputItemControlViewModel_RefItemChanged;
			base.OnClean();
		}

		private void RefInputItemControlViewModel_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
		{
			// Only a source-id change with a non-null new value rebuilds the list. Clearing the
			// reference leaves the previous choices in place.
			if (mode == RefChangeMode.SourceId && e.NewValue != null)
			{
				var control = sender as RefItemControlViewModel;

				UpdatePropertyItems(control.RefItem);
			}
		}

		private List<string> GetPropertyNames(Type type)
		{
			var names = new List<string>();
			// A null type yields an empty list, not null.
			if (type != null)
			{
				// Write-only properties drop out because CanRead is false for them. The binding
				// flags exclude static and non-public properties.
				names = type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).
					Where(p => p.CanRead).Select(p=>p.Name).ToList();

			}
			return names;
		}

		private void UpdatePropertyItems(Models.Base.Specific.Procedure.RefItemBase refItem)
		{
			// GetReferencedType resolves the reference to a type, and GetElementType reduces it to
			// the element type. When that gives null, the existing choices stay unchanged.
			var type = CollectiveOperationItemBase.GetElementType(this.Parent.AtomCollectionToolSetting.GetReferencedType(refItem));
			if (type != null)
			{
				GetProperty.Choices.Clean();
				GetProperty.Choices.AddRange(GetPropertyNames(type).Select<string, ElementViewModelBase>(x => new ElementStringVM { Name = x }).ToList());
				if (GetProperty.ParameterItem != null && GetProperty.Choices.Count > 0)
				{
					// Reselects the stored property by comparing names as strings. For example, a
					// stored value of Count on a type with a Count property selects that entry. If
					// the new type has no property of that name, FirstOrDefault gives null and
					// nothing is selected.
					GetProperty.SelectedItem = GetProperty.Choices.Items.FirstOrDefault(p => p.Name == GetProperty.ParameterItem.Value?.ToString());
				}
			}
		}
	}
}

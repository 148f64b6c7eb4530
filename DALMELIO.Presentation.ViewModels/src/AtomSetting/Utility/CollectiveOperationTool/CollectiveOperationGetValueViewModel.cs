/*
 * Presents a get-value collection operation by adding one reference parameter bound to the model's
 * value-index reference, accepting object, after the input that the base class supplies.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
	public class CollectiveOperationGetValueViewModel : CollectiveOperationItemViewModel
	{
		public RefParameterItemViewModel RefGetValue { get; }

		public CollectiveOperationGetValueViewModel(AtomSettingCollectionToolViewModel parent, CollectiveOperationGetValueItem operationItem)
			: base(parent, operationItem)
		{
			var t = operationItem.OperationParameter;
			RefGetValue = new RefParameterItemViewModel(this, t.RefValueIndex, RefParameterCompatibleTypes)
			{
				Description = "CollectionTool.GetValue.ValueIndex"
			};
			Parameters.Add(RefGetValue);
		}
		/// <summary>
		/// Builds a fresh one-entry list holding object on each read.
		/// </summary>
		private IList<Type> RefParameterCompatibleTypes
		{
			get
			{
				return new List<Type> { typeof(object) };
			}
		}
	}
}
